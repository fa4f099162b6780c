/*
 * Builds the shop grid from the ShopItems list. Awake destroys the existing children, creates one
 * item per entry and stores the items in _shopItems by the same index. It then asks the grid to
 * lay them out. Each enable calls SetParams again, so the sale state follows the current purchase
 * flags.
 */
using System.Collections.Generic;
using Airbrush;
using Assets.Scripts.Match3;
using Assets.Scripts.UI.ShopScripts;
using UnityEngine;

public class CreateShop : MonoBehaviour
{
    public GameObject ShopItemPrefab;
    public UIGrid Grid;
    public List<CurrencyController.BuysEnum> ShopItems;

    private CreateShopItem[] _shopItems;

    private void Awake()
    {
        CreateShopNow();
    }

    private void OnEnable()
    {
        // This relies on Awake having filled _shopItems with the same number of entries, so
        // ShopItems must not change size after Awake.
        for (int i = 0; i < ShopItems.Count; i++)
        {
            CurrencyController.BuysEnum item = ShopItems[i];
            _shopItems[i].SetParams(item);
        }
    }

    private void SuccessfulTransaction(CurrencyController.BuysEnum item)
    {
        for (int i = 0; i < ShopItems.Count; i++)
        {
            CurrencyController.BuysEnum item1 = ShopItems[i];
            _shopItems[i].SetParams(item1);
        }
    }

    private void CreateShopNow()
    {
        TormenexStatic.DestroyChildrens(transform);
        _shopItems = new CreateShopItem[ShopItems.Count];
        for (int i = 0; i < ShopItems.Count; i++)
        {
            var item = ShopItems[i];
            var go = TormenexStatic.InstantiateInParent(ShopItemPrefab, transform);
            _shopItems[i] = go.GetComponent<CreateShopItem>();
            _shopItems[i].SetParams(item);
        }
        // Setting the flag and calling Reposition at once lays the items out in this frame.
        Grid.repositionNow = true;
        Grid.Reposition();
    }
}
