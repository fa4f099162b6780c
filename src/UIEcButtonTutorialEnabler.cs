/*
 * Unlocks a locked button when tutorial events name its skill or buster. When Unlockplbl is set,
 * it also unlocks the button on PlayButtonUnlock. Listeners are added on enable and removed on
 * disable.
 */
using UnityEngine;

public class UIEcButtonTutorialEnabler : MonoBehaviour
{

    public Skills SkillId;
    public Busters BusterName;
    public UIEcButtonBase ButtonBase;
    public bool Unlockplbl = true;

    private void OnEnable()
    {
        Messenger.AddListener<Skills>(GameEvents.SkillEnableForTutorial.ToString(), EnableSkill);
        Messenger.AddListener<Busters>(GameEvents.BusteEnableForTutorial.ToString(), EnableBuster);
        // Unlockplbl is read again in OnDisable, so changing it while the component is enabled
        // would make the removal not match the addition.
        if (Unlockplbl)
            Messenger.AddListener(GameEvents.PlayButtonUnlock.ToString(), EnablePlayButton);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<Skills>(GameEvents.SkillEnableForTutorial.ToString(), EnableSkill);
        Messenger.RemoveListener<Busters>(GameEvents.BusteEnableForTutorial.ToString(), EnableBuster);
        if (Unlockplbl)
            Messenger.RemoveListener(GameEvents.PlayButtonUnlock.ToString(), EnablePlayButton);
    }

    public void EnableSkill(Skills mySkill)
    {
        // A skill event unlocks only the button whose SkillId matches. A buster event works the
        // same way with BusterName, so one component can react to either.
        if (mySkill == SkillId)
            ButtonBase.Lock(false);
    }

    public void EnableBuster(Busters myBuster)
    {
        if (myBuster == BusterName)
        {
            Debug.Log("Unlock " + gameObject);
            ButtonBase.Lock(false);
        }
    }

    public void EnablePlayButton()
    {
        ButtonBase.Lock(false);
    }
}
