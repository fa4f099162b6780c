/*
 * Sells one unit of SkillToBuy: activation fills the price from PriceForSkill, the localized texts
 * from prefix plus skill name, and the icon as skill name plus "_buy", and BuySkill closes the
 * window only on a successful purchase.
 */
using I2.Loc;

public class UIWindowBuySkill : SimpleWindow
{
    public Skills SkillToBuy;

    public UILabel PriceLabel;
    public UILabel DescriptionLabel;
    public UILabel NameLabel;

    public UISprite IconOfSkill;

    protected override void CutsomActivate()
    {
        base.CutsomActivate();

        PriceLabel.text = CurrencyController.Instance.PriceForSkill[SkillToBuy].ToString();
        NameLabel.text = ScriptLocalization.Get(LK.BuySkillTitlePrefix + SkillToBuy);
        DescriptionLabel.text = ScriptLocalization.Get(LK.BuySkillDescPrefix + SkillToBuy);


        IconOfSkill.spriteName = SkillToBuy + "_buy";
    }


    public void BuySkill()
    {
        if (CurrencyController.Instance.BuySkill(SkillToBuy, 1))
        {
            DeactivateThis();
        }
    }
}
