using System;
using System.Collections.Generic;
using System.Diagnostics;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Shared helpers: the current time, instancing under a parent, clearing and toggling children.
/// </summary>
public static class TormenexStatic
{
    private static readonly DateTime EpochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>Seconds since the Unix epoch, in UTC.</summary>
    public static double GetCurTime()
    {
        return (DateTime.UtcNow - EpochStart).TotalSeconds;
    }

    /// <summary>A copy of the prefab as a child of parent, on the parent's layer.</summary>
    public static GameObject InstantiateInParent(this GameObject prefab, Transform parent)
    {
        var go = Object.Instantiate(prefab, parent, false);
        go.layer = parent.gameObject.layer;
        return go;
    }

    /// <summary>A copy of the prefab at the Resources path, as a child of parent.</summary>
    public static GameObject InstantiateInParent(string resourcePath, Transform parent)
    {
        var prefab = Resources.Load<GameObject>(resourcePath);
        if (prefab == null)
        {
            UnityEngine.Debug.LogError("No prefab " + resourcePath);
            return null;
        }
        return InstantiateInParent(prefab, parent);
    }

    /// <summary>Moves the object under parent, keeping its local position, at scale one.</summary>
    public static void SetToParent(this GameObject go, Transform parent)
    {
        go.transform.SetParent(parent, false);
        go.transform.localScale = Vector3.one;
        go.layer = parent.gameObject.layer;
    }

    public static void SetAsParent(this Transform child, Transform parent)
    {
        SetToParent(child.gameObject, parent);
    }

    public static void DestroyChildrens(this Transform parent)
    {
        foreach (Transform child in parent)
        {
            child.SetParent(null, false);
            Object.Destroy(child.gameObject);
        }
    }

    public static void Destroy(GameObject go)
    {
        Object.Destroy(go);
    }

    /// <summary>Activates the given element and deactivates the others.</summary>
    public static void ToogleElements(this IList<GameObject> elements, GameObject active)
    {
        foreach (var element in elements)
            if (element != null) element.SetActive(element == active);
    }

    /// <summary>The first component of the object (or, with inChildren, of its children too) that
    /// implements T, or null.</summary>
    public static T As<T>(this Component component, bool inChildren) where T : class
    {
        var all = AsMass<T>(component, inChildren);
        return all.Count > 0 ? all[0] : null;
    }

    /// <summary>Every component of the object (or, with inChildren, of its children too) that
    /// implements T.</summary>
    public static List<T> AsMass<T>(this Component component, bool inChildren) where T : class
    {
        var components = inChildren ? component.GetComponentsInChildren<Component>(true) : component.GetComponents<Component>();
        var result = new List<T>();
        foreach (var c in components)
        {
            var t = c as T;
            if (t != null) result.Add(t);
        }
        return result;
    }

    /// <summary>How long the action takes, in seconds.</summary>
    public static float TimeCheck(Action action)
    {
        var watch = Stopwatch.StartNew();
        action();
        return (float)watch.Elapsed.TotalSeconds;
    }

    /// <summary>A deep copy through a JSON round trip.</summary>
    public static T CloneJson<T>(T source)
    {
        return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
    }
}
