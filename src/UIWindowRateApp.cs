/*
 * Decides when to ask for an app rating from the time the time server reports and from run counts
 * kept in Eprefs. A RateAppState of -1 means the player was never prompted, and the first
 * thresholds apply; 0 or 1 stops all prompts; any other value uses the repeat thresholds, counted
 * from the last prompt. Closing the window while the state is still -1 sets it to 2, which moves
 * later checks to the repeat rule. SetUpdate records the run count and time of each prompt before
 * opening the window.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIWindowRateApp : SimpleWindow
{

	private int _hour;
	protected override void Init()
	{
		base.Init();
		// Debug builds use DebugHourInSec seconds as the time unit; release builds use 3600.
		_hour = Debug.isDebugBuild ? DebugHourInSec : 3600;
		// Subscribed from Init to Destroyed, so time answers are handled even while the window is
		// closed.
		Messenger.AddListener<int>(TormenexEvents.AnswerFromTimeServer.ToString(), OnGetTimeFromServer);
	}

	

	protected override void Destroyed()
	{
		base.Destroyed();
		Messenger.RemoveListener<int>(TormenexEvents.AnswerFromTimeServer.ToString(), OnGetTimeFromServer);
	}


	protected override void CutsomDeActivate()
	{
		base.CutsomDeActivate();
		if (Eprefs.GetInt(SK.RateAppState, -1) == -1)
		{
			Eprefs.SetInt(SK.RateAppState, 2);
		}
	}

    public int CountRunGameToFirstPopUp = 5;
    public int CountRunGameToRepeatPopUp = 3;
    public int CountHoursPlayToFirstPopUp = 72;
    public int CountHoursPlayToRepeatPopUp = 48;

    public int DebugHourInSec = 60;

    void OnGetTimeFromServer(int servTime)
    {
        Debug.Log("OnGetTimeFromServer " + servTime);
		if (Eprefs.GetInt(SK.FirstRunGameTime, -1) == -1)
		{
			// The first server time seen is stored only once and is the starting point for the
			// first prompt.
			Eprefs.SetInt(SK.FirstRunGameTime, servTime);
		}
		if (Eprefs.GetInt(SK.RateAppState, -1) == 0
					|| Eprefs.GetInt(SK.RateAppState, -1) == 1)
		{
			return;
		}

		if (Eprefs.GetInt(SK.RateAppState, -1) == -1)
        {
            int countRunGame = Eprefs.GetInt(SK.CountRunGame);
            // Example: a gap of 270000 seconds divided by 3600 gives 75 hours, which meets the
            // 72-hour default; integer division drops partial hours.
            int timeFromFStart = (servTime - Eprefs.GetInt(SK.FirstRunGameTime)) / _hour;
            if (countRunGame >= CountRunGameToFirstPopUp && timeFromFStart >= CountHoursPlayToFirstPopUp)
            {
                SetUpdate(servTime);
            }
        }
        else
        {
            int countRunGame = Eprefs.GetInt(SK.CountRunGame);
            int countRunGameLast = Eprefs.GetInt(SK.CountRunGameOnLastRatePopUp);
            int timeFromLStart = (servTime - Eprefs.GetInt(SK.RateAppTimeOnLastRatePopUp)) / _hour;
            Debug.Log("gameRunsL " + (countRunGame - countRunGameLast));
            Debug.Log("timeFromLStart " + timeFromLStart);
            // Both the runs since the last prompt and the hours since it must reach their
            // thresholds.
            if (countRunGame-countRunGameLast >= CountRunGameToRepeatPopUp && timeFromLStart >= CountHoursPlayToRepeatPopUp)
            {
                SetUpdate(servTime);
            }
        }
    }

    private void SetUpdate(int servTime)
    {
        Eprefs.SetInt(SK.CountRunGameOnLastRatePopUp, Eprefs.GetInt(SK.CountRunGame));
        Eprefs.SetInt(SK.RateAppTimeOnLastRatePopUp, servTime);
        // Opened onto the window stack.
        ActivateThis(true);
    }

}
