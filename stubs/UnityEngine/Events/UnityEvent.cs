// Stand-in for UnityEngine.Events (UnityEventBase, UnityEvent, UnityAction) (a stand-in, not Unity's code).
// Only runtime listeners exist here: listeners set up in Unity's inspector (persistent ones) live in scene files,
// which this project does not have, so GetPersistentEventCount is 0. Runtime listeners are not serialized, so a
// copy made by Instantiate starts with none, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase
    {
        public int GetPersistentEventCount() { return 0; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] List<UnityAction> listeners;

        public void AddListener(UnityAction call)
        {
            if (listeners == null) listeners = new List<UnityAction>();
            listeners.Add(call);
        }

        /// <summary>Calls the listeners present when the invoke starts, in the order added. A listener that throws
        /// is printed and counted like a script exception (EngineHost.ExceptionCount); the next one still runs.</summary>
        public void Invoke()
        {
            if (listeners == null) return;
            foreach (UnityAction a in listeners.ToArray())
            {
                try { a(); }
                catch (Exception e) { EngineHost.ReportException(e); }
            }
        }
    }
}
