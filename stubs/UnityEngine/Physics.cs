// Stand-in for the Unity engine, not the real one: plain physics for the console host.
// Sphere and box colliders (a capsule counts as its box) at their transforms; a Rigidbody integrates
// forces, drag and gravity above a ground plane at y = 0 (the plane holds the Rigidbody's position).
// A moving (non-kinematic) body whose solid collider comes to overlap a solid collider of a layer it
// collides with is stopped where it was and loses its velocity into that collider (what is left slides
// it on, along the axes its constraints leave free); colliders it touched before the move do not hold it.
// No bounce, friction or spin, and nothing else is pushed. OnTriggerEnter / OnCollisionEnter fire once when
// two colliders begin to overlap, or a body is stopped at one; ray, sphere-cast and overlap queries honour
// layer masks and QueryTriggerInteraction.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    /// <summary>
    /// Only the Continuous value exists here, and Simulate never reads collisionDetectionMode, so
    /// setting it changes nothing; Unity also has Discrete, ContinuousDynamic and
    /// ContinuousSpeculative, and Continuous there changes how fast bodies are checked against
    /// colliders.
    /// </summary>
    public enum CollisionDetectionMode { Continuous = 1 }
    /// <summary>
    /// Only Interpolate exists here, and the interpolation setting is stored but never read, so
    /// transforms move only at the physics step; Unity also has None and Extrapolate, and
    /// Interpolate there smooths the rendered transform between steps.
    /// </summary>
    public enum RigidbodyInterpolation { Interpolate = 1 }
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    /// <summary>A collider's world shape: a sphere, or an oriented box (centre, unit axes, half extents).</summary>
    internal struct PhysicsShape
    {
        public bool sphere;
        public Vector3 c, ax, ay, az, e;
        public float rad;

        public static PhysicsShape Sphere(Vector3 c, float rad) =>
            new PhysicsShape { sphere = true, c = c, rad = System.MathF.Abs(rad) };

        public static PhysicsShape Box(Vector3 c, Quaternion r, Vector3 halfExtents) =>
            new PhysicsShape { c = c, ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward, e = Abs(halfExtents) };

        public static Vector3 Abs(Vector3 v) => new Vector3(System.MathF.Abs(v.x), System.MathF.Abs(v.y), System.MathF.Abs(v.z));
        public static float MaxAbs(Vector3 v) => System.MathF.Max(System.MathF.Abs(v.x), System.MathF.Max(System.MathF.Abs(v.y), System.MathF.Abs(v.z)));

        Vector3 ToLocal(Vector3 p) { var d = p - c; return new Vector3(Vector3.Dot(d, ax), Vector3.Dot(d, ay), Vector3.Dot(d, az)); }
        Vector3 ToWorld(Vector3 l) => c + ax * l.x + ay * l.y + az * l.z;

        /// <summary>The point of the solid nearest p (p itself when inside).</summary>
        public Vector3 Closest(Vector3 p)
        {
            if (sphere)
            {
                var d = p - c; float m = d.magnitude;
                return m <= rad ? p : c + d * (rad / m);
            }
            var l = ToLocal(p);
            return ToWorld(new Vector3(Clamp(l.x, e.x), Clamp(l.y, e.y), Clamp(l.z, e.z)));
        }

        static float Clamp(float v, float h) => v < -h ? -h : (v > h ? h : v);

        public Vector3 HalfSize => sphere ? new Vector3(rad, rad, rad) : new Vector3(
            System.MathF.Abs(ax.x) * e.x + System.MathF.Abs(ay.x) * e.y + System.MathF.Abs(az.x) * e.z,
            System.MathF.Abs(ax.y) * e.x + System.MathF.Abs(ay.y) * e.y + System.MathF.Abs(az.y) * e.z,
            System.MathF.Abs(ax.z) * e.x + System.MathF.Abs(ay.z) * e.y + System.MathF.Abs(az.z) * e.z);

        public bool Overlaps(PhysicsShape o)
        {
            if (sphere && o.sphere) return (o.c - c).sqrMagnitude <= (rad + o.rad) * (rad + o.rad);
            if (sphere) return (o.Closest(c) - c).sqrMagnitude <= rad * rad;
            if (o.sphere) return (Closest(o.c) - o.c).sqrMagnitude <= o.rad * o.rad;
            return BoxBox(this, o);
        }

        /// <summary>Separating-axis test of two oriented boxes (15 axes).</summary>
        static bool BoxBox(PhysicsShape a, PhysicsShape b)
        {
            Vector3[] A = { a.ax, a.ay, a.az }, B = { b.ax, b.ay, b.az };
            float[] ea = { a.e.x, a.e.y, a.e.z }, eb = { b.e.x, b.e.y, b.e.z };
            var R = new float[3, 3]; var AR = new float[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++) { R[i, j] = Vector3.Dot(A[i], B[j]); AR[i, j] = System.MathF.Abs(R[i, j]) + 1e-6f; }
            var tv = b.c - a.c;
            float[] t = { Vector3.Dot(tv, A[0]), Vector3.Dot(tv, A[1]), Vector3.Dot(tv, A[2]) };
            for (int i = 0; i < 3; i++)
                if (System.MathF.Abs(t[i]) > ea[i] + eb[0] * AR[i, 0] + eb[1] * AR[i, 1] + eb[2] * AR[i, 2]) return false;
            for (int j = 0; j < 3; j++)
                if (System.MathF.Abs(t[0] * R[0, j] + t[1] * R[1, j] + t[2] * R[2, j]) > ea[0] * AR[0, j] + ea[1] * AR[1, j] + ea[2] * AR[2, j] + eb[j]) return false;
            for (int i = 0; i < 3; i++)
            {
                int i1 = (i + 1) % 3, i2 = (i + 2) % 3;
                for (int j = 0; j < 3; j++)
                {
                    int j1 = (j + 1) % 3, j2 = (j + 2) % 3;
                    float ra = ea[i1] * AR[i2, j] + ea[i2] * AR[i1, j];
                    float rb = eb[j1] * AR[i, j2] + eb[j2] * AR[i, j1];
                    if (System.MathF.Abs(t[i2] * R[i1, j] - t[i1] * R[i2, j]) > ra + rb) return false;
                }
            }
            return true;
        }

        /// <summary>Ray (unit dir) against the solid grown by `grow`; a ray starting inside hits nothing, as in Unity.</summary>
        public bool Ray(Vector3 o, Vector3 d, float max, float grow, out float dist, out Vector3 normal)
        {
            dist = 0f; normal = Vector3.zero;
            if (sphere)
            {
                float r = rad + grow;
                var m = o - c; float b = Vector3.Dot(m, d), cc = Vector3.Dot(m, m) - r * r;
                if (cc <= 0f || b > 0f) return false;
                float disc = b * b - cc;
                if (disc < 0f) return false;
                dist = -b - System.MathF.Sqrt(disc);
                if (dist > max) return false;
                normal = (o + d * dist - c).normalized;
                return true;
            }
            var lo = ToLocal(o);
            float[] p = { lo.x, lo.y, lo.z }, v = { Vector3.Dot(d, ax), Vector3.Dot(d, ay), Vector3.Dot(d, az) };
            float[] h = { e.x + grow, e.y + grow, e.z + grow };
            if (System.MathF.Abs(p[0]) <= h[0] && System.MathF.Abs(p[1]) <= h[1] && System.MathF.Abs(p[2]) <= h[2]) return false;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = 0; float sign = 1f;
            for (int i = 0; i < 3; i++)
            {
                if (System.MathF.Abs(v[i]) < 1e-9f) { if (System.MathF.Abs(p[i]) > h[i]) return false; continue; }
                float t1 = (-h[i] - p[i]) / v[i], t2 = (h[i] - p[i]) / v[i], s = -1f;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (tmin < 0f || tmin > max) return false;
            dist = tmin;
            normal = (axis == 0 ? ax : axis == 1 ? ay : az) * sign;
            return true;
        }
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;

        public bool enabled { get => m_Enabled; set { if (m_Enabled == value) return; m_Enabled = value; RefreshState(); } }
        internal override bool EnabledFlag => m_Enabled;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Vector3 ClosestPoint(Vector3 position) => GetShape(out var s) ? s.Closest(position) : transform.position;

        internal virtual bool GetShape(out PhysicsShape shape) { shape = default; return false; }

        internal Vector3 WorldCenter(Vector3 local) => transform.position + transform.rotation * Vector3.Scale(local, transform.lossyScale);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool GetShape(out PhysicsShape shape)
        {
            shape = PhysicsShape.Box(WorldCenter(center), transform.rotation, Vector3.Scale(size, transform.lossyScale) * 0.5f);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override bool GetShape(out PhysicsShape shape)
        {
            shape = PhysicsShape.Sphere(WorldCenter(center), radius * PhysicsShape.MaxAbs(transform.lossyScale));
            return true;
        }
    }

    /// <summary>A capsule, handled as the box that holds it (direction 0 = X, 1 = Y, 2 = Z).</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        internal override bool GetShape(out PhysicsShape shape)
        {
            float r = System.MathF.Abs(radius), along = System.MathF.Max(System.MathF.Abs(height) * 0.5f, r);
            var half = direction == 0 ? new Vector3(along, r, r) : direction == 2 ? new Vector3(r, r, along) : new Vector3(r, along, r);
            shape = PhysicsShape.Box(WorldCenter(center), transform.rotation, Vector3.Scale(half, transform.lossyScale));
            return true;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Mass stays 1 because no member sets it, so Force and Impulse act like Acceleration and
        /// VelocityChange; Unity's Rigidbody has a settable mass property.
        /// </summary>
        float m_Mass = 1f;
        Vector3 m_Accel, m_DeltaV, m_AngAccel, m_DeltaW;   // pending forces, applied at the next physics step
        bool m_HasMovePos, m_HasMoveRot;
        Vector3 m_MovePos;
        Quaternion m_MoveRot;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }   // radians per second
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        /// <summary>
        /// In this stub the flag only drops the pair from the enter-message pass in Step; Touching
        /// does not check it, so this body is still stopped by solids and still stops other bodies,
        /// unlike Unity, where turning detection off lets it pass through.
        /// </summary>
        public bool detectCollisions { get; set; } = true;
        public float maxAngularVelocity { get; set; } = 7f;
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        /// <summary>
        /// Read-only here, unlike Unity, where Rigidbody.position can also be set; MovePosition is
        /// the only Rigidbody call that moves the body to a given point.
        /// </summary>
        public Vector3 position { get => transform.position; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void MovePosition(Vector3 position) { m_MovePos = position; m_HasMovePos = true; }
        public void MoveRotation(Quaternion rot) { m_MoveRot = rot; m_HasMoveRot = true; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode) => Add(ref m_Accel, ref m_DeltaV, force, mode);
        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);
        public void AddTorque(Vector3 torque, ForceMode mode) => Add(ref m_AngAccel, ref m_DeltaW, torque, mode);   // inertia taken as mass

        void Add(ref Vector3 accel, ref Vector3 deltaV, Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: accel += f / m_Mass; break;
                case ForceMode.Acceleration: accel += f; break;
                case ForceMode.Impulse: deltaV += f / m_Mass; break;
                default: deltaV += f; break;
            }
        }

        /// <summary>Force falls off linearly to zero at the radius (no limit when radius is 0), measured to the
        /// nearest point of the body's colliders, pushing away from a centre moved down by upwardsModifier.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
            float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var near = position; float best = float.PositiveInfinity;
            foreach (var col in GetComponentsInChildren<Collider>())
            {
                if (col.attachedRigidbody != this) continue;
                var p = col.ClosestPoint(explosionPosition);
                float d = (p - explosionPosition).sqrMagnitude;
                if (d < best) { best = d; near = p; }
            }
            float dist = (near - explosionPosition).magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            var from = explosionPosition - Vector3.up * upwardsModifier;
            var dir = near - from;
            if (dir.sqrMagnitude < 1e-12f) dir = position - from;
            dir = dir.sqrMagnitude < 1e-12f ? Vector3.up : dir.normalized;
            AddForce(dir * (explosionForce * scale), mode);
        }

        internal void Simulate(float dt, List<Collider> solids)
        {
            var t = transform;
            if (m_HasMovePos) { t.position = m_MovePos; m_HasMovePos = false; }
            if (m_HasMoveRot) { t.rotation = m_MoveRot; m_HasMoveRot = false; }
            var accel = m_Accel; var dv = m_DeltaV; var aa = m_AngAccel; var dw = m_DeltaW;
            m_Accel = m_DeltaV = m_AngAccel = m_DeltaW = Vector3.zero;
            if (isKinematic) return;
            var c = constraints;

            var v = velocity + accel * dt + dv;
            if (useGravity) v += Physics.gravity * dt;
            v *= Damp(drag, dt);
            Vector3 Hold(Vector3 u) => new Vector3((c & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : u.x,
                                                   (c & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : u.y,
                                                   (c & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : u.z);
            v = Hold(v);
            var pos = t.position + v * dt;
            if ((c & RigidbodyConstraints.FreezePositionY) == 0 && pos.y < 0f)
            {
                pos.y = 0f;
                if (v.y < 0f) v.y = 0f;
            }
            var was = t.position;
            if (pos.x != was.x || pos.y != was.y || pos.z != was.z)
            {
                var own = solids.FindAll(c => c.attachedRigidbody == this);
                var touched = Physics.Touching(own, solids, null);
                t.position = pos;
                var hit = Physics.Touching(own, solids, touched);
                if (hit.Count > 0)
                {
                    // Stopped at what it came to touch: back where it was, less the velocity into it; the rest may slide on.
                    t.position = was;
                    foreach (var (mine, other) in hit)
                    {
                        mine.GetShape(out var s);
                        var n = (s.c - other.ClosestPoint(s.c)).normalized;
                        v -= n * System.MathF.Min(0f, Vector3.Dot(v, n));
                    }
                    v = Hold(v);
                    t.position = was + v * dt;
                    if (Physics.Touching(own, solids, touched).Count > 0) t.position = was;
                    Physics.s_Stopped.AddRange(hit);
                }
            }
            velocity = v;

            var w = angularVelocity + aa * dt + dw;
            w *= Damp(angularDrag, dt);
            w = new Vector3((c & RigidbodyConstraints.FreezeRotationX) != 0 ? 0f : w.x,
                            (c & RigidbodyConstraints.FreezeRotationY) != 0 ? 0f : w.y,
                            (c & RigidbodyConstraints.FreezeRotationZ) != 0 ? 0f : w.z);
            float wm = w.magnitude;
            if (wm > maxAngularVelocity && wm > 0f) { w *= maxAngularVelocity / wm; wm = maxAngularVelocity; }
            if (wm > 1e-9f) t.rotation = Quaternion.AngleAxis(wm * dt * 57.29578f, w / wm) * t.rotation;
            angularVelocity = w;
        }

        static float Damp(float d, float dt) { float k = 1f - d * dt; return k < 0f ? 0f : (k > 1f ? 1f : k); }
    }

    /// <summary>
    /// No normal is kept: Cast discards the normal that PhysicsShape.Ray computes, unlike Unity's
    /// RaycastHit, which also reports normal, rigidbody, triangle and texture data.
    /// </summary>
    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Collider collider => m_Collider;
        public Vector3 point { get; set; }
        public float distance { get; set; }

        /// <summary>The transform of the Rigidbody that was hit, else of the collider.</summary>
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                var rb = m_Collider.attachedRigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }
    }

    /// <summary>What one side of a collision is told about the other side.</summary>
    public class Collision
    {
        /// <summary>
        /// Only gameObject is exposed, unlike Unity's Collision, which also gives collider,
        /// rigidbody, transform, relativeVelocity, impulse and contact points; the velocities
        /// computed in Step are not passed on.
        /// </summary>
        internal Collider m_Collider;
        internal Rigidbody m_Rigidbody;

        public GameObject gameObject => m_Rigidbody != null ? m_Rigidbody.gameObject : (m_Collider != null ? m_Collider.gameObject : null);
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        static readonly Vector3 s_DefaultGravity = new Vector3(0f, -9.81f, 0f);
        static readonly uint[] s_Ignore = new uint[32];            // bit j of s_Ignore[i]: layers i and j don't collide
        static HashSet<(int, int)> s_Contacts = new HashSet<(int, int)>();
        internal static readonly List<(Collider, Collider)> s_Stopped = new List<(Collider, Collider)>();   // this step's (body's, other) stops

        public static Vector3 gravity { get; set; } = s_DefaultGravity;
        public static bool queriesHitTriggers { get; set; } = true;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) return;
            if (ignore) { s_Ignore[layer1] |= 1u << layer2; s_Ignore[layer2] |= 1u << layer1; }
            else { s_Ignore[layer1] &= ~(1u << layer2); s_Ignore[layer2] &= ~(1u << layer1); }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) =>
            layer1 >= 0 && layer1 < 32 && layer2 >= 0 && layer2 < 32 && (s_Ignore[layer1] & (1u << layer2)) != 0;

        // ---- queries ----

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Nearest(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Nearest(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Overlap(PhysicsShape.Sphere(position, radius), layerMask, queryTriggerInteraction);

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Overlap(PhysicsShape.Box(center, orientation, halfExtents), layerMask, queryTriggerInteraction);

        /// <summary>Enabled colliders on active objects of loaded scenes (never prefabs), with their shapes.</summary>
        static List<(Collider col, PhysicsShape shape)> Live()
        {
            var list = new List<(Collider, PhysicsShape)>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.GetShape(out var s)) list.Add((c, s));
            return list;
        }

        static bool Passes(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            int layer = c.gameObject.layer;
            if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0) return false;
            if (!c.isTrigger) return true;
            return q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
        }

        static Collider[] Overlap(PhysicsShape probe, int layerMask, QueryTriggerInteraction q)
        {
            var found = new List<Collider>();
            foreach (var (c, s) in Live())
                if (Passes(c, layerMask, q) && s.Overlaps(probe)) found.Add(c);
            return found.ToArray();
        }

        /// <summary>Hits of a ray (radius 0) or swept sphere, nearest first. Colliders the ray starts inside, or
        /// the sphere overlaps at the start, are not hit (as in Unity).</summary>
        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            float len = direction.magnitude;
            if (!(len > 1e-9f) || !(maxDistance >= 0f) || float.IsNaN(origin.x + origin.y + origin.z)) return hits;
            var d = direction / len;
            radius = System.MathF.Abs(radius);
            var start = PhysicsShape.Sphere(origin, radius);
            foreach (var (c, s) in Live())
            {
                if (!Passes(c, layerMask, q)) continue;
                if (radius > 0f && s.Overlaps(start)) continue;
                if (!s.Ray(origin, d, maxDistance, radius, out float t, out _)) continue;
                var point = origin + d * t;
                if (radius > 0f)
                {
                    point = s.Closest(point);
                }
                hits.Add(new RaycastHit { m_Collider = c, point = point, distance = t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static bool Nearest(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask,
            QueryTriggerInteraction q, out RaycastHit hit)
        {
            var hits = Cast(origin, direction, radius, maxDistance, layerMask, q);
            hit = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }

        // ---- simulation (called by the engine loop) ----

        /// <summary>A body's solid colliders (mine) paired with the other solid colliders, on layers they collide with, that
        /// they overlap where they are now, less the pairs in except.</summary>
        internal static List<(Collider, Collider)> Touching(List<Collider> mine, List<Collider> solids, List<(Collider, Collider)> except)
        {
            var pairs = new List<(Collider, Collider)>();
            foreach (var a in mine)
                if (a.GetShape(out var sa))
                    foreach (var b in solids)
                        if (b.attachedRigidbody != a.attachedRigidbody && !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)
                            && b.GetShape(out var sb) && sa.Overlaps(sb) && (except == null || !except.Contains((a, b)))) pairs.Add((a, b));
            return pairs;
        }

        /// <summary>One fixed step: move the bodies, then send the enter messages of pairs that began to overlap.</summary>
        internal static void Step(float fixedDeltaTime)
        {
            s_Stopped.Clear();
            var solids = Live().FindAll(l => !l.col.isTrigger).ConvertAll(l => l.col);
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
                if (rb != null && rb.gameObject.activeInHierarchy) rb.Simulate(fixedDeltaTime, solids);

            var live = Live();
            int n = live.Count;
            var rbs = new Rigidbody[n]; var min = new Vector3[n]; var max = new Vector3[n]; var layers = new int[n];
            for (int i = 0; i < n; i++)
            {
                var (c, s) = live[i];
                var rb = c.attachedRigidbody;
                rbs[i] = rb != null && rb.gameObject.activeInHierarchy ? rb : null;
                var h = s.HalfSize; min[i] = s.c - h; max[i] = s.c + h;
                layers[i] = c.gameObject.layer;
            }

            var now = new HashSet<(int, int)>();
            var entered = new List<(Collider a, Collider b, bool trigger)>();
            for (int i = 0; i < n; i++)
                for (int j = i + 1; j < n; j++)
                {
                    Rigidbody ra = rbs[i], rb = rbs[j];
                    if (ra == null && rb == null) continue;
                    if (ra != null && ra == rb) continue;                           // parts of one body
                    if ((ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions)) continue;
                    if (GetIgnoreLayerCollision(layers[i], layers[j])) continue;
                    Collider a = live[i].col, b = live[j].col;
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Contacts need a moving (non-kinematic) body; triggers need any body.
                    if (!trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
                    // A body stopped at a collider touches it, though the stop leaves a gap.
                    bool stopped = s_Stopped.Contains((a, b)) || s_Stopped.Contains((b, a));
                    if (!stopped && (min[i].x > max[j].x || min[j].x > max[i].x || min[i].y > max[j].y || min[j].y > max[i].y ||
                        min[i].z > max[j].z || min[j].z > max[i].z)) continue;
                    if (!stopped && !live[i].shape.Overlaps(live[j].shape)) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    var key = ia < ib ? (ia, ib) : (ib, ia);
                    now.Add(key);
                    if (!s_Contacts.Contains(key)) entered.Add((a, b, trigger));
                }
            s_Contacts = now;

            // Only OnTriggerEnter and OnCollisionEnter are sent; unlike Unity, no Stay or Exit
            // messages are sent, although s_Contacts keeps the pairs that still overlap.
            foreach (var (a, b, trigger) in entered)
            {
                if (a == null || b == null) continue;
                if (trigger)
                {
                    Deliver(a, "OnTriggerEnter", b);
                    Deliver(b, "OnTriggerEnter", a);
                }
                else
                {
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    var va = ra != null ? ra.velocity : Vector3.zero;
                    var vb = rb != null ? rb.velocity : Vector3.zero;
                    Deliver(a, "OnCollisionEnter", new Collision { m_Collider = b, m_Rigidbody = rb });
                    Deliver(b, "OnCollisionEnter", new Collision { m_Collider = a, m_Rigidbody = ra });
                }
            }
        }

        /// <summary>Sends to the collider's object and, when the Rigidbody sits on a parent, to that object too.</summary>
        static void Deliver(Collider to, string message, object arg)
        {
            if (to == null) return;
            var go = to.gameObject;
            if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            var rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy)
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>Forgets the layer collision matrix, the contacts, gravity and the trigger query setting.</summary>
        internal static void Reset()
        {
            System.Array.Clear(s_Ignore, 0, s_Ignore.Length);
            s_Contacts = new HashSet<(int, int)>();
            gravity = s_DefaultGravity;
            queriesHitTriggers = true;
        }
    }
}
