// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, Box/CircleCollider2D, Physics2D, Collision2D): plain gravity, forces, box/circle contacts, sleep, trigger/collision messages. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class PhysicsMaterial2D : Object
    {
        public float friction = 0.4f;
        public float bounciness;
        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        /// <summary>Points from the other collider toward this one.</summary>
        public Vector2 normal { get; internal set; }
    }

    /// <summary>What OnCollisionEnter2D/Exit2D receive: collider is the other object's, otherCollider this one's.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public ContactPoint2D[] contacts { get; internal set; }
    }

    /// <summary>
    /// A body moved by the stand-in each fixed step. Dynamic: gravity times gravityScale, forces, drag, contacts.
    /// Kinematic: only its velocity, which turns zero when it becomes kinematic. Static or not simulated: never moved.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType;
        [SerializeField] bool m_Simulated = true;
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_LinearDrag;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] float m_GravityScale = 1f;
        [NonSerialized] internal Vector2 v, force, pos, anchor;
        [NonSerialized] internal float w;
        [NonSerialized] internal bool sleeping, heldAsleep, inStep, moved, supported, pressed;
        [NonSerialized] internal int restSteps;
        [NonSerialized] internal readonly List<Collider2D> cols = new List<Collider2D>();

        public Rigidbody2D() { World2D.Add(this); }

        public Vector2 velocity
        {
            get { return v; }
            set { if (!value.Equals(v)) WakeUp(); v = value; }
        }
        /// <summary>Degrees per second about z.</summary>
        public float angularVelocity
        {
            get { return w; }
            set { if (value != w) WakeUp(); w = value; }
        }
        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 0.0001f); } }
        public float drag { get { return m_LinearDrag; } set { m_LinearDrag = value; } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
        public float gravityScale
        {
            get { return m_GravityScale; }
            set { if (value != m_GravityScale) WakeUp(); m_GravityScale = value; }
        }
        public bool simulated { get { return m_Simulated; } set { m_Simulated = value; WakeUp(); } }
        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set
            {
                if (value == m_BodyType) return;
                m_BodyType = value;
                if (value != RigidbodyType2D.Dynamic) { v = Vector2.zero; w = 0f; }
                WakeUp();
            }
        }
        public bool isKinematic
        {
            get { return m_BodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic || (force.x == 0f && force.y == 0f)) return;
            WakeUp();
            if (mode == ForceMode2D.Impulse) v += force / m_Mass; else this.force += force;
        }
        /// <summary>Stops the body where it is until a force, a velocity change or a new body type wakes it.</summary>
        public void Sleep() { sleeping = heldAsleep = true; v = Vector2.zero; w = 0f; }
        public void WakeUp() { sleeping = heldAsleep = false; restSteps = 0; }
        public bool IsSleeping() { return sleeping; }

        internal bool Dynamic { get { return m_BodyType == RigidbodyType2D.Dynamic; } }
        internal float InvMass { get { return m_BodyType == RigidbodyType2D.Dynamic && !sleeping ? 1f / m_Mass : 0f; } }
        internal Vector2 Gravity { get { return Physics2D.gravity * m_GravityScale; } }
    }

    /// <summary>A 2D shape on its GameObject; with no Rigidbody2D on the same GameObject it is a static obstacle.</summary>
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        [SerializeField] Vector2 m_Offset;
        [SerializeField] PhysicsMaterial2D m_Material;
        // World shape, measured each step: centre, axis-aligned half extents (radius, radius for a circle).
        [NonSerialized] internal Vector2 center, half;
        [NonSerialized] internal Rigidbody2D body;
        [NonSerialized] internal int index, seen;
        [NonSerialized] internal bool still, inOrder;   // still: static or asleep, and measured the same as in the last step

        protected Collider2D() { World2D.Add(this); }

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public PhysicsMaterial2D sharedMaterial { get { return m_Material; } set { m_Material = value; } }

        internal abstract bool Round { get; }
        internal abstract void Measure();
        internal float Friction { get { return m_Material != null ? m_Material.friction : 0.4f; } }
        internal float Bounciness { get { return m_Material != null ? m_Material.bounciness : 0f; } }
        internal float MinHalf { get { return Mathf.Min(half.x, half.y); } }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        /// <summary>Local size; the world box is this times the lossy scale, as an axis-aligned box around its rotation.</summary>
        public Vector2 size { get { return m_Size; } set { m_Size = value; } }
        internal override bool Round { get { return false; } }
        /// <summary>
        /// A rotated box collides here as the axis-aligned box that encloses it, so it reaches
        /// further out at its corners than it does in Unity, where a BoxCollider2D keeps its
        /// orientation and collides as a rotated shape.
        /// </summary>
        internal override void Measure()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Quaternion r = t.rotation;
            center = t.TransformPoint(offset);
            Vector3 ax = r * new Vector3(m_Size.x * s.x * 0.5f, 0f, 0f), ay = r * new Vector3(0f, m_Size.y * s.y * 0.5f, 0f);
            half = new Vector2(Mathf.Abs(ax.x) + Mathf.Abs(ay.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y));
        }
    }

    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;
        /// <summary>Local radius; the world radius is this times the larger of the x and y lossy scales.</summary>
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        internal override bool Round { get { return true; } }
        internal override void Measure()
        {
            Vector3 s = transform.lossyScale;
            float r = m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            center = transform.TransformPoint(offset);
            half = new Vector2(r, r);
        }
    }

    public static class Physics2D
    {
        internal static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);
        public static Vector2 gravity { get; set; } = DefaultGravity;

        /// <summary>The first enabled collider (triggers too) on an active object that overlaps the circle, else null.</summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = -1)
        {
            // With no mask given, this stub defaults to -1, so it also finds colliders on the
            // Ignore Raycast layer; Unity's default mask, Physics2D.DefaultRaycastLayers, leaves
            // that layer out.
            foreach (Collider2D c in World2D.colliders)
            {
                if (!World2D.Live(c) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                c.Measure();
                if (World2D.CircleDepth(point, radius, c) > 0f) return c;
            }
            return null;
        }
    }

    /// <summary>The 2D simulation: runs on Engine.FixedStepped, clears on Engine.ResetHooks.</summary>
    static class World2D
    {
        const int Iterations = 4, MaxSubsteps = 6, RestSteps = 25;
        const float SleepSpeed = 0.02f, SleepTurn = 1f, BounceSpeed = 1f, WakeSpeed = 1f, RollingFriction = 0.05f;

        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        static readonly List<Collider2D> order = new List<Collider2D>();      // live colliders by left edge, kept across steps
        static Dictionary<long, Touch> touches = new Dictionary<long, Touch>();
        static List<Touch> touchList = new List<Touch>();
        static int stepNo = 1;

        struct Pair { public Collider2D a, b; }
        sealed class Touch
        {
            public Collider2D a, b;
            public bool trigger;
            public Vector2 point, normal;   // normal from a toward b
        }

        static World2D()
        {
            Engine.FixedStepped += Step;
            Engine.ResetHooks += () =>
            {
                foreach (Collider2D c in order) c.inOrder = false;
                bodies.Clear(); colliders.Clear(); order.Clear(); touches.Clear(); touchList.Clear();
                Physics2D.gravity = Physics2D.DefaultGravity;
            };
        }
        internal static void Add(Rigidbody2D b) { bodies.Add(b); }
        internal static void Add(Collider2D c) { colliders.Add(c); }

        static bool Alive(Component c) { return !c.destroyed && c.gameObject != null && !c.gameObject.destroyed && c.gameObject.live && c.gameObject.activeInHierarchy; }
        internal static bool Live(Collider2D c) { return Alive(c) && c.enabled; }
        static long Key(Collider2D a, Collider2D b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
        }

        // ---- the step ----
        static void Step(float dt)
        {
            stepNo++;
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            var live = new List<Rigidbody2D>();
            foreach (Rigidbody2D b in bodies)
            {
                b.cols.Clear();
                b.inStep = Alive(b) && b.simulated && b.bodyType != RigidbodyType2D.Static;
                if (!b.inStep) continue;
                b.pos = b.transform.position;
                b.moved = b.supported = b.pressed = false;
                live.Add(b);
            }
            int count = 0;
            foreach (Collider2D c in colliders)
            {
                if (!Live(c)) continue;
                Vector2 oldCenter = c.center, oldHalf = c.half;
                c.Measure();
                // Only a Rigidbody2D on the collider's own GameObject is looked up here, so a
                // collider on a child of a body stays a static obstacle; in Unity, a Collider2D
                // attaches to the Rigidbody2D on its own GameObject or on the nearest parent that
                // has one.
                Rigidbody2D r = c.gameObject.GetComponent<Rigidbody2D>();
                c.body = r != null && r.inStep ? r : null;
                if (c.body != null) c.body.cols.Add(c);
                c.still = c.seen == stepNo - 1 && c.center.Equals(oldCenter) && c.half.Equals(oldHalf) && (c.body == null || (c.body.Dynamic && c.body.sleeping));
                if (!c.inOrder) { order.Add(c); c.inOrder = true; }
                c.seen = stepNo;
                c.index = count++;
            }
            order.RemoveAll(c => { if (c.seen == stepNo) return false; c.inOrder = false; return true; });

            // Substeps keep a fast body from moving more than half its size at once; candidate pairs allow for the whole travel.
            int n = 1;
            float reach = 0f;
            foreach (Rigidbody2D b in live)
            {
                if (b.cols.Count == 0 || (b.Dynamic && b.sleeping)) continue;
                float travel = (b.v.magnitude + (b.Dynamic ? b.Gravity.magnitude * dt + b.force.magnitude / b.mass * dt : 0f)) * dt;
                reach = Mathf.Max(reach, travel);
                float size = b.cols.Min(c => c.MinHalf);
                if (b.Dynamic && size > 0f) n = Math.Max(n, Math.Min(MaxSubsteps, (int)Math.Ceiling(travel / (0.5f * size))));
            }
            Sort();
            // Lowest contacts first, so a pile settles from the bottom up.
            List<Pair> pairs = Pairs(reach + 1e-4f, Solvable).OrderBy(p => Mathf.Min(p.a.center.y, p.b.center.y)).ToList();
            float h = dt / n;
            for (int s = 0; s < n; s++)
            {
                foreach (Rigidbody2D b in live) Integrate(b, h);
                for (int it = 0; it < Iterations; it++) foreach (Pair p in pairs) Solve(p.a, p.b);
            }
            foreach (Rigidbody2D b in live)
            {
                b.force = Vector2.zero;
                if (b.moved) { Vector3 p = b.transform.position; b.transform.position = new Vector3(b.pos.x, b.pos.y, p.z); }
                if (b.w != 0f && (!b.Dynamic || !b.sleeping))
                {
                    if (b.Dynamic && b.angularDrag > 0f) b.w *= 1f / (1f + b.angularDrag * dt);
                    b.transform.rotation = b.transform.rotation * Quaternion.Euler(0f, 0f, b.w * dt);
                }
            }

            List<Touch> now = Detect();
            foreach (Rigidbody2D b in live)
            {
                if (!b.Dynamic) continue;
                bool free = b.Gravity.sqrMagnitude == 0f;
                if (b.sleeping)
                {
                    if (!b.heldAsleep && ((!b.supported && !free) || b.pressed)) b.WakeUp();
                    continue;
                }
                // At rest when supported and it drifted less than SleepSpeed on average over RestSteps steps
                // (contacts may leave a velocity that only pushes into them, or a jiggle in place).
                float drift = SleepSpeed * RestSteps * dt;
                if ((b.supported || free) && Mathf.Abs(b.w) < SleepTurn && (b.pos - b.anchor).sqrMagnitude < drift * drift) b.restSteps++;
                else { b.restSteps = 0; b.anchor = b.pos; }
                if (b.restSteps >= RestSteps) { b.sleeping = true; b.v = Vector2.zero; b.w = 0f; }
            }
            Dispatch(now);
        }

        static void Integrate(Rigidbody2D b, float h)
        {
            if (b.Dynamic)
            {
                if (b.sleeping) return;
                b.v += (b.Gravity + b.force / b.mass) * h;
                if (b.drag > 0f) b.v *= 1f / (1f + b.drag * h);
            }
            if (b.v.x != 0f || b.v.y != 0f) Move(b, b.v * h);
        }

        static void Move(Rigidbody2D b, Vector2 d)
        {
            b.pos += d;
            b.moved = true;
            foreach (Collider2D c in b.cols) c.center += d;
        }

        // ---- pairs ----
        static bool Related(Collider2D a, Collider2D b)
        {
            if (a.gameObject == b.gameObject) return true;
            if (a.body != null && b.transform.IsChildOf(a.body.transform)) return true;
            return b.body != null && a.transform.IsChildOf(b.body.transform);
        }
        static bool Awake(Rigidbody2D r) { return r != null && r.Dynamic && !r.sleeping; }
        static bool Pushes(Rigidbody2D k, Rigidbody2D d) { return k != null && !k.Dynamic && d != null && d.Dynamic; }
        static bool Solvable(Collider2D a, Collider2D b)
        {
            if (a.isTrigger || b.isTrigger) return false;
            return (Awake(a.body) || Awake(b.body) || Pushes(a.body, b.body) || Pushes(b.body, a.body)) && !Related(a, b);
        }
        static bool Interacts(Collider2D a, Collider2D b)
        {
            if (a.body == null && b.body == null) return false;
            if (!a.isTrigger && !b.isTrigger && !(a.body != null && a.body.Dynamic) && !(b.body != null && b.body.Dynamic)) return false;
            return !Related(a, b);
        }

        /// <summary>Insertion sort by left edge: the order hardly changes from one step to the next.</summary>
        static void Sort()
        {
            for (int i = 1; i < order.Count; i++)
            {
                Collider2D c = order[i];
                float left = c.center.x - c.half.x;
                int j = i - 1;
                while (j >= 0 && order[j].center.x - order[j].half.x > left) { order[j + 1] = order[j]; j--; }
                order[j + 1] = c;
            }
        }

        /// <summary>Pairs whose boxes come within margin, found by sweeping along x; each pair in collider order.</summary>
        static List<Pair> Pairs(float margin, Func<Collider2D, Collider2D, bool> want)
        {
            var pairs = new List<Pair>();
            for (int i = 0; i < order.Count; i++)
            {
                Collider2D a = order[i];
                float maxX = a.center.x + a.half.x + margin;
                for (int j = i + 1; j < order.Count && order[j].center.x - order[j].half.x <= maxX; j++)
                {
                    Collider2D b = order[j];
                    if (Mathf.Abs(a.center.y - b.center.y) > a.half.y + b.half.y + margin) continue;
                    Collider2D x = a.index < b.index ? a : b, y = a.index < b.index ? b : a;
                    if (want(x, y)) pairs.Add(new Pair { a = x, b = y });
                }
            }
            return pairs;
        }

        // ---- contacts ----
        /// <summary>Normal from a toward b, depth of overlap (negative: the gap), and a point on the contact.</summary>
        static void Contact(Collider2D a, Collider2D b, out Vector2 n, out float depth, out Vector2 point)
        {
            if (a.Round && b.Round) CircleCircle(a, b, out n, out depth, out point);
            else if (a.Round) CircleBox(a.center, a.half.x, b, out n, out depth, out point);
            else if (b.Round) { CircleBox(b.center, b.half.x, a, out n, out depth, out point); n = -n; }
            else BoxBox(a, b, out n, out depth, out point);
        }

        static void CircleCircle(Collider2D a, Collider2D b, out Vector2 n, out float depth, out Vector2 point)
        {
            float ra = a.half.x, rb = b.half.x;
            Vector2 d = b.center - a.center;
            float dist = d.magnitude;
            int seed = a.GetInstanceID() * 31 + b.GetInstanceID();
            if (dist <= 1e-6f * (ra + rb)) n = Vector2.right;   // coincident: pushed apart sideways, as the engine does
            else if (Mathf.Abs(d.x) < 1e-3f * dist)
                n = new Vector2((seed & 1) == 0 ? 0.3f : -0.3f, Mathf.Sign(d.y)).normalized;   // balanced exactly on top: tip it over
            else n = d / dist;
            depth = ra + rb - dist;
            point = a.center + n * ra;
        }

        /// <summary>Normal from the circle toward the box.</summary>
        static void CircleBox(Vector2 c, float r, Collider2D box, out Vector2 n, out float depth, out Vector2 point)
        {
            Vector2 h = box.half, d = c - box.center;
            var clamp = new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y));
            Vector2 diff = d - clamp;
            float dist = diff.magnitude;
            if (dist > 0f)
            {
                n = -diff / dist;
                depth = r - dist;
                point = box.center + clamp;
                return;
            }
            float px = h.x - Mathf.Abs(d.x), py = h.y - Mathf.Abs(d.y);
            if (px < py)
            {
                float sx = d.x >= 0f ? 1f : -1f;
                n = new Vector2(-sx, 0f); depth = r + px; point = new Vector2(box.center.x + sx * h.x, c.y);
            }
            else
            {
                float sy = d.y >= 0f ? 1f : -1f;
                n = new Vector2(0f, -sy); depth = r + py; point = new Vector2(c.x, box.center.y + sy * h.y);
            }
        }

        static void BoxBox(Collider2D a, Collider2D b, out Vector2 n, out float depth, out Vector2 point)
        {
            Vector2 d = b.center - a.center;
            float px = a.half.x + b.half.x - Mathf.Abs(d.x), py = a.half.y + b.half.y - Mathf.Abs(d.y);
            if (px < py) { n = new Vector2(d.x >= 0f ? 1f : -1f, 0f); depth = px; }
            else { n = new Vector2(0f, d.y >= 0f ? 1f : -1f); depth = py; }
            Vector2 lo = Vector2.Max(a.center - a.half, b.center - b.half), hi = Vector2.Min(a.center + a.half, b.center + b.half);
            point = (lo + hi) * 0.5f;
        }

        internal static float CircleDepth(Vector2 c, float r, Collider2D shape)
        {
            if (shape.Round) return r + shape.half.x - (shape.center - c).magnitude;
            CircleBox(c, r, shape, out Vector2 n, out float depth, out Vector2 point);
            return depth;
        }

        /// <summary>Pushes the pair apart (by inverse mass), removes the approaching speed, adds bounce and friction.</summary>
        static void Solve(Collider2D a, Collider2D b)
        {
            Contact(a, b, out Vector2 n, out float depth, out Vector2 point);
            if (depth <= 0f) return;
            Rigidbody2D ra = a.body, rb = b.body;
            Vector2 va = ra != null ? ra.v : Vector2.zero, vb = rb != null ? rb.v : Vector2.zero;
            float vn = Vector2.Dot(vb - va, n);
            if (vn < -WakeSpeed || Pushes(ra, rb) || Pushes(rb, ra))
            {
                if (ra != null && ra.Dynamic && ra.sleeping) ra.WakeUp();
                if (rb != null && rb.Dynamic && rb.sleeping) rb.WakeUp();
            }
            float ia = ra != null ? ra.InvMass : 0f, ib = rb != null ? rb.InvMass : 0f;
            if (ia > 0f && ib > 0f && Physics2D.gravity.sqrMagnitude > 0f)
            {
                // One body resting on another: the lower one does not give way (keeps piles from sinking into themselves).
                float up = Vector2.Dot(n, -Physics2D.gravity.normalized);
                if (up > 0.5f) ia = 0f; else if (up < -0.5f) ib = 0f;
            }
            float sum = ia + ib;
            if (sum <= 0f) return;
            if (ia > 0f) Move(ra, n * (-depth * ia / sum));
            if (ib > 0f) Move(rb, n * (depth * ib / sum));
            if (vn >= 0f) return;
            float e = -vn > BounceSpeed ? Mathf.Max(a.Bounciness, b.Bounciness) : 0f;
            float j = -(1f + e) * vn / sum;
            var t = new Vector2(-n.y, n.x);
            // Friction between two circles is zero here, and a circle against a box uses a fixed
            // 0.05 whatever the materials say; Unity takes the friction from the materials for
            // circles as well.
            float mu = a.Round && b.Round ? 0f : a.Round || b.Round ? RollingFriction : Mathf.Sqrt(a.Friction * b.Friction);
            float jt = Mathf.Clamp(-Vector2.Dot(vb - va, t) / sum, -mu * j, mu * j);
            // The impulse only changes the linear velocity, so contacts never set a body spinning;
            // in Unity, an off-centre contact or friction also changes angularVelocity.
            Vector2 impulse = n * j + t * jt;
            if (ia > 0f) ra.v -= impulse * ia;
            if (ib > 0f) rb.v += impulse * ib;
        }

        /// <summary>Touching pairs after the step; marks bodies that rest on something and sleeping bodies pressed into something.</summary>
        static List<Touch> Detect()
        {
            float margin = 1e-4f;
            foreach (Collider2D c in order) margin = Mathf.Max(margin, 0.02f * c.MinHalf);
            Sort();
            var now = new List<Touch>();
            foreach (Pair p in Pairs(margin, Interacts))
            {
                Collider2D a = p.a, b = p.b;
                if (Still(a) && Still(b))
                {
                    // Neither moved since the last step: it touches as it did then.
                    if (touches.TryGetValue(Key(a, b), out Touch old)) { now.Add(old); Rest(a.body, old.normal, 0f, a, b); Rest(b.body, -old.normal, 0f, a, b); }
                    continue;
                }
                Contact(a, b, out Vector2 n, out float depth, out Vector2 point);
                bool trigger = a.isTrigger || b.isTrigger;
                if (trigger ? depth <= 0f : depth <= -Mathf.Max(1e-4f, 0.02f * Mathf.Min(a.MinHalf, b.MinHalf))) continue;
                now.Add(new Touch { a = a, b = b, trigger = trigger, point = point, normal = n });
                if (trigger) continue;
                Rest(a.body, n, depth, a, b);
                Rest(b.body, -n, depth, a, b);
            }
            now.Sort((x, y) => x.a.index != y.a.index ? x.a.index.CompareTo(y.a.index) : x.b.index.CompareTo(y.b.index));
            return now;
        }

        static bool Still(Collider2D c) { return c.still && (c.body == null || (c.body.sleeping && !c.body.moved)); }

        static void Rest(Rigidbody2D r, Vector2 towardOther, float depth, Collider2D a, Collider2D b)
        {
            if (r == null || !r.Dynamic || a.isTrigger || b.isTrigger) return;
            Vector2 g = r.Gravity;
            if (g.sqrMagnitude > 0f && Vector2.Dot(towardOther, g.normalized) > 0.3f) r.supported = true;
            if (depth > 0.25f * Mathf.Min(a.MinHalf, b.MinHalf)) r.pressed = true;
        }

        // ---- messages ----
        static void Dispatch(List<Touch> now)
        {
            Dictionary<long, Touch> before = touches;
            List<Touch> old = touchList;
            touches = new Dictionary<long, Touch>();
            foreach (Touch t in now) touches[Key(t.a, t.b)] = t;
            touchList = now;
            foreach (Touch t in old)
                if (!touches.ContainsKey(Key(t.a, t.b))) Both(t, t.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D", false);
            foreach (Touch t in now)
                if (!before.ContainsKey(Key(t.a, t.b))) Both(t, t.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", true);
            // Only triggers get a Stay message here; Unity also sends OnCollisionStay2D each step
            // to colliders that stay in contact.
            foreach (Touch t in now)
                if (t.trigger && before.ContainsKey(Key(t.a, t.b))) Both(t, "OnTriggerStay2D", true);
        }

        static void Both(Touch t, string message, bool contact)
        {
            Send(t.a, message, t.trigger ? (object)t.b : Collision(t.b, t.a, t.point, -t.normal, contact));
            Send(t.b, message, t.trigger ? (object)t.a : Collision(t.a, t.b, t.point, t.normal, contact));
        }

        static Collision2D Collision(Collider2D other, Collider2D self, Vector2 point, Vector2 normal, bool contact)
        {
            var contacts = contact ? new[] { new ContactPoint2D { point = point, normal = normal } } : new ContactPoint2D[0];
            return new Collision2D { collider = other, otherCollider = self, contacts = contacts };
        }

        static void Send(Collider2D c, string message, object arg)
        {
            GameObject go = c.gameObject;
            if (go != null && !go.destroyed && go.live && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
