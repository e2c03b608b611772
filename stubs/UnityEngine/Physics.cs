// Stands in for the Unity engine: plain physics with world-axis boxes. Bodies move by their
// velocity, are pushed out of solid colliders, get trigger and particle messages, and can be found
// by line casts and sphere overlaps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                // Only the size is scaled and rotation is ignored, so the box stays the collider's
                // own size on the world axes; Unity's bounds instead enclose the rotated box.
                Vector3 s = Vector3.Scale(size, transform.lossyScale);
                return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        internal Vector3 pendingVelocityChange;

        /// <summary>The force is applied in the next physics step, after FixedUpdate, as in Unity.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = Time.fixedDeltaTime;
            switch (mode)
            {
                case ForceMode.Force: pendingVelocityChange += force * dt / mass; break;
                case ForceMode.Acceleration: pendingVelocityChange += force * dt; break;
                case ForceMode.Impulse: pendingVelocityChange += force / mass; break;
                default: pendingVelocityChange += force; break;
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        /// <summary>The hit body's transform, or the collider's when it has no body, as in Unity.</summary>
        public Transform transform => collider == null ? null : (collider.attachedRigidbody?.transform ?? collider.transform);
    }

    public static class Physics
    {
        public static Vector3 gravity;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            touching = new HashSet<(Collider, Collider)>();
        }

        static Collider[] Colliders() => Engine.SceneComponents().OfType<Collider>().Where(c => c.enabled).ToArray();

        /// <summary>
        /// The default mask of -1 includes every layer here, unlike Unity, whose default raycast
        /// layers leave out the Ignore Raycast layer.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = -1)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (Collider c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds b = c.bounds;
                if (!b.Contains(start) && SegmentHits(start, end, b, out float t) && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, point = start + (end - start) * t, distance = (end - start).magnitude * t };
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c =>
            {
                Bounds b = c.bounds;
                Vector3 closest = Vector3.Min(Vector3.Max(position, b.min), b.max);
                return (closest - position).sqrMagnitude <= radius * radius;
            }).ToArray();

        /// <summary>Slab test: the fraction along the segment where it enters the box.</summary>
        static bool SegmentHits(Vector3 start, Vector3 end, Bounds b, out float enter)
        {
            enter = 0;
            float exit = 1;
            float[] s = { start.x, start.y, start.z }, d = { end.x - start.x, end.y - start.y, end.z - start.z };
            float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (s[i] < min[i] || s[i] > max[i])
                        return false;
                    continue;
                }
                float t1 = (min[i] - s[i]) / d[i], t2 = (max[i] - s[i]) / d[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter <= exit;
        }

        internal static void Step(float dt)
        {
            Collider[] all = Colliders();
            Rigidbody[] owners = all.Select(c => c.attachedRigidbody).ToArray();
            foreach (Rigidbody rb in Engine.SceneComponents().OfType<Rigidbody>().ToArray())
            {
                if (!rb.isKinematic)
                {
                    rb.velocity += rb.pendingVelocityChange + (rb.useGravity ? gravity * dt : Vector3.zero);
                    rb.transform.position += rb.velocity * dt;
                    for (int i = 0; i < all.Length; i++)
                        if (owners[i] == rb && !all[i].isTrigger)
                            PushOut(rb, all[i], all, owners);
                }
                rb.pendingVelocityChange = Vector3.zero;
            }

            Bounds[] bounds = all.Select(c => c.bounds).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if ((owners[i] != null || owners[j] != null) && owners[i] != owners[j]
                        && (all[i].isTrigger || all[j].isTrigger) && bounds[i].Intersects(bounds[j]))
                        now.Add((all[i], all[j]));
            // Only OnTriggerEnter is sent, once when a pair starts to overlap; unlike Unity, no
            // OnTriggerStay or OnTriggerExit follows while the pair overlaps or when it separates.
            foreach ((Collider a, Collider b) in now.Where(p => !touching.Contains(p)).ToArray())
            {
                SendTrigger(a, b);
                SendTrigger(b, a);
            }
            touching = now;

            foreach (ParticleSystem ps in Engine.SceneComponents().OfType<ParticleSystem>().Where(p => p.isPlaying && p.startSpeed * p.startLifetime > 0).ToArray())
            {
                Vector3 start = ps.transform.position, end = start + ps.transform.up * (ps.startSpeed * ps.startLifetime);
                HashSet<Rigidbody> reached = new HashSet<Rigidbody>();
                for (int i = 0; i < all.Length; i++)
                    if (owners[i] != null && !ps.transform.IsChildOf(owners[i].transform) && (bounds[i].Contains(start) || SegmentHits(start, end, bounds[i], out _)) && reached.Add(owners[i]))
                        Engine.SendMessage(owners[i].gameObject, "OnParticleCollision", ps.gameObject);
            }
        }

        static void SendTrigger(Collider receiver, Collider other)
        {
            Engine.SendMessage(receiver.gameObject, "OnTriggerEnter", other);
            Rigidbody rb = receiver.attachedRigidbody;
            if (rb != null && rb.gameObject != receiver.gameObject)
                Engine.SendMessage(rb.gameObject, "OnTriggerEnter", other);
        }

        /// <summary>Moves the body out of each solid collider along the shallowest axis and drops its velocity into it.</summary>
        static void PushOut(Rigidbody rb, Collider body, Collider[] all, Rigidbody[] owners)
        {
            for (int i = 0; i < all.Length; i++)
            {
                if (owners[i] == rb || all[i].isTrigger)
                    continue;
                Bounds a = body.bounds, b = all[i].bounds;
                Vector3 push = Vector3.zero;
                float smallest = float.MaxValue;
                for (int axis = 0; axis < 3; axis++)
                {
                    float aMin = Get(a.min, axis), aMax = Get(a.max, axis), bMin = Get(b.min, axis), bMax = Get(b.max, axis);
                    float up = bMax - aMin, down = aMax - bMin;
                    if (up <= 0 || down <= 0)
                    {
                        smallest = -1;
                        break;
                    }
                    float depth = Math.Min(up, down);
                    if (depth < smallest)
                    {
                        smallest = depth;
                        push = Vector3.zero;
                        Set(ref push, axis, up < down ? up : -down);
                    }
                }
                if (smallest <= 0)
                    continue;
                rb.transform.position += push;
                Vector3 v = rb.velocity;
                for (int axis = 0; axis < 3; axis++)
                    if (Get(push, axis) * Get(v, axis) < 0)
                        Set(ref v, axis, 0);
                rb.velocity = v;
            }
        }

        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static void Set(ref Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value;
            else if (axis == 1) v.y = value;
            else v.z = value;
        }
    }
}
