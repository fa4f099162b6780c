/*
 * Broadcasts the name of EventName as a Messenger event with no arguments when clicked.
 */
using UnityEngine;

public class UIButtonGameEvent : MonoBehaviour
{
    public GameEvents EventName;

    private void OnClick()
    {
        Messenger.Broadcast(EventName.ToString());
    }
}
