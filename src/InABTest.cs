/// <summary>
/// Numbers of the A/B tests that the code reads a group of: the group is stored under
/// SK.InAbTestGroupPrefix plus the number.
/// </summary>
public enum InABTest
{
    inAppSkillSaleNum = 7
}
