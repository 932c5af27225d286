/// <summary>
/// Places a tutorial description at the top or the bottom.
/// </summary>
public enum TutorialDescriptionPosition {
    Top,
    Bottom
}
