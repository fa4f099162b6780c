/*
 * A version-check window that refuses to close while _isCritical is set; otherwise it closes
 * through the window manager.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using ArabicSupport;
using I2.Loc;

public class UIWindowCheckVersion : SimpleWindow
{
    public GameObject UpdateBase;
    public GameObject UpdateCritical;
    public static bool IsShowed;
    private bool _isCritical;

    protected override void Init()
    {
        base.Init();
        if (IsShowed)
        {
            return;
        }
    }

    public void UpdateGame()
    {
        TryToClose();
    }

    public void TryToClose()
    {
        if (_isCritical)
        {
            return;
        }
        DeactivateThis();
    }
}
