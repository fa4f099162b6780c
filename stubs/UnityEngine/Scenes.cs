// Stand-in for the Unity engine's scene manager: scenes are built by builders that the player registers by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>The scenes in build order, each with the builder that creates its objects.</summary>
        public static readonly List<KeyValuePair<string, Action>> Scenes = new List<KeyValuePair<string, Action>>();
        private static Scene active;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static void Register(string name, Action builder) { Scenes.RemoveAll(s => s.Key == name); Scenes.Add(new KeyValuePair<string, Action>(name, builder)); }
        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
        public static void LoadScene(int index) { LoadScene(Scenes[index].Key); }
        /// <summary>
        /// mode is never read, so Additive still destroys the old scene's objects, unlike Unity,
        /// which keeps them.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Engine.pendingSceneLoad = () => Load(name, op);
        }
        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            Engine.pendingSceneLoad = () => Load(name, op);
            return op;
        }

        /// <summary>Builds a scene now: the objects of the old one go (but those kept by DontDestroyOnLoad).</summary>
        public static void Load(string name, AsyncOperation op = null)
        {
            int index = Scenes.FindIndex(s => s.Key == name);
            if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (var root in Engine.RootObjects().ToArray())
                if (!root.dontDestroy) Object.DestroyImmediate(root);
            var old = active;
            active = new Scene { name = name, buildIndex = index };
            Scenes[index].Value();
            if (op != null) { op.isDone = true; op.progress = 1; }
            foreach (var root in Engine.RootObjects().ToArray())
                if (root.dontDestroy) root.BroadcastMessage("OnLevelWasLoaded", index);
            activeSceneChanged?.Invoke(old, active);
        }
    }
}
