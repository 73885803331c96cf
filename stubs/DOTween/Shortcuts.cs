// Stands in for DOTween (DG.Tweening): the settings and the shortcut tween creators the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // loops -1 plays until killed.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.position.x, x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        // Fast mode: turns to the end angles the shortest way round on each axis.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            // The mode argument is ignored, so every mode turns the short way round here. In
            // DOTween, FastBeyond360 can turn past 360 degrees and the Add modes turn by the given
            // amount.
            Vector3 from = Vector3.zero;
            Vector3 change = Vector3.zero;
            return new Tweener(target, duration, () =>
            {
                from = target.eulerAngles;
                change = new Vector3(DeltaAngle(from.x, endValue.x), DeltaAngle(from.y, endValue.y), DeltaAngle(from.z, endValue.z));
            }, e => target.eulerAngles = from + change * e);
        }

        // Swings around the start local position, each swing smaller, and ends back on it.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10)
        {
            return Waypoints(target, duration, () => target.localPosition, v => target.localPosition = v,
                () => PunchPoints(punch, duration, vibrato), true, false);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10)
        {
            return Waypoints(target, duration, () => target.localScale, v => target.localScale = v,
                () => PunchPoints(punch, duration, vibrato), true, false);
        }

        // Jumps to random offsets in the XY plane (each turned away from the last by up to randomness
        // degrees), fading out, and ends back on the start local position.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping)
        {
            return Waypoints(target, duration, () => target.localPosition, v => target.localPosition = v,
                () => ShakePoints(strength, duration, vibrato, randomness, true), false, snapping);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            return Waypoints(target, duration, () => target.localScale, v => target.localScale = v,
                () => ShakePoints(strength, duration, vibrato, randomness, fadeOut), false, false);
        }

        // Moves at even speed along a Catmull-Rom curve from the start position through the waypoints,
        // measured in resolution steps per segment.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            // pathType and pathMode are ignored, so the path is always a Catmull-Rom curve. In
            // DOTween, PathType.Linear runs in straight segments between the waypoints.
            Vector3[] points = null;
            float[] lengths = null;
            int steps = Math.Max(1, resolution);
            return new Tweener(target, duration, () =>
            {
                points = new Vector3[path.Length + 1];
                points[0] = target.position;
                path.CopyTo(points, 1);
                lengths = new float[path.Length * steps + 1];
                for (int i = 1; i < lengths.Length; i++)
                {
                    Vector3 d = CatmullRom(points, i / (float)steps) - CatmullRom(points, (i - 1) / (float)steps);
                    lengths[i] = lengths[i - 1] + (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
                }
            }, e =>
            {
                float goal = Math.Max(0f, Math.Min(e, 1f)) * lengths[lengths.Length - 1];
                int i = 1;
                while (i < lengths.Length - 1 && lengths[i] < goal)
                {
                    i++;
                }
                float part = lengths[i] - lengths[i - 1];
                float k = part > 0f ? (goal - lengths[i - 1]) / part : 1f;
                target.position = CatmullRom(points, (i - 1 + k) / steps);
            });
        }

        // The point at u (0 .. number of segments) of the curve through points, ends repeated.
        static Vector3 CatmullRom(Vector3[] points, float u)
        {
            int last = points.Length - 1;
            int i = Math.Min((int)u, last - 1);
            float t = u - i;
            Vector3 p0 = points[Math.Max(i - 1, 0)], p1 = points[i], p2 = points[i + 1], p3 = points[Math.Min(i + 2, last)];
            return ((p1 * 2f) + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (t * t)
                + (p1 * 3f - p0 - p2 * 3f + p3) * (t * t * t)) * 0.5f;
        }

        // From the value read when the tween starts to endValue.
        static Tweener To(object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            float from = 0f;
            return new Tweener(target, duration, () => from = get(), e => set(Lerp(from, endValue, e)));
        }

        static Tweener To(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return new Tweener(target, duration, () => from = get(), e => set(Lerp(from, endValue, e)));
        }

        static Tweener Fade(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return To(target, () => get().a, a =>
            {
                Color c = get();
                c.a = a;
                set(c);
            }, endValue, duration);
        }

        // Plays through offsets from the start value, one equal time step each; the last offset is zero.
        static Tweener Waypoints(Transform target, float duration, Func<Vector3> get, Action<Vector3> set,
            Func<Vector3[]> makePoints, bool outQuad, bool snapping)
        {
            Vector3 from = Vector3.zero;
            Vector3[] points = null;
            Tweener tweener = new Tweener(target, duration, () =>
            {
                from = get();
                points = makePoints();
            }, e =>
            {
                float s = Math.Max(0f, Math.Min(e, 1f)) * points.Length;
                int i = Math.Min((int)s, points.Length - 1);
                float k = s - i;
                if (outQuad)
                {
                    k = 1f - (1f - k) * (1f - k);
                }
                Vector3 a = i == 0 ? Vector3.zero : points[i - 1];
                Vector3 v = from + Lerp(a, points[i], k);
                if (snapping)
                {
                    v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
                }
                set(v);
            });
            tweener.ease = Ease.Linear;
            return tweener;
        }

        static Vector3[] PunchPoints(Vector3 punch, float duration, int vibrato)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[n];
            for (int i = 0; i < n; i++)
            {
                float amount = 1f - i / (float)(n - 1);
                points[i] = punch * (i % 2 == 0 ? amount : -amount);
            }
            return points;
        }

        static Vector3[] ShakePoints(float strength, float duration, int vibrato, float randomness, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[n];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < n - 1; i++)
            {
                float amount = strength * (fadeOut ? 1f - i / (float)(n - 1) : 1f);
                double rad = angle * Math.PI / 180;
                points[i] = new Vector3((float)Math.Cos(rad), (float)Math.Sin(rad), 0f) * amount;
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
            }
            points[n - 1] = Vector3.zero;
            return points;
        }

        static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }
    }
}
