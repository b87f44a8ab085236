// A stand-in for the Unity engine, not the real one: GameObject (components, active state, tag, layer,
// scene membership, SendMessage) and Component.
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Any int is taken as a layer here; Unity accepts only layers 0 to 31 and reports an error
        /// for others.
        /// </summary>
        public int layer { get => m_Layer; set => m_Layer = value; }
        /// <summary>
        /// Any string is taken as a tag here and null becomes Untagged; Unity accepts only tags
        /// defined in the project and reports an error for an undefined one, as CompareTag also
        /// does.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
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
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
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
        public T[] GetComponents<T>() => Collect<T>(false, false, true).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> all = Collect<T>(includeInactive, true, false);
            return all.Count > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(includeInactive, true, true).ToArray();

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
        public void SendMessage(string methodName, object value, SendMessageOptions options) =>
            Require(Deliver(methodName, value), methodName, options);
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
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>(false);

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
