// Stand-in for Unity's 3D physics (Collider, BoxCollider, SphereCollider, Rigidbody, ForceMode, Physics.Raycast,
// RaycastHit) and for the physics step of both 2D and 3D: not Unity's code, written from the game's calls.
// Each fixed step bodies move by their velocity (gravity, forces), then every pair of active colliders where one
// has a body and one is a trigger gets OnTriggerEnter/Stay/Exit(2D). A moving body's solid sphere collider is pushed
// out of the other solid 3D colliders, losing its speed into them (contact without bounce or friction: a ball rolls on
// a board and stops at walls); there is no other contact response and no OnCollision* message: the game implements none.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal bool Live => !m_Destroyed && enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
        internal abstract Shape3D WorldShape();
    }

    // Not named by the game's code: the shapes its scenes' colliders would have, so that queries can hit something.
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Shape3D WorldShape()
        {
            var t = transform; var r = t.rotation; var s = Vector3.Scale(t.lossyScale, size);
            return new Shape3D(this, t.TransformPoint(center), new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward },
                new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2, -1);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Shape3D WorldShape()
        {
            var s = transform.lossyScale;
            return new Shape3D(this, transform.TransformPoint(center), null, Vector3.zero, radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))));
        }
    }

    public class Rigidbody : Component
    {
        Vector3 m_Velocity, m_Accel, m_DeltaV;
        Vector3? m_MoveTo;
        Vector3 m_Pos; Quaternion m_Rot;   // the pose physics left it in
        int m_StillSteps;
        public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; m_StillSteps = 0; } }
        // Made kinematic, a body loses its velocity and sleeps (PhysX eKINEMATIC); cleared, it wakes (as Unity wakes it).
        public bool isKinematic { get => m_Kinematic; set { if (value && !m_Kinematic) { m_Velocity = Vector3.zero; m_StillSteps = int.MaxValue / 2; } else if (!value && m_Kinematic) m_StillSteps = 0; m_Kinematic = value; } }
        bool m_Kinematic;
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public bool freezeRotation { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }

        // Forces are applied to the velocity at the next physics step, as in Unity.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: m_Accel += force / mass; break;
                case ForceMode.Acceleration: m_Accel += force; break;
                case ForceMode.Impulse: m_DeltaV += force / mass; break;
                default: m_DeltaV += force; break;
            }
            m_StillSteps = 0;
        }
        public void MovePosition(Vector3 position) { m_MoveTo = position; m_StillSteps = 0; }
        // A body sleeps once its kinetic energy per mass has stayed under Unity's default sleepThreshold (0.005) for 0.4 s.
        public bool IsSleeping() => !isKinematic && m_StillSteps * Time.fixedDeltaTime >= 0.4f;

        // Pushed out of a solid collider by a contact: the speed into it is lost.
        internal void Contact(Vector3 push)
        {
            transform.position += push;
            m_Pos = transform.position;
            var n = push.normalized;
            float into = Vector3.Dot(m_Velocity, n);
            if (into < 0) m_Velocity -= n * into;
        }

        internal void Step(float dt)
        {
            if (m_MoveTo != null) { transform.position = m_MoveTo.Value; m_MoveTo = null; }
            if (transform.position != m_Pos || transform.rotation != m_Rot) m_StillSteps = 0;   // its pose set from outside wakes it, as Unity's transform sync does
            if (isKinematic || IsSleeping()) { m_Accel = m_DeltaV = Vector3.zero; return; }
            m_Velocity += (m_Accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt + m_DeltaV;
            m_Accel = m_DeltaV = Vector3.zero;
            if (m_Velocity != Vector3.zero) transform.position += m_Velocity * dt;
            m_Pos = transform.position; m_Rot = transform.rotation;
            m_StillSteps = 0.5f * m_Velocity.sqrMagnitude < 0.005f ? m_StillSteps + 1 : 0;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        static readonly Vector3 defaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get; set; } = defaultGravity;
        internal static void Reset() => gravity = defaultGravity;

        // The nearest collider the ray enters within maxDistance; a collider the ray starts inside is not hit (as in Unity).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            foreach (Collider c in Engine.Find(typeof(Collider), false))
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t = c.WorldShape().Ray(ray.origin, ray.direction);
                if (t < 0 || t > maxDistance || hitInfo.collider != null && t >= hitInfo.distance) continue;
                hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(t), distance = t };
            }
            return hitInfo.collider != null;
        }
    }

    // A 3D collider's world shape: an oriented box (axes, half sizes) or a sphere (radius >= 0).
    internal sealed class Shape3D : PhysicsStep.IShape
    {
        readonly Collider col;
        readonly Vector3 c, half;
        readonly Vector3[] axes;
        readonly float radius;
        internal Shape3D(Collider collider, Vector3 center, Vector3[] axes, Vector3 half, float radius)
        { col = collider; c = center; this.axes = axes; this.half = half; this.radius = radius; }
        public Component Collider => col;
        public bool Trigger => col.isTrigger;
        bool Sphere => axes == null;
        float H(int i) => i == 0 ? half.x : i == 1 ? half.y : half.z;

        Vector3 Closest(Vector3 p)
        {
            var d = p - c; var q = c;
            for (int i = 0; i < 3; i++) q += axes[i] * Math.Max(-H(i), Math.Min(H(i), Vector3.Dot(d, axes[i])));
            return q;
        }
        // How far a sphere (centre p, radius r) must move to leave this shape; zero when they do not overlap.
        internal Vector3 Separation(Vector3 p, float r)
        {
            var d = p - (Sphere ? c : Closest(p));
            float m = d.magnitude, reach = Sphere ? radius + r : r;
            if (m >= reach) return Vector3.zero;
            if (m > 1e-6f) return d / m * (reach - m);
            if (Sphere) return Vector3.up * reach;
            // the centre is inside the box: out through the nearest face
            int face = Enumerable.Range(0, 3).OrderBy(i => H(i) - Math.Abs(Vector3.Dot(p - c, axes[i]))).First();
            float x = Vector3.Dot(p - c, axes[face]);
            return axes[face] * (x < 0 ? -1 : 1) * (H(face) - Math.Abs(x) + r);
        }
        internal Vector3 Center => c;
        internal float Radius => radius;
        float Extent(Vector3 axis) => Sphere ? radius : Enumerable.Range(0, 3).Sum(i => H(i) * Math.Abs(Vector3.Dot(axes[i], axis)));

        public bool Overlaps(PhysicsStep.IShape other)
        {
            var o = (Shape3D)other;
            if (Sphere && o.Sphere) return (c - o.c).magnitude <= radius + o.radius;
            if (Sphere) return (o.Closest(c) - c).magnitude <= radius;
            if (o.Sphere) return (Closest(o.c) - o.c).magnitude <= o.radius;
            // separating axis test of two oriented boxes
            var tests = axes.Concat(o.axes).Concat(axes.SelectMany(a => o.axes.Select(b => Vector3.Cross(a, b))));
            foreach (var axis in tests)
            {
                if (axis.sqrMagnitude < 1e-8f) continue;
                var n = axis.normalized;
                if (Math.Abs(Vector3.Dot(o.c - c, n)) > Extent(n) + o.Extent(n)) return false;
            }
            return true;
        }

        // Distance along the unit direction d to where the ray enters the shape, or -1 (also when it starts inside).
        internal float Ray(Vector3 o, Vector3 d)
        {
            if (Sphere)
            {
                var m = o - c;
                float b = Vector3.Dot(m, d), k = m.sqrMagnitude - radius * radius, disc = b * b - k;
                return k <= 0 || b > 0 || disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
            }
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float p = Vector3.Dot(o - c, axes[i]), v = Vector3.Dot(d, axes[i]);
                if (Math.Abs(v) < 1e-9f) { if (Math.Abs(p) > H(i)) return -1; continue; }
                float t1 = (-H(i) - p) / v, t2 = (H(i) - p) / v;
                tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            return tmin > tmax || tmin < 0 ? -1 : tmin;
        }
    }

    // The fixed step of the stand-in's physics (host side, not Unity API).
    internal static class PhysicsStep
    {
        internal interface IShape
        {
            Component Collider { get; }
            bool Trigger { get; }
            bool Overlaps(IShape other);
        }

        static readonly Dictionary<(int, int), (Component a, Component b)> contacts2D = new(), contacts3D = new();

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.FixedStep += Step;
            Engine.ResetHooks += () => { contacts2D.Clear(); contacts3D.Clear(); Physics.Reset(); };
        }

        static void Step(float dt)
        {
            var all = Engine.Find(typeof(Component), false).ToList();
            foreach (var rb in all.OfType<Rigidbody2D>().ToList()) if (!rb.m_Destroyed) rb.Step(dt);
            foreach (var rb in all.OfType<Rigidbody>().ToList()) if (!rb.m_Destroyed) rb.Step(dt);
            Solids(all.OfType<Collider>().Where(c => c.Live && !c.isTrigger).ToList());
            Contacts(all.OfType<Collider2D>().Where(c => c.Live).ToList(), c => Body<Rigidbody2D>(c), c => ((Collider2D)c).WorldShape(), contacts2D, "2D");
            Contacts(all.OfType<Collider>().Where(c => c.Live).ToList(), c => Body<Rigidbody>(c), c => ((Collider)c).WorldShape(), contacts3D, "");
        }

        // Each moving body's solid sphere is pushed out of the solid colliders of everything else.
        static void Solids(List<Collider> solids)
        {
            foreach (var sphere in solids.OfType<SphereCollider>())
            {
                var body = Body<Rigidbody>(sphere) as Rigidbody;
                if (body == null || body.isKinematic) continue;
                foreach (var other in solids)
                {
                    if (ReferenceEquals(Body<Rigidbody>(other), body)) continue;
                    var own = sphere.WorldShape();
                    var push = other.WorldShape().Separation(own.Center, own.Radius);
                    if (push != Vector3.zero) body.Contact(push);
                }
            }
        }

        // The body a collider belongs to: on its object or a parent, as Unity's attachedRigidbody.
        static Component Body<T>(Component c) where T : Component => c.gameObject.GetComponentInParent<T>();

        static void Contacts<T>(List<T> cols, Func<T, Component> bodyOf, Func<T, IShape> shapeOf, Dictionary<(int, int), (Component a, Component b)> prev, string kind) where T : Component
        {
            var now = new Dictionary<(int, int), (Component a, Component b)>();
            var bodies = cols.Select(bodyOf).ToArray();
            var shapes = new IShape[cols.Count];
            IShape Shape(int i) => shapes[i] ??= shapeOf(cols[i]);
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    if (bodies[i] == null && bodies[j] == null || ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (!Shape(i).Trigger && !Shape(j).Trigger) continue;
                    if (!Shape(i).Overlaps(Shape(j))) continue;
                    Component a = cols[i], b = cols[j];
                    if (a.GetInstanceID() > b.GetInstanceID()) (a, b) = (b, a);
                    now[(a.GetInstanceID(), b.GetInstanceID())] = (a, b);
                }
            foreach (var kv in now) Notify(kv.Value, prev.ContainsKey(kv.Key) ? "OnTriggerStay" + kind : "OnTriggerEnter" + kind);
            foreach (var kv in prev) if (!now.ContainsKey(kv.Key)) Notify(kv.Value, "OnTriggerExit" + kind);
            prev.Clear();
            foreach (var kv in now) prev[kv.Key] = kv.Value;
        }

        // Sends to the scripts on each collider's object and on its body's object (also disabled scripts, as Unity does).
        static void Notify((Component a, Component b) pair, string message)
        {
            Deliver(pair.a, pair.b, message);
            Deliver(pair.b, pair.a, message);
        }
        static void Deliver(Component self, Component other, string message)
        {
            if (self.m_Destroyed || self.gameObject == null || !self.gameObject.activeInHierarchy) return;
            var targets = new List<GameObject> { self.gameObject };
            var body = self is Collider2D ? Body<Rigidbody2D>(self) : Body<Rigidbody>(self);
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (var go in targets)
                foreach (var mb in go.m_Components.OfType<MonoBehaviour>().ToArray())
                    if (!mb.m_Destroyed && mb.m_Awoken) Engine.Send(mb, message, other);
        }
    }
}
