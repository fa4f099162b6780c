/*
 * Links one buster button to tutorial events. The button is unlocked when BusteEnableForTutorial
 * names this icon's buster. It is locked by calling Lock(true) when PlayButtonUnlock arrives.
 * Listeners are only active while the component is enabled.
 */
using Assets.Scripts.Match3.UI;
using UnityEngine;

public class UIBusterLock : MonoBehaviour
{

    public BusterIcon BusIcon;
    public UIEcButtonBase ButtonBase;

    private void OnEnable()
    {
        Messenger.AddListener<Busters>(GameEvents.BusteEnableForTutorial.ToString(), EnableBuster);
        Messenger.AddListener(GameEvents.PlayButtonUnlock.ToString(), EnablePlayButton);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<Busters>(GameEvents.BusteEnableForTutorial.ToString(), EnableBuster);
        Messenger.RemoveListener(GameEvents.PlayButtonUnlock.ToString(), EnablePlayButton);
    }

    public void EnableBuster(Busters myBuster)
    {
        // Events for other busters are ignored, so each button reacts only to its own name.
        if (myBuster == BusIcon.BusterName)
        {
            Debug.Log("Unlock " + gameObject);
            ButtonBase.Lock(false);
        }
    }

    public void EnablePlayButton()
    {
        ButtonBase.Lock(true);
    }

}
