/*
 * Sells one unit of a booster. The SelectBuster event sets BusterToBuy before activation;
 * activation then fills the price from CurrencyController.PriceForBuster, the localized name and
 * description from a key prefix plus the booster's enum name, and an icon sprite named enum name
 * plus "_buy". Closing always reopens LevelSelect.
 */
using I2.Loc;

public class UIWindowBuyBuster : SimpleWindow
{
    #region public

    public Busters BusterToBuy;

    #endregion

    public UILabel PriceLabel;
    public UILabel DescriptionLabel;
    public UILabel NameLabel;

    public UISprite IconOfBuster;

    protected override void Init()
    {
        base.Init();
        // The level select names the booster of a slot with no stock before it opens this window.
        Messenger.AddListener<Busters>(GameEvents.SelectBuster.ToString(), SelectBuster);
    }

    protected override void Destroyed()
    {
        base.Destroyed();
        Messenger.RemoveListener<Busters>(GameEvents.SelectBuster.ToString(), SelectBuster);
    }

    void SelectBuster(Busters buster)
    {
        BusterToBuy = buster;
    }

    protected override void CutsomActivate()
    {
        base.CutsomActivate();

        PriceLabel.text = CurrencyController.Instance.PriceForBuster[BusterToBuy].ToString();
        NameLabel.text = ScriptLocalization.Get(LK.BuyBusterTitlePrefix + BusterToBuy);
        DescriptionLabel.text = ScriptLocalization.Get(LK.BuyBusterDescPrefix + BusterToBuy);


        IconOfBuster.spriteName = BusterToBuy + "_buy";
    }

    protected override void CutsomDeActivate()
    {
        base.CutsomDeActivate();


        WindowManager.instance.OpenWindow(WindowNames.LevelSelect, false);
    }

    public void BuyBuster()
    {
        // The window closes only when the purchase returns true; otherwise it stays open.
        if (CurrencyController.Instance.BuyBuster(BusterToBuy, 1))
        {
            DeactivateThis();
        }
    }
}
