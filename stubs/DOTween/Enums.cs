// Stands in for DOTween (DG.Tweening): the enums, the callback type and the ease curves the game uses.
using System;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Unset (the value of a public Ease field left at its default) plays as the default ease, OutQuad.
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, OutQuad, InQuart, InOutQuart, OutQuint, InOutQuint,
        OutExpo, InBack, OutBack, InOutBack, OutBounce
    }

    public enum LoopType { Restart, Yoyo }

    public enum PathType { CatmullRom }

    public enum PathMode { Full3D }

    public enum RotateMode { Fast }

    internal static class EaseCurve
    {
        const float Back = 1.70158f;

        // Maps the normalized time t (0..1) through the ease; Back and Bounce eases leave 0..1 on the way.
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return (1f - (float)Math.Cos(t * Math.PI)) / 2;
                case Ease.InQuart: return t * t * t * t;
                case Ease.InOutQuart: return t < 0.5f ? 8 * t * t * t * t : 1f - Pow(2 - 2 * t, 4) / 2;
                case Ease.OutQuint: return 1f - Pow(1 - t, 5);
                case Ease.InOutQuint: return t < 0.5f ? 16 * Pow(t, 5) : 1f - Pow(2 - 2 * t, 5) / 2;
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Pow(2, -10 * t);
                case Ease.InBack: return t * t * ((Back + 1) * t - Back);
                case Ease.OutBack: return 1f + (t - 1) * (t - 1) * ((Back + 1) * (t - 1) + Back);
                case Ease.InOutBack:
                    const float b = Back * 1.525f;
                    return t < 0.5f
                        ? 2 * t * 2 * t * ((b + 1) * 2 * t - b) / 2
                        : ((2 * t - 2) * (2 * t - 2) * ((b + 1) * (2 * t - 2) + b) + 2) / 2;
                case Ease.OutBounce: return Bounce(t);
                default: return 1f - (1 - t) * (1 - t);
            }
        }

        static float Pow(float x, float y)
        {
            return (float)Math.Pow(x, y);
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d)
            {
                return n * t * t;
            }
            if (t < 2 / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    // Only imported by the game (ExPanel.cs); a namespace needs a type to exist.
    internal static class Placeholder
    {
    }
}
