/*
 * Save button whose event is set by SetType. A click broadcasts that event with Fname as the
 * argument, and a null name is sent as an empty string.
 */
using Assets.Scripts.Match3;
using UnityEngine;

public class UIButtonSaveSessionTofile : MonoBehaviour
{
    public string Fname;
    public GameEvents Gevent;

    public void SetType(GameEvents gevent)
    {
        Gevent = gevent;
    }

    public void SetFname(string fname)
    {
        Fname = fname;
    }

    private void OnClick()
    {
        if (!enabled) return;

        Messenger.Broadcast(Gevent.ToString(), string.IsNullOrEmpty(Fname) ? string.Empty : Fname);
    }
}
