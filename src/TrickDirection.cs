/// <summary>
/// The four directions a trick can take: up, down, left, right.
/// </summary>
public enum TrickDirection
{
    Up,
    Down,
    Left,
    Right
}
