// Stand-in for the Unity engine: assets (text, textures, sprites, materials, sound clips), renderers, cameras,
// animators and particle systems. Nothing is drawn or heard: each holds what the game sets on it.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        public TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
    public enum TextureFormat { Alpha8, RGB24, RGBA32, ARGB32 }

    /// <summary>A blank placeholder texture.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, texture?.name); }
        internal static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, string name) { return new Sprite { texture = texture, rect = rect, name = name }; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source?.shader; color = source?.color ?? Color.white; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        private readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public void SetColor(string name, Color value) { props[name] = value; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return props.TryGetValue(name, out var v) ? (float)v : 0; }
    }

    public class AudioClip : Object { public float length { get; set; } }
    public class Mesh : Object { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        private Material material_;
        public Material material { get { return material_ ?? (material_ = new Material((Shader)null)); } set { material_ = value; } }
        public Material[] materials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }
    public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get; set; } }

    public class Collider : Component { public bool enabled { get; set; } = true; }
    public class BoxCollider : Collider { public Vector3 size { get; set; } public Vector3 center { get; set; } }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } }

    public class Camera : Behaviour
    {
        public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>() ?? Object.FindObjectOfType<Camera>(); } }
        public static Camera current { get { return main; } }
        public float orthographicSize { get; set; } = 1f;
        public bool orthographic { get; set; } = true;
        public float depth { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        // An orthographic camera: one world unit is Screen.height / (2 * orthographicSize) pixels, centred on the screen.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var s = Screen.height / (2f * orthographicSize); var c = transform.position;
            return new Vector3((p.x - c.x) * s + Screen.width / 2f, (p.y - c.y) * s + Screen.height / 2f, p.z - c.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var s = Screen.height / (2f * orthographicSize); var c = transform.position;
            return new Vector3((p.x - Screen.width / 2f) / s + c.x, (p.y - Screen.height / 2f) / s + c.y, p.z + c.z);
        }
    }

    public class Light : Behaviour { public float intensity { get; set; } public Color color { get; set; } }

    /// <summary>Holds its parameters and the last state asked for; plays nothing.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public string CurrentState { get; private set; }
        public void SetTrigger(string name) { parameters[name] = true; CurrentState = name; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && v is bool b && b; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) && v is float f ? f : 0; }
        public void Play(string stateName) { CurrentState = stateName; }
        public void Play(string stateName, int layer) { CurrentState = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { CurrentState = stateName; }
    }

    public class AnimationState { public float speed = 1f; public float time; public float length; public string name; }
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public AnimationClip clip { get; set; }
        public bool Play() { isPlaying = false; return true; }
        public bool Play(string name) { isPlaying = false; return true; }
        public void Stop() { isPlaying = false; }
        public bool IsPlaying(string name) { return false; }
        public AnimationState this[string name] { get { return new AnimationState { name = name }; } }
    }
    public class AnimationClip : Object { public float length { get; set; } }

    /// <summary>Emits nothing; keeps whether it is playing.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float duration { get; set; } = 1f;
        public bool loop { get; set; }
        public float startLifetime { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public MainModule main { get { return new MainModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        internal float shapeRadius = 1f;
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public bool IsAlive() { return isPlaying; }
        public bool IsAlive(bool withChildren) { return isPlaying; }
        public struct MainModule
        {
            private readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.duration; } set { ps.duration = value; } }
            public bool loop { get { return ps.loop; } set { ps.loop = value; } }
            public MinMaxGradient startColor { get { return new MinMaxGradient(ps.startColor); } set { ps.startColor = value.color; } }
            public MinMaxCurve startLifetime { get { return ps.startLifetime; } set { ps.startLifetime = value.constant; } }
            public MinMaxCurve startSize { get { return ps.startSize; } set { ps.startSize = value.constant; } }
        }
        public struct ShapeModule
        {
            private readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public float radius { get { return ps.shapeRadius; } set { ps.shapeRadius = value; } }
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color c) { color = c; }
            public static implicit operator MinMaxGradient(Color c) { return new MinMaxGradient(c); }
        }
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float c) { constant = c; }
            public static implicit operator MinMaxCurve(float c) { return new MinMaxCurve(c); }
        }
    }
    public class ParticleSystemRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time { get; set; } public void Clear() { } }

    /// <summary>An audio device stand-in: plays nothing, keeps what it was asked.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float v) { }
    }
    public class AudioListener : Behaviour { public static float volume { get; set; } = 1f; public static bool pause { get; set; } }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1, Mouse2 }

    /// <summary>No device: no key is held and no touch is down; the player drives NGUI's camera directly.</summary>
    public static class Input
    {
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetKey(string key) { return false; }
        public static bool GetKeyDown(string key) { return false; }
        public static bool GetKeyUp(string key) { return false; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
    }


    /// <summary>The immediate-mode GUI: nothing is drawn, so no button is pressed, except by a test.</summary>
    public static class GUI
    {
        /// <summary>Test-only hook (nothing in the game uses it): a button whose text is in the set is
        /// pressed once, in the next OnGUI pass that draws it.</summary>
        public static readonly HashSet<string> PressedForTest = new HashSet<string>();

        public static bool Button(Rect position, string text) { return PressedForTest.Remove(text); }
    }
}
