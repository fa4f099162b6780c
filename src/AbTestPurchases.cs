/*
 * Appends a group suffix to the store ids of the purchases listed in PurchasesForAbTest during
 * Awake. Group 0 leaves them unchanged, and groups 1 to 3 add a, b or c.
 */
using AssemblyCSharp;
using UnityEngine;
public class AbTestPurchases : MonoBehaviour
{
    public CurrencyController.BuysEnum[] PurchasesForAbTest;

    string[] suffixForGroups = new string[] { string.Empty, "a", "b", "c" };

    void Awake()
    {
        CreateAbTestBuyEnum();
    }

    private void CreateAbTestBuyEnum()
    {
        int group = Eprefs.GetInt(SK.InAbTestGroupPrefix + 6);
        if (group == 0)
            return;
        Debug.Log("SET purchase group " + group);
        foreach (CurrencyController.BuysEnum buy in PurchasesForAbTest)
        {
            // This edits the static BuyList entry in place, so for group 2 an id of x becomes xb.
            CurrencyController.BuyList[buy].StoreId += suffixForGroups[group];
        }
    }
}
