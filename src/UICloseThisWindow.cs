/*
 * On click, deactivates the nearest SimpleWindow found above this object in Awake, if there is
 * one.
 */
using UnityEngine;

public class UICloseThisWindow : MonoBehaviour
{
    private SimpleWindow _parentWindow;

    void Awake()
    {
        _parentWindow = gameObject.GetComponentInParent<SimpleWindow>();
    }

    void OnClick()
    {
        if (_parentWindow != null)
        {
            _parentWindow.DeactivateThis();
        }
    }
}
