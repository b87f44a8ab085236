// A stand-in for the Unity engine, not the real one: GameObject (components, active state, tag, layer,
// scene membership, SendMessage) and Component.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true, m_Destroying;
        internal string m_Tag = "Untagged";
        internal int m_Layer;
        internal SceneData m_Scene; // set on roots only; null on a prefab's (or a clone's before it is placed)

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, SceneManager.CreationScene) { }
        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, SceneManager.CreationScene)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect, SceneData scene)
        {
            this.name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_Scene = scene;
            scene?.roots.Add(this);
            Engine.structureVersion++;
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        /// <summary>Active itself and all its parents, and part of a scene (a prefab is never active in a hierarchy).</summary>
        public bool activeInHierarchy => !m_Destroyed && ActiveChain && SceneOfRoot != null;
        [Obsolete("use activeSelf / activeInHierarchy")] public bool active { get => activeInHierarchy; set => SetActive(value); }
        public int layer { get => m_Layer; set => m_Layer = value; }
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public bool isStatic { get; set; }
        public Scene scene => SceneOfRoot is SceneData sd ? new Scene(sd.handle) : default;
        public bool CompareTag(string t) => m_Tag == t;

        internal bool ActiveChain
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        internal SceneData SceneOfRoot => m_Transform.root.m_GameObject.m_Scene;
        /// <summary>Gets messages: active in a loaded scene that is not being built.</summary>
        internal bool Live => activeInHierarchy && !SceneOfRoot.building;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            Engine.Refresh(this);
        }

        // ---- components ---------------------------------------------------------------------------
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return m_Transform;
            if (type == typeof(RectTransform)) return MakeRectTransform();
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.structureVersion++;
            c.RefreshState();
            return c;
        }

        RectTransform MakeRectTransform()
        {
            if (m_Transform is RectTransform rt) return rt;
            Transform old = m_Transform;
            rt = new RectTransform { m_GameObject = this, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation, m_LocalScale = old.m_LocalScale };
            rt.m_Parent = old.m_Parent;
            rt.m_Children.AddRange(old.m_Children);
            foreach (Transform child in rt.m_Children) child.m_Parent = rt;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            m_Components[0] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
            Engine.structureVersion++;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components) if (c.GetType().Name == type) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() => Collect<T>(false, false, true).ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(Collect<T>(false, false, true)); }
        public Component[] GetComponents(Type type) => Collect<Component>(false, false, true, type).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> all = Collect<T>(includeInactive, true, false);
            return all.Count > 0 ? all[0] : default;
        }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            List<Component> all = Collect<Component>(includeInactive, true, false, type);
            return all.Count > 0 ? all[0] : null;
        }
        public T[] GetComponentsInChildren<T>() => Collect<T>(false, true, true).ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(includeInactive, true, true).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(Collect<T>(includeInactive, true, true)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Collect<Component>(includeInactive, true, true, type).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.ActiveChain)
                {
                    T found = t.m_GameObject.GetComponent<T>();
                    if (found != null) return found;
                }
            return default;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.ActiveChain) list.AddRange(t.m_GameObject.GetComponents<T>());
            return list.ToArray();
        }

        // Self first, then the children depth first; inactive objects are skipped unless includeInactive.
        List<T> Collect<T>(bool includeInactive, bool children, bool all, Type type = null)
        {
            var list = new List<T>();
            if (!children) includeInactive = true;
            else if (!includeInactive && !ActiveChain) return list;
            CollectInto(this, list, includeInactive, children, all, type ?? typeof(T));
            return list;
        }
        static bool CollectInto<T>(GameObject go, List<T> list, bool includeInactive, bool children, bool all, Type type)
        {
            foreach (Component c in go.m_Components)
                if (type.IsInstanceOfType(c)) { list.Add((T)(object)c); if (!all) return true; }
            if (children)
                foreach (Transform child in go.m_Transform.m_Children)
                    if ((includeInactive || child.m_GameObject.m_ActiveSelf) && CollectInto(child.m_GameObject, list, includeInactive, true, all, type))
                        return true;
            return false;
        }

        // ---- messages -----------------------------------------------------------------------------
        // Sent to every MonoBehaviour (enabled or not) of an active object; with RequireReceiver (the default)
        // a message nobody takes is logged as an error, as Unity does.
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            Require(Deliver(methodName, value), methodName, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (GameObject go in GetComponentsInChildren<Transform>().Select(t => t.m_GameObject).ToArray()) received |= go.Deliver(methodName, parameter);
            Require(received, methodName, options);
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent) received |= t.m_GameObject.Deliver(methodName, value);
            Require(received, methodName, options);
        }
        bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) received |= Messages.Send(mb, methodName, value);
            return received;
        }
        static void Require(bool received, string methodName, SendMessageOptions options)
        {
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // ---- find ---------------------------------------------------------------------------------
        /// <summary>An active scene object by name, or by path "a/b/c" from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in Engine.RootObjects())
                    if (root.m_Name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (Object o in Engine.FindAll(typeof(GameObject))) if (o.name == name) return (GameObject)o;
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (Object o in Engine.FindAll(typeof(GameObject))) if (((GameObject)o).m_Tag == tag) return (GameObject)o;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (Object o in Engine.FindAll(typeof(GameObject))) if (((GameObject)o).m_Tag == tag) list.Add((GameObject)o);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool m_LiveSent;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.m_Transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        public bool CompareTag(string t) => m_GameObject.CompareTag(t);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public Component GetComponent(string type) => m_GameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_GameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => m_GameObject.GetComponents(results);
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => m_GameObject.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            m_GameObject.BroadcastMessage(methodName, parameter, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            m_GameObject.SendMessageUpwards(methodName, value, options);

        internal virtual bool EnabledFlag => true;

        /// <summary>Brings the component in line with its object: engine components hear when they go live or
        /// stop (OnLive); MonoBehaviours get Awake/OnEnable/OnDisable.</summary>
        internal virtual void RefreshState()
        {
            bool live = !m_Destroyed && EnabledFlag && m_GameObject.Live;
            if (live == m_LiveSent) return;
            m_LiveSent = live;
            OnLive(live);
        }
        /// <summary>Engine components override this to react to becoming active (e.g. play on awake).</summary>
        internal virtual void OnLive(bool live) { }
    }
}
