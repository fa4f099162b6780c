// Stand-in for NGUI (UI toolkit): UICamera, the event system that carries a touch to OnPress/OnDrag/OnClick/OnSelect.
using UnityEngine;

/// <summary>
/// There is no pointer device: a console player or a test names the touched object through the static
/// Press/Drag/DragTo/Release/Click calls, and UICamera carries that touch (lastHit, currentTouch) to the messages it sends.
/// </summary>
public class UICamera : MonoBehaviour
{
    /// <summary>Where the touch meets the UI, in world space, and what it hit.</summary>
    public struct Hit
    {
        public Vector3 point;
        public Transform transform;
    }

    /// <summary>One finger: screen position in pixels, the last move, the move since the press, and the objects it touches.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public bool dragStarted;
    }

    /// <summary>The last place a touch hit the UI.</summary>
    public static Hit lastHit;
    /// <summary>The touch whose event is being sent (null between events, as in NGUI).</summary>
    public static MouseOrTouch currentTouch;
    public static Vector2 lastTouchPosition;
    public static GameObject hoveredObject;
    /// <summary>A touch that moved further than this many pixels since its press is a drag, not a click.</summary>
    public static float clickThreshold = 10f;

    private static MouseOrTouch touch;
    private static GameObject selected;

    /// <summary>The object that has the focus (an input field being typed into); changing it sends OnSelect(false) and OnSelect(true).</summary>
    public static GameObject selectedObject
    {
        get { return selected; }
        set
        {
            if (selected == value) return;
            var old = selected;
            selected = value;
            if (old != null) Notify(old, "OnSelect", false);
            if (value != null) Notify(value, "OnSelect", true);
        }
    }

    /// <summary>The camera that maps screen pixels to the UI: the one carrying an active UICamera, else the main camera.</summary>
    public static Camera eventCamera
    {
        get
        {
            foreach (var c in Object.FindObjectsOfType<UICamera>())
            {
                var cam = c.GetComponent<Camera>();
                if (cam != null) return cam;
            }
            return Camera.main;
        }
    }

    public static Vector2 WorldToScreen(Vector3 world)
    {
        var cam = eventCamera;
        var p = cam != null ? cam.WorldToScreenPoint(world) : world;
        return new Vector2(p.x, p.y);
    }

    public static Vector3 ScreenToWorld(Vector2 screen, float z)
    {
        var cam = eventCamera;
        var p = cam != null ? cam.ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0)) : new Vector3(screen.x, screen.y, 0);
        return new Vector3(p.x, p.y, z);
    }

    /// <summary>Whether a touch can hit the object: it is active, and if it has colliders, one of them is enabled.</summary>
    public static bool CanReceive(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        var colliders = go.GetComponents<Collider>();
        var colliders2D = go.GetComponents<Collider2D>();
        if (colliders.Length == 0 && colliders2D.Length == 0) return true;
        foreach (var c in colliders) if (c.enabled) return true;
        foreach (var c in colliders2D) if (c.enabled) return true;
        return false;
    }

    /// <summary>A finger goes down on the object's centre.</summary>
    public static bool Press(GameObject go) { return go != null && Press(go, go.transform.position); }

    /// <summary>A finger goes down on the object at a world point: the object gets the focus (OnSelect) and OnPress(true).</summary>
    public static bool Press(GameObject go, Vector3 worldPoint)
    {
        if (touch != null) Release();
        if (!CanReceive(go)) return false;
        var pos = WorldToScreen(worldPoint);
        touch = new MouseOrTouch { pos = pos, lastPos = pos, current = go, pressed = go };
        lastHit = new Hit { point = worldPoint, transform = go.transform };
        lastTouchPosition = pos;
        hoveredObject = go;
        currentTouch = touch;
        selectedObject = go;
        Notify(go, "OnPress", true);
        currentTouch = null;
        return true;
    }

    /// <summary>The finger that is down moves by delta screen pixels: the pressed object gets OnDrag(delta).</summary>
    public static void Drag(Vector2 delta)
    {
        if (touch == null) return;
        touch.lastPos = touch.pos;
        touch.pos += delta;
        touch.delta = delta;
        touch.totalDelta += delta;
        touch.dragStarted = true;
        lastTouchPosition = touch.pos;
        float z = touch.pressed != null ? touch.pressed.transform.position.z : lastHit.point.z;
        lastHit.point = ScreenToWorld(touch.pos, z);
        currentTouch = touch;
        Notify(touch.pressed, "OnDrag", delta);
        currentTouch = null;
    }

    /// <summary>The finger that is down moves to a world point (one OnDrag with the screen move).</summary>
    public static void DragTo(Vector3 worldPoint)
    {
        if (touch == null) return;
        Drag(WorldToScreen(worldPoint) - touch.pos);
    }

    /// <summary>The finger lifts: OnPress(false), then OnClick unless it was dragged beyond clickThreshold.</summary>
    public static void Release()
    {
        var t = touch;
        if (t == null) return;
        touch = null;
        currentTouch = t;
        Notify(t.pressed, "OnPress", false);
        if (t.totalDelta.magnitude <= clickThreshold && t.current == t.pressed) Notify(t.pressed, "OnClick", null);
        currentTouch = null;
    }

    /// <summary>A tap on the object: press and release on its centre. False if a touch cannot hit it.</summary>
    public static bool Click(GameObject go)
    {
        if (!Press(go)) return false;
        Release();
        return true;
    }

    private static void Notify(GameObject go, string message, object arg)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }
}
