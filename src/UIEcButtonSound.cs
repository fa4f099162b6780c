/*
 * Broadcasts SwitchSoundState and then redraws from the stored SoundState flag: OnSprite while it
 * is false, OffSprite while it is true.
 */
using UnityEngine;

public class UIEcButtonSound : MonoBehaviour, IDoLogic {
    public GameObject OnSprite;
    public GameObject OffSprite;
    public int PriorityOrder = 1;

    private void Awake()
    {
        UpdateView();
    }

    public void DoLogic()
    {
        Messenger.Broadcast(GameEvents.SwitchSoundState.ToString());
        // The flag is read after Broadcast returns, so a change stored by a listener during that
        // call shows at once.
        UpdateView();
    }

    private void UpdateView()
    {
        var isOn = Eprefs.GetBool(SK.SoundState);
        NGUITools.SetActive(OnSprite, !isOn);
        NGUITools.SetActive(OffSprite, isOn);
    }

    public int Priority
    {
        get { return PriorityOrder; }
        set { PriorityOrder = value; }
    }
}
