// Stand-in for Unity's 2D physics (Collider2D, BoxCollider2D, CircleCollider2D, PolygonCollider2D, Rigidbody2D,
// Physics2D.Raycast, RaycastHit2D): not Unity's code, written from the game's calls.
// Shapes are taken in world space from the transform (position, rotation, lossyScale) on the x/y plane; a shape is
// a set of closed paths grown by a radius (a circle is one point grown by its radius, a box's edgeRadius grows it).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Bounds bounds
        {
            get
            {
                var s = WorldShape();
                return new Bounds(new Vector3((s.min.x + s.max.x) / 2, (s.min.y + s.max.y) / 2, transform.position.z), s.max - s.min);
            }
        }
        internal bool Live => !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
        internal abstract Shape2D WorldShape();
        internal Vector2 World(Vector2 local) => transform.TransformPoint(offset + local);
        internal float WorldRadius(float r) { var s = transform.lossyScale; return r * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        internal override Shape2D WorldShape()
        {
            Vector2 h = size / 2;
            return new Shape2D(this, WorldRadius(edgeRadius), new[] { World(new Vector2(-h.x, -h.y)), World(new Vector2(h.x, -h.y)), World(new Vector2(h.x, h.y)), World(new Vector2(-h.x, h.y)) });
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal override Shape2D WorldShape() => new Shape2D(this, WorldRadius(radius), new[] { World(Vector2.zero) });
    }

    public class PolygonCollider2D : Collider2D
    {
        // Unity's default path when the collider is added without a sprite (a pentagon of about one unit).
        public Vector2[] points { get; set; } =
            Enumerable.Range(0, 5).Select(i => new Vector2(-0.5f * (float)Math.Sin(i * 2 * Math.PI / 5), 0.5f * (float)Math.Cos(i * 2 * Math.PI / 5))).ToArray();
        internal override Shape2D WorldShape() => new Shape2D(this, 0f, (points ?? new Vector2[0]).Select(World).ToArray());
    }

    // Not called by the game's code, but Unity sends trigger messages only to pairs where one collider has a body.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public bool isKinematic { get; set; }
        public float gravityScale { get; set; } = 1f;

        // Kinematic 2D bodies still move by their velocity; only dynamic ones feel gravity.
        internal void Step(float dt)
        {
            if (!isKinematic) velocity += Physics2D.gravity * gravityScale * dt;
            if (velocity != Vector2.zero) transform.position += (Vector3)(velocity * dt);
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        internal static readonly Vector2 gravity = new Vector2(0f, -9.81f);

        // A zero direction asks which colliders hold the origin point. Colliders at the same distance are taken
        // nearest the camera first (smaller z), then the most recently created (stand-in's choice; Unity leaves it open).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var dir = direction.normalized;
            if (distance < 0) distance = float.PositiveInfinity;
            var best = default(RaycastHit2D);
            float bestZ = 0;
            foreach (Collider2D c in Engine.Find(typeof(Collider2D), false))
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = dir == Vector2.zero ? (c.WorldShape().Contains(origin) ? 0 : -1) : c.WorldShape().Ray(origin, dir, distance);
                if (t < 0) continue;
                float z = c.transform.position.z;
                if (best.collider != null && (t > best.distance || t == best.distance && (z > bestZ || z == bestZ && c.GetInstanceID() < best.collider.GetInstanceID()))) continue;
                best = new RaycastHit2D { collider = c, point = origin + dir * t, distance = t };
                bestZ = z;
            }
            return best;
        }
    }

    // A collider's world shape for one query or one physics step.
    internal sealed class Shape2D : PhysicsStep.IShape
    {
        readonly Collider2D col;
        readonly Vector2[] pts;
        readonly float radius;
        internal readonly Vector2 min, max;

        internal Shape2D(Collider2D c, float r, Vector2[] points)
        {
            col = c; radius = r; pts = points;
            min = new Vector2(float.MaxValue, float.MaxValue); max = new Vector2(float.MinValue, float.MinValue);
            foreach (var p in pts) { min = new Vector2(Math.Min(min.x, p.x - r), Math.Min(min.y, p.y - r)); max = new Vector2(Math.Max(max.x, p.x + r), Math.Max(max.y, p.y + r)); }
            if (pts.Length == 0) min = max = Vector2.zero;
        }
        public Component Collider => col;
        public bool Trigger => col.isTrigger;

        IEnumerable<(Vector2 a, Vector2 b)> Edges()
        {
            for (int i = 0; i < pts.Length; i++) yield return (pts[i], pts[(i + 1) % pts.Length]);
        }
        bool InPolygon(Vector2 q)
        {
            if (pts.Length < 3) return false;
            bool inside = false;
            for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
                if ((pts[i].y > q.y) != (pts[j].y > q.y) && q.x < (pts[j].x - pts[i].x) * (q.y - pts[i].y) / (pts[j].y - pts[i].y) + pts[i].x) inside = !inside;
            return inside;
        }
        bool InBox(Vector2 q) => pts.Length > 0 && q.x >= min.x && q.x <= max.x && q.y >= min.y && q.y <= max.y;

        internal bool Contains(Vector2 q) => InBox(q) && (InPolygon(q) || Edges().Any(e => PtSeg(q, e.a, e.b) <= radius));

        public bool Overlaps(PhysicsStep.IShape other)
        {
            var o = (Shape2D)other;
            if (pts.Length == 0 || o.pts.Length == 0 || min.x > o.max.x || o.min.x > max.x || min.y > o.max.y || o.min.y > max.y) return false;
            if (pts.Any(o.InPolygon) || o.pts.Any(InPolygon)) return true;
            float r = radius + o.radius;
            return Edges().Any(e => o.Edges().Any(f => SegSeg(e.a, e.b, f.a, f.b) <= r));
        }

        // Distance along the unit direction d to where the ray enters the shape (0 from inside), or -1.
        internal float Ray(Vector2 o, Vector2 d, float maxDistance)
        {
            if (pts.Length == 0) return -1;
            if (Contains(o)) return 0;
            float best = float.PositiveInfinity;
            foreach (var (a, b) in Edges())
            {
                if (radius > 0) best = Math.Min(best, RayCircle(o, d, a, radius));
                if ((b - a).sqrMagnitude == 0) continue;
                var e = (b - a).normalized;
                var n = new Vector2(-e.y, e.x) * radius;
                best = Math.Min(best, Math.Min(RaySeg(o, d, a + n, b + n), RaySeg(o, d, a - n, b - n)));
            }
            return best <= maxDistance ? best : -1;
        }

        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
        static float PtSeg(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float l = ab.sqrMagnitude, t = l == 0 ? 0 : Math.Max(0, Math.Min(1, Vector2.Dot(p - a, ab) / l));
            return (p - (a + ab * t)).magnitude;
        }
        static float SegSeg(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(d - c, a - c), d2 = Cross(d - c, b - c), d3 = Cross(b - a, c - a), d4 = Cross(b - a, d - a);
            if (d1 * d2 < 0 && d3 * d4 < 0) return 0;
            return Math.Min(Math.Min(PtSeg(a, c, d), PtSeg(b, c, d)), Math.Min(PtSeg(c, a, b), PtSeg(d, a, b)));
        }
        static float RaySeg(Vector2 o, Vector2 d, Vector2 a, Vector2 b)
        {
            var e = b - a;
            float den = Cross(d, e);
            if (Math.Abs(den) < 1e-12f) return float.PositiveInfinity;
            float t = Cross(a - o, e) / den, s = Cross(a - o, d) / den;
            return t >= 0 && s >= 0 && s <= 1 ? t : float.PositiveInfinity;
        }
        static float RayCircle(Vector2 o, Vector2 d, Vector2 c, float r)
        {
            var m = o - c;
            float b = Vector2.Dot(m, d), k = m.sqrMagnitude - r * r, disc = b * b - k;
            if (k > 0 && b > 0 || disc < 0) return float.PositiveInfinity;
            return Math.Max(0, -b - (float)Math.Sqrt(disc));
        }
    }
}
