// Stand-in for the Unify community "Advanced CSharp Messenger": string-named events with 0..2 typed arguments (delegates in src/Callback.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Listeners are kept per event name in the order they were added. Broadcast calls, in that order, every listener of
/// the name whose delegate type is the broadcast's (Callback, Callback&lt;T&gt;, ...). A listener of another signature is
/// not called: Broadcast logs one Debug.LogError per such listener naming the event, the broadcast's signature and the
/// listener's, and goes on (the original threw). AddListener with a signature different from the name's existing
/// listeners logs the same kind of error but still adds the listener. RemoveListener of a listener that isn't there
/// logs a warning. A broadcast with no listener does nothing. Listeners live until removed: nothing is dropped on
/// scene loads; Cleanup() empties the table (tests call it between runs).
/// </summary>
public static class Messenger
{
    private static readonly Dictionary<string, List<Delegate>> eventTable = new Dictionary<string, List<Delegate>>();

    public static void AddListener(string eventType, Callback handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Callback<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Callback<T, U> handler) { Add(eventType, handler); }

    public static void RemoveListener(string eventType, Callback handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Callback<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) { Remove(eventType, handler); }

    public static void Broadcast(string eventType)
    {
        foreach (var d in Listeners(eventType, typeof(Callback))) ((Callback)d)();
    }
    public static void Broadcast<T>(string eventType, T arg1)
    {
        foreach (var d in Listeners(eventType, typeof(Callback<T>))) ((Callback<T>)d)(arg1);
    }
    public static void Broadcast<T, U>(string eventType, T arg1, U arg2)
    {
        foreach (var d in Listeners(eventType, typeof(Callback<T, U>))) ((Callback<T, U>)d)(arg1, arg2);
    }

    /// <summary>Empties the listener table.</summary>
    public static void Cleanup() { eventTable.Clear(); }

    private static void Add(string eventType, Delegate handler)
    {
        if (handler == null) return;
        if (!eventTable.TryGetValue(eventType, out var list)) eventTable[eventType] = list = new List<Delegate>();
        var other = list.FirstOrDefault(d => d.GetType() != handler.GetType());
        if (other != null)
            Debug.LogError("Messenger: AddListener for event \"" + eventType + "\" with signature " + Signature(handler.GetType()) +
                           " while its listeners have signature " + Signature(other.GetType()));
        list.Add(handler);
    }

    private static void Remove(string eventType, Delegate handler)
    {
        if (handler != null && eventTable.TryGetValue(eventType, out var list))
        {
            int i = list.FindIndex(d => d.Equals(handler));
            if (i >= 0)
            {
                list.RemoveAt(i);
                if (list.Count == 0) eventTable.Remove(eventType);
                return;
            }
        }
        Debug.LogWarning("Messenger: RemoveListener for event \"" + eventType + "\": no such listener " + (handler == null ? "null" : Signature(handler.GetType())));
    }

    private static List<Delegate> Listeners(string eventType, Type broadcast)
    {
        var result = new List<Delegate>();
        if (!eventTable.TryGetValue(eventType, out var list)) return result;
        foreach (var d in list.ToArray())
        {
            if (d.GetType() == broadcast) result.Add(d);
            else Debug.LogError("Messenger: Broadcast of event \"" + eventType + "\" with signature " + Signature(broadcast) +
                                " but a listener has signature " + Signature(d.GetType()) + " (" + d.Method.DeclaringType?.Name + "." + d.Method.Name + "): not called");
        }
        return result;
    }

    private static string Signature(Type t)
    {
        if (!t.IsGenericType) return t.Name;
        return t.Name.Substring(0, t.Name.IndexOf('`')) + "<" + string.Join(", ", t.GetGenericArguments().Select(a => Signature(a))) + ">";
    }
}
