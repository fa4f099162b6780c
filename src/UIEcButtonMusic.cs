/*
 * Broadcasts SwitchMusicState and then redraws from the stored MusicState flag: OnSprite while it
 * is false, OffSprite while it is true.
 */
using UnityEngine;

public class UIEcButtonMusic : MonoBehaviour, IDoLogic
{
    public GameObject OnSprite;
    public GameObject OffSprite;
    public int PriorityOrder = 1;

    private void Awake()
    {
        UpdateView();
    }

    public void DoLogic()
    {
        Messenger.Broadcast(GameEvents.SwitchMusicState.ToString());
        // Broadcast returns before this redraw, so the view shows any change a listener stored
        // during that call.
        UpdateView();
    }

    private void UpdateView()
    {
        var isOn = Eprefs.GetBool(SK.MusicState, false);
        NGUITools.SetActive(OnSprite, !isOn);
        NGUITools.SetActive(OffSprite, isOn);
    }

    public int Priority
    {
        get { return PriorityOrder; }
        set { PriorityOrder = value; }
    }
}
