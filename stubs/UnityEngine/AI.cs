// Stand-in for the Unity engine, not the real one: a plain NavMesh for the console host.
// The host gives the walkable area as triangles with area ids (SetTriangulation); SamplePosition finds the
// nearest point of it; paths are straight lines between points on the mesh; NavMeshAgent moves its object
// along its path each frame (accelerating, braking, turning) and reports velocity, remainingDistance, hasPath.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }

    public struct NavMeshTriangulation
    {
        public Vector3[] vertices;
        public int[] indices;
        public int[] areas;
    }

    public class NavMeshPath
    {
        internal Vector3[] m_Corners = new Vector3[0];

        public Vector3[] corners => (Vector3[])m_Corners.Clone();

        public void ClearCorners() { m_Corners = new Vector3[0]; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        /// <summary>How far CalculatePath looks for the mesh around its two end points.</summary>
        const float PathSampleDistance = 2f;
        static readonly string[] s_BuiltInAreas = { "Walkable", "Not Walkable", "Jump" };

        static Vector3[] s_Vertices = new Vector3[0];
        static int[] s_Indices = new int[0];
        static int[] s_Areas = new int[0];
        static string[] s_AreaNames = (string[])s_BuiltInAreas.Clone();

        /// <summary>Host: the walkable triangles (indices in threes) with one area id per triangle (missing ids: 0).
        /// Triangles with an index out of range or no area are left out.</summary>
        public static void SetTriangulation(Vector3[] vertices, int[] indices, int[] areas)
        {
            var v = vertices != null ? (Vector3[])vertices.Clone() : new Vector3[0];
            var idx = new List<int>(); var ar = new List<int>();
            if (indices != null)
                for (int t = 0; t + 2 < indices.Length; t += 3)
                {
                    int a = indices[t], b = indices[t + 1], c = indices[t + 2];
                    if (a < 0 || b < 0 || c < 0 || a >= v.Length || b >= v.Length || c >= v.Length) continue;
                    if (Vector3.Cross(v[b] - v[a], v[c] - v[a]).sqrMagnitude < 1e-12f) continue;
                    idx.Add(a); idx.Add(b); idx.Add(c);
                    ar.Add(areas != null && t / 3 < areas.Length ? areas[t / 3] : 0);
                }
            s_Vertices = v; s_Indices = idx.ToArray(); s_Areas = ar.ToArray();
        }

        /// <summary>Host: area id i is called names[i].</summary>
        public static void SetAreaNames(string[] names) => s_AreaNames = names != null ? (string[])names.Clone() : new string[0];

        public static int GetAreaFromName(string areaName)
        {
            for (int i = 0; i < s_AreaNames.Length; i++)
                if (s_AreaNames[i] == areaName) return i;
            return -1;
        }

        public static NavMeshTriangulation CalculateTriangulation() => new NavMeshTriangulation
        {
            vertices = (Vector3[])s_Vertices.Clone(),
            indices = (int[])s_Indices.Clone(),
            areas = (int[])s_Areas.Clone()
        };

        /// <summary>The nearest point of the triangles whose area is in areaMask, if within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            if (Nearest(sourcePosition, areaMask, out var p, out _, out _) && (p - sourcePosition).magnitude <= maxDistance)
            {
                hit = new NavMeshHit { position = p };
                return true;
            }
            var inf = float.PositiveInfinity;
            hit = new NavMeshHit { position = new Vector3(inf, inf, inf) };
            return false;
        }

        /// <summary>A straight path between the points of the mesh under the two ends; false (PathInvalid) when
        /// either end is not near the mesh.</summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            if (path == null) return false;
            path.ClearCorners();
            if (!SamplePosition(sourcePosition, out var a, PathSampleDistance, areaMask) ||
                !SamplePosition(targetPosition, out var b, PathSampleDistance, areaMask)) return false;
            path.m_Corners = new[] { a.position, b.position };
            return true;
        }

        internal static bool Nearest(Vector3 p, int areaMask, out Vector3 best, out Vector3 normal, out int area)
        {
            best = Vector3.zero; normal = Vector3.up; area = -1;
            float bestSq = float.PositiveInfinity;
            for (int t = 0; t < s_Areas.Length; t++)
            {
                int ar = s_Areas[t];
                if (ar < 0 || ar > 31 || (areaMask & (1 << ar)) == 0) continue;
                Vector3 a = s_Vertices[s_Indices[3 * t]], b = s_Vertices[s_Indices[3 * t + 1]], c = s_Vertices[s_Indices[3 * t + 2]];
                var q = ClosestOnTriangle(p, a, b, c);
                float d = (q - p).sqrMagnitude;
                if (d < bestSq)
                {
                    bestSq = d; best = q; area = ar;
                    normal = Vector3.Cross(b - a, c - a).normalized;
                    if (normal.y < 0f) normal = -normal;
                }
            }
            return area >= 0;
        }

        static Vector3 ClosestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 ab = b - a, ac = c - a, ap = p - a;
            float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
            if (d1 <= 0f && d2 <= 0f) return a;
            var bp = p - b;
            float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
            if (d3 >= 0f && d4 <= d3) return b;
            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0f && d1 >= 0f && d3 <= 0f) return a + ab * (d1 / (d1 - d3));
            var cp = p - c;
            float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
            if (d6 >= 0f && d5 <= d6) return c;
            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0f && d2 >= 0f && d6 <= 0f) return a + ac * (d2 / (d2 - d6));
            float va = d3 * d6 - d5 * d4;
            if (va <= 0f && d4 - d3 >= 0f && d5 - d6 >= 0f) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
            float den = 1f / (va + vb + vc);
            return a + ab * (vb * den) + ac * (vc * den);
        }

        /// <summary>Once per frame, after Update: moves every enabled agent of an active scene object.</summary>
        internal static void Step(float deltaTime)
        {
            if (!(deltaTime > 0f)) return;
            foreach (var agent in Object.FindObjectsOfType<NavMeshAgent>())
                if (agent != null && agent.enabled && agent.gameObject.activeInHierarchy) agent.Tick(deltaTime);
        }

        /// <summary>Forgets the triangles and the area names (back to Unity's built-in three).</summary>
        internal static void Reset()
        {
            s_Vertices = new Vector3[0]; s_Indices = new int[0]; s_Areas = new int[0];
            s_AreaNames = (string[])s_BuiltInAreas.Clone();
        }
    }

    public class NavMeshAgent : Behaviour
    {
        bool m_HasPath;
        Vector3 m_Destination;            // on the mesh (without baseOffset)
        Vector3 m_Velocity;

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        public bool hasPath => m_HasPath;

        Vector3 Offset => Vector3.up * baseOffset;
        Vector3 MeshPosition => transform.position - Offset;

        /// <summary>Straight-line distance left to the destination; 0 without a path.</summary>
        public float remainingDistance => m_HasPath ? (m_Destination - MeshPosition).magnitude : 0f;

        public NavMeshPath path
        {
            get
            {
                var p = new NavMeshPath();
                if (m_HasPath) { p.m_Corners = new[] { MeshPosition, m_Destination }; }
                return p;
            }
        }

        /// <summary>Heads for the point of the mesh (in areaMask) nearest target. False when the agent is disabled
        /// or there is no mesh in its areas.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled || !NavMesh.Nearest(target, areaMask, out var p, out _, out _)) return false;
            m_Destination = p;
            m_HasPath = true;
            return true;
        }

        public void ResetPath() { m_HasPath = false; }

        /// <summary>Moves the agent at once to the point of the mesh near newPosition (its velocity is cleared).</summary>
        public bool Warp(Vector3 newPosition)
        {
            m_Velocity = Vector3.zero;
            if (!NavMesh.SamplePosition(newPosition, out var hit, System.MathF.Max(radius, height * 0.5f) + 1f, areaMask))
            {
                transform.position = newPosition;
                return false;
            }
            transform.position = hit.position + Offset;
            return true;
        }

        /// <summary>An agent that is disabled or whose object goes inactive loses its path, as in Unity.</summary>
        internal override void OnLive(bool live) { if (!live) { m_HasPath = false; m_Velocity = Vector3.zero; } }

        /// <summary>One frame: steer toward the destination (speed, acceleration, braking), move, turn.</summary>
        internal void Tick(float dt)
        {
            var pos = MeshPosition; var start = pos;
            var target = Vector3.zero; float toStop = 0f; var dir = Vector3.zero;
            bool going = false;
            if (m_HasPath)
            {
                var to = m_Destination - pos; float dist = to.magnitude;
                toStop = dist - stoppingDistance;
                if (dist < 1e-4f || toStop <= 0f)
                {
                    m_Velocity = Vector3.zero;                 // arrived
                    if (dist < 1e-4f) { transform.position = m_Destination + Offset; m_HasPath = false; }
                    return;
                }
                dir = to / dist;
                if (!isStopped)
                {
                    float s = speed;
                    if (autoBraking) s = System.MathF.Min(s, System.MathF.Sqrt(2f * System.MathF.Max(acceleration, 0f) * toStop));
                    target = dir * s;
                    going = true;
                }
            }
            m_Velocity = Vector3.MoveTowards(m_Velocity, target, System.MathF.Max(acceleration, 0f) * dt);
            var step = m_Velocity * dt;
            if (going && step.magnitude >= toStop)
            {
                // Reaches the stopping point this frame.
                pos += dir * toStop;
                m_Velocity = Vector3.zero;
                if (stoppingDistance <= 0f) { pos = m_Destination; m_HasPath = false; }
            }
            else pos += step;
            if (pos.x != start.x || pos.y != start.y || pos.z != start.z) transform.position = pos + Offset;

            var flat = new Vector3(step.x, 0f, step.z);
            if (updateRotation && flat.sqrMagnitude > 1e-12f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
        }
    }
}
