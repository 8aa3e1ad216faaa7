// Stand-in for Unity's coroutine and yield types (Unity is not available here): YieldInstruction, Coroutine,
// WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil, WaitWhile,
// CustomYieldInstruction, AsyncOperation, and the scheduler that resumes coroutines and Invoke calls each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal Coroutines.Wait wait;
        internal double until;
        internal int frame;
        internal AsyncOperation op;
        internal bool done;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();

        internal Coroutine() { }
    }

    /// <summary>Waits the given scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A yield that keeps the coroutine waiting while keepWaiting is true (checked each frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>Waits the given unscaled time.</summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_Until = -1;

        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.s_Unscaled + waitTime;
                bool wait = Time.s_Unscaled < m_Until - Time.Epsilon;
                if (!wait) m_Until = -1;
                return wait;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    /// <summary>An operation that completes on a later frame (scene loads, Resources.LoadAsync).</summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unity's AsyncOperation also has a completed event and a priority property. This one has
        /// neither, so callers can only poll isDone or progress, or yield on the operation.
        /// </summary>
        internal bool m_Done;
        internal float m_Progress;
        internal readonly int m_Frame = Time.frameCount;

        public bool isDone { get { return IsDone(); } }
        public float progress { get { return IsDone() ? 1f : m_Progress; } }

        /// <summary>While false, a scene load stops at progress 0.9 and waits.</summary>
        public bool allowSceneActivation { get; set; } = true;

        internal virtual bool IsDone() { return m_Done; }
    }

    /// <summary>Runs the coroutines and Invoke calls of all MonoBehaviours over the frame loop.</summary>
    internal static class Coroutines
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Child, Async }

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
            public double rate;
            public bool cancelled;
        }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();

        internal static void Clear()
        {
            s_Running.Clear();
            s_Invokes.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || !Engine.IsLive(owner.m_GameObject))
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            s_Running.Add(c);
            Advance(c);
            return c;
        }

        /// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                object current = null;
                try
                {
                    more = c.root.MoveNext();
                    if (more) current = c.root.Current;
                }
                catch (Exception e)
                {
                    EngineHost.ReportException(e);
                    more = false;
                }
                if (c.done) return;
                if (!more)
                {
                    Finish(c);
                    return;
                }
                c.frame = Time.frameCount;
                Coroutine child = current as Coroutine;
                if (current is WaitForSeconds)
                {
                    c.wait = Wait.Seconds;
                    c.until = Time.s_Time + ((WaitForSeconds)current).m_Seconds;
                }
                else if (current is WaitForEndOfFrame) c.wait = Wait.EndOfFrame;
                else if (current is WaitForFixedUpdate) c.wait = Wait.FixedUpdate;
                else if (current is AsyncOperation)
                {
                    c.wait = Wait.Async;
                    c.op = (AsyncOperation)current;
                }
                else if (current is IEnumerator || child != null)
                {
                    if (child == null) child = Start(c.owner, (IEnumerator)current, null);
                    if (child == null || child.done) continue;
                    c.wait = Wait.Child;
                    child.waiters.Add(c);
                }
                else c.wait = Wait.NextFrame;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            foreach (Coroutine w in c.waiters.ToArray())
            {
                if (!w.done && w.wait == Wait.Child) Advance(w);
            }
            c.waiters.Clear();
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_Running)
            {
                if (c.owner == owner && !c.done && match(c)) c.done = true;
            }
        }

        static bool OwnerGone(Coroutine c)
        {
            if (c.owner.m_Destroyed || !Engine.IsLive(c.owner.m_GameObject)) c.done = true;
            return c.done;
        }

        internal static void TickFixed()
        {
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (!OwnerGone(c) && c.wait == Wait.FixedUpdate) Advance(c);
            }
        }

        /// <summary>After Update: yield null, WaitForSeconds, async operations, then due Invoke calls.</summary>
        internal static void TickUpdate()
        {
            int frame = Time.frameCount;
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (OwnerGone(c) || c.frame >= frame) continue;
                if (c.wait == Wait.NextFrame
                    || (c.wait == Wait.Seconds && Time.s_Time >= c.until - Time.Epsilon)
                    || (c.wait == Wait.Async && c.op.isDone))
                {
                    Advance(c);
                }
            }
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (inv.cancelled) continue;
                if (inv.owner.m_Destroyed)
                {
                    inv.cancelled = true;
                    continue;
                }
                // As Unity: an Invoke still fires while its object is inactive or its script disabled.
                GameObject g = inv.owner.m_GameObject;
                if (Time.s_Time < inv.due - Time.Epsilon || !g.m_Scene.IsLive) continue;
                if (inv.rate > 0) inv.due += inv.rate;
                else inv.cancelled = true;
                MethodInfo m = Engine.FindMessage(inv.owner.GetType(), inv.name, null, false);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
                else Engine.Call(inv.owner, m, null);
            }
            s_Running.RemoveAll(c => c.done);
            s_Invokes.RemoveAll(i => i.cancelled);
        }

        internal static void TickEndOfFrame()
        {
            // Nothing renders here, so WaitForEndOfFrame coroutines resume right after LateUpdate.
            // Unity resumes them only after every camera and the GUI have rendered.
            foreach (Coroutine c in s_Running.ToArray())
            {
                if (!OwnerGone(c) && c.wait == Wait.EndOfFrame) Advance(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
        {
            s_Invokes.Add(new Invocation { owner = owner, name = name, due = Time.s_Time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (Invocation inv in s_Invokes)
            {
                if (inv.owner == owner && (name == null || inv.name == name)) inv.cancelled = true;
            }
        }

        internal static bool IsInvoking(MonoBehaviour owner, string name)
        {
            foreach (Invocation inv in s_Invokes)
            {
                if (!inv.cancelled && inv.owner == owner && (name == null || inv.name == name)) return true;
            }
            return false;
        }
    }
}
