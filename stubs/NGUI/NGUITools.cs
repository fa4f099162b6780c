// Stand-in for NGUI (UI toolkit): NGUITools (children, activation, destruction) and RealTime.
using UnityEngine;

public static class NGUITools
{
    /// <summary>Creates an empty child under the parent, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject("GameObject");
        Attach(parent, go);
        return go;
    }

    /// <summary>Instantiates the prefab under the parent, at the parent's origin with unit scale, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (prefab == null) return AddChild(parent);
        var go = parent != null ? Object.Instantiate(prefab, parent.transform, false) : Object.Instantiate(prefab);
        Attach(parent, go);
        return go;
    }

    private static void Attach(GameObject parent, GameObject go)
    {
        var t = go.transform;
        if (parent != null)
        {
            if (t.parent != parent.transform) t.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    /// <summary>
    /// Activates or deactivates the object. Activating an object whose children are all inactive also activates
    /// those children (and so on down), so that content built with everything switched off comes up whole.
    /// </summary>
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    private static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        if (t.childCount == 0) return;
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0; i < t.childCount; i++) Activate(t.GetChild(i));
    }

    /// <summary>Destroys the object; a GameObject first leaves its parent so that grids and lists stop counting it at once.</summary>
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.SetParent(null);
        Object.Destroy(obj);
    }

    /// <summary>Destroys every child of the transform.</summary>
    public static void DestroyChildren(this Transform t)
    {
        if (t == null) return;
        for (int i = t.childCount - 1; i >= 0; i--) Destroy(t.GetChild(i).gameObject);
    }

    /// <summary>Tells the widgets in the object's hierarchy that their parent changed: they keep no panel here, so nothing changes.</summary>
    public static void MarkParentAsChanged(GameObject go) { }
}

/// <summary>Time that ignores Time.timeScale.</summary>
public static class RealTime
{
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
