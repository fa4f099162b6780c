// Stand-in for the Unity engine's player loop: object registry, Awake/OnEnable/Start/Update/OnDisable/OnDestroy,
// coroutines, Invoke, deferred Destroy and Instantiate. Time is simulated: every frame adds 1/30 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Coroutine> endOfFrame = new List<Coroutine>();
        private static readonly List<InvokeItem> invokes = new List<InvokeItem>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        /// <summary>Hooks that run once a frame after the behaviours' Update (tween engines and the like).</summary>
        public static event Action AfterUpdate;
        internal static Action pendingSceneLoad;

        private class InvokeItem { public MonoBehaviour target; public string method; public float time; public float repeat; }

        /// <summary>Clears every object and timer and seeds Random afresh: a fresh player (tests call it between runs).</summary>
        public static void Reset()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            objects.Clear(); pendingDestroy.Clear(); coroutines.Clear(); endOfFrame.Clear(); invokes.Clear();
            AfterUpdate = null; BusyCheck = null; pendingSceneLoad = null;
            Time.time = 0; Time.frameCount = 0;
            Random.InitState(new System.Random().Next());
        }

        internal static void Register(GameObject go) { objects.Add(go); }
        /// <summary>Makes the object a prefab asset: outside every scene, never awake, copied by Instantiate.</summary>
        public static void MarkAsAsset(GameObject go) { go.isAsset = true; go.dontDestroy = true; }
        internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.isAsset).ToArray(); }
        public static IEnumerable<GameObject> RootObjects() { return SceneObjects().Where(g => g.transform.parent == null); }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[(type, name)] = m;
            return m;
        }

        internal static bool CallMethod(Object target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object result;
            try { result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return true; }
            // Any message method that returns an IEnumerator is run as a coroutine here, including
            // Update and Awake; Unity does this for Start but states that Update and Awake cannot
            // be coroutines.
            if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            return true;
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            CallMethod(mb, "Awake", null);
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) CallMethod(mb, "OnEnable", null);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            var all = new List<GameObject>();
            Walk(go, all);
            if (active)
            {
                foreach (var g in all)
                {
                    if (!g.activeSelfValue) continue;
                    if (!g.activeInHierarchy) continue;
                    foreach (var c in g.components.ToArray().OfType<MonoBehaviour>())
                    {
                        if (!g.activeInHierarchy) break;
                        if (!c.awoken) Wake(c);
                        else if (c.enabled) CallMethod(c, "OnEnable", null);
                    }
                }
            }
            else
            {
                foreach (var g in all)
                    foreach (var c in g.components.ToArray().OfType<MonoBehaviour>())
                    {
                        if (c.awoken && c.enabled && WasActive(g, go)) CallMethod(c, "OnDisable", null);
                        c.StopAllCoroutines();
                    }
            }
        }
        private static bool WasActive(GameObject g, GameObject changed)
        {
            for (var t = g.transform; t != null; t = t.parent)
            {
                if (t.gameObject == changed) return true;
                if (!t.gameObject.activeSelfValue) return false;
            }
            return true;
        }
        private static void Walk(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var c in go.transform.children.ToArray()) Walk(c.gameObject, all);
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null) return;
            if (!immediate) { if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj); return; }
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Walk(go, all);
                bool active = go.activeInHierarchy;
                foreach (var g in all)
                    foreach (var c in g.components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (active && g.activeInHierarchy && c.awoken && c.enabled) CallMethod(c, "OnDisable", null);
                        c.StopAllCoroutines();
                    }
                foreach (var g in all)
                    foreach (var c in g.components.OfType<MonoBehaviour>().ToArray())
                        if (c.awoken) CallMethod(c, "OnDestroy", null);
                go.transform.parent?.children.Remove(go.transform);
                foreach (var g in all)
                {
                    g.destroyed = true;
                    foreach (var c in g.components) c.destroyed = true;
                }
                objects.RemoveAll(o => o.destroyed);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform here destroys its whole game object; Unity refuses to
                // destroy a Transform component and logs an error instead.
                if (c is Transform) { Destroy(c.gameObject, true); return; }
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) CallMethod(mb, "OnDisable", null);
                    mb.StopAllCoroutines();
                    CallMethod(mb, "OnDestroy", null);
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new InvokeItem { target = mb, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var c = new Coroutine(owner, routine);
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            owner.coroutines.Add(c);
            c.Step();
            if (!c.done) coroutines.Add(c);
            return c;
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            if (pendingSceneLoad != null) { var load = pendingSceneLoad; pendingSceneLoad = null; load(); }
            var live = SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in live)
                if (!mb.started && mb.awoken && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    CallMethod(mb, "Start", null);
                }
            foreach (var mb in live)
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) CallMethod(mb, "Update", null);
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.time + 1e-4f < i.time) continue;
                if (i.repeat > 0) i.time += i.repeat; else invokes.Remove(i);
                if (i.target != null && i.target.gameObject != null) CallMethod(i.target, i.method, null);
                else invokes.Remove(i);
            }
            foreach (var c in coroutines.ToArray())
            {
                if (c.endOfFrame) continue;
                c.Step();
            }
            AfterUpdate?.Invoke();
            foreach (var mb in live)
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) CallMethod(mb, "LateUpdate", null);
            foreach (var c in coroutines.ToArray())
                if (c.endOfFrame) { c.endOfFrame = false; c.Step(); }
            coroutines.RemoveAll(c => c.done);
            foreach (var o in pendingDestroy.ToArray()) Destroy(o, true);
            pendingDestroy.Clear();
            Time.frameCount++;
            Time.time += FrameTime * Time.timeScale;
            Time.unscaledTime += FrameTime;
        }

        /// <summary>How long a coroutine counts as work under way: one still running after that is a
        /// timer that loops for the object's whole life. One that another waits for counts as that one.</summary>
        public const float CoroutineHorizon = 10f;

        private static bool UnderWay(Coroutine c)
        {
            while (c.waitedBy != null && !c.waitedBy.done) c = c.waitedBy;
            return Time.time - c.started < CoroutineHorizon;
        }

        /// <summary>True while a coroutine under way, an Invoke or another hook still has work queued.</summary>
        public static bool Busy { get { return coroutines.Any(c => !c.done && UnderWay(c)) || invokes.Any(i => i.repeat < 0) || pendingSceneLoad != null || BusyCheck?.Invoke() == true; } }
        public static Func<bool> BusyCheck;

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var cloneGo = CloneHierarchy(srcGo, map);
            cloneGo.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, pair.Value, map);
            var t = cloneGo.transform;
            t.localPosition = srcGo.transform.localPosition;
            t.localRotation = srcGo.transform.localRotation;
            t.localScale = srcGo.transform.localScale;
            if (parent != null) t.SetParent(parent, false);
            if (cloneGo.activeInHierarchy) ActiveChanged(cloneGo, true);
            return original is GameObject ? cloneGo : map[original];
        }

        private static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            go.activeSelfValue = src.activeSelfValue;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                if (c is Behaviour b) ((Behaviour)nc).enabledValue = b.enabled;
                map[c] = nc;
            }
            foreach (var child in src.transform.children)
            {
                var cc = CloneHierarchy(child.gameObject, map);
                cc.transform.localPosition = child.localPosition;
                cc.transform.localRotation = child.localRotation;
                cc.transform.localScale = child.localScale;
                cc.transform.parentValue = go.transform; go.transform.children.Add(cc.transform);
            }
            return go;
        }

        private static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
        }

        private static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || depth > 8) return v;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (type.IsSerializable && !type.IsValueType && type.GetConstructor(Type.EmptyTypes) != null && !(v is Delegate))
            {
                var copy = Activator.CreateInstance(type);
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly && !f.IsNotSerialized) f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator Routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, stopped, endOfFrame;
        internal readonly float started = Time.time;
        internal Coroutine waitedBy;
        private float waitUntil = -1;
        private Coroutine waitFor;
        private AsyncOperation waitOp;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; Routine = routine; stack.Push(routine); }

        internal void Step()
        {
            if (done) return;
            if (stopped || owner.destroyed || owner.gameObject == null || owner.gameObject.destroyed) { Finish(); return; }
            if (waitUntil >= 0 && Time.time + 1e-4f < waitUntil) return;
            if (waitFor != null && !waitFor.done) return;
            if (waitOp != null && !waitOp.isDone) return;
            waitUntil = -1; waitFor = null; waitOp = null;
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(); return; }
                if (stopped) { Finish(); return; }
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y == null) return;
                if (y is WaitForSeconds w) { waitUntil = Time.time + w.seconds; return; }
                if (y is WaitForEndOfFrame) { endOfFrame = true; return; }
                if (y is Coroutine c) { if (!c.done) { waitFor = c; c.waitedBy = this; return; } continue; }
                if (y is AsyncOperation op) { if (!op.isDone) { waitOp = op; return; } continue; }
                if (y is IEnumerator nested)
                {
                    if (y is CustomYieldInstruction cy && !cy.keepWaiting) continue;
                    stack.Push(nested);
                    if (y is CustomYieldInstruction) return;
                    continue;
                }
                return;
            }
            Finish();
        }

        private void Finish() { done = true; owner.coroutines.Remove(this); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Only isDone and progress are kept; Unity's AsyncOperation also has allowSceneActivation,
        /// priority and the completed event.
        /// </summary>
        public float progress { get; internal set; }
    }

}
