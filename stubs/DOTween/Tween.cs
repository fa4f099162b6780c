// Stand-in for DOTween (tween engine): tweens and sequences that run over the engine's simulated frames (Engine.AfterUpdate).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>
    /// A running animation. Time handling shared by tweeners and sequences: a delay, then loops of Duration each;
    /// Goto(t) puts the tween at time t (delay excluded) and fires the callbacks passed on the way.
    /// </summary>
    public abstract class Tween
    {
        public object target;
        public float timeScale = 1f;
        public bool isRelative;
        public TweenCallback onPause, onComplete, onKill;

        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType;
        internal bool active = true, isPlaying = true, isComplete, started;
        internal Sequence sequenceParent;
        internal float insertTime;              // where a nested tween starts inside its sequence
        internal float elapsedDelay, elapsed;   // top-level clock
        internal float lastApplied = -1;        // last time given to Goto
        internal int lastLoop;

        internal abstract float Duration { get; }
        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : Duration * Math.Max(loops, 1); } }
        internal virtual void Startup() { }
        /// <summary>Applies the state at a time inside one loop (already mirrored for yoyo).</summary>
        internal abstract void ApplyLoopTime(float local, int loopIndex, bool rewinding);

        internal void Goto(float t, bool rewinding = false)
        {
            float full = FullDuration, dur = Duration;
            if (t < 0) t = 0;
            if (t >= full - 1e-5f) t = full;
            if (!started) { started = true; Startup(); }

            int loop; float local;
            Split(t, dur, out loop, out local);
            if (!rewinding && lastApplied >= 0 && loop > lastLoop)
            {
                // Finish the loop(s) left behind before entering the new one.
                ApplyLoopTime(Mirror(dur, lastLoop), lastLoop, false);
                if (loopType == LoopType.Restart) ApplyLoopTime(0, loop, true);
                if (!active) return;
            }
            lastLoop = loop;
            lastApplied = t;
            ApplyLoopTime(loopType == LoopType.Yoyo && loop % 2 == 1 ? dur - local : local, loop, rewinding);
            if (rewinding) { isComplete = t >= full; return; }
            if (t >= full && !isComplete)
            {
                isComplete = true;
                onComplete?.Invoke();
            }
            else if (t < full) isComplete = false;
        }

        private float Mirror(float dur, int loop) { return loopType == LoopType.Yoyo && loop % 2 == 1 ? 0 : dur; }

        private void Split(float t, float dur, out int loop, out float local)
        {
            if (dur <= 0) { loop = 0; local = 0; return; }
            loop = (int)Math.Floor(t / dur);
            local = t - loop * dur;
            if (loops > 0 && loop >= loops) { loop = loops - 1; local = dur; }
        }

        internal bool TargetDestroyed()
        {
            if (target is UnityEngine.Object o && o == null) return true;
            return false;
        }

        internal void KillInternal(bool complete)
        {
            if (!active) return;
            if (complete && !isComplete)
            {
                float end = loops < 0 ? Duration : FullDuration;
                Goto(end);
            }
            if (!active) return;
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            onKill?.Invoke();
        }
    }

    /// <summary>A tween that drives one value.</summary>
    public abstract class Tweener : Tween
    {
        internal float duration;
        internal override float Duration { get { return duration; } }
        internal Tweener() { easeType = DOTween.defaultEaseType; }
        internal abstract void ApplyProgress(float eased, int loopIndex);
        internal override void ApplyLoopTime(float local, int loopIndex, bool rewinding)
        {
            float p = duration > 0 ? Mathf.Clamp01(local / duration) : 1f;
            ApplyProgress(EaseManager.Evaluate(easeType, p), loopIndex);
        }
    }

    /// <summary>A group of tweens placed on one time line.</summary>
    public sealed class Sequence : Tween
    {
        private class Item { public Tween tween; public float position; public int order; }
        private readonly List<Item> items = new List<Item>();
        private float length, lastAppendStart, position = -1;

        internal Sequence() { easeType = Ease.Linear; }
        internal override float Duration
        {
            get
            {
                float d = length;
                foreach (var i in items)
                    if (i.tween != null) d = Math.Max(d, i.position + i.tween.delay + i.tween.FullDuration);
                    else d = Math.Max(d, i.position);
                return d;
            }
        }

        internal bool CanAdd(Tween t)
        {
            if (!active) { Debug.LogWarning("DOTween: can't add to a killed Sequence"); return false; }
            if (started) { Debug.LogWarning("DOTween: can't add to a Sequence that already started"); return false; }
            if (t == null || !t.active || t.sequenceParent != null || t.started) { Debug.LogWarning("DOTween: that tween can't be nested"); return false; }
            return true;
        }

        internal void Add(Tween t, float pos)
        {
            TweenManager.Remove(t);
            t.sequenceParent = this;
            t.insertTime = pos;
            t.isPlaying = true;
            if (t.loops < 0) t.loops = 1;
            items.Add(new Item { tween = t, position = pos, order = items.Count });
        }
        internal void DoAppend(Tween t) { lastAppendStart = Duration; Add(t, lastAppendStart); length = Duration; }
        internal void DoJoin(Tween t) { Add(t, lastAppendStart); length = Math.Max(length, Duration); }
        internal void DoAppendInterval(float d) { lastAppendStart = Duration; length = lastAppendStart + d; }

        internal override void ApplyLoopTime(float local, int loopIndex, bool rewinding)
        {
            float dur = Duration;
            if (dur > 0 && easeType != Ease.Linear) local = dur * EaseManager.Evaluate(easeType, Mathf.Clamp01(local / dur));
            bool forward = local >= position;
            var ordered = items.OrderBy(i => i.position).ThenBy(i => i.order).ToList();
            if (!forward) ordered.Reverse();
            foreach (var it in ordered)
            {
                if (!active) return;
                if (it.tween != null)
                {
                    var c = it.tween;
                    if (c.TargetDestroyed()) { Debug.LogWarning("DOTween: a nested tween's target was destroyed: the Sequence is killed"); KillInternal(false); return; }
                    float ct = local - it.position - c.delay;
                    if (!c.started && ct < 0) continue;
                    float full = c.FullDuration;
                    float ctc = ct < 0 ? 0 : ct > full ? full : ct;
                    if (c.started && Math.Abs(ctc - c.lastApplied) < 1e-7f) continue;
                    if (rewinding) { if (c.started) { c.Goto(ctc, true); c.lastApplied = ctc; } }
                    else c.Goto(ctc);
                }
            }
            position = rewinding ? -1 : local;
        }
    }

    /// <summary>Keeps the running tweens and advances them once a frame after the behaviours' Update.</summary>
    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        private static bool busyChained;
        private static int lastFrame = -1;

        internal static void Register(Tween t)
        {
            CheckReset();
            Engine.AfterUpdate -= Update;
            Engine.AfterUpdate += Update;
            if (!busyChained)
            {
                busyChained = true;
                var previous = Engine.BusyCheck;
                Engine.BusyCheck = () => (previous != null && previous()) || DOTween.AnimatesSomething();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t) { tweens.Remove(t); }

        /// <summary>Engine.Reset rewinds the frame counter: tweens of the old run are dropped.</summary>
        internal static void CheckReset()
        {
            if (Time.frameCount < lastFrame) { foreach (var t in tweens) t.active = false; tweens.Clear(); }
            lastFrame = Time.frameCount;
        }

        private static void Update()
        {
            CheckReset();
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.isPlaying || t.sequenceParent != null) continue;
                try { Advance(t); }
                catch (Exception e)
                {
                    // As DOTween's safe mode: the error is logged and the tween dropped, the frame goes on.
                    Debug.LogWarning("DOTween: a tween's callback or setter threw, the tween is killed: " + e);
                    t.active = false;
                    t.isPlaying = false;
                    Remove(t);
                }
            }
        }

        private static void Advance(Tween t)
        {
            if (t.TargetDestroyed()) { t.KillInternal(false); return; }
            // Only the tween's own timeScale applies here; DOTween also multiplies by its global
            // DOTween.timeScale.
            float dt = Time.deltaTime * t.timeScale;
            if (t.elapsedDelay < t.delay)
            {
                t.elapsedDelay += dt;
                if (t.elapsedDelay < t.delay - 1e-5f) return;
                dt = t.elapsedDelay - t.delay;
                t.elapsedDelay = t.delay;
            }
            t.elapsed += dt;
            t.Goto(t.elapsed);
            if (t.active && t.isComplete) t.KillInternal(false);
        }
    }
}
