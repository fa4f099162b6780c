/// <summary>
/// Тип больщой херни
/// </summary>

public enum DestroyScoreType
{
    /// <summary>
    /// No explicit values are given, so each member's number is its declaration position, starting
    /// at zero.
    /// </summary>
    LineDestoy,
    ThreeInLine,
    FourInLine,
    L,
    T,
    FiveInLine,
    MultiColar,
    MultiColarBase,
    Pon4ik,
    Chocolate,
    DiamondBomb,
    Diamond,
    BonusEnd,
    ChocolateDouble,
    PonchikDouble,
    BlockChest
}
