// A stand-in for the Unity engine, not the real one: the player loop the host drives (Engine.Step), messages
// found by name through reflection, Destroy at the end of the frame, Invoke and coroutine scheduling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public static float frameTime = 0.02f;
        public static TextWriter log = Console.Out;
        public static bool quitRequested;

        internal const double Eps = 1e-6;
        internal static bool inFrame;
        internal static int structureVersion, stepsStarted;
        internal static readonly List<(Object obj, double time)> pendingDestroys = new List<(Object, double)>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static int s_CachedVersion = -1;
        static List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static double s_FixedAccumulator;

        internal sealed class InvokeEntry
        {
            public MonoBehaviour owner;
            public string name;
            public double time;
            public float rate;
            public bool cancelled;
        }

        /// <summary>One whole frame: time, Start, fixed steps, Update, invokes, coroutines, agents,
        /// LateUpdate, OnGUI, end-of-frame coroutines, then destroys, scene loads and key releases.</summary>
        public static void Step()
        {
            if (inFrame) return;
            inFrame = true;
            stepsStarted++;
            try
            {
                Time.BeginFrame(frameTime);
                RunStarts();
                s_FixedAccumulator += Time.s_DeltaTime;
                float fdt = Time.fixedDeltaTime;
                while (fdt > 0f && s_FixedAccumulator >= fdt - Eps)
                {
                    s_FixedAccumulator -= fdt;
                    Time.s_FixedTime += fdt;
                    Time.s_InFixedStep = true;
                    try
                    {
                        Broadcast("FixedUpdate");
                        Physics.Step(fdt);
                        ResumeCoroutines(Coroutine.Wait.Fixed);
                    }
                    finally { Time.s_InFixedStep = false; }
                }
                RunStarts();
                Broadcast("Update");
                RunInvokes();
                ResumeCoroutines(Coroutine.Wait.Frame);
                AI.NavMesh.Step(Time.deltaTime);
                Broadcast("LateUpdate");
                GUI.labels.Clear();
                // OnGUI is sent once a frame here, after LateUpdate; Unity calls it several times
                // a frame, once for each GUI event such as layout, repaint and input.
                Broadcast("OnGUI");
                ResumeCoroutines(Coroutine.Wait.EndOfFrame);
                ProcessDestroys();
                SceneManager.ProcessPending();
                Input.EndFrame();
            }
            finally { inFrame = false; }
        }

        /// <summary>Steps ceil(seconds / frameTime) frames, stopping early once Application.Quit was called.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / frameTime - 1e-4);
            for (int i = 0; i < frames && !quitRequested; i++) Step();
        }

        /// <summary>Forgets everything, as a fresh process would start (Engine.log and frameTime are kept).</summary>
        public static void Reset()
        {
            foreach (GameObject root in RootObjects()) MarkDestroyed(root);
            SceneManager.Reset();
            pendingDestroys.Clear();
            coroutines.Clear();
            invokes.Clear();
            Time.Reset();
            s_FixedAccumulator = 0;
            Input.Reset();
            LayerMask.Reset();
            Physics.Reset();
            AI.NavMesh.Reset();
            PlayerPrefs.Reset();
            GUI.labels.Clear();
            Screen.Reset();
            Application.Reset();
            quitRequested = false;
            inFrame = false;
            stepsStarted = 0;
            structureVersion++;
        }
        static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            foreach (Transform t in go.m_Transform.m_Children) MarkDestroyed(t.m_GameObject);
        }

        /// <summary>Takes go (with its hierarchy) out of every scene: a prefab, which gets no messages.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.transform.Detach();
            structureVersion++;
            Refresh(go);
            return go;
        }

        /// <summary>Roots of every loaded scene and of DontDestroyOnLoad, in load order then creation order.</summary>
        public static List<GameObject> RootObjects()
        {
            var list = new List<GameObject>();
            foreach (SceneData s in SceneManager.LiveScenes) list.AddRange(s.roots);
            return list;
        }

        // ---- objects ------------------------------------------------------------------------------
        /// <summary>Active scene objects (GameObjects or components) of a type, in hierarchy order.</summary>
        internal static IEnumerable<Object> FindAll(Type type)
        {
            bool gameObjects = type.IsAssignableFrom(typeof(GameObject));
            var stack = new Stack<Transform>();
            foreach (GameObject root in RootObjects())
            {
                stack.Push(root.m_Transform);
                while (stack.Count > 0)
                {
                    GameObject go = stack.Pop().m_GameObject;
                    if (go.m_Destroyed || !go.m_ActiveSelf) continue;
                    if (gameObjects) yield return go;
                    for (int i = 0; i < go.m_Components.Count; i++)
                    {
                        Component c = go.m_Components[i];
                        if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
                    }
                    for (int i = go.m_Transform.m_Children.Count - 1; i >= 0; i--) stack.Push(go.m_Transform.m_Children[i]);
                }
            }
        }

        /// <summary>Every MonoBehaviour in the loaded scenes, in hierarchy order (rebuilt when the hierarchy changes).</summary>
        static List<MonoBehaviour> Behaviours()
        {
            if (s_CachedVersion == structureVersion) return s_Behaviours;
            var list = new List<MonoBehaviour>();
            foreach (GameObject root in RootObjects()) AddBehaviours(root, list);
            s_CachedVersion = structureVersion;
            return s_Behaviours = list;
        }
        static void AddBehaviours(GameObject go, List<MonoBehaviour> list)
        {
            foreach (Component c in go.m_Components) if (c is MonoBehaviour mb) list.Add(mb);
            foreach (Transform t in go.m_Transform.m_Children) AddBehaviours(t.m_GameObject, list);
        }

        /// <summary>Brings go's subtree in line with its active state: Awake, OnEnable, OnDisable as due.</summary>
        internal static void Refresh(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (Component c in go.m_Components.ToArray()) c.RefreshState();
            foreach (Transform t in go.m_Transform.m_Children.ToArray()) Refresh(t.m_GameObject);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                if (go.m_Destroying) return;
                var all = new List<GameObject>();
                Subtree(go, all);
                foreach (GameObject g in all) g.m_Destroying = true;
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray()) Disable(c);
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Send(mb, "OnDestroy");
                go.m_Transform.Detach();
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components) Forget(c);
                    g.m_Destroyed = true;
                }
            }
            else if (obj is Transform t)
                Debug.LogError("Can't destroy Transform component of '" + t.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            else if (obj is Component c)
            {
                Disable(c);
                if (c is MonoBehaviour mb && mb.m_Awoken) Messages.Send(mb, "OnDestroy");
                Forget(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
            structureVersion++;
        }
        static void Subtree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform t in go.m_Transform.m_Children) Subtree(t.m_GameObject, all);
        }
        static void Disable(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_EnabledSent) { mb.m_EnabledSent = false; Messages.Send(mb, "OnDisable"); }
            }
            else if (c.m_LiveSent) { c.m_LiveSent = false; c.OnLive(false); }
        }
        static void Forget(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                CancelInvokes(mb, null);
            }
        }

        static void ProcessDestroys()
        {
            // Destroys requested while destroying (from OnDestroy) are done in the same frame.
            for (int guard = 0; guard < 100; guard++)
            {
                double now = Time.s_Time + Eps;
                var due = pendingDestroys.Where(p => p.time <= now).Select(p => p.obj).ToList();
                if (due.Count == 0) return;
                pendingDestroys.RemoveAll(p => p.time <= now);
                foreach (Object o in due) DestroyNow(o);
            }
        }

        // ---- messages, invokes, coroutines ---------------------------------------------------------
        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.m_EnabledSent && !mb.m_Started && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    Messages.Send(mb, "Start");
                }
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.m_EnabledSent && mb.m_Started && !mb.m_Destroyed) Messages.Send(mb, message);
        }

        static void RunInvokes()
        {
            double now = Time.s_Time + Eps;
            // Each due invoke runs at most once a frame, earliest first.
            foreach (InvokeEntry e in invokes.Where(e => !e.cancelled && e.time <= now).OrderBy(e => e.time).ToList())
            {
                if (e.cancelled) continue;
                if (e.rate > 0f) e.time += e.rate;
                else { e.cancelled = true; invokes.Remove(e); }
                MethodInfo m = Messages.Find(e.owner.GetType(), e.name, 0);
                if (m != null && !e.owner.m_Destroyed) Messages.Call(e.owner, m, null, false);
            }
        }

        internal static void CancelInvokes(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in invokes)
                if (ReferenceEquals(e.owner, owner) && (name == null || e.name == name)) e.cancelled = true;
            invokes.RemoveAll(e => e.cancelled);
        }

        static void ResumeCoroutines(Coroutine.Wait wait)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.wait != wait) continue;
                if (c.owner.m_Destroyed || !c.owner.m_GameObject.activeInHierarchy) { c.Stop(); continue; }
                if (c.Ready) c.Advance();
            }
        }

        /// <summary>Writes one line: "Exception: Type: message at Where [first game frame]"; the frame goes on.</summary>
        internal static void LogException(Exception e, string where)
        {
            string frame = FirstGameFrame(e);
            log.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + (where != null ? " at " + where : "") +
                (frame != null ? " [" + frame + "]" : ""));
        }
        static string FirstGameFrame(Exception e)
        {
            foreach (StackFrame f in new StackTrace(e, true).GetFrames())
            {
                MethodBase m = f.GetMethod();
                Type t = m?.DeclaringType;
                if (t == null || t.Assembly == typeof(Engine).Assembly || t.Assembly == typeof(object).Assembly) continue;
                if ((t.Namespace ?? "").StartsWith("System")) continue;
                string method = m.Name;
                if (t.IsNested && t.Name.StartsWith("<")) { method = Messages.IteratorMethodName(t); t = t.DeclaringType; }
                string file = f.GetFileName();
                return t.Name + "." + method + (file != null ? " in " + Path.GetFileName(file) + ":" + f.GetFileLineNumber() : "");
            }
            return null;
        }
    }

    /// <summary>Messages (Awake, Update, OnTriggerEnter...) found by name on the most derived type and its
    /// bases, private ones included, cached per type.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_Cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
            return s_Cache[key] = found;
        }

        /// <summary>Calls the message if target has it; returns whether it has.</summary>
        internal static bool Send(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name, 0);
            if (m != null) Call(target, m, null, true);
            return m != null;
        }

        /// <summary>With one argument: a one-parameter method that takes it, else a parameterless one.</summary>
        internal static bool Send(Object target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name, 1);
            if (m != null)
            {
                Type p = m.GetParameters()[0].ParameterType;
                if (arg == null ? !p.IsValueType : p.IsInstanceOfType(arg)) { Call(target, m, new[] { arg }, true); return true; }
            }
            return Send(target, name);
        }

        /// <summary>Calls m, logging what it throws; a message returning an IEnumerator runs as a coroutine.</summary>
        internal static object Call(Object target, MethodInfo m, object[] args, bool startCoroutine)
        {
            try
            {
                object r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                // Any message whose method returns an IEnumerator starts a coroutine here, Update
                // and Awake included; Unity runs only messages such as Start and the collision
                // ones as coroutines, and reports an error for an Update that returns one.
                if (startCoroutine && r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
                return r;
            }
            catch (Exception e)
            {
                Engine.LogException(e, target.GetType().Name + "." + m.Name);
                return null;
            }
        }

        /// <summary>"Fire" for the compiler's iterator class "&lt;Fire&gt;d__3"; the type name otherwise.</summary>
        internal static string IteratorMethodName(Type t)
        {
            string n = t.Name;
            int close = n.IndexOf('>');
            return n.StartsWith("<") && close > 1 ? n.Substring(1, close - 1) : n;
        }
    }
}
