// A stand-in for the Unity engine, not the real one: Behaviour, MonoBehaviour (life-cycle state, Invoke,
// coroutines) and the yield instructions a coroutine can wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; RefreshState(); }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
        internal override bool EnabledFlag => m_Enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_Started, m_EnabledSent;
        [NonSerialized] internal List<Coroutine> m_Coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        // Awake the first time the object is live, then OnEnable/OnDisable as it goes live and back.
        internal override void RefreshState()
        {
            if (m_Destroyed) return;
            bool live = m_GameObject.Live;
            if (live && !m_Awoken)
            {
                m_Awoken = true;
                Messages.Send(this, "Awake");
                if (m_Destroyed) return;
                live = m_GameObject.Live;
            }
            bool want = live && m_Enabled && m_Awoken;
            if (want && !m_EnabledSent) { m_EnabledSent = true; Messages.Send(this, "OnEnable"); }
            else if (!want && m_EnabledSent) { m_EnabledSent = false; Messages.Send(this, "OnDisable"); }
            if (!live && m_Coroutines.Count > 0) StopAllCoroutines();
        }

        // ---- Invoke -------------------------------------------------------------------------------
        public void Invoke(string methodName, float time) => Schedule(methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Schedule(methodName, time, repeatRate);
        void Schedule(string methodName, float time, float rate)
        {
            if (Messages.Find(GetType(), methodName, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Engine.invokes.Add(new Engine.InvokeEntry { owner = this, name = methodName, time = Time.s_Time + time, rate = rate });
        }
        public void CancelInvoke() => Engine.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvokes(this, methodName);
        public bool IsInvoking(string methodName)
        {
            foreach (Engine.InvokeEntry e in Engine.invokes)
                if (ReferenceEquals(e.owner, this) && !e.cancelled && (methodName == null || e.name == methodName)) return true;
            return false;
        }

        // ---- coroutines ---------------------------------------------------------------------------
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (m_Destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            m_Coroutines.Add(c);
            Engine.coroutines.Add(c);
            c.Advance();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = value != null ? Messages.Find(GetType(), methodName, 1) : null;
            m = m ?? Messages.Find(GetType(), methodName, 0);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)Messages.Call(this, m, m.GetParameters().Length == 1 ? new[] { value } : null, false);
            return routine == null ? null : StartCoroutine(routine);
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) if (ReferenceEquals(c.routine, routine)) c.Stop();
        }
        /// <summary>Stops this behaviour's coroutines of that method, whether started by name or by enumerator.</summary>
        public void StopCoroutine(string methodName)
        {
            // Unlike this stub, Unity's StopCoroutine(string) stops only the coroutines that were
            // started with StartCoroutine(string), not those started with an enumerator; here both
            // kinds stop, because the name is taken from the iterator type.
            foreach (Coroutine c in m_Coroutines.ToArray()) if (c.name == methodName) c.Stop();
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_Coroutines.ToArray()) c.Stop();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0) m_Until = Time.s_Realtime + waitTime;
                if (Time.s_Realtime < m_Until - Engine.Eps) return true;
                m_Until = -1;
                return false;
            }
        }
    }

    /// <summary>
    /// This stub has only isDone and progress; Unity's AsyncOperation also has a completed event,
    /// allowSceneActivation and priority.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        internal float m_Progress;
        public bool isDone => m_Done;
        public float progress => m_Progress;
        internal void Complete()
        {
            m_Done = true;
            m_Progress = 1f;
        }
    }

    /// <summary>A running coroutine: a stack of enumerators (nested ones on top) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Fixed, EndOfFrame }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string name;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal Wait wait;
        int m_Frame;
        double m_Until;
        object m_On;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            name = Messages.IteratorMethodName(routine.GetType());
            m_Stack.Push(routine);
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Engine.LogException(e, owner.GetType().Name + "." + name);
                    Stop();
                    return;
                }
                if (done) return;
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_On = y;
                m_Frame = Time.s_FrameCount;
                wait = y is WaitForFixedUpdate ? Wait.Fixed : y is WaitForEndOfFrame ? Wait.EndOfFrame : Wait.Frame;
                if (y is WaitForSeconds w) m_Until = Time.s_Time + w.m_Seconds;
                return;
            }
        }

        /// <summary>Whether a coroutine waiting for a frame may go on (null, seconds, an operation, another coroutine).</summary>
        internal bool Ready
        {
            get
            {
                if (wait != Wait.Frame) return true;
                if (Time.s_FrameCount <= m_Frame) return false;
                switch (m_On)
                {
                    case WaitForSeconds _: return Time.s_Time >= m_Until - Engine.Eps;
                    case AsyncOperation op: return op.isDone;
                    case Coroutine other: return other.done;
                    default: return true;
                }
            }
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            owner.m_Coroutines.Remove(this);
            Engine.coroutines.Remove(this);
        }
    }
}
