/*
 * Flips the stored DisableHelpers flag on each DoLogic call and shows OnSprite while helpers are
 * enabled and OffSprite while they are disabled.
 */
using Match3;
using UnityEngine;

public class UIEcButtonHelpers : MonoBehaviour, IDoLogic {
    public GameObject OnSprite;
    public GameObject OffSprite;
    public int PriorityOrder = 1;

    private void Awake()
    {
        UpdateView();
    }

    public void DoLogic()
    {
        // The view is redrawn after the flip so it reads the new value.
        Eprefs.InvertBool(SK.DisableHelpers);
        UpdateView();
    }

    private void UpdateView()
    {
        // isOn is true when helpers are disabled, which is why OnSprite takes its negation.
        var isOn = Eprefs.GetBool(SK.DisableHelpers);
        NGUITools.SetActive(OnSprite, !isOn);
        NGUITools.SetActive(OffSprite, isOn);
    }

    public int Priority
    {
        get { return PriorityOrder; }
        set { PriorityOrder = value; }
    }
}
