/*
 * Sets up one shop item from a purchase id. SetParams sets the icon, buy target, localized
 * description, store label and banners. It shows a sale view with a doubled amount while the
 * matching first-purchase flag is unset, and the normal count view otherwise. In OnEnable, the
 * life-max item destroys itself once that upgrade has been bought.
 */
using I2.Loc;
using UnityEngine;

public class CreateShopItem : MonoBehaviour
{
    public UIEcButtonBuyFromShop BuyButton;
    public UISprite IconSprite;
    public Localize BuyLabel;
    public Localize DescriptionLabel;
    public UIBuyItemLabel UnibillLabel;
    public CurrencyController.BuysEnum Id;
    public GameObject DefaultView;
    public UILabel Count;

    public GameObject SaleView;
    public UILabel SaleDefCount;
    public UILabel SaleNewCount;

    public GameObject BestBanner;
    public GameObject PopBanner;
    public GameObject InfinityLife;

    public void SetParams(CurrencyController.BuysEnum id)
    {
        Id = id;

        IconSprite.spriteName = id.ToString();
        BuyButton.ItemToBuy = id;
        // The description term is LK.BuyCandyNamePrefix followed by the numeric value of the enum.
        DescriptionLabel.SetTerm(LK.BuyCandyNamePrefix + (int)id);
        name = "Shop Imte " + id;
        UnibillLabel.PurchaseId = id;
        UnibillLabel.SetTerm();

        // The sale view is used for money packs until SK.IsMoneyBuy is set, and for life packs
        // until SK.IsLifeBuy is set. Items that are in neither list always get the default view.
        if ((CurrencyController.MoneyBuys.Contains(id) && !Eprefs.GetBool(SK.IsMoneyBuy, false)) ||
                 (CurrencyController.LifeBuys.Contains(id) && !Eprefs.GetBool(SK.IsLifeBuy, false)))
        {
            NGUITools.SetActive(DefaultView, false);
            NGUITools.SetActive(SaleView, true);
            SaleDefCount.text = CurrencyController.BuyListCount[id].ToString();
            // Example: with a count of 100, the sale view shows 100 as the old amount and 200 as
            // the new one.
            SaleNewCount.text = (CurrencyController.BuyListCount[id] * 2).ToString();
        }
        else
        {
            NGUITools.SetActive(DefaultView, true);
            NGUITools.SetActive(SaleView, false);
            Count.text = CurrencyController.BuyListCount[id].ToString();
            if (CurrencyController.LifeMaxBuys.Contains(id))
            {
                // Items in LifeMaxBuys always show "1" instead of their listed count.
                Count.text = "1";
            }
        }

        NGUITools.SetActive(InfinityLife, id == CurrencyController.BuysEnum.CoinsPack5 || id == CurrencyController.BuysEnum.CoinsPack6);
        NGUITools.SetActive(BestBanner, id == CurrencyController.BuysEnum.CoinsPack6 || id == CurrencyController.BuysEnum.Lifepack3);
        NGUITools.SetActive(PopBanner, id == CurrencyController.BuysEnum.CoinsPack4);
    }

    private void OnEnable()
    {
        // This reads Id, so it has the value from the last SetParams call, or the serialized value
        // if SetParams has not run yet.
        if (Id == CurrencyController.BuysEnum.LifeMaxIncrease)
        {
            if (Eprefs.GetInt("MaxHpIncrease", 0) > 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
