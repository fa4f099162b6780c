/*
 * Adds one to the stored LevelSelectToLoad number; when it is unset it is read as 1, so 2 is
 * stored.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class UIEcButtonNextLevel : MonoBehaviour, IDoLogic
{
    public int PriorityOrder = 5;

    public void DoLogic()
    {
        ObscuredInt lvl = Eprefs.GetInt("LevelSelectToLoad", 1);
        Eprefs.SetInt("LevelSelectToLoad", lvl + 1);
    }

    public int Priority
    {
        get { return PriorityOrder; }
        set { PriorityOrder = value; }
    }
}
