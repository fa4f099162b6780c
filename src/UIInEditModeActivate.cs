/*
 * Shows or hides ObjToActivate as edit mode toggles. The flag starts false, so the object is
 * hidden in Awake, and each ToggleEditMode event flips it. Events that arrive while the component
 * is disabled are missed, and its flag then no longer follows the others.
 */
using UnityEngine;

public class UIInEditModeActivate : MonoBehaviour {

    private bool _curMode = false;
    public GameObject ObjToActivate;

	// Use this for initialization
	void Awake ()
	{
	    UpdateView();
	}

    private void OnEnable()
    {
        Messenger.AddListener(GameEvents.ToggleEditMode.ToString(),ToggleEditMode);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener(GameEvents.ToggleEditMode.ToString(), ToggleEditMode);
    }

    void ToggleEditMode()
    {
        _curMode = !_curMode;
        UpdateView();
    }

    void UpdateView()
    {
        NGUITools.SetActive(ObjToActivate, _curMode);
    }
}
