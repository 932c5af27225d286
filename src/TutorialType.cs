/// <summary>
/// Names the screen a tutorial belongs to: lobby, chat or visual novel.
/// </summary>
public enum TutorialType {
    Lobby,
    Chat,
    VisualNovel
}
