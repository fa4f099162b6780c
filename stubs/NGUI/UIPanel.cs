// Stand-in for NGUI (UI toolkit): UIPanel, UIDragScrollView, UICenterOnChild, UIWrapContent (a clipped panel that scrolls).
using System.Collections.Generic;
using UnityEngine;

/// <summary>A clipped panel. It scrolls by moving itself while its clip offset moves the other way, so the visible window stays put.</summary>
public class UIPanel : MonoBehaviour
{
    /// <summary>Centre of the visible (clipped) area in the panel's own space.</summary>
    public Vector2 clipOffset;

    /// <summary>Scrolls the content by d (panel-local units): the panel moves by d and the visible area moves back by d.</summary>
    internal void Scroll(Vector2 d)
    {
        var s = transform.localScale;
        transform.localPosition += new Vector3(d.x * s.x, d.y * s.y, 0);
        clipOffset -= d;
    }

    /// <summary>World position of the visible area's centre.</summary>
    internal Vector3 worldCenter { get { return transform.TransformPoint(new Vector3(clipOffset.x, clipOffset.y, 0)); } }
}

/// <summary>Lets a drag on this object scroll the panel that holds it.</summary>
public class UIDragScrollView : MonoBehaviour
{
    private bool dragged;

    private void OnPress(bool pressed)
    {
        if (!enabled) return;
        if (pressed) { dragged = false; return; }
        if (!dragged) return;
        dragged = false;
        // The drag is over: centring helpers under the panel snap to the nearest item.
        var panel = GetComponentInParent<UIPanel>();
        if (panel == null) return;
        foreach (var c in panel.GetComponentsInChildren<UICenterOnChild>())
            if (c.enabled) c.Recenter();
    }

    private void OnDrag(Vector2 delta)
    {
        if (!enabled) return;
        var panel = GetComponentInParent<UIPanel>();
        if (panel == null || UICamera.currentTouch == null) return;
        // The screen delta as a move in the panel's own space.
        var pos = UICamera.currentTouch.pos;
        var a = panel.transform.InverseTransformPoint(UICamera.ScreenToWorld(pos - delta, panel.transform.position.z));
        var b = panel.transform.InverseTransformPoint(UICamera.ScreenToWorld(pos, panel.transform.position.z));
        panel.Scroll(new Vector2(b.x - a.x, b.y - a.y));
        dragged = true;
    }
}

/// <summary>Scrolls the panel above so that a chosen child of this object sits at the centre of the visible area.</summary>
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);
    [System.NonSerialized] public OnCenterCallback onCenter;
    public GameObject centeredObject { get; private set; }

    private void OnEnable() { Recenter(); }

    /// <summary>Centres on the active child nearest to the visible centre.</summary>
    public void Recenter()
    {
        var panel = GetComponentInParent<UIPanel>();
        if (panel == null) return;
        var center = panel.worldCenter;
        Transform best = null;
        float bestDist = float.MaxValue;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            float d = (child.position - center).sqrMagnitude;
            if (d < bestDist) { bestDist = d; best = child; }
        }
        if (best != null) CenterOn(best);
    }

    public void CenterOn(Transform target)
    {
        if (target == null) return;
        var panel = GetComponentInParent<UIPanel>();
        if (panel != null)
        {
            var local = panel.transform.InverseTransformPoint(target.position);
            panel.Scroll(panel.clipOffset - new Vector2(local.x, local.y));
        }
        centeredObject = target.gameObject;
        if (onCenter != null) onCenter(centeredObject);
    }
}

/// <summary>
/// Reuses a few rows for a long list: the children stand itemSize apart along the list, and a child that scrolls
/// more than half the list's length away from the visible centre jumps to the other end and is initialized again.
/// realIndex is the row's place in the list: along y (so 0, -1, -2, ... downwards).
/// </summary>
public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);
    public int itemSize = 100;
    [System.NonSerialized] public OnInitializeItem onInitializeItem;

    private readonly List<Transform> children = new List<Transform>();
    private Vector2 lastClip;

    private void Start()
    {
        SortBasedOnScrollMovement();
        WrapContent();
    }

    private void Update()
    {
        var panel = GetComponentInParent<UIPanel>();
        if (panel != null && panel.clipOffset != lastClip) WrapContent();
    }

    /// <summary>Orders the children along the list and lines them up from the first place.</summary>
    public void SortBasedOnScrollMovement()
    {
        children.Clear();
        foreach (Transform t in transform) if (t.gameObject.activeSelf) children.Add(t);
        children.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        for (int i = 0; i < children.Count; i++)
        {
            var p = children[i].localPosition;
            children[i].localPosition = new Vector3(0, -i * itemSize, p.z);
            UpdateItem(children[i], i);
        }
    }

    /// <summary>Moves rows that left the visible stretch to the other end of the list.</summary>
    public void WrapContent()
    {
        var panel = GetComponentInParent<UIPanel>();
        if (panel == null || children.Count == 0) return;
        lastClip = panel.clipOffset;
        var c = transform.InverseTransformPoint(panel.worldCenter);
        float center = c.y;
        float extents = itemSize * children.Count * 0.5f;
        for (int i = 0; i < children.Count; i++)
        {
            var t = children[i];
            var p = t.localPosition;
            float along = p.y;
            if (along - center >= -extents && along - center <= extents) continue;
            while (along - center < -extents) along += extents * 2;
            while (along - center > extents) along -= extents * 2;
            t.localPosition = new Vector3(p.x, along, p.z);
            UpdateItem(t, i);
        }
    }

    private void UpdateItem(Transform item, int index)
    {
        if (onInitializeItem == null) return;
        int real = Mathf.RoundToInt(item.localPosition.y / itemSize);
        onInitializeItem(item.gameObject, index, real);
    }
}
