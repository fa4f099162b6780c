/*
 * Inspector data holder that pairs a gem colour with its toggle.
 */
using Assets.Scripts.Match3;
using UnityEngine;

public class UIButtonSelectColor : MonoBehaviour
{
    public GemColor SelectedColor;
    public UIToggle ToggleComponent;
}
