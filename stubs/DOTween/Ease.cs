// Stand-in for DOTween (tween engine): the Ease curves, written from their usual formulas.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    internal static class EaseManager
    {
        /// <summary>
        /// The overshoot is fixed here; DOTween lets SetEase pass a different overshoot per tween.
        /// </summary>
        private const float Overshoot = 1.70158f;
        private const double HalfPi = Math.PI / 2;

        /// <summary>Eased progress for a linear progress p in [0,1]; 0 maps to 0 and 1 to 1.</summary>
        internal static float Evaluate(Ease ease, float p)
        {
            if (p <= 0) return ease == Ease.INTERNAL_Zero ? 1 : 0;
            if (p >= 1) return 1;
            double t = p;
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return (float)(1 - Math.Cos(t * HalfPi));
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1));
                case Ease.InQuad: return (float)(t * t);
                case Ease.OutQuad: return (float)(-t * (t - 2));
                case Ease.InOutQuad: return (float)(t < 0.5 ? 2 * t * t : -2 * t * t + 4 * t - 1);
                case Ease.InCubic: return (float)(t * t * t);
                case Ease.OutCubic: return (float)(Math.Pow(t - 1, 3) + 1);
                case Ease.InOutCubic: return (float)(t < 0.5 ? 4 * t * t * t : 1 + 4 * Math.Pow(t - 1, 3));
                case Ease.InQuart: return (float)Math.Pow(t, 4);
                case Ease.OutQuart: return (float)(1 - Math.Pow(t - 1, 4));
                case Ease.InOutQuart: return (float)(t < 0.5 ? 8 * Math.Pow(t, 4) : 1 - 8 * Math.Pow(t - 1, 4));
                case Ease.InQuint: return (float)Math.Pow(t, 5);
                case Ease.OutQuint: return (float)(1 + Math.Pow(t - 1, 5));
                case Ease.InOutQuint: return (float)(t < 0.5 ? 16 * Math.Pow(t, 5) : 1 + 16 * Math.Pow(t - 1, 5));
                case Ease.InExpo: return (float)Math.Pow(2, 10 * (t - 1));
                case Ease.OutExpo: return (float)(1 - Math.Pow(2, -10 * t));
                case Ease.InOutExpo: return (float)(t < 0.5 ? 0.5 * Math.Pow(2, 20 * t - 10) : 1 - 0.5 * Math.Pow(2, -20 * t + 10));
                case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - t * t));
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InOutCirc: return (float)(t < 0.5 ? 0.5 * (1 - Math.Sqrt(1 - 4 * t * t)) : 0.5 * (Math.Sqrt(1 - (2 * t - 2) * (2 * t - 2)) + 1));
                case Ease.InElastic: return (float)(-Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
                case Ease.OutElastic: return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
                case Ease.InOutElastic:
                    return (float)(t < 0.5
                        ? -0.5 * Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5)
                        : 0.5 * Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * 2 * Math.PI / 4.5) + 1);
                case Ease.InBack: return (float)(t * t * ((Overshoot + 1) * t - Overshoot));
                case Ease.OutBack: { var u = t - 1; return (float)(u * u * ((Overshoot + 1) * u + Overshoot) + 1); }
                case Ease.InOutBack:
                    {
                        const double s = Overshoot * 1.525;
                        if (t < 0.5) { var u = 2 * t; return (float)(0.5 * u * u * ((s + 1) * u - s)); }
                        var v = 2 * t - 2; return (float)(0.5 * (v * v * ((s + 1) * v + s) + 2));
                    }
                case Ease.InBounce: return 1 - Bounce(1 - p);
                case Ease.OutBounce: return Bounce(p);
                case Ease.InOutBounce: return p < 0.5f ? (1 - Bounce(1 - 2 * p)) * 0.5f : Bounce(2 * p - 1) * 0.5f + 0.5f;
                // The Flash eases run linearly in this stub; in DOTween they flash back and forth.
                case Ease.Flash: case Ease.InFlash: case Ease.OutFlash: case Ease.InOutFlash: return p;
                case Ease.INTERNAL_Zero: return 1;
                default: return (float)(-t * (t - 2)); // Unset/custom: the default OutQuad
            }
        }

        private static float Bounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5 / 2.75) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
        }
    }
}
