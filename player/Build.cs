using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Helpers for the scene and prefab builders: objects are made inactive, their serialized fields
    /// filled, and only then switched on, so that they wake as Unity wakes a loaded scene.
    /// </summary>
    public static class Build
    {
        /// <summary>A new object under the parent (a root when null), inactive if it is a root.</summary>
        public static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent == null) go.SetActive(false);
            else go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>A child object carrying the component, with its fields filled by the general rule.</summary>
        public static T Child<T>(Transform parent, string name) where T : Component
        {
            var go = Obj(name, parent);
            var c = go.GetComponent<T>() ?? go.AddComponent<T>();
            Fill(c);
            return c;
        }

        /// <summary>The component added to the object, with its fields filled by the general rule.</summary>
        public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
        {
            var c = go.AddComponent<T>();
            set?.Invoke(c);
            Fill(c);
            return c;
        }

        /// <summary>
        /// The general rule: a null serialized field of a GameObject or Component type gets a child
        /// object named after the field, carrying that component (filled the same way).
        /// </summary>
        public static void Fill(Component c, int depth = 0)
        {
            if (depth > 4) return;
            foreach (var f in SerializedFields(c.GetType()))
            {
                var type = f.FieldType;
                var value = f.GetValue(c);
                if (value is UnityEngine.Object o && o != null) continue;
                // As Unity deserializes them: arrays, lists and plain serializable classes are never null.
                if (value == null && type.IsArray)
                    f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                else if (value == null && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(type));
                else if (value == null && type.IsClass && type.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null)
                    f.SetValue(c, Activator.CreateInstance(type));
                else if (type == typeof(GameObject))
                    f.SetValue(c, Obj(f.Name, c.transform));
                else if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(SimpleWindow).IsAssignableFrom(type))
                {
                    var go = Obj(f.Name, c.transform);
                    var child = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    f.SetValue(c, child);
                    if (!(child is Transform)) Fill(child, depth + 1);
                }
            }
        }

        public static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
                        yield return f;
        }

        /// <summary>Count children under the parent, each carrying the component, filled by the general rule.</summary>
        public static T[] Many<T>(Transform parent, string name, int count) where T : Component
        {
            return Enumerable.Range(0, count).Select(i => Child<T>(parent, name + i)).ToArray();
        }

        /// <summary>A button as the game's windows carry them: a collider, the base button that runs
        /// the IDoLogic parts of the object, and the parts given.</summary>
        public static GameObject Button(Transform parent, string name, params Type[] logic)
        {
            var go = Obj(name, parent);
            go.AddComponent<BoxCollider>();
            go.AddComponent<UIEcButtonBaseNgui>().IsCheckForClick = false;
            foreach (var t in logic) Fill(go.AddComponent(t));
            return go;
        }

        /// <summary>A button that calls a method of a component (as an NGUI event delegate).</summary>
        public static GameObject Button(Transform parent, string name, MonoBehaviour target, string method)
        {
            var go = Button(parent, name, typeof(UIEventTriggerEc));
            go.GetComponent<UIEventTriggerEc>().onClick.Add(new EventDelegate(target, method));
            return go;
        }

        /// <summary>A window of the game: a SimpleWindow with its panel, named, hidden until opened.</summary>
        public static T Window<T>(Transform parent, WindowNames name, int group = 0, Action<T> set = null) where T : SimpleWindow
        {
            var go = Obj(name.ToString(), parent);
            var panel = go.AddComponent<UIPanel>();
            go.transform.localPosition = new Vector3(0, -5000, 0);
            return Add<T>(go, w =>
            {
                w.PanelUI = panel;
                w.WindowName = name;
                w.GroupID = group;
                set?.Invoke(w);
            });
        }

        /// <summary>A prefab: built once, kept out of the scene, copied by Instantiate and the pools.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            var go = new GameObject(name);
            Engine.MarkAsAsset(go);
            build(go);
            return go;
        }

        /// <summary>Switches the roots on, in order: each wakes with its children.</summary>
        public static void Wake(params GameObject[] roots)
        {
            foreach (var r in roots) r.SetActive(true);
        }
    }
}
