/// <summary>
/// Names a story category: novel, light novel, or all of them.
/// </summary>
public enum StoryCategoryType {
    all,
    novel,
    light_novel
}
