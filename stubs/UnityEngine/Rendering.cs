// A stand-in for the Unity engine, not the real one: renderers, materials, meshes, textures, sprites and the
// camera keep what the game sets; nothing is drawn. Camera rays use a real perspective projection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Shader : Object
    {
    }

    public class Sprite : Object
    {
        public Rect rect { get; set; }
        public float pixelsPerUnit { get; set; } = 100f;
    }

    /// <summary>Keeps the properties set on it, by name, as a shader would read them.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { shader = source.shader; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; name = source.name; }
        public Shader shader { get; set; }

        T Get<T>(string key, T fallback) => m_Props.TryGetValue(key, out object v) && v is T t ? t : fallback;
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetInt(string name, int value) => m_Props[name] = value;
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 value) => m_Props[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[] m_Triangles = new int[0];
        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        // Arrays are copied in and out, as Unity does.
        public Vector3[] vertices { get => Copy(m_Vertices); set => m_Vertices = Copy(value); }
        public Vector2[] uv { get => Copy(m_Uv); set => m_Uv = Copy(value); }
        /// <summary>
        /// Triangles can only be set in this stub and are never read back, whereas Unity's
        /// Mesh.triangles also has a getter returning a copy.
        /// </summary>
        public int[] triangles { set => m_Triangles = Copy(value); }
        public Bounds bounds { get; set; }
        public void Clear() { m_Vertices = new Vector3[0]; m_Uv = new Vector2[0]; m_Triangles = new int[0]; bounds = default; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Own;
        public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Own = false; } }
        /// <summary>This filter's own mesh: a copy of the shared one, made on first use.</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_Own) { m_Mesh = m_Mesh != null ? Instantiate(m_Mesh) : new Mesh(); m_Own = true; }
                return m_Mesh;
            }
        }
    }

    public class Renderer : Component
    {
        internal bool m_Enabled = true;
        Material[] m_Materials = new Material[0];
        bool m_Own;
        public bool enabled { set { if (m_Enabled == value) return; m_Enabled = value; RefreshState(); } }
        internal override bool EnabledFlag => m_Enabled;
        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Own = false; }
        }
        /// <summary>This renderer's own materials: copies of the shared ones, made on first use (as Unity).</summary>
        public Material material { get => materials.Length > 0 ? m_Materials[0] : null; }
        public Material[] materials
        {
            get
            {
                if (!m_Own)
                {
                    if (m_Materials.Length == 0) m_Materials = new Material[1];
                    for (int i = 0; i < m_Materials.Length; i++)
                        m_Materials[i] = m_Materials[i] != null ? new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" } : new Material();
                    m_Own = true;
                }
                return (Material[])m_Materials.Clone();
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];
        public float widthMultiplier { get; set; } = 1f;
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    public class TrailRenderer : Renderer
    {
        public bool autodestruct { get; set; }
    }

    [Flags] public enum DepthTextureMode { DepthNormals = 2 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public DepthTextureMode depthTextureMode { get; set; }
        /// <summary>
        /// In this stub pixelWidth and pixelHeight are always the full screen size, as if the
        /// viewport rect covered the whole screen; Unity scales them by the camera's viewport rect.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>The first enabled Camera tagged MainCamera, else the first Camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Object o in Engine.FindAll(typeof(Camera)))
                {
                    var c = (Camera)o;
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                    // In this stub a camera that is disabled or untagged is kept as the fallback
                    // and returned when no enabled MainCamera is found, so main gives null only
                    // when there is no Camera at all; Unity returns null unless an enabled camera
                    // is tagged MainCamera.
                    first = first ?? c;
                }
                return first;
            }
        }

        // Screen point -> camera-space direction at distance 1.
        Vector3 ViewPoint(Vector3 screen)
        {
            float nx = 2f * screen.x / pixelWidth - 1f, ny = 2f * screen.y / pixelHeight - 1f;
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * t * aspect, ny * t, 1f);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ViewPoint(position);
            Vector3 dir = transform.rotation * v;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
    }
}
