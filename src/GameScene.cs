/// <summary>
/// Names the four top-level scenes: home, visual novel, chat and light novel.
/// </summary>
public enum GameScene {
    Home,
    VisualNovel,
    Chat,
    LightNovel
}
