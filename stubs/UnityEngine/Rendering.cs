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
    public class Font : Object { }
    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Sprite : Object
    {
        public Rect rect { get; set; }
        public float pixelsPerUnit { get; set; } = 100f;
        public Texture2D texture { get; set; }
        public Vector2 pivot { get; set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
    }

    /// <summary>Keeps the properties set on it, by name, as a shader would read them.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; name = source.name; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;

        T Get<T>(string key, T fallback) => m_Props.TryGetValue(key, out object v) && v is T t ? t : fallback;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public bool HasProperty(string name) => m_Props.ContainsKey(name);
        public void SetInt(string name, int value) => m_Props[name] = value;
        public int GetInt(string name) => Get(name, 0);
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetColor(string name, Color value) => m_Props[name] = value;
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetVector(string name, Vector4 value) => m_Props[name] = value;
        public Vector4 GetVector(string name) => Get(name, Vector4.zero);
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 value) => m_Props[name + "_ST.offset"] = value;
        public Vector2 GetTextureOffset(string name) => Get(name + "_ST.offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => m_Props[name + "_ST.scale"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST.scale", Vector2.one);
        public void EnableKeyword(string keyword) => m_Props["keyword:" + keyword] = true;
        public void DisableKeyword(string keyword) => m_Props.Remove("keyword:" + keyword);
        public bool IsKeywordEnabled(string keyword) => m_Props.ContainsKey("keyword:" + keyword);
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0], m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[] m_Triangles = new int[0];
        Color[] m_Colors = new Color[0];
        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        // Arrays are copied in and out, as Unity does.
        public Vector3[] vertices { get => Copy(m_Vertices); set => m_Vertices = Copy(value); }
        public Vector3[] normals { get => Copy(m_Normals); set => m_Normals = Copy(value); }
        public Vector2[] uv { get => Copy(m_Uv); set => m_Uv = Copy(value); }
        public int[] triangles { get => Copy(m_Triangles); set => m_Triangles = Copy(value); }
        public Color[] colors { get => Copy(m_Colors); set => m_Colors = Copy(value); }
        public int vertexCount => m_Vertices.Length;
        public Bounds bounds { get; set; }
        public void Clear() { m_Vertices = new Vector3[0]; m_Normals = new Vector3[0]; m_Uv = new Vector2[0]; m_Triangles = new int[0]; m_Colors = new Color[0]; bounds = default; }
        public void SetVertices(List<Vector3> v) => m_Vertices = v.ToArray();
        public void SetTriangles(int[] t, int submesh) => m_Triangles = Copy(t);
        public void SetUVs(int channel, List<Vector2> uvs) { if (channel == 0) m_Uv = uvs.ToArray(); }
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = default; return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }
        public void MarkDynamic() { }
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
            set { m_Mesh = value; m_Own = true; }
        }
    }

    public class Renderer : Component
    {
        internal bool m_Enabled = true;
        Material[] m_Materials = new Material[0];
        bool m_Own;
        public bool enabled { get => m_Enabled; set { if (m_Enabled == value) return; m_Enabled = value; RefreshState(); } }
        internal override bool EnabledFlag => m_Enabled;
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; m_Own = false; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set { m_Materials = (Material[])value.Clone(); m_Own = false; } }
        /// <summary>This renderer's own materials: copies of the shared ones, made on first use (as Unity).</summary>
        public Material material { get => materials.Length > 0 ? m_Materials[0] : null; set => sharedMaterial = value; }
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
            set => sharedMaterials = value;
        }
    }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];
        public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(m_Positions, positions, n);
            return n;
        }
    }

    public class TrailRenderer : Renderer
    {
        public bool autodestruct { get; set; }
        public bool emitting { get; set; } = true;
        public float time { get; set; } = 5f;
        public float widthMultiplier { get; set; } = 1f;
        public void Clear() { }
    }

    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public DepthTextureMode depthTextureMode { get; set; }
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
                    first = first ?? c;
                }
                return first;
            }
        }
        public static Camera[] allCameras => FindObjectsOfType<Camera>();

        // Screen point -> camera-space direction (perspective) or offset (orthographic) at distance 1.
        Vector3 ViewPoint(Vector3 screen)
        {
            float nx = 2f * screen.x / pixelWidth - 1f, ny = 2f * screen.y / pixelHeight - 1f;
            if (orthographic) return new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, 0f);
            float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(nx * t * aspect, ny * t, 1f);
        }
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ViewPoint(position);
            if (orthographic) return new Ray(transform.TransformPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
            Vector3 dir = transform.rotation * v;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }
        /// <summary>position.z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 v = ViewPoint(position);
            return orthographic ? transform.position + transform.rotation * new Vector3(v.x, v.y, position.z)
                                : transform.position + transform.rotation * (v * position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float nx, ny;
            if (orthographic) { nx = local.x / (orthographicSize * aspect); ny = local.y / orthographicSize; }
            else
            {
                float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                nx = local.x / (local.z * t * aspect); ny = local.y / (local.z * t);
            }
            return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, local.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 s = WorldToScreenPoint(position);
            return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        }
        public Ray ViewportPointToRay(Vector3 p) => ScreenPointToRay(new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z));
    }
}
