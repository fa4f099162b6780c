// Stand-in for NGUI (UI toolkit): EventDelegate, the callback entries of onClick/onChange/onSubmit/onFinished lists.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>One entry of an NGUI event list: a delegate, or a behaviour and the name of its method (with fixed arguments).</summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    /// <summary>Arguments for a method taken by name (what the inspector's parameter fields would hold).</summary>
    public object[] parameters;
    [NonSerialized] private Callback callback;

    public EventDelegate() { }
    /// <summary>A delegate to a behaviour's own method is also kept as target and method name, so a copied object calls its own copy.</summary>
    public EventDelegate(Callback call)
    {
        callback = call;
        if (call.Target is MonoBehaviour mb && !call.Method.Name.Contains("<"))
        {
            target = mb;
            methodName = call.Method.Name;
        }
    }
    public EventDelegate(MonoBehaviour target, string methodName, params object[] parameters)
    {
        this.target = target;
        this.methodName = methodName;
        this.parameters = parameters;
    }

    /// <summary>Runs the callback, or calls the named method on the target. False when there is nothing to run.</summary>
    public bool Execute()
    {
        if (callback != null)
        {
            // A callback bound to a destroyed behaviour is skipped, as NGUI does.
            if (callback.Target is UnityEngine.Object o && o == null) return false;
            callback();
            return true;
        }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        var args = parameters ?? new object[0];
        for (var t = target.GetType(); t != null; t = t.BaseType)
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != methodName || m.GetParameters().Length != args.Length) continue;
                try { m.Invoke(target, args); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                return true;
            }
        Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName);
        return false;
    }

    /// <summary>Runs every delegate of the list in order (the list may change while it runs).</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray())
            if (d != null) d.Execute();
    }
}
