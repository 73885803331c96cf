// Stands in for DOTween (DG.Tweening): the static DOTween class and the update that plays every tween.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        static DOTween()
        {
            Engine.OnReset += () =>
            {
                tweens.Clear();
                runner = null;
            };
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        // Kills, without completing them, the tweens whose target is this object.
        public static void Kill(object targetOrId)
        {
            foreach (Tween t in tweens)
            {
                if (IsActive(t) && ReferenceEquals(t.target, targetOrId))
                {
                    t.killed = true;
                }
            }
        }

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (Tween t in tweens)
            {
                if (IsActive(t) && ReferenceEquals(t.target, targetOrId))
                {
                    return true;
                }
            }
            return false;
        }

        static bool IsActive(Tween t)
        {
            return !t.killed && !t.completed && t.sequence == null;
        }

        internal static void Add(Tween t)
        {
            tweens.Add(t);
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
        }

        // Tweens created during this update start on the next one; killed and finished ones are dropped
        // at the end, so kills made by callbacks are safe.
        internal static void Update(float deltaTime)
        {
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween t = tweens[i];
                if (!IsActive(t))
                {
                    continue;
                }
                try
                {
                    t.Goto(t.elapsed + deltaTime);
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => !IsActive(t));
        }
    }

    internal class TweenRunner : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
