namespace Assets.Scripts.Match3
{
    /// <summary>
    /// Holder of the game's hint state; GameController keeps one per game.
    /// </summary>
    public class TipSystem
    {
    }
}
