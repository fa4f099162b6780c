/// <summary>
/// Purchase identifiers; ordinals run implicitly from 0 to 16, and DressPack is fixed at 20.
/// </summary>
public enum BuysEnum
{
    CoinsPack1,
    CoinsPack2,
    CoinsPack3,
    CoinsPack4,
    CoinsPack5,
    CoinsPack6,
    Lifepack1,
    Lifepack2,
    Lifepack3,
    LifeMaxIncrease,
    StarterPack,
    Dress1,
    Dress2, 
    Dress3,
    Dress4,
    Dress5,
    Dress6,
    DressPack = 20
}
