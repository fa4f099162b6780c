/*
 * Debug button that needs two clicks to run its callback. The first click turns it green, shows
 * the description and starts a timeout of TimeMaxBetweenPress seconds. A second click within that
 * time turns it yellow, runs the callback and returns it to white a second later. Setup must be
 * called first to set the label, description target, text and callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIButtonDebugDynamic : MonoBehaviour
{
    public UILabel LabelButtonText;
    public UISprite ButtonSprite;

    UILabel _labelDescriptionText;

    private float _lastTimePress = 0f;
    public float TimeMaxBetweenPress = 1f;
    private string _descText;
    private int _currentPressCount;
    Delegate d;
    Action a;
    private string nameb;

    Coroutine curCor;

    public void Setup(UILabel labelDescriptionText, string textb, string desc, Action callback)
    {
        BaseSetup(labelDescriptionText, textb, desc);
        a = callback;
    }

    private void BaseSetup(UILabel labelDescriptionText, string textb, string desc)
    {
        nameb = textb;
        LabelButtonText.text = nameb;
        _labelDescriptionText = labelDescriptionText;
        _descText = desc;
    }

    private void OnClick()
    {
        _currentPressCount++;
        // Example with the default of 1 second: clicks at 0 s and 0.5 s run the callback. Clicks
        // at 0 s and 1.2 s do not, because the timeout resets the count at 1 s and the second
        // click starts over.
        if (_currentPressCount == 1)
        {
            ButtonSprite.color = Color.green;
            if (_labelDescriptionText != null)
                _labelDescriptionText.text = _descText;
            curCor = StartCoroutine(Deactive());
        }
        if (_currentPressCount == 2)
        {
            ButtonSprite.color = Color.yellow;
            _currentPressCount = 0;

            if (a != null)
            {
                DateTime d = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
                double t = (DateTime.UtcNow - d).TotalSeconds;
                a();

                // Calculate the total time
                double t2 = (DateTime.UtcNow - d).TotalSeconds;
                double total = t2 - t;
            }

            // Stopping the pending timeout keeps it from acting on the reset counter or
            // recolouring the button.
            if (curCor != null)
                StopCoroutine(curCor);

            // This is checked after the callback runs, so a callback that disables this component
            // leaves the button yellow.
            if (enabled)
                StartCoroutine(ToDefaultState());

        }
    }

    private IEnumerator Deactive()
    {
        yield return new WaitForSeconds(TimeMaxBetweenPress);
        // The reset applies only if no second click came in, which is when the count is still 1.
        if (_currentPressCount == 1)
        {
            _currentPressCount = 0;
            ButtonSprite.color = Color.white;
        }
    }

    private IEnumerator ToDefaultState()
    {
        yield return new WaitForSeconds(1.0f);
        // White is restored only if no new click has started another cycle since then.
        if (_currentPressCount == 0 && (ButtonSprite.color == Color.yellow))
            ButtonSprite.color = Color.white;
    }
}
