// Stand-in for NGUI (UI toolkit): UITweener and the TweenScale, TweenColor and TweenTransform tweens.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enabled tween advances each frame by the frame's time over its duration and sets the value it names; a one-shot
/// tween that reaches its end switches itself off and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public static UITweener current;
    public float duration = 1f;
    /// <summary>Runs on real (unscaled) time, as NGUI's tweens do by default.</summary>
    public bool ignoreTimeScale = true;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float factor;

    private void Update()
    {
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        factor += duration > 0 ? dt / duration : 1f;
        bool finished = false;
        if (factor >= 1f || factor <= 0f) { factor = Mathf.Clamp01(factor); finished = true; }
        Sample(factor);
        if (!finished) return;
        enabled = false;
        var previous = current;
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = previous; }
    }

    /// <summary>Sets the tweened value for a point t (0 to 1) of the tween.</summary>
    protected abstract void Sample(float t);
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;
    public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }
    protected override void Sample(float t) { value = Vector3.Lerp(from, to, t); }
}

/// <summary>Tweens the colour of the widget on its object.</summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;
    public Color value
    {
        get { var w = GetComponent<UIWidget>(); return w != null ? w.color : Color.white; }
        set { var w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
    }
    protected override void Sample(float t) { value = Color.Lerp(from, to, t); }
}

/// <summary>Moves, turns and scales its object from one transform's place to another's (from the object's own start when from is null).</summary>
public class TweenTransform : UITweener
{
    public Transform from;
    public Transform to;
    private bool startTaken;
    private Vector3 startPos, startScale;
    private Quaternion startRot;

    protected override void Sample(float t)
    {
        if (to == null) return;
        if (from == null && !startTaken)
        {
            startTaken = true;
            startPos = transform.position; startRot = transform.rotation; startScale = transform.localScale;
        }
        var p0 = from != null ? from.position : startPos;
        var r0 = from != null ? from.rotation : startRot;
        var s0 = from != null ? from.localScale : startScale;
        transform.position = Vector3.Lerp(p0, to.position, t);
        transform.rotation = Quaternion.Slerp(r0, to.rotation, t);
        transform.localScale = Vector3.Lerp(s0, to.localScale, t);
    }
}
