// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run; not a rebuild.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shape for overlap tests and trigger messages; no solid collisions are solved.</summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t is not null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
                return null;
            }
        }

        /// <summary>World shape: every point within r of the segment a..b.</summary>
        internal virtual void Shape(out Vector3 a, out Vector3 b, out float r) { a = b = transform.position; r = 0f; }

        /// <summary>The point itself when inside, else the nearest point on the surface.</summary>
        public Vector3 ClosestPoint(Vector3 position)
        {
            Shape(out var a, out var b, out float r);
            Vector3 q = Physics.OnSegment(position, a, b), d = position - q;
            float m = d.magnitude;
            return m <= r ? position : q + d * (r / m);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override void Shape(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }

    /// <summary>Upright along the transform's Y; radius scaled by X/Z, height by Y.</summary>
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        /// <summary>
        /// There is no direction property, so the capsule's axis is always the transform's Y;
        /// Unity's CapsuleCollider can also lie along X or Z.
        /// </summary>
        internal override void Shape(out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
            r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
            float half = Mathf.Max(0f, height * Mathf.Abs(s.y) / 2f - r);
            Vector3 axis = transform.up * half;
            a = c - axis;
            b = c + axis;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    /// <summary>A body that is not kinematic moves by its velocity each frame, and falls when it uses gravity.</summary>
    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public RigidbodyConstraints constraints { get; set; }
        /// <summary>
        /// Velocity is an internal field here, so the game's scripts can neither read nor set it;
        /// Unity's Rigidbody exposes it as a public property.
        /// </summary>
        internal Vector3 velocity;

        /// <summary>The force acting over one 0.02 s physics step: velocity += force * 0.02 / mass.</summary>
        public void AddForce(Vector3 force)
        {
            if (!isKinematic) velocity += force * (0.02f / mass);
        }

        internal void Move(float dt)
        {
            if (isKinematic) return;
            Vector3 v = velocity;
            if (useGravity) v.y -= Physics.gravity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            velocity = v;
            transform.position += v * dt;
        }
    }

    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        /// <summary>
        /// Gravity here is a fixed 9.81 pulling down along y that nothing outside can change;
        /// Unity's Physics.gravity is a public, settable Vector3 that defaults to (0, -9.81, 0).
        /// </summary>
        internal const float gravity = 9.81f;
        internal static readonly Dictionary<long, (Collider a, Collider b)> touching = new Dictionary<long, (Collider, Collider)>();

        /// <summary>Enabled colliders of active objects on a layer in the mask that reach within radius of position.</summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            var hits = new List<Collider>();
            foreach (var c in Colliders())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && (c.ClosestPoint(position) - position).magnitude <= radius)
                    hits.Add(c);
            return hits.ToArray();
        }

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (var go in EngineHost.objects)
                if (go.activeInHierarchy && !go.dying)
                    foreach (var c in go.components)
                        if (c is Collider col && col.enabled) list.Add(col);
            return list;
        }

        /// <summary>Moves the bodies, then sends OnTriggerExit, OnTriggerEnter and OnTriggerStay for trigger pairs with a body.</summary>
        internal static void Simulate(float dt)
        {
            foreach (var go in EngineHost.objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is Rigidbody rb) rb.Move(dt);
            var cols = Colliders();
            var bodies = cols.ConvertAll(c => c.attachedRigidbody);
            var now = new Dictionary<long, (Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (ReferenceEquals(bodies[i], bodies[j]) || !cols[i].isTrigger && !cols[j].isTrigger || !Overlap(cols[i], cols[j])) continue;
                    var (a, b) = cols[i].id < cols[j].id ? (cols[i], cols[j]) : (cols[j], cols[i]);
                    now[((long)a.id << 32) | (uint)b.id] = (a, b);
                }
            }
            foreach (var p in touching)
                if (!now.ContainsKey(p.Key) && !p.Value.a.destroyed && !p.Value.b.destroyed) Tell(p.Value, "OnTriggerExit");
            foreach (var p in now) Tell(p.Value, touching.ContainsKey(p.Key) ? "OnTriggerStay" : "OnTriggerEnter");
            touching.Clear();
            foreach (var p in now) touching[p.Key] = p.Value;
        }

        static void Tell((Collider a, Collider b) pair, string message)
        {
            Tell(pair.a, pair.b, message);
            Tell(pair.b, pair.a, message);
        }

        static void Tell(Collider self, Collider other, string message)
        {
            var go = self.gameObject;
            if (go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour m && !m.destroyed) EngineHost.Send(m, message, other);
        }

        static bool Overlap(Collider x, Collider y)
        {
            x.Shape(out var a1, out var b1, out float r1);
            y.Shape(out var a2, out var b2, out float r2);
            return SegmentDistance(a1, b1, a2, b2) <= r1 + r2;
        }

        internal static Vector3 OnSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude;
            return l == 0f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        /// <summary>Shortest distance between the segments p1..q1 and p2..q2.</summary>
        static float SegmentDistance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s = 0f, t = 0f;
            if (a <= 1e-9f && e <= 1e-9f) return r.magnitude;
            if (a <= 1e-9f) t = Mathf.Clamp01(f / e);
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-9f) s = Mathf.Clamp01(-c / a);
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-9f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            return (p1 + d1 * s - (p2 + d2 * t)).magnitude;
        }
    }
}
