/// <summary>
/// Названия событый покупок
/// </summary>
public enum BuyEvents
{
    /// <summary>
    /// Numbering starts at 1, so default(BuyEvents) matches no member.
    /// </summary>
    BuyItem = 1,
    RestoreItems,
    BuyFromShopSuccessful,
    BuyFromShopFaild,
    OnTransactionsRestored,
    EngineIsInit
}
