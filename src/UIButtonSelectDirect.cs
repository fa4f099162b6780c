/*
 * Inspector data holder that pairs a direction with its toggle.
 */
using Assets.Scripts.Match3;
using UnityEngine;

public class UIButtonSelectDirect : MonoBehaviour
{
    public Direct Direction;
    public UIToggle ToggleComponent;
}
