/*
 * Inspector data holder that pairs a tile type with its toggle.
 */
using Assets.Scripts.Match3;
using UnityEngine;

public class UIButtonSelectTileType : MonoBehaviour
{
    public TileTypes SelectedType;
    public UIToggle ToggleComponent;
}
