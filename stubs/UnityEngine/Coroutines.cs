// Stand-in for the Unity engine: coroutines, yield instructions and Invoke by method name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A started coroutine runs at once to its first yield, and Advance records what that yield
    /// waits for: the next frame, a time, the end of the frame, another coroutine or an
    /// AsyncOperation. Run resumes, in the pass it is given (ordinary or end of frame), each live
    /// coroutine whose wait is over, and it finishes a coroutine whose object is gone or inactive.
    /// Finish resumes at once any live coroutine waiting on the one that ended. Invokes sit in
    /// their own list, and RunInvokes calls each one once it is due.
    /// </summary>
    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal bool done, endOfFrame;
        internal int resumeFrame;
        internal float resumeAt;
        internal Coroutine waitFor;
        internal AsyncOperation waitOp;
    }

    internal static class Coroutines
    {
        class InvokeEntry
        {
            public MonoBehaviour target;
            public MethodInfo method;
            public float due, rate;
        }

        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static bool inEndOfFrame;

        internal static void Reset()
        {
            running.Clear();
            invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, body = routine };
            running.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            if (c.done)
            {
                return;
            }
            bool more;
            try
            {
                more = c.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.ReportException(e);
                more = false;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            object y = c.body.Current;
            c.endOfFrame = false;
            c.waitFor = null;
            c.waitOp = null;
            c.resumeAt = 0;
            c.resumeFrame = Engine.frame + 1;
            switch (y)
            {
                case WaitForSeconds w:
                    c.resumeAt = Time.time + w.seconds;
                    break;
                case WaitForEndOfFrame _:
                    c.endOfFrame = true;
                    c.resumeFrame = inEndOfFrame ? Engine.frame + 1 : Engine.frame;
                    break;
                case Coroutine child:
                    if (!child.done)
                    {
                        c.waitFor = child;
                    }
                    break;
                case IEnumerator nested:
                    Coroutine n = Start(c.owner, nested);
                    if (n != null && !n.done)
                    {
                        c.waitFor = n;
                    }
                    break;
                case AsyncOperation op:
                    c.waitOp = op;
                    break;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            running.Remove(c);
            foreach (Coroutine w in running.ToArray())
            {
                if (w.waitFor == c && !w.done)
                {
                    w.waitFor = null;
                    if (Alive(w))
                    {
                        Advance(w);
                    }
                }
            }
        }

        static bool Alive(Coroutine c) => c.owner != null && c.owner.go.activeInHierarchy;

        internal static void Run(bool endOfFrame)
        {
            inEndOfFrame = endOfFrame;
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done)
                {
                    continue;
                }
                if (!Alive(c))
                {
                    Finish(c);
                    continue;
                }
                if (c.endOfFrame == endOfFrame && c.waitFor == null && Engine.frame >= c.resumeFrame
                    && Time.time + 1e-5f >= c.resumeAt && (c.waitOp == null || c.waitOp.isDone))
                {
                    Advance(c);
                }
            }
            inEndOfFrame = false;
        }

        // Coroutines die with their owner, or when its object is deactivated.
        internal static void StopInactive()
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && !Alive(c))
                {
                    Finish(c);
                }
            }
        }

        internal static void StopDestroyed()
        {
            StopInactive();
            invokes.RemoveAll(i => i.target == null);
        }

        internal static void AddInvoke(MonoBehaviour target, string name, float time, float rate)
        {
            MethodInfo m = Engine.FindMethod(target.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { target = target, method = m, due = Time.time + time, rate = rate });
        }

        // Invokes run while their behaviour exists, even on an inactive object (as the engine does).
        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.target == null)
                {
                    invokes.Remove(e);
                    continue;
                }
                if (e.due > Time.time + 1e-5f)
                {
                    continue;
                }
                if (e.rate < 0)
                {
                    invokes.Remove(e);
                }
                else
                {
                    e.due += Math.Max(e.rate, Time.frameStep);
                }
                Engine.Call(e.target, e.method);
            }
        }
    }
}
