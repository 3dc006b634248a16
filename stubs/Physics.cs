// Stand-in for Unity's physics, only what the game needs: gravity and AddForce on non-kinematic bodies, box
// and capsule colliders as axis-aligned boxes, a falling body stops on what it lands on, and OnCollisionEnter /
// OnTriggerEnter on a new contact (touching counts).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange,
    }

    public class Rigidbody : Component
    {
        internal Vector3 pendingVelocityChange = Vector3.zero;

        public bool isKinematic { get; set; }

        public float mass { get; set; } = 1.0f;

        public Vector3 velocity { get; set; } = Vector3.zero;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float dt = Time.fixedDeltaTime;
            pendingVelocityChange += mode switch
            {
                ForceMode.Force => force * (dt / mass),
                ForceMode.Acceleration => force * dt,
                ForceMode.Impulse => force * (1.0f / mass),
                _ => force,
            };
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal virtual Vector3 Center => Vector3.zero;

        internal virtual Vector3 Extents => Vector3.zero;

        /// <summary>
        /// A box around the collider's own extents, placed at the object's position plus center,
        /// with no rotation or scale applied; Unity's bounds is the world-space box after the
        /// transform's rotation and scale.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position + Center, Extents * 2);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 Center => center;

        internal override Vector3 Extents => size * 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2.0f;

        public int direction { get; set; } = 1;

        internal override Vector3 Center => center;

        internal override Vector3 Extents => direction switch
        {
            0 => new Vector3(height / 2, radius, radius),
            2 => new Vector3(radius, radius, height / 2),
            _ => new Vector3(radius, height / 2, radius),
        };
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents => size * 0.5f;

        public Vector3 min => center - extents;

        public Vector3 max => center + extents;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }

        public GameObject gameObject => collider.gameObject;

        public Transform transform => collider.transform;

        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public static class Physics
    {
        /// <summary>
        /// Fixed here, while in Unity Physics.gravity can be set.
        /// </summary>
        public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

        private const float Touch = 1e-4f;

        private static HashSet<(int, int)> contacts = new HashSet<(int, int)>();

        internal static void Reset() => contacts.Clear();

        private static bool Overlaps(Bounds a, Bounds b)
        {
            var d = a.center - b.center;
            var e = a.extents + b.extents;
            return System.Math.Abs(d.x) <= e.x + Touch && System.Math.Abs(d.y) <= e.y + Touch && System.Math.Abs(d.z) <= e.z + Touch;
        }

        internal static void Simulate(float dt)
        {
            var colliders = Engine.Objects.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToList();
            var bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            var solids = colliders.Where((c, i) => !c.isTrigger && (bodies[i] == null || bodies[i].isKinematic)).ToList();
            foreach (var body in Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Rigidbody>()).ToList())
            {
                if (body.isKinematic)
                {
                    body.pendingVelocityChange = Vector3.zero;
                    continue;
                }
                // Gravity reaches every non-kinematic body and no drag slows it; Unity skips
                // gravity when useGravity is off and applies drag.
                body.velocity += body.pendingVelocityChange + gravity * dt;
                body.pendingVelocityChange = Vector3.zero;
                body.transform.position += body.velocity * dt;
                foreach (var own in colliders.Where((c, i) => !c.isTrigger && bodies[i] == body))
                {
                    foreach (var other in solids)
                    {
                        var a = own.bounds;
                        var b = other.bounds;
                        // Lands on top: pushed up out of what it fell into and stopped.
                        if (Overlaps(a, b) && a.center.y > b.max.y)
                        {
                            body.transform.position += new Vector3(0, b.max.y - a.min.y, 0);
                            body.velocity = new Vector3(body.velocity.x, System.Math.Max(0f, body.velocity.y), body.velocity.z);
                        }
                    }
                }
            }
            var now = new HashSet<(int, int)>();
            var events = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                var bodyA = bodies[i];
                for (int j = 0; j < colliders.Count; j++)
                {
                    if (i == j)
                    {
                        continue;
                    }
                    var bodyB = bodies[j];
                    if (bodyA == null || (bodyB != null && j < i) || bodyA == bodyB)
                    {
                        continue;
                    }
                    var a = colliders[i];
                    var b = colliders[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    bool dynamic = !bodyA.isKinematic || (bodyB != null && !bodyB.isKinematic);
                    if ((trigger || dynamic) && Overlaps(a.bounds, b.bounds))
                    {
                        var key = (System.Math.Min(a.GetInstanceID(), b.GetInstanceID()), System.Math.Max(a.GetInstanceID(), b.GetInstanceID()));
                        now.Add(key);
                        if (!contacts.Contains(key))
                        {
                            events.Add((a, b));
                        }
                    }
                }
            }
            contacts = now;
            // Only Enter messages are sent; Unity also sends Stay and Exit messages for contacts
            // that go on or end.
            foreach (var (a, b) in events)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter", new Collision { collider = b });
                    Send(b, "OnCollisionEnter", new Collision { collider = a });
                }
            }
        }

        private static void Send(Collider to, string message, object arg)
        {
            if (to == null || !to.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (var behaviour in to.gameObject.GetComponents<MonoBehaviour>())
            {
                Engine.Call(behaviour, message, arg);
            }
        }
    }
}
