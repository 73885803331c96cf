// Stands in for DOTween (DG.Tweening): Tween, Tweener and Sequence, played by DOTween's update on the engine's clock.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each tween hands itself to DOTween.Add when built and is played through Goto. Goto starts
    /// the tween once the playhead passes its delay, folds the time into loops (odd Yoyo loops run
    /// backward) and applies the eased value. It then fires onUpdate and, when the tween is done,
    /// onComplete, logging and swallowing any exception a callback throws. A Sequence holds its
    /// parts at fixed offsets and drives each part's Goto from its own playhead.
    /// </summary>
    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal Sequence sequence;
        internal float elapsed;
        internal bool started;
        internal bool completed;
        internal bool killed;

        internal Tween()
        {
            DOTween.Add(this);
        }

        // One play of the tween with its delay; an endless loop counts once.
        internal float FullDuration
        {
            get { return delay + duration * Math.Max(loops, 1); }
        }

        internal abstract void Startup();

        internal abstract void Apply(float position);

        // Moves the playhead to the given time (delay included). The tween starts, reading its start
        // values, when the playhead first passes the delay; a destroyed target kills it silently.
        internal void Goto(float time)
        {
            elapsed = time;
            if (time < delay && !started)
            {
                return;
            }
            if (TargetDestroyed())
            {
                killed = true;
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
                Call(onStart);
                if (killed)
                {
                    return;
                }
            }
            float t = time - delay;
            int loop = loops > 1 ? loops - 1 : 0;
            float position = duration;
            bool done = loops >= 0;
            if (duration > 0f)
            {
                loop = (int)(t / duration);
                position = t - loop * duration;
                done = loops >= 0 && loop >= loops;
                if (done)
                {
                    loop = loops - 1;
                    position = duration;
                }
            }
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - position : position);
            if (killed)
            {
                return;
            }
            Call(onUpdate);
            if (done && !killed)
            {
                completed = true;
                Call(onComplete);
            }
        }

        bool TargetDestroyed()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return !ReferenceEquals(o, null) && o == null;
        }

        static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> setter;

        // startup reads the start value; setter writes the value at the eased time (0 = start, 1 = end).
        internal Tweener(object target, float duration, Action startup, Action<float> setter)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.setter = setter;
        }

        internal override void Startup()
        {
            startup();
        }

        internal override void Apply(float position)
        {
            setter(duration > 0f ? EaseCurve.Evaluate(ease, position / duration) : 1f);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> parts = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            t.sequence = this;
            parts.Add(new KeyValuePair<float, Tween>(duration, t));
            duration += t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Startup()
        {
        }

        // Parts play one after another: each starts (reading its start values) when the playhead reaches it.
        internal override void Apply(float position)
        {
            foreach (KeyValuePair<float, Tween> part in parts)
            {
                Tween t = part.Value;
                if (position < part.Key || t.completed)
                {
                    continue;
                }
                t.Goto(position - part.Key);
                if (t.killed)
                {
                    killed = true;
                    return;
                }
            }
        }
    }
}
