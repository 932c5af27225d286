/// <summary>
/// Gives an edge-to-edge direction along either axis, or None for no direction.
/// </summary>
public enum Direction {
    None,
    TopToBottom,
    BottomToTop,
    LeftToRight,
    RightToLeft
}
