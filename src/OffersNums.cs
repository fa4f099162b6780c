/// <summary>
/// Numbers of the timed offers: the badge shows the offer's view by number (1-based) and opens its
/// window; analytics name offers by them.
/// </summary>
public enum OffersNums
{
    SaleStarter = 1,
    SaleNewStarter = 2,
    SaleSkills = 3
}
