/*
 * On click, opens the window chosen by the enum, or the one named by AlternativeStringName when
 * the enum is None. Nothing happens while the component is disabled.
 */
using UnityEngine;

public class UIButtonWindowActivate : MonoBehaviour {

    public WindowNames WindowToActivate;
    public string AlternativeStringName;

    void OnClick()
    {
        if (enabled == true)
        {
            if (WindowToActivate != WindowNames.None)
            {
                WindowManager.instance.OpenWindow(WindowToActivate, false);
            }
            else
            {
                WindowManager.instance.OpenWindow(AlternativeStringName, false);
            }
        }
    }
}
