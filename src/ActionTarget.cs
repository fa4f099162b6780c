/// <summary>
/// Two targets, Gem and Tile, with the implicit ordinals 0 and 1.
/// </summary>
public enum ActionTarget
{
    Gem,
    Tile
}
