/*
 * GetBonuses grants 15 Hp, 5 SLopata skills and 3 each of three boosters, then closes the window.
 */
using UnityEngine.UI;

public class UIGeolocationWindow : SimpleWindow
{

    public void GetBonuses()
    {
        CurrencyController.Instance.Hp += 15;
        Eprefs.UpdateInt(SK.SkillCountPrefix + Skills.SLopata, 5);
        Eprefs.UpdateInt(SK.BusterCountPrefix + Busters.BBum, 3);
        Eprefs.UpdateInt(SK.BusterCountPrefix + Busters.BBlini, 3);
        Eprefs.UpdateInt(SK.BusterCountPrefix + Busters.BMulticolor, 3);
        DeactivateThis();
    }
}
