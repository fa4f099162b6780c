/*
 * Shows and flips two stored flags, "AdsBusterState" and "AdsBusDontShow", both read as false when
 * unset; each flip stores the inverted value and then redraws the marks from storage.
 */
using UnityEngine;

public class UIAdsBusterToggler : SimpleWindow
{
    public GameObject MarkOn;
    public GameObject MarkOff;
    public GameObject MarkDontShow;

    /// <summary>
    /// Redrawing on each activation shows flag changes made while the window was closed.
    /// </summary>
    protected override void CutsomActivate()
    {
        base.CutsomActivate();
        UpdateView();
    }

    void UpdateView()
    {
        NGUITools.SetActive(MarkOn, Eprefs.GetBool("AdsBusterState", false));
        // MarkOn and MarkOff read the same flag, so exactly one of them is visible.
        NGUITools.SetActive(MarkOff, !(bool)Eprefs.GetBool("AdsBusterState", false));
        NGUITools.SetActive(MarkDontShow, Eprefs.GetBool("AdsBusDontShow", false));
    }

    public void Toggle()
    {
        Eprefs.SetBool("AdsBusterState", !(bool)Eprefs.GetBool("AdsBusterState", false));
        UpdateView();
    }

    public void DontShowCheck()
    {
        Eprefs.SetBool("AdsBusDontShow", !(bool)Eprefs.GetBool("AdsBusDontShow", false));
        UpdateView();
    }
}
