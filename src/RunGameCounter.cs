/*
 * On start, calls Eprefs.UpdateInt on the run counter with 1, then logs a GameStart event carrying
 * the stored highest level and the counter value read back afterwards.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections.Generic;

public class RunGameCounter : MonoBehaviour {
    void Start()
    {
        Eprefs.UpdateInt(SK.CountRunGame, 1);
        // Missing keys read as 0.
        AnalyticController.Instance.LogEvent(AnalyticEvents.GameStart.ToString(), new Dictionary<string, string> { { "lvlmax", Eprefs.GetInt("LevelMaxReached", 0).ToString() }, { "gameid", Eprefs.GetInt(SK.CountRunGame, 0).ToString() } });
    }

    }
