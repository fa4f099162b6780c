/*
 * Turns horizontal drags into chapter-change messages. Drag deltas add up, and once the total
 * passes 150 to the left or right a NextChapter or PreviosChapter message is broadcast and the
 * total resets. A new press also resets it, so each gesture starts from zero.
 */
using UnityEngine;

public class ChapterDrag : MonoBehaviour
{
    private Vector2 _delta;
    private bool _isDraged;

    private bool _lastPressState;

    private void OnDrag(Vector2 delta)
    {
        _delta += delta;
        // For example, deltas of -100 and then -60 total -160, which fires one NextChapter and
        // sets the total back to zero.
        if (_delta.x < -150f)
        {
            _delta = Vector2.zero;
            Messenger.Broadcast(GameEvents.NextChapter.ToString());
        }
        if (_delta.x > 150f)
        {
            _delta = Vector2.zero;
            Messenger.Broadcast(GameEvents.PreviosChapter.ToString());
        }
    }

    private void OnPress(bool isPress)
    {
        if (_lastPressState == isPress)
            return;
        _lastPressState = isPress;
        if (isPress)
        {
            _isDraged = true;
            _delta = Vector2.zero;
        }
        else
        {
            _isDraged = false;
        }
    }
}
