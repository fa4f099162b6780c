/*
 * Inspector data holder that pairs a gem type with its toggle.
 */
using Assets.Scripts.Match3;
using UnityEngine;

public class UIButtonSelectGType : MonoBehaviour
{
    public GemTypes SelectedType;
    public UIToggle ToggleComponent;
}
