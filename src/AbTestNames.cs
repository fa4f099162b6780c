/// <summary>
/// Identifiers for A/B tests, with the explicit values 13 and 14.
/// </summary>
public enum AbTestNames
{
    Test13 = 13,
    Test14 = 14,
}
