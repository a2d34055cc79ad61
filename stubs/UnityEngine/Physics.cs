// Stand-in for the Unity engine: plain 2D physics. Colliders are circles or axis-aligned boxes,
// rigid bodies move by their velocity with drag, and overlapping pairs send trigger messages.
// There is no blocking of movement.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float drag;
        public float mass = 1f;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            // Divides by mass, where Unity divides torque by the body's rotational inertia, so the
            // same torque turns bodies at other rates there.
            angularVelocity += mode == ForceMode2D.Impulse ? torque / mass : torque / mass * Time.fixedDeltaTime;
        }

        public void Sleep()
        {
            velocity = Vector2.zero;
            angularVelocity = 0f;
        }

        internal void Simulate(float dt)
        {
            position += velocity * dt;
            transform.Rotate(new Vector3(0f, 0f, angularVelocity * dt));
            velocity *= 1f / (1f + drag * dt);
            // Angular velocity decays with the same drag here; Unity damps rotation with a
            // separate angularDrag.
            angularVelocity *= 1f / (1f + drag * dt);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        internal Vector2 Center => transform.TransformPoint(offset);

        internal abstract Vector2 HalfExtents { get; }

        internal abstract bool Overlaps(Vector2 center, float radius);

        internal bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D circle)
            {
                return Overlaps(circle.Center, circle.WorldRadius);
            }
            Vector2 a = Center, b = other.Center, ea = HalfExtents, eb = other.HalfExtents;
            if (this is CircleCollider2D own)
            {
                return other.Overlaps(a, own.WorldRadius);
            }
            // Boxes compare axis-aligned extents and ignore the transform's rotation, while
            // Unity's BoxCollider2D rotates with its transform.
            return Mathf.Abs(a.x - b.x) < ea.x + eb.x && Mathf.Abs(a.y - b.y) < ea.y + eb.y;
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }

        internal override Vector2 HalfExtents => new Vector2(WorldRadius, WorldRadius);

        internal override bool Overlaps(Vector2 center, float otherRadius)
        {
            float sum = WorldRadius + otherRadius;
            return (Center - center).sqrMagnitude < sum * sum;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 HalfExtents
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Mathf.Abs(size.x * scale.x) * 0.5f, Mathf.Abs(size.y * scale.y) * 0.5f);
            }
        }

        internal override bool Overlaps(Vector2 center, float radius)
        {
            Vector2 c = Center, e = HalfExtents;
            Vector2 closest = new Vector2(Mathf.Clamp(center.x, c.x - e.x, c.x + e.x), Mathf.Clamp(center.y, c.y - e.y, c.y + e.y));
            return (closest - center).sqrMagnitude < radius * radius;
        }
    }

    public static class Physics2D
    {
        private static readonly bool[,] ignoredLayers = new bool[32, 32];
        private static List<(Collider2D, Collider2D)> contacts = new List<(Collider2D, Collider2D)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignore;
            ignoredLayers[layer2, layer1] = ignore;
        }

        /// <summary>
        /// Direction and distance are ignored. The result is the first active collider, in object
        /// order, whose layer is in layerMask and which overlaps the circle at origin, not the
        /// nearest hit along a sweep as in Unity.
        /// </summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            foreach (Collider2D collider in ActiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Overlaps(origin, radius))
                {
                    return new RaycastHit2D { collider = collider };
                }
            }
            return new RaycastHit2D();
        }

        private static List<Collider2D> ActiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component component in go.components)
                    {
                        if (component is Collider2D collider && collider.enabledState && collider)
                        {
                            list.Add(collider);
                        }
                    }
                }
            }
            return list;
        }

        internal static void Simulate(float dt)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Rigidbody2D body = go.activeInHierarchy ? go.GetComponent<Rigidbody2D>() : null;
                if (body)
                {
                    body.Simulate(dt);
                }
            }
            List<Collider2D> colliders = ActiveColliders();
            List<(Collider2D, Collider2D)> current = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                Rigidbody2D bodyA = a.attachedRigidbody;
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D b = colliders[j];
                    Rigidbody2D bodyB = b.attachedRigidbody;
                    // Any overlapping pair with at least one body, and not both on the same body,
                    // counts as a trigger contact; Unity sends OnTrigger messages only when one
                    // collider is a trigger, and makes other pairs collide.
                    if ((bodyA || bodyB) && bodyA != bodyB && !ignoredLayers[a.gameObject.layer, b.gameObject.layer] && a.Overlaps(b))
                    {
                        current.Add((a, b));
                    }
                }
            }
            HashSet<(Collider2D, Collider2D)> before = new HashSet<(Collider2D, Collider2D)>(contacts);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>(current);
            List<(Collider2D, Collider2D)> previous = contacts;
            contacts = current;
            foreach ((Collider2D a, Collider2D b) in current)
            {
                if (!before.Contains((a, b)) && !before.Contains((b, a)))
                {
                    Send(a, b, "OnTriggerEnter2D");
                }
                Send(a, b, "OnTriggerStay2D");
            }
            foreach ((Collider2D a, Collider2D b) in previous)
            {
                if (!now.Contains((a, b)) && !now.Contains((b, a)))
                {
                    Send(a, b, "OnTriggerExit2D");
                }
            }
        }

        private static void Send(Collider2D a, Collider2D b, string message)
        {
            SendTo(a, b, message);
            SendTo(b, a, message);
        }

        private static void SendTo(Collider2D receiver, Collider2D other, string message)
        {
            if (!receiver || !receiver.gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in receiver.gameObject.GetComponents<MonoBehaviour>())
            {
                if (behaviour.awoken && receiver.gameObject.activeInHierarchy)
                {
                    Engine.SendMessage(behaviour, message, other);
                }
            }
        }

        internal static void Reset()
        {
            contacts.Clear();
        }
    }
}
