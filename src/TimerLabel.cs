/*
 * Copies each time string from the reward window's TimeChanged event into a label, subscribing
 * only while the object is enabled.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts.Core.Common;
using UnityEngine;

public class TimerLabel : MonoBehaviour {

    public UILabel TimerLabelL;
    public UIWindowReward window;


    void OnEnable()
    {
        window.TimeChanged += CloudAdventuresController_TimeChanged;
    }

    void OnDisable()
    {
        window.TimeChanged -= CloudAdventuresController_TimeChanged;
    }

    void Start()
    {
        // Replaces the inspector reference with the label on this object. Events that arrive
        // before Start use the inspector value.
        TimerLabelL = GetComponent<UILabel>();
    }


    void CloudAdventuresController_TimeChanged(string time)
    {
        if (TimerLabelL != null)
        {
            TimerLabelL.text = time;
        }
    }
}
