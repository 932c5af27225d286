/// <summary>
/// Places something on the left, on the right or in the center.
/// </summary>
public enum Side
{
    Left,
    Right,
    Center
}
