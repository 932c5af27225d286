/// <summary>
/// Tells a regular chat presentation apart from a visual-novel style one.
/// </summary>
public enum ChatMode {
    regular,
    visual_novel
};
