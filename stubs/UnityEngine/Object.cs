// A stand-in for the Unity engine, not the real one: the base Object (destroyed objects compare equal
// to null), Destroy, Find*, and Instantiate, which clones a hierarchy and points its references into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        [NonSerialized] internal string m_Name = "";
        [NonSerialized] readonly int m_InstanceID = ++s_NextId;
        [NonSerialized] internal bool m_Destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.m_Name : m_Name;
            set { if (this is Component c) c.gameObject.m_Name = value ?? ""; else m_Name = value ?? ""; }
        }
        public int GetInstanceID() => m_InstanceID;
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => (other == null || other is Object) && Same(this, other as Object);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => (object)o == null || o.m_Destroyed;
        static bool Same(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator ==(Object a, Object b) => Same(a, b);
        public static bool operator !=(Object a, Object b) => !Same(a, b);
        public static implicit operator bool(Object o) => !IsNull(o);

        // ---- Destroy -------------------------------------------------------------------------------
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.pendingDestroys.Add((obj, Time.s_Time + Mathf.Max(0f, t)));
        }
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            GameObject root = go.transform.root.gameObject;
            SceneManagement.SceneData from = root.m_Scene;
            if (from == null) return; // a prefab stays a prefab
            SceneManagement.SceneData to = SceneManagement.SceneManager.DontDestroyScene;
            if (from == to) return;
            from.roots.Remove(root);
            to.roots.Add(root);
            root.m_Scene = to;
            Engine.structureVersion++;
        }

        // ---- Find ----------------------------------------------------------------------------------
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.FindAll(typeof(T))) return (T)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in Engine.FindAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        /// <summary>The array's element type is <paramref name="type"/>, so `as T[]` works as in Unity.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>(Engine.FindAll(type));
            Array arr = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
            return (Object[])arr;
        }

        // ---- Instantiate ---------------------------------------------------------------------------
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, true, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Clone(original, parent, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An asset (ScriptableObject, Material, Mesh...): a member-wise copy.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map, typeof(Object));
                copy.m_Name = original.name + "(Clone)";
                return copy;
            }

            GameObject clone = CloneHierarchy(srcGo, null, map);
            var pairs = new List<KeyValuePair<object, object>>(map);
            foreach (var pair in pairs)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, typeof(Object));
            clone.m_Name = srcGo.m_Name + "(Clone)";

            Transform st = srcGo.transform, ct = clone.transform;
            if (parent != null) ct.Attach(parent);
            if (position.HasValue) { ct.position = position.Value; ct.rotation = rotation.Value; }
            else if (parent == null || worldStays) { ct.position = st.position; ct.rotation = st.rotation; }
            if (parent == null)
            {
                clone.m_Scene = SceneManagement.SceneManager.CreationScene;
                clone.m_Scene.roots.Add(clone);
            }
            Engine.structureVersion++;
            Engine.Refresh(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.m_Name, src.transform is RectTransform, null);
            dst.m_Tag = src.m_Tag;
            dst.m_Layer = src.m_Layer;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = dst;
            map[src.transform] = dst.transform;
            for (int i = 1; i < src.m_Components.Count; i++)
            {
                Component c = src.m_Components[i];
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = dst;
                dst.m_Components.Add(nc);
                map[c] = nc;
            }
            if (parent != null) dst.transform.Attach(parent);
            foreach (Transform child in src.transform.m_Children) CloneHierarchy(child.gameObject, dst.transform, map);
            return dst;
        }

        // Copies every instance field declared below `stop` (engine fields marked [NonSerialized] excluded).
        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, Type stop)
        {
            // Unlike Unity, whose Instantiate carries over only serialized fields (public or
            // marked [SerializeField], of types Unity can serialize) and leaves every other field
            // at the value the clone's constructor gives it, this stub copies every instance field
            // that is not marked [NonSerialized]. That includes private fields, dictionaries, sets
            // and delegates, and a delegate ends up shared between the original and the clone.
            for (Type t = src.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static readonly Assembly s_CoreLib = typeof(object).Assembly;

        // A value copied into a clone: references into the original hierarchy point into the clone; lists,
        // arrays, sets, dictionaries and [Serializable] plain objects are copied; other references are kept.
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || v is Type) return v;
            if (!t.IsValueType && map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Array na = (Array)a.Clone();
                map[v] = na;
                if (a.Rank == 1)
                    for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
                return na;
            }
            if (v is UnityEventBase ev)
            {
                UnityEventBase ne = ev.CloneRemapped(map);
                map[v] = ne;
                return ne;
            }
            if (t.IsGenericType && t.Assembly == s_CoreLib)
            {
                Type def = t.GetGenericTypeDefinition();
                if (def == typeof(List<>) || def == typeof(HashSet<>) || def == typeof(Dictionary<,>))
                {
                    object nc = Activator.CreateInstance(t);
                    map[v] = nc;
                    if (v is IDictionary d)
                        foreach (DictionaryEntry e in d) ((IDictionary)nc).Add(Remap(e.Key, map), Remap(e.Value, map));
                    else if (v is IList l)
                        foreach (object e in l) ((IList)nc).Add(Remap(e, map));
                    else
                    {
                        MethodInfo add = t.GetMethod("Add");
                        foreach (object e in (IEnumerable)v) add.Invoke(nc, new[] { Remap(e, map) });
                    }
                    return nc;
                }
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != s_CoreLib && !t.IsPrimitive)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                if (!t.IsValueType) map[v] = copy;
                CopyFields(v, copy, map, null);
                return copy;
            }
            return v;
        }
    }

    public class ScriptableObject : Object
    {
    }
}
