/*
 * Button handler that sets the level to load to the highest level reached, then opens level
 * select.
 */
using UnityEngine;

public class UIWindowNeedStars : SimpleWindow
{
    public void PlayNow()
    {
        Eprefs.SetInt("LevelSelectToLoad", Eprefs.GetInt("LevelMaxReached"));
        WindowManager.instance.OpenWindow(WindowNames.LevelSelect);
    }
}
