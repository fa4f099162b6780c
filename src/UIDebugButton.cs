/*
 * Opens the debug window after CountTapToView clicks, default 3, in debug builds only. Other
 * builds ignore clicks.
 */
using System;
using UnityEngine;

public class UIDebugButton : MonoBehaviour
{

    private float _lastTimePress = 0f;
    public int CountTapToView = 3;
    public float TimeMaxBetweenPress = 1f;
    private int _currentPressCount;

    private void OnClick()
    {
        if (!Debug.isDebugBuild)
            return;

        float curTime = Time.time;
        if (curTime - TimeMaxBetweenPress > _lastTimePress && Math.Abs(_lastTimePress) > 0.1)
        {
            _currentPressCount = 0;
            return;
        }

        _currentPressCount++;

        // The counter goes back to zero when the window opens, so a further full set of taps is
        // needed to open it again.
        if (_currentPressCount >= CountTapToView)
        {
            _currentPressCount = 0;
            WindowManager.instance.OpenWindow(WindowNames.DebugWindow);
        }
    }
}
