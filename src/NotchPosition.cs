/// <summary>
/// Says whether a screen notch sits at the top or the bottom.
/// </summary>
public enum NotchPosition {
    Top,
    Bottom
};
