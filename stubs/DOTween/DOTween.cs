// Stand-in for DOTween (tween engine): DOTween's static entry points, DOVirtual, and the settings/control extension methods.
using System.Linq;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        /// <summary>
        /// Engine.BusyCheck counts a playing tween as "still animating" unless it loops forever or its whole
        /// run (delay and loops included) is longer than this many seconds: those are ambient pulses.
        /// </summary>
        public static float BusyHorizon = 60f;

        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Register(s);
            return s;
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p, (a, b) => a + b);
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p, (a, b) => a + b);
        }
        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new TweenerCore<Color, Color, ColorOptions>(getter, setter, endValue, duration,
                (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));
        }

        /// <summary>Kills the tweens whose target is the given object; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenManager.tweens.ToArray())
                if (t.active && t.sequenceParent == null && Matches(t, targetOrId)) { t.KillInternal(complete); n++; }
            return n;
        }
        /// <summary>Drops every tween without callbacks (a fresh player).</summary>
        public static void Clear(bool destroy = false)
        {
            // The destroy argument is ignored here. In DOTween, true also destroys DOTween's own
            // GameObject and resets its settings.
            foreach (var t in TweenManager.tweens) t.active = false;
            TweenManager.tweens.Clear();
        }

        /// <summary>What Engine.BusyCheck asks: is a tween of finite length still playing?</summary>
        public static bool AnimatesSomething()
        {
            TweenManager.CheckReset();
            foreach (var t in TweenManager.tweens)
            {
                if (!t.active || !t.isPlaying || t.sequenceParent != null || t.loops < 0) continue;
                if (t.delay + t.FullDuration <= BusyHorizon) return true;
            }
            return false;
        }

        /// <summary>
        /// DOTween's Kill(targetOrId) matches a tween's id as well as its target. This stub
        /// compares only the target, so a tween set up with an id and some other target is not
        /// killed by that id.
        /// </summary>
        private static bool Matches(Tween t, object o) { return o != null && Equals(t.target, o); }
    }

    public static class DOVirtual
    {
        /// <summary>Tweens a virtual float and hands each value to the callback.</summary>
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            float value = from;
            return DOTween.To(() => value, x => { value = x; onVirtualUpdate?.Invoke(x); }, to, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops < 0 ? (t.sequenceParent != null ? 1 : -1) : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.easeType = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.started) t.delay = delay; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null && !t.started) t.isRelative = isRelative; return t; }
        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPause = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { if (s != null && s.CanAdd(t)) s.DoAppend(t); return s; }
        public static Sequence Join(this Sequence s, Tween t) { if (s != null && s.CanAdd(t)) s.DoJoin(t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { if (s != null && !s.started) s.DoAppendInterval(interval); return s; }
    }

    public static class TweenExtensions
    {
        /// <summary>Kills the tween (optionally completing it first). Nested tweens are controlled by their Sequence.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (t.sequenceParent != null) { Debug.LogWarning("DOTween: a tween nested in a Sequence can't be killed on its own"); return; }
            t.KillInternal(complete);
        }
        public static T Play<T>(this T t) where T : Tween
        {
            if (t == null || !t.active || t.sequenceParent != null) return t;
            if (!t.isPlaying && !t.isComplete) t.isPlaying = true;
            return t;
        }
    }
}
