// Stand-in for DOTween (tween engine): the Transform shortcuts (DOMove, DOLocalMove, DOScale, DORotate, DOJump, DOPunchScale, DOLocalPath, DOKill).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom, CubicBezier }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public static class ShortcutExtensions
    {
        private static TweenerCore<Vector3, Vector3, VectorOptions> Vector(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            var t = DOTween.To(getter, setter, endValue, duration);
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored here; in DOTween it rounds the tweened values to
            // whole numbers.
            return Vector(target, () => target.position, x => target.position = x, endValue, duration);
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, x => target.localPosition = x, endValue, duration);
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Rotates to the given euler angles (world rotation). Fast takes the shortest way on each axis;
        /// relative adds the angles to the start ones and turns that far.
        /// </summary>
        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            TweenerCore<Quaternion, Vector3, QuaternionOptions> t = null;
            t = new TweenerCore<Quaternion, Vector3, QuaternionOptions>(() => target.rotation, x => target.rotation = x, endValue, duration,
                (s, e, p) => Quaternion.Euler(Vector3.LerpUnclamped(s.eulerAngles, e, p)),
                (s, e) => s.eulerAngles + e);
            t.prepareEnd = (s, e) =>
            {
                if (t.isRelative || mode != RotateMode.Fast) return e;
                var a = s.eulerAngles;
                return new Vector3(a.x + Shortest(a.x, e.x), a.y + Shortest(a.y, e.y), a.z + Shortest(a.z, e.z));
            };
            t.plugOptions.rotateMode = mode;
            t.target = target;
            return t;
        }
        private static float Shortest(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180) d -= 360;
            if (d < -180) d += 360;
            return d;
        }

        /// <summary>Moves to endValue in numJumps arcs jumpPower high (a Sequence, as in DOTween).</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            if (numJumps < 1) numJumps = 1;
            var move = new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.position, x => target.position = x, endValue, duration,
                (s, e, p) => Vector3.LerpUnclamped(s, e, p) + new Vector3(0, jumpPower * (float)Math.Abs(Math.Sin(p * Math.PI * numJumps)), 0),
                (s, e) => s + e);
            move.easeType = Ease.Linear;
            move.target = target;
            var seq = DOTween.Sequence();
            seq.target = target;
            seq.DoAppend(move);
            return seq;
        }

        /// <summary>Shakes the scale around its start by punch, fading out and ending back at the start.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            if (vibrato < 1) vibrato = 1;
            // The elasticity argument is ignored in this stub; in DOTween it sets how far the
            // scale swings past the start when it bounces back.
            var t = new TweenerCore<Vector3, Vector3, VectorOptions>(() => target.localScale, x => target.localScale = x, punch, duration,
                (s, e, p) => s + e * (float)(Math.Sin(p * Math.PI * vibrato) * (1 - p)), null);
            t.easeType = Ease.Linear;
            t.target = target;
            return t;
        }

        /// <summary>Moves the local position from where it is through the waypoints (straight or Catmull-Rom), at even speed.</summary>
        public static TweenerCore<Vector3, Vector3[], PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            var t = new TweenerCore<Vector3, Vector3[], PathOptions>(() => target.localPosition, x => target.localPosition = x, path ?? new Vector3[0], duration,
                (s, e, p) => PathPoint(s, e, p, pathType), null);
            t.plugOptions.mode = pathMode;
            t.target = target;
            return t;
        }

        private static Vector3 PathPoint(Vector3 start, Vector3[] waypoints, float p, PathType type)
        {
            var pts = new List<Vector3> { start };
            pts.AddRange(waypoints);
            if (pts.Count == 1) return start;
            int n = pts.Count - 1;
            var lengths = new float[n];
            float total = 0;
            for (int i = 0; i < n; i++) { lengths[i] = Vector3.Distance(pts[i], pts[i + 1]); total += lengths[i]; }
            p = Mathf.Clamp01(p);
            int seg = n - 1; float u = 1;
            if (total > 0)
            {
                float d = p * total;
                for (int i = 0; i < n; i++)
                {
                    if (d <= lengths[i] || i == n - 1) { seg = i; u = lengths[i] > 0 ? Mathf.Clamp01(d / lengths[i]) : 1; break; }
                    d -= lengths[i];
                }
            }
            else { seg = Math.Min((int)(p * n), n - 1); u = p * n - seg; }
            var a = pts[seg]; var b = pts[seg + 1];
            // CubicBezier is treated as straight segments here; in DOTween its waypoints are read
            // in groups that include control points. The resolution argument is also ignored.
            if (type != PathType.CatmullRom) return Vector3.LerpUnclamped(a, b, u);
            var a0 = seg > 0 ? pts[seg - 1] : a; var b1 = seg + 2 < pts.Count ? pts[seg + 2] : b;
            float u2 = u * u, u3 = u2 * u;
            return 0.5f * ((2 * a) + (-a0 + b) * u + (2 * a0 - 5 * a + 4 * b - b1) * u2 + (-a0 + 3 * a - 3 * b + b1) * u3);
        }

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }
    }
}
