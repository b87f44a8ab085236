// A stand-in for the Unity engine, not the real one: UnityAction delegates and UnityEvents with runtime
// listeners (persistent, Inspector-wired listeners are added by the host as ordinary ones).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> m_Listeners = new List<Delegate>();

        protected void Add(Delegate d) { if (d != null) m_Listeners.Add(d); }
        // Snapshot, so a listener may add or remove listeners while the event runs.
        protected Delegate[] Listeners() => m_Listeners.ToArray();

        /// <summary>A copy for a clone: a listener bound to an object of the original hierarchy is bound to its counterpart.</summary>
        internal UnityEventBase CloneRemapped(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.m_Listeners = new List<Delegate>();
            foreach (Delegate d in m_Listeners)
                copy.m_Listeners.Add(d.Target is Object o && map.TryGetValue(o, out object n) ? Delegate.CreateDelegate(d.GetType(), n, d.Method) : d);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() { foreach (UnityAction a in Listeners()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Listeners()) a(arg0); }
    }
}
