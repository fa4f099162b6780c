// Stand-in for DOTween (tween engine): the value tweener behind DOTween.To and the shortcuts, and its option types.
using System;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Tweens one value read through a getter and written through a setter: the start value is read when the
    /// tween starts, a relative end is added to it, and each update writes evaluate(start, end, easedProgress).
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        public T1 startValue;
        public T2 endValue;
        public TPlugOptions plugOptions;
        internal Func<T1, T2, T2> addRelative;
        internal Func<T1, T2, T2> prepareEnd;
        internal Func<T1, T2, float, T1> evaluate;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> evaluate, Func<T1, T2, T2> addRelative)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.evaluate = evaluate;
            this.addRelative = addRelative;
            TweenManager.Register(this);
        }

        internal override void Startup()
        {
            startValue = getter();
            if (isRelative && addRelative != null) endValue = addRelative(startValue, endValue);
            if (prepareEnd != null) endValue = prepareEnd(startValue, endValue);
        }

        internal override void ApplyProgress(float eased, int loopIndex)
        {
            if (loopType == LoopType.Incremental) eased += loopIndex;
            setter(evaluate(startValue, endValue, eased));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { public RotateMode rotateMode; }
    public struct PathOptions { public PathMode mode; }
}
