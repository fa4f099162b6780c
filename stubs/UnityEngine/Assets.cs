// Stand-in for the Unity engine: assets (text, textures, sprites), colliders, cameras, animators and particle
// systems. Nothing is drawn: each holds what the game sets on it.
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
        public override string ToString() { return text; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>A blank placeholder texture.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        internal static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, string name) { return new Sprite { texture = texture, rect = rect, name = name }; }
    }

    public class Collider : Component { public bool enabled { get; set; } = true; }
    public class BoxCollider : Collider { }
    public class Collider2D : Behaviour { }

    public class Camera : Behaviour
    {
        public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>() ?? Object.FindObjectOfType<Camera>(); } }
        public float orthographicSize { get; set; } = 1f;
        public float depth { get; set; }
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

    /// <summary>Holds its parameters and the last state asked for; plays nothing.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string CurrentState { get; private set; }
        public void SetTrigger(string name) { parameters[name] = true; CurrentState = name; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
    }

    /// <summary>Emits nothing; keeps whether it is playing.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public float startLifetime { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public float startSize { get; set; } = 1f;
        public ShapeModule shape { get { return new ShapeModule(this); } }
        internal float shapeRadius = 1f;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public struct ShapeModule
        {
            private readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public float radius { get { return ps.shapeRadius; } set { ps.shapeRadius = value; } }
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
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
