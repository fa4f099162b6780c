// Stand-in for the Unity engine: Time, Debug, PlayerPrefs, Application, Resources, SystemInfo, Screen and attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        /// <summary>
        /// Gives the time at the start of the frame, whereas Unity's realtimeSinceStartup keeps
        /// advancing within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Always false here. Unity gives true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }
        public static event Action<string, LogType> Logged;
        private static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            Console.Error.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            Logged?.Invoke(text, type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception e) { Write(LogType.Exception, e); }
    }

    /// <summary>Prefs kept in a JSON file: UNITY_PLAYERPREFS names it, else ~/.match3/playerprefs.json.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        public static string FilePath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                return string.IsNullOrEmpty(env) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".match3", "playerprefs.json") : env;
            }
        }
        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var kv in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, object>())
                        values[kv.Key] = kv.Value is long l ? (object)(int)l : kv.Value is double d ? (object)(float)d : kv.Value;
                AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
                return values;
            }
        }
        /// <summary>Forgets what was read, so the next call reads the file again (a restart).</summary>
        public static void Reload() { values = null; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }
        public static void Save()
        {
            if (values == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
        }
    }

    public enum SystemLanguage { English, Russian, German, French, Spanish, Italian, Portuguese, Chinese, Japanese, Korean, Turkish, Arabic, Unknown }
    public static class Application
    {
        /// <summary>
        /// Always true, unlike Unity, which gives false in edit mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>UNITY_PERSISTENT_DATA names the folder (as a full path, as Unity gives it), else ~/.match3/data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA");
                var path = string.IsNullOrEmpty(env) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".match3", "data") : Path.GetFullPath(env);
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>Every address the game asked to open, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Only records and prints the address, whereas Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Console.Error.WriteLine("OpenURL: " + url); }
        public static bool QuitRequested { get; private set; }
        /// <summary>
        /// Sets a flag and saves prefs but keeps running, whereas Unity's Quit ends the player
        /// outside the editor.
        /// </summary>
        public static void Quit() { QuitRequested = true; PlayerPrefs.Save(); }
        public static void ExternalEval(string script) { }
        /// <summary>
        /// Writes no file, unlike Unity, which saves a PNG of the screen.
        /// </summary>
        public static void CaptureScreenshot(string filename) { }
    }

    public static class SystemInfo
    {
        /// <summary>UNITY_DEVICE_ID names this device, else a fixed id.</summary>
        public static string deviceUniqueIdentifier { get { return Environment.GetEnvironmentVariable("UNITY_DEVICE_ID") ?? "local-device"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return "None"; } }
        public static string graphicsDeviceVersion { get { return "None"; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 and settable here, whereas Unity's width and height are read-only
        /// and follow the window.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
    }
    public static class SleepTimeout { public const int NeverSleep = -1; }

    /// <summary>Assets by path under the Resources folder next to the program: ScriptableObjects and TextAssets from
    /// JSON and text files, prefabs from the builders the player registers, blank textures and sprites.</summary>
    public static class Resources
    {
        public static readonly Dictionary<string, Func<GameObject>> PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        /// <summary>Builders for every prefab under a folder (key ending in '/'), given the path.</summary>
        public static readonly Dictionary<string, Func<string, GameObject>> PrefabFolders = new Dictionary<string, Func<string, GameObject>>();
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type type)
        {
            var key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out var cached) && cached != null) return cached;
            var obj = LoadNew(path, type);
            if (obj != null) cache[key] = obj;
            return obj;
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
        /// <summary>
        /// Loads synchronously and returns an already finished request, whereas Unity's request
        /// completes over later frames.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1 }; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }

        private static string FindFile(string path, params string[] exts)
        {
            foreach (var e in exts)
            {
                var f = Path.Combine(Root, path + e);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        private static Object LoadNew(string path, Type type)
        {
            if (typeof(GameObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
            {
                Func<GameObject> build;
                if (!PrefabBuilders.TryGetValue(path, out build))
                    foreach (var folder in PrefabFolders)
                        if (path.StartsWith(folder.Key)) { var f = folder.Value; build = () => f(path); }
                if (build != null)
                {
                    var go = build();
                    go.isAsset = true;
                    go.dontDestroy = true;
                    go.name = Path.GetFileName(path);
                    if (typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                    return go;
                }
                if (type != typeof(Object)) return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
            {
                var file = FindFile(path, ".json", ".asset");
                if (file == null) return null;
                // An untyped load of a text file gives its TextAsset, as Unity's does.
                if (!typeof(ScriptableObject).IsAssignableFrom(type)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
                var json = File.ReadAllText(file);
                var actual = type;
                var so = ScriptableObject.CreateInstance(actual);
                JsonConvert.PopulateObject(json, so, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
                so.name = Path.GetFileName(path);
                return so;
            }
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                var file = FindFile(path, ".txt", ".json", ".bytes", ".xml", ".csv", "");
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            // A blank 2 by 2 texture or sprite comes back even when no file exists, whereas Unity
            // gives null for a missing asset.
            if (typeof(Texture2D).IsAssignableFrom(type)) return new Texture2D(2, 2) { name = Path.GetFileName(path) };
            if (typeof(Sprite).IsAssignableFrom(type)) return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero, Path.GetFileName(path));
            return null;
        }
    }

    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type t0) { m_Type0 = t0; }
    }
    public class PropertyAttribute : Attribute { }
}
