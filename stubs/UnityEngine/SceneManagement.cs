// A stand-in for the Unity engine, not the real one: scenes are built by code the host registers under a
// name; SceneManager loads (single or additive, at once or on a later frame) and unloads them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        public int handle;
        public string name;
        public bool loaded = true, building;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        readonly int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        SceneData Data => SceneManager.ByHandle(m_Handle);

        public int handle => m_Handle;
        public string name => Data?.name;
        public bool isLoaded => Data != null && Data.loaded && !Data.building;

        public bool Equals(Scene other) => m_Handle == other.m_Handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => m_Handle;
        public override string ToString() => name ?? "";
    }

    public class SceneManager
    {
        sealed class Pending
        {
            public string name;
            public LoadSceneMode mode;
            public bool async, unload;
            public int requestedAt;
            public SceneData target;
            public AsyncOperation op;
        }

        static readonly Dictionary<string, Action> s_Registered = new Dictionary<string, Action>();
        static readonly List<SceneData> s_Loaded = new List<SceneData>();
        static readonly Dictionary<int, SceneData> s_ByHandle = new Dictionary<int, SceneData>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        static SceneData s_Active, s_DontDestroy, s_Loose, s_Building;
        static int s_NextHandle, s_LoadDepth;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host: build() creates the objects of the scene named name (its scene file's part).</summary>
        public static void RegisterScene(string name, Action build)
        {
            s_Registered[name] = build;
        }

        internal static SceneData ByHandle(int handle) => s_ByHandle.TryGetValue(handle, out SceneData sd) ? sd : null;
        /// <summary>Where a new object goes: the scene being built, else the active one.</summary>
        internal static SceneData CreationScene => s_Building ?? s_Active ?? (s_Loose ??= New(""));
        internal static SceneData DontDestroyScene => s_DontDestroy ??= New("DontDestroyOnLoad");
        /// <summary>Scenes whose objects live: objects made before any scene, the loaded scenes, DontDestroyOnLoad.</summary>
        internal static IEnumerable<SceneData> LiveScenes
        {
            get
            {
                if (s_Loose != null) yield return s_Loose;
                foreach (SceneData s in s_Loaded) yield return s;
                if (s_DontDestroy != null) yield return s_DontDestroy;
            }
        }

        static SceneData New(string name)
        {
            var sd = new SceneData { handle = ++s_NextHandle, name = name };
            s_ByHandle[sd.handle] = sd;
            return sd;
        }

        public static int sceneCount => s_Loaded.Count;
        public static Scene GetActiveScene() => s_Active != null ? new Scene(s_Active.handle) : default;
        public static bool SetActiveScene(Scene scene)
        {
            SceneData sd = ByHandle(scene.handle);
            if (sd == null || !s_Loaded.Contains(sd))
            {
                Debug.LogError("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded");
                return false;
            }
            SetActive(sd);
            return true;
        }
        static void SetActive(SceneData sd)
        {
            if (sd == s_Active) return;
            s_Active = sd;
        }
        public static Scene GetSceneByName(string name)
        {
            SceneData sd = s_Loaded.FirstOrDefault(s => s.name == name);
            return sd != null ? new Scene(sd.handle) : default;
        }
        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= s_Loaded.Count) throw new ArgumentException("Invalid scene index " + index);
            return new Scene(s_Loaded[index].handle);
        }

        // ---- loading ------------------------------------------------------------------------------
        static bool Check(string name)
        {
            if (name != null && s_Registered.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' is not registered");
            return false;
        }

        /// <summary>Loads at the end of the current frame (of the next one when asked between frames: as in Unity, the
        /// caller's frame goes on in the old scene); only the first scene, with none loaded yet, loads at once.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!Check(sceneName)) return;
            if (!Engine.inFrame && s_LoadDepth == 0 && s_Loaded.Count == 0) DoLoad(sceneName, mode, null);
            else s_Pending.Add(new Pending { name = sceneName, mode = mode });
        }

        /// <summary>Loads at the end of the frame after the one it is asked in (the next frame when asked between frames).</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            if (!Check(sceneName)) op.Complete();
            else s_Pending.Add(new Pending { name = sceneName, mode = mode, async = true, requestedAt = Engine.stepsStarted, op = op });
            return op;
        }

        /// <summary>Unloads at the end of the current frame (the next one when asked between frames).</summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Unload(s_Loaded.FirstOrDefault(s => s.name == sceneName), sceneName);
        static AsyncOperation Unload(SceneData sd, string name)
        {
            var op = new AsyncOperation();
            if (sd == null) { Debug.LogError("Scene to unload is invalid: '" + name + "' is not loaded"); op.Complete(); }
            else if (s_Loaded.Count == 1) { Debug.LogError("Unloading the last loaded scene '" + name + "' is not supported"); op.Complete(); }
            else s_Pending.Add(new Pending { unload = true, target = sd, op = op });
            return op;
        }

        /// <summary>End of frame: single/sync loads, async loads asked before this frame, then unloads.</summary>
        internal static void ProcessPending()
        {
            int frame = Engine.stepsStarted;
            List<Pending> batch = s_Pending.ToList();
            foreach (Pending p in batch.Where(p => !p.async && !p.unload)) { s_Pending.Remove(p); DoLoad(p.name, p.mode, null); }
            foreach (Pending p in batch.Where(p => p.async && p.requestedAt < frame))
            {
                s_Pending.Remove(p);
                DoLoad(p.name, p.mode, p.op);
            }
            foreach (Pending p in batch.Where(p => p.unload))
            {
                s_Pending.Remove(p);
                if (p.target.loaded) UnloadNow(p.target);
                p.op.Complete();
            }
        }

        static void DoLoad(string name, LoadSceneMode mode, AsyncOperation op)
        {
            s_LoadDepth++;
            try
            {
                if (mode == LoadSceneMode.Single)
                {
                    s_Active = null;
                    foreach (SceneData s in s_Loaded.ToList()) UnloadNow(s);
                    if (s_Loose != null) foreach (GameObject root in s_Loose.roots.ToList()) Engine.DestroyNow(root);
                }
                SceneData sd = New(name);
                s_Loaded.Add(sd);
                if (s_Active == null || mode == LoadSceneMode.Single) SetActive(sd);
                SceneData outer = s_Building;
                s_Building = sd;
                sd.building = true;
                try { s_Registered[name](); }
                catch (Exception e) { Engine.LogException(e, "building scene " + name); }
                finally { sd.building = false; s_Building = outer; }
                Engine.structureVersion++;
                foreach (GameObject root in sd.roots.ToList()) Engine.Refresh(root);
                var scene = new Scene(sd.handle);
                Fire(sceneLoaded, h => h(scene, mode));
                op?.Complete();
            }
            finally { s_LoadDepth--; }
        }

        static void UnloadNow(SceneData sd)
        {
            foreach (GameObject root in sd.roots.ToList()) Engine.DestroyNow(root);
            sd.loaded = false;
            s_Loaded.Remove(sd);
            if (s_Active == sd) { s_Active = null; if (s_Loaded.Count > 0) SetActive(s_Loaded[0]); }
        }

        // Each handler runs on its own: one that throws is logged and the others still run.
        static void Fire<T>(T handlers, Action<T> call) where T : Delegate
        {
            if (handlers == null) return;
            foreach (T h in handlers.GetInvocationList())
                try { call(h); }
                catch (Exception e) { Engine.LogException(e, h.Method.DeclaringType?.Name + "." + h.Method.Name); }
        }

        internal static void Reset()
        {
            s_Registered.Clear(); s_Loaded.Clear(); s_ByHandle.Clear(); s_Pending.Clear();
            s_Active = s_DontDestroy = s_Loose = s_Building = null;
            s_LoadDepth = 0;
            sceneLoaded = null;
        }
    }
}
