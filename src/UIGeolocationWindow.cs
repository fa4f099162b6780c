using UnityEngine.UI;

public class UIGeolocationWindow : SimpleWindow
{

    /// <summary>
    /// Each call grants the whole bundle again, then closes the window.
    /// </summary>
    public void GetBonuses()
    {
        CurrencyController.Instance.Hp += 15;
        Eprefs.UpdateInt(SK.SkillInventory + Skills.SLopata, 5);
        Eprefs.UpdateInt(SK.BusterInventory + Busters.BBum, 3);
        Eprefs.UpdateInt(SK.BusterInventory + Busters.BBlini, 3);
        Eprefs.UpdateInt(SK.BusterInventory + Busters.BMulticolor, 3);
        DeactivateThis();
    }
}
