// Stand-in for Unity's 2D physics, plain: a non-kinematic Rigidbody2D moves by its velocity under gravity,
// colliders on the Ground layer hold bodies up, overlapping shapes report collisions and triggers to both
// sides, and the queries (OverlapCircle*, Linecast, Raycast) answer over the active colliders.
// A Rigidbody2D under another one moves with it: velocity and forces go to the outermost body, whose mass
// is the sum of the masses it carries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public sealed class Rigidbody2D : Component
    {
        public float mass = 1f;
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool freezeRotation;
        public float angularVelocity;
        [NonSerialized] internal Vector2 m_Velocity;

        public bool fixedAngle { get { return freezeRotation; } set { freezeRotation = value; } }

        internal Rigidbody2D Root
        {
            get
            {
                Rigidbody2D root = this;
                for (Transform t = transform.m_Parent; t != null; t = t.m_Parent)
                {
                    Rigidbody2D b = t.gameObject.GetComponent<Rigidbody2D>();
                    if (b != null) root = b;
                }
                return root;
            }
        }

        internal float CarriedMass
        {
            get
            {
                float m = 0f;
                foreach (Rigidbody2D b in gameObject.GetComponentsInChildren<Rigidbody2D>(true)) m += b.mass;
                return m > 0f ? m : 1f;
            }
        }

        public Vector2 velocity
        {
            get { Rigidbody2D r = Root; return r == this ? m_Velocity : r.velocity; }
            set { Rigidbody2D r = Root; if (r == this) m_Velocity = value; else r.velocity = value; }
        }

        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            Rigidbody2D r = Root;
            if (r.isKinematic) return;
            Vector2 dv = force / r.CarriedMass;
            r.m_Velocity += mode == ForceMode2D.Impulse ? dv : dv * Time.fixedDeltaTime;
        }
    }

    public sealed class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;

        public Rigidbody2D attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody2D>(); } }

        internal abstract Shape GetShape();

        internal Vector2 Point(Vector2 local) { return transform.TransformPoint(local + offset); }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Shape GetShape()
        {
            Vector3 s = transform.lossyScale;
            return Shape.Circle(Point(Vector2.zero), radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Shape GetShape()
        {
            Vector2 h = size / 2f;
            return Shape.Polygon(new[] { Point(new Vector2(-h.x, -h.y)), Point(new Vector2(h.x, -h.y)), Point(new Vector2(h.x, h.y)), Point(new Vector2(-h.x, h.y)) }, true);
        }
    }

    public sealed class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        internal override Shape GetShape() { return Shape.Polygon(Array.ConvertAll(points, Point), true); }
    }

    public sealed class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };

        internal override Shape GetShape() { return Shape.Polygon(Array.ConvertAll(points, Point), false); }
    }

    // A joint keeps its body, while enabled, where the body sat on the connected body when the two were joined.
    public class Joint2D : Behaviour
    {
        [NonSerialized] Rigidbody2D m_ConnectedBody;
        [NonSerialized] Vector3 m_ConnectedAnchor;

        public Rigidbody2D connectedBody
        {
            get { return m_ConnectedBody; }
            set
            {
                m_ConnectedBody = value;
                if (value != null) m_ConnectedAnchor = value.transform.InverseTransformPoint(transform.position);
            }
        }

        void Update()
        {
            if (m_ConnectedBody != null) transform.position = m_ConnectedBody.transform.TransformPoint(m_ConnectedAnchor);
        }
    }

    public sealed class SliderJoint2D : Joint2D { }

    public struct ContactPoint2D
    {
        public Vector2 point;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public ContactPoint2D[] contacts;
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    // A collider's outline in world space: a circle, or points joined in order (closed for boxes and polygons).
    internal sealed class Shape
    {
        // Colliders this close count as touching, as Physics2D.defaultContactOffset.
        const float ContactOffset = 0.01f;

        internal Vector2 center;
        internal float radius;
        internal Vector2[] points;
        internal bool closed;
        internal Vector2 min, max;

        internal static Shape Circle(Vector2 c, float r)
        {
            return new Shape { center = c, radius = r, min = c - new Vector2(r, r), max = c + new Vector2(r, r) };
        }

        internal static Shape Polygon(Vector2[] pts, bool closed)
        {
            Shape s = new Shape { points = pts, closed = closed, min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue) };
            foreach (Vector2 p in pts)
            {
                s.min = new Vector2(Math.Min(s.min.x, p.x), Math.Min(s.min.y, p.y));
                s.max = new Vector2(Math.Max(s.max.x, p.x), Math.Max(s.max.y, p.y));
            }
            if (pts.Length > 0) s.center = (s.min + s.max) / 2f;
            return s;
        }

        internal bool IsCircle { get { return points == null; } }

        internal IEnumerable<KeyValuePair<Vector2, Vector2>> Segments()
        {
            for (int i = 0; i + 1 < points.Length; i++) yield return new KeyValuePair<Vector2, Vector2>(points[i], points[i + 1]);
            if (closed && points.Length > 2) yield return new KeyValuePair<Vector2, Vector2>(points[points.Length - 1], points[0]);
        }

        internal bool Contains(Vector2 p)
        {
            if (IsCircle) return (p - center).sqrMagnitude <= radius * radius;
            if (!closed || points.Length < 3) return false;
            bool inside = false;
            foreach (KeyValuePair<Vector2, Vector2> s in Segments())
                if ((s.Key.y > p.y) != (s.Value.y > p.y) && p.x < (s.Value.x - s.Key.x) * (p.y - s.Key.y) / (s.Value.y - s.Key.y) + s.Key.x)
                    inside = !inside;
            return inside;
        }

        static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float t = ab.sqrMagnitude < 1e-9f ? 0f : Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude);
            return (p - (a + ab * t)).magnitude;
        }

        // Where segment p0-p1 first meets segment a-b, as the fraction along p0-p1, or -1.
        static float SegmentCross(Vector2 p0, Vector2 p1, Vector2 a, Vector2 b)
        {
            Vector2 r = p1 - p0, s = b - a;
            float d = r.x * s.y - r.y * s.x;
            if (Math.Abs(d) < 1e-9f) return -1f;
            Vector2 q = a - p0;
            float t = (q.x * s.y - q.y * s.x) / d, u = (q.x * r.y - q.y * r.x) / d;
            return t >= 0 && t <= 1 && u >= 0 && u <= 1 ? t : -1f;
        }

        internal static bool Overlap(Shape a, Shape b)
        {
            float e = ContactOffset;
            if (a.max.x + e < b.min.x || b.max.x + e < a.min.x || a.max.y + e < b.min.y || b.max.y + e < a.min.y) return false;
            if (a.IsCircle && b.IsCircle) return (a.center - b.center).magnitude <= a.radius + b.radius + ContactOffset;
            if (b.IsCircle) { Shape t = a; a = b; b = t; }
            if (a.IsCircle)
            {
                if (b.Contains(a.center)) return true;
                foreach (KeyValuePair<Vector2, Vector2> s in b.Segments())
                    if (SegmentDistance(a.center, s.Key, s.Value) <= a.radius + ContactOffset) return true;
                return false;
            }
            foreach (KeyValuePair<Vector2, Vector2> s in a.Segments())
                foreach (KeyValuePair<Vector2, Vector2> o in b.Segments())
                    if (SegmentCross(s.Key, s.Value, o.Key, o.Value) >= 0) return true;
            return (a.points.Length > 0 && b.Contains(a.points[0])) || (b.points.Length > 0 && a.Contains(b.points[0]));
        }

        // The fraction along p0-p1 where the segment first meets the shape (0 when it starts inside), or -1.
        internal float Cast(Vector2 p0, Vector2 p1)
        {
            if (Contains(p0)) return 0f;
            float best = -1f;
            if (IsCircle)
            {
                Vector2 d = p1 - p0, f = p0 - center;
                float A = Vector2.Dot(d, d), B = 2 * Vector2.Dot(f, d), C = Vector2.Dot(f, f) - radius * radius;
                float disc = B * B - 4 * A * C;
                if (A < 1e-9f || disc < 0) return -1f;
                float t = (-B - (float)Math.Sqrt(disc)) / (2 * A);
                return t >= 0 && t <= 1 ? t : -1f;
            }
            foreach (KeyValuePair<Vector2, Vector2> s in Segments())
            {
                float t = SegmentCross(p0, p1, s.Key, s.Value);
                if (t >= 0 && (best < 0 || t < best)) best = t;
            }
            return best;
        }

        // The highest point of the outline at x that lies at most `below` under y, if any.
        internal bool SurfaceAt(float x, float y, float below, out float surface)
        {
            surface = float.MinValue;
            if (IsCircle)
            {
                float dx = x - center.x;
                if (Math.Abs(dx) > radius) return false;
                surface = center.y + (float)Math.Sqrt(radius * radius - dx * dx);
                return surface <= y + below;
            }
            bool found = false;
            foreach (KeyValuePair<Vector2, Vector2> s in Segments())
            {
                Vector2 a = s.Key, b = s.Value;
                if (x < Math.Min(a.x, b.x) || x > Math.Max(a.x, b.x)) continue;
                float sy = Math.Abs(b.x - a.x) < 1e-6f ? Math.Max(a.y, b.y) : a.y + (b.y - a.y) * (x - a.x) / (b.x - a.x);
                if (sy <= y + below && sy > surface) { surface = sy; found = true; }
            }
            return found;
        }

        // Points along the lower side of the outline, with their x.
        internal IEnumerable<Vector2> Bottom()
        {
            if (IsCircle)
            {
                yield return center - new Vector2(0, radius);
                yield return center + new Vector2(-radius * 0.7f, -radius * 0.7f);
                yield return center + new Vector2(radius * 0.7f, -radius * 0.7f);
                yield break;
            }
            foreach (Vector2 p in points) yield return p;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static readonly Dictionary<long, KeyValuePair<Collider2D, Collider2D>> contacts = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        static List<KeyValuePair<Collider2D, Shape>> Active(int layerMask)
        {
            List<KeyValuePair<Collider2D, Shape>> list = new List<KeyValuePair<Collider2D, Shape>>();
            foreach (Collider2D c in PlayerLoop.colliders.ToArray())
                if (!c.destroyed && c.enabled && c.gameObject.live && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                    list.Add(new KeyValuePair<Collider2D, Shape>(c, c.GetShape()));
            return list;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            return all.Length > 0 ? all[0] : null;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            Shape circle = Shape.Circle(point, radius);
            List<Collider2D> found = new List<Collider2D>();
            foreach (KeyValuePair<Collider2D, Shape> c in Active(layerMask))
                if (Shape.Overlap(circle, c.Value)) found.Add(c.Key);
            return found.ToArray();
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            Collider2D[] all = OverlapCircleAll(point, radius, layerMask);
            int n = Math.Min(all.Length, results.Length);
            Array.Copy(all, results, n);
            return n;
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D hit = new RaycastHit2D();
            float best = float.MaxValue;
            foreach (KeyValuePair<Collider2D, Shape> c in Active(layerMask))
            {
                float t = c.Value.Cast(start, end);
                if (t < 0 || t >= best) continue;
                best = t;
                hit.collider = c.Key;
                hit.point = start + (end - start) * t;
                hit.distance = (end - start).magnitude * t;
            }
            return hit;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Linecast(origin, origin + direction.normalized * Math.Min(distance, 100000f), layerMask);
        }

        internal static void Step(float dt)
        {
            if (dt <= 0f) return;
            int ground = 1 << LayerMask.NameToLayer("Ground");
            List<KeyValuePair<Collider2D, Shape>> grounds = Active(ground);
            foreach (Rigidbody2D body in PlayerLoop.bodies.ToArray())
            {
                if (body.destroyed || !body.gameObject.live || !body.gameObject.activeInHierarchy || body.Root != body) continue;
                Transform t = body.transform;
                if (!body.isKinematic) body.m_Velocity += gravity * body.gravityScale * dt;
                t.position += (Vector3)(body.m_Velocity * dt);
                if (body.isKinematic) continue;
                if (!body.freezeRotation && body.angularVelocity != 0f) t.rotation = Quaternion.AngleAxis(body.angularVelocity * dt, Vector3.forward) * t.rotation;
                HoldUp(body, grounds, dt);
            }
            ReportContacts();
        }

        // The ground pushes a body's colliders up onto its surface and stops it falling further.
        static void HoldUp(Rigidbody2D body, List<KeyValuePair<Collider2D, Shape>> grounds, float dt)
        {
            float below = 1f + Math.Abs(body.m_Velocity.y) * dt * 2f + Math.Abs(body.m_Velocity.x) * dt * 2f;
            float push = 0f;
            foreach (Collider2D c in body.gameObject.GetComponentsInChildren<Collider2D>())
            {
                if (c.isTrigger || !c.enabled || c.gameObject.layer == LayerMask.NameToLayer("Ground")) continue;
                Rigidbody2D owner = c.attachedRigidbody;
                if (owner == null || owner.Root != body) continue;
                Shape s = c.GetShape();
                foreach (KeyValuePair<Collider2D, Shape> g in grounds)
                {
                    if (g.Key.isTrigger || g.Value.max.x < s.min.x || g.Value.min.x > s.max.x) continue;
                    foreach (Vector2 p in s.Bottom())
                    {
                        float surface;
                        if (g.Value.SurfaceAt(p.x, p.y, below, out surface) && surface > p.y && surface - p.y < below)
                            push = Math.Max(push, surface - p.y);
                    }
                }
            }
            if (push <= 0f) return;
            body.transform.position += new Vector3(0, push);
            if (body.m_Velocity.y < 0f) body.m_Velocity = new Vector2(body.m_Velocity.x, 0f);
        }

        static void ReportContacts()
        {
            List<KeyValuePair<Collider2D, Shape>> all = Active(~0);
            Dictionary<long, KeyValuePair<Collider2D, Collider2D>> now = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
            Rigidbody2D[] bodyOf = new Rigidbody2D[all.Count], rootOf = new Rigidbody2D[all.Count];
            for (int i = 0; i < all.Count; i++)
            {
                bodyOf[i] = all[i].Key.attachedRigidbody;
                rootOf[i] = bodyOf[i] != null ? bodyOf[i].Root : null;
            }
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Rigidbody2D ba = bodyOf[i], bb = bodyOf[j];
                    if (ba == null && bb == null) continue;
                    if (ba != null && bb != null && ReferenceEquals(rootOf[i], rootOf[j])) continue;
                    bool trigger = all[i].Key.isTrigger || all[j].Key.isTrigger;
                    if (!trigger && (ba == null || ba.isKinematic) && (bb == null || bb.isKinematic)) continue;
                    if (!Shape.Overlap(all[i].Value, all[j].Value)) continue;
                    Collider2D a = all[i].Key, b = all[j].Key;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    now[key] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    Vector2 point = (all[i].Value.center + all[j].Value.center) / 2f;
                    bool stay = contacts.ContainsKey(key);
                    if (trigger) { if (!stay) Notify(a, b, "OnTriggerEnter2D", point, true); }
                    else Notify(a, b, stay ? "OnCollisionStay2D" : "OnCollisionEnter2D", point, false);
                }
            foreach (KeyValuePair<long, KeyValuePair<Collider2D, Collider2D>> old in contacts)
            {
                if (now.ContainsKey(old.Key)) continue;
                Collider2D a = old.Value.Key, b = old.Value.Value;
                if (a == null || b == null) continue;
                bool trigger = a.isTrigger || b.isTrigger;
                Notify(a, b, trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", a.transform.position, trigger);
            }
            contacts.Clear();
            foreach (KeyValuePair<long, KeyValuePair<Collider2D, Collider2D>> c in now) contacts[c.Key] = c.Value;
        }

        static void Notify(Collider2D a, Collider2D b, string message, Vector2 point, bool trigger)
        {
            Deliver(a, b, message, point, trigger);
            Deliver(b, a, message, point, trigger);
        }

        static void Deliver(Collider2D self, Collider2D other, string message, Vector2 point, bool trigger)
        {
            if (self == null || other == null) return;
            object arg = other;
            if (!trigger) arg = new Collision2D { collider = other, rigidbody = other.attachedRigidbody, contacts = new[] { new ContactPoint2D { point = point } } };
            GameObject go = self.gameObject;
            Messages.Send(go, message, arg, true);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go) Messages.Send(rb.gameObject, message, arg, true);
        }
    }
}
