/*
 * Restarts play: with HP above zero it logs RepeatGame and loads the MayGame scene, otherwise it
 * logs RepeatGameNoHp and loads NotMayGame. Both events carry the current level.
 */
using Assets.Scripts.Match3;
using UnityEngine;
using System.Collections.Generic;

public class UIEcButtonReGame : MonoBehaviour, IDoLogic {
    public SceneNames MayGame;
    public SceneNames NotMayGame;


    private bool _lock;
    public int PriorityOrder = 10;

    public void DoLogic()
    {
        // _lock is set on the first call and nothing in this class clears it, so each instance
        // starts at most one scene load, even on repeated clicks during the async load.
        if (_lock)
            return;
        _lock = true;
        if (CurrencyController.Instance.Hp > 0)
        {
            AnalyticController.Instance.LogEvent(AnalyticEvents.RepeatGame.ToString(), new Dictionary<string, string>
            {
                {"lvl", GameLoader.Instance.Level.ToString()}
            });
            WindowManager.instance.LoadSceneAsync(MayGame);
        }
        else
        {
            AnalyticController.Instance.LogEvent(AnalyticEvents.RepeatGameNoHp.ToString(), new Dictionary<string, string>
            {
                {"lvl", GameLoader.Instance.Level.ToString()}
            });
            WindowManager.instance.LoadSceneAsync(NotMayGame);
        }
    }

    public int Priority
    {
        get { return PriorityOrder; }
        set { PriorityOrder = value; }
    }
}
