/*
 * One numbered turn button in the session tick list. A click broadcasts LoadSessiontickByNumber
 * with this button's id. Every enabled tick listens for that event and turns green if the number
 * matches its own id, or white if it does not. Setup numbers the button and, for the last turn,
 * highlights it directly.
 */
using Assets.Scripts.Match3;
using UnityEngine;

public class UIButtonSelectSessionTick : MonoBehaviour
{
    public UILabel LabelId;
    public UIButton Button;

    private int _tickId;

    private void OnEnable()
    {
        Messenger.AddListener<int>(GameEvents.LoadSessiontickByNumber.ToString(), LoadSessionByTick);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener<int>(GameEvents.LoadSessiontickByNumber.ToString(), LoadSessionByTick);
    }

    private void LoadSessionByTick(int arg1)
    {
        Button.defaultColor = arg1 == _tickId ? Color.green : Color.white;
    }

    private void OnClick()
    {
        Messenger.Broadcast(GameEvents.LoadSessiontickByNumber.ToString(), _tickId);
    }

    public void Setup(int num, bool last)
    {
        _tickId = num;
        LabelId.text = num.ToString();
        // D3 pads the number to three digits, so 7 becomes "Session Tick 007".
        name = "Session Tick " + num.ToString("D3");

        if (last)
        {
            // This calls the handler directly instead of broadcasting, so only this button changes
            // colour.
            LoadSessionByTick(_tickId);
        }

    }
}
