/// <summary>
/// Picks between adding to a position and setting it outright.
/// </summary>
public enum SetPositionType {
    Add,
    Set,
}
