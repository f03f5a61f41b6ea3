// Stand-in for UnityEngine's 2D physics: colliders as shapes, Rigidbody2D moved by its velocity each
// FixedUpdate (no gravity, no solid contacts), overlap and point queries with layer masks, and trigger
// Enter/Stay/Exit messages between a Rigidbody2D's collider and a trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody { get { return GetComponent<Rigidbody2D>(); } }

        internal virtual Vector2[] WorldPoints() { return new Vector2[0]; }
        internal virtual bool Closed { get { return true; } }

        internal Vector2 World(Vector2 local)
        {
            return transform.TransformPoint(local + offset);
        }

        internal bool Live { get { return enabled && gameObject.activeInHierarchy && !destroyed; } }

        /// <summary>
        /// Distance from a point to the shape: 0 inside, otherwise to the nearest edge.
        /// </summary>
        internal virtual float Distance(Vector2 p)
        {
            Vector2[] pts = WorldPoints();
            if (Closed && Inside(pts, p))
            {
                return 0;
            }
            float best = float.MaxValue;
            int edges = Closed ? pts.Length : pts.Length - 1;
            for (int i = 0; i < edges; i++)
            {
                best = Math.Min(best, SegmentDistance(p, pts[i], pts[(i + 1) % pts.Length]));
            }
            return best;
        }

        internal static bool Inside(Vector2[] poly, Vector2 p)
        {
            bool inside = false;
            for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
            {
                if ((poly[i].y > p.y) != (poly[j].y > p.y) && p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        internal static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float t = ab.magnitude < 1e-6f ? 0 : Mathf.Clamp01(Vector2.Dot(p - a, ab) / Vector2.Dot(ab, ab));
            return (p - (a + ab * t)).magnitude;
        }

        internal bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D)
            {
                CircleCollider2D c = (CircleCollider2D)other;
                return Distance(c.Center) <= c.WorldRadius;
            }
            if (this is CircleCollider2D)
            {
                return other.Overlaps(this);
            }
            // Two non-circle shapes count as overlapping only when a corner of one lies on or
            // inside the other, so two thin boxes crossed like a plus sign give no contact here,
            // where Unity reports one.
            Vector2[] mine = WorldPoints();
            Vector2[] theirs = other.WorldPoints();
            return mine.Any(p => other.Distance(p) < 1e-4f) || theirs.Any(p => Distance(p) < 1e-4f);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal Vector2 Center { get { return World(Vector2.zero); } }

        internal float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }

        internal override float Distance(Vector2 p)
        {
            return Math.Max(0, (p - Center).magnitude - WorldRadius);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2[] WorldPoints()
        {
            float x = size.x / 2, y = size.y / 2;
            return new[] { World(new Vector2(-x, -y)), World(new Vector2(x, -y)), World(new Vector2(x, y)), World(new Vector2(-x, y)) };
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

        internal override Vector2[] WorldPoints() { return points.Select(World).ToArray(); }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal override bool Closed { get { return false; } }
        internal override Vector2[] WorldPoints() { return points.Select(World).ToArray(); }
    }

    /// <summary>
    /// Moves its object by velocity and angularVelocity (degrees a second) each FixedUpdate; AddForce
    /// changes the velocity by force / mass over the step.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1;
        [NonSerialized] Vector2 force;

        public void AddForce(Vector2 f)
        {
            force += f;
        }

        internal void Simulate(float dt)
        {
            velocity += force / mass * dt;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
            transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;

        public Transform transform { get { return collider == null ? null : collider.transform; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        internal static HashSet<Tuple<Collider2D, Collider2D>> contacts = new HashSet<Tuple<Collider2D, Collider2D>>();

        static IEnumerable<Collider2D> Colliders(int layerMask)
        {
            return Engine.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                .SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.enabled);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return Colliders(layerMask).Where(c => c.Distance(point) <= radius).ToArray();
        }

        /// <summary>
        /// A zero direction tests the point itself; otherwise the ray is walked in small steps.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // The hit point is the first 0.01-unit step that lands inside a collider rather than
            // Unity's exact surface point, and the walk gives up after about 1000 units however
            // large distance is, unlike Unity, which has no such cap.
            Vector2 step = direction.normalized * 0.01f;
            float travelled = 0;
            do
            {
                Collider2D hit = Colliders(layerMask).FirstOrDefault(c => c.Distance(origin) <= 0);
                if (hit != null)
                {
                    return new RaycastHit2D { collider = hit, point = origin };
                }
                origin += step;
                travelled += 0.01f;
            }
            while (step != Vector2.zero && travelled <= Math.Min(distance, 1000));
            return new RaycastHit2D();
        }

        /// <summary>
        /// Moves the bodies, then sends OnTriggerEnter2D, OnTriggerStay2D and OnTriggerExit2D to both objects.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Rigidbody2D> bodies = Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null).ToList();
            foreach (Rigidbody2D body in bodies)
            {
                body.Simulate(dt);
            }
            List<Collider2D> all = Colliders(AllLayers).ToList();
            HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
            foreach (Rigidbody2D body in bodies)
            {
                foreach (Collider2D mine in body.GetComponents<Collider2D>().Where(c => c.enabled))
                {
                    foreach (Collider2D other in all)
                    {
                        bool counted = other.attachedRigidbody != null && now.Contains(Tuple.Create(other, mine));
                        if (other.gameObject != body.gameObject && (mine.isTrigger || other.isTrigger) && !counted && mine.Overlaps(other))
                        {
                            now.Add(Tuple.Create(mine, other));
                        }
                    }
                }
            }
            foreach (Tuple<Collider2D, Collider2D> pair in now)
            {
                Notify(pair, contacts.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
            }
            foreach (Tuple<Collider2D, Collider2D> pair in contacts.Where(p => !now.Contains(p)).ToList())
            {
                Notify(pair, "OnTriggerExit2D");
            }
            contacts = now;
        }

        static void Notify(Tuple<Collider2D, Collider2D> pair, string message)
        {
            if (pair.Item1 && pair.Item2)
            {
                SendTo(pair.Item1.gameObject, message, pair.Item2);
                SendTo(pair.Item2.gameObject, message, pair.Item1);
            }
        }

        static void SendTo(GameObject go, string message, Collider2D other)
        {
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
            {
                // Sent to disabled scripts too, as in Unity.
                if (!b.destroyed)
                {
                    Engine.Call(b, message, new object[] { other });
                }
            }
        }
    }
}
