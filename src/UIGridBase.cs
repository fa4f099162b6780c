/*
 * Base class for admin lists built under an NGUI UIGrid. Subclasses clear the grid with
 * DelAllElementsInGrid, instantiate children and then call Reposition. Reposition copies the cell
 * size and column limit from the inspector and sets repositionNow so the grid lays itself out.
 */
using Assets.Scripts.Match3;
using UnityEngine.UI;
using I2.Loc;
using UnityEngine;

public class UIGridBase : MonoBehaviour
{
    public UIGrid Grid;

    public int CellWidth;
    public int CellHeight;
    public int CellColumLimit;

    protected void DelAllElementsInGrid()
    {
        TormenexStatic.DestroyChildrens(Grid.transform);
    }

    protected void Reposition()
    {
        Grid.cellWidth = CellWidth;
        Grid.cellHeight = CellHeight;
        Grid.maxPerLine = CellColumLimit;

        Grid.repositionNow = true;
    }
}
