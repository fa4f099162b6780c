// Stand-in for NGUI (UI toolkit): UIGrid, which lays out its children in cells, in their order under the grid.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Cells per row; 0 puts every child on one line.</summary>
    public int maxPerLine;
    /// <summary>Inactive children take no cell.</summary>
    public bool hideInactive = true;
    /// <summary>The point of the laid-out cells' centres that sits at the grid's origin.</summary>
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    /// <summary>Set it to have the grid lay out its children on its next update.</summary>
    public bool repositionNow;

    private void Start() { Reposition(); }

    private void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>The children that take cells, in order.</summary>
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        return list;
    }

    public Transform GetChild(int index)
    {
        var list = GetChildList();
        return index >= 0 && index < list.Count ? list[index] : null;
    }

    /// <summary>Puts the n-th child in cell n, rows going down; the first cell at the grid's origin
    /// when the pivot is TopLeft, else the cells shifted so that their pivot point sits there.</summary>
    public void Reposition()
    {
        repositionNow = false;
        var list = GetChildList();
        int cols = 0, rows = 0;
        for (int i = 0; i < list.Count; i++)
        {
            int col = maxPerLine > 0 ? i % maxPerLine : i;
            int row = maxPerLine > 0 ? i / maxPerLine : 0;
            cols = Mathf.Max(cols, col);
            rows = Mathf.Max(rows, row);
            var z = list[i].localPosition.z;
            list[i].localPosition = new Vector3(col * cellWidth, -row * cellHeight, z);
        }
        float fx = (int)pivot % 3 / 2f * cols * cellWidth, fy = -((int)pivot / 3) / 2f * rows * cellHeight;
        foreach (var t in list) t.localPosition -= new Vector3(fx, fy, 0);
    }
}
