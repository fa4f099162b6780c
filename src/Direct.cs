/// <summary>
/// Направления на поле
/// </summary>
public enum Direct
{
    /// <summary>
    /// None is the zero default. The four diagonals come after the straight directions and Self.
    /// </summary>
    None,
    Up,
    Down,
    Left,
    Right,
    Self,
    RightDown,
    RightUp,
    LeftDown,
    LeftUp
}
