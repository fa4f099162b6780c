/*
 * Opens the level-select window when HP is above zero, otherwise the NeedHears window; it does
 * nothing while the component is disabled.
 */
using UnityEngine;

public class UIEcButtonLevelIcon : MonoBehaviour, IDoLogic {
    public int PriorityOrder = 1;

    public void DoLogic()
    {
        if (!enabled)
            return;
        if (CurrencyController.Instance.Hp > 0)
            WindowManager.instance.OpenWindow(WindowNames.LevelSelect);
        else
            WindowManager.instance.OpenWindow(WindowNames.NeedHears);
    }

    public int Priority
    {
        get { return PriorityOrder; }
        set { PriorityOrder = value; }
    }
}
