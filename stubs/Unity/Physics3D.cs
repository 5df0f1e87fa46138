// Stand-in for Unity's 3D physics as the dice use it (Rigidbody, Collider, BoxCollider, ForceMode, Physics.gravity): gravity, impulses, tumbling, box contacts, rest face up. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public static class Physics
    {
        internal static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
        public static Vector3 gravity { get; set; } = DefaultGravity;
    }

    /// <summary>
    /// A 3D body moved by the stand-in each fixed step unless kinematic: gravity, forces, drag, tumbling, box contacts.
    /// When it comes to rest it is turned to the nearest orientation whose axes lie on the world axes (a face up),
    /// with velocity and angular velocity exactly zero, and sleeps until a force or a velocity change wakes it.
    /// </summary>
    public sealed class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] float m_AngularDrag = 0.05f;
        [SerializeField] bool m_UseGravity = true;
        [SerializeField] bool m_IsKinematic;
        [NonSerialized] internal Vector3 v, w, force, torque, pos, anchor;
        [NonSerialized] internal bool sleeping, heldAsleep, inStep, moved, touched, supported, pressed;
        [NonSerialized] internal int restSteps;
        [NonSerialized] internal readonly List<Collider> cols = new List<Collider>();

        public Rigidbody() { World3D.Add(this); }

        public Vector3 velocity
        {
            get { return v; }
            set { if (!value.Equals(v)) WakeUp(); v = value; }
        }
        /// <summary>Radians per second, at most 7.</summary>
        public Vector3 angularVelocity
        {
            get { return w; }
            set { if (!value.Equals(w)) WakeUp(); w = Vector3.ClampMagnitude(value, World3D.MaxTurn); }
        }
        public float mass { get { return m_Mass; } set { m_Mass = Mathf.Max(value, 1e-7f); } }
        public float drag { get { return m_Drag; } set { m_Drag = value; } }
        public float angularDrag { get { return m_AngularDrag; } set { m_AngularDrag = value; } }
        public bool useGravity { get { return m_UseGravity; } set { if (value != m_UseGravity) WakeUp(); m_UseGravity = value; } }
        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set
            {
                if (value == m_IsKinematic) return;
                m_IsKinematic = value;
                if (value) { v = Vector3.zero; w = Vector3.zero; }
                WakeUp();
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic || force == Vector3.zero) return;
            WakeUp();
            switch (mode)
            {
                case ForceMode.Force: this.force += force; break;
                case ForceMode.Acceleration: this.force += force * m_Mass; break;
                case ForceMode.Impulse: v += force / m_Mass; break;
                default: v += force; break;
            }
        }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic || torque == Vector3.zero) return;
            WakeUp();
            switch (mode)
            {
                case ForceMode.Force: this.torque += torque; break;
                case ForceMode.Acceleration: this.torque += torque * Inertia; break;
                case ForceMode.Impulse: w = Vector3.ClampMagnitude(w + torque / Inertia, World3D.MaxTurn); break;
                default: w = Vector3.ClampMagnitude(w + torque, World3D.MaxTurn); break;
            }
        }
        /// <summary>Stops the body where it is until a force or a velocity change wakes it.</summary>
        public void Sleep() { sleeping = heldAsleep = true; v = Vector3.zero; w = Vector3.zero; }
        public void WakeUp() { sleeping = heldAsleep = false; restSteps = 0; }
        public bool IsSleeping() { return sleeping; }

        /// <summary>One moment of inertia for all axes, from the box collider's world size (a unit box without one).</summary>
        internal float Inertia
        {
            get
            {
                BoxCollider box = GetComponent<BoxCollider>();
                Vector3 s = Vector3.Scale(box != null ? box.size : Vector3.one, transform.lossyScale);
                float sum = s.x * s.x + s.y * s.y + s.z * s.z;
                return m_Mass * (sum > 0f ? sum : 3f) / 18f;
            }
        }
        internal float InvMass { get { return !m_IsKinematic && !sleeping ? 1f / m_Mass : 0f; } }
    }

    /// <summary>A 3D shape on its GameObject; with no Rigidbody on the same GameObject it is a static obstacle.</summary>
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        [NonSerialized] internal Bounds box;
        [NonSerialized] internal Rigidbody body;

        protected Collider() { World3D.Add(this); }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
    }

    public sealed class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Center;
        [SerializeField] Vector3 m_Size = Vector3.one;
        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        /// <summary>Local size; in the world it is scaled by the lossy scale and boxed axis-aligned around its rotation.</summary>
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        internal override Bounds WorldBounds()
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Quaternion r = t.rotation;
            Vector3 ax = r * new Vector3(m_Size.x * s.x, 0f, 0f), ay = r * new Vector3(0f, m_Size.y * s.y, 0f), az = r * new Vector3(0f, 0f, m_Size.z * s.z);
            var size = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(t.TransformPoint(m_Center), size);
        }
    }

    /// <summary>The 3D simulation: runs on Engine.FixedStepped, clears on Engine.ResetHooks.</summary>
    static class World3D
    {
        internal const float MaxTurn = 7f;
        const int Iterations = 4, RestSteps = 10;
        const float SleepSpeed = 0.05f, SleepTurn = 0.1f, BounceSpeed = 1f, WakeSpeed = 1f, Bounce = 0.3f, Friction = 0.6f, ContactSpinLoss = 5f;

        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        static readonly Quaternion[] faceUp = FaceUpRotations();

        static World3D()
        {
            Engine.FixedStepped += Step;
            Engine.ResetHooks += () => { bodies.Clear(); colliders.Clear(); Physics.gravity = Physics.DefaultGravity; };
        }
        internal static void Add(Rigidbody b) { bodies.Add(b); }
        internal static void Add(Collider c) { colliders.Add(c); }

        static bool Alive(Component c) { return !c.destroyed && c.gameObject != null && !c.gameObject.destroyed && c.gameObject.live && c.gameObject.activeInHierarchy; }
        static bool Live(Collider c) { return Alive(c) && c.enabled; }

        /// <summary>The 24 rotations that put a body's axes on the world axes.</summary>
        static Quaternion[] FaceUpRotations()
        {
            var list = new List<Quaternion>();
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 4; y++)
                    for (int z = 0; z < 4; z++)
                    {
                        Quaternion q = Quaternion.Euler(90f * x, 90f * y, 90f * z);
                        if (!list.Any(o => Mathf.Abs(Quaternion.Dot(o, q)) > 0.999f)) list.Add(q);
                    }
            return list.ToArray();
        }

        static void Step(float dt)
        {
            bodies.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            var live = new List<Rigidbody>();
            foreach (Rigidbody b in bodies)
            {
                b.cols.Clear();
                b.inStep = Alive(b) && !b.isKinematic;
                if (!b.inStep) continue;
                b.moved = b.touched = b.supported = b.pressed = false;
                if (!b.sleeping) Integrate(b, dt);
                b.pos = b.transform.position;
                live.Add(b);
            }
            var cols = new List<Collider>();
            foreach (Collider c in colliders)
            {
                if (!Live(c) || c.isTrigger) continue;
                c.box = c.WorldBounds();
                Rigidbody r = c.gameObject.GetComponent<Rigidbody>();
                c.body = r != null && r.inStep ? r : null;
                if (c.body != null) c.body.cols.Add(c);
                cols.Add(c);
            }

            for (int it = 0; it < Iterations; it++)
                for (int i = 0; i < cols.Count; i++)
                {
                    if (!Awake(cols[i].body)) continue;
                    for (int j = 0; j < cols.Count; j++)
                        if (j != i && !(Awake(cols[j].body) && j < i) && !Related(cols[i], cols[j])) Solve(cols[i], cols[j], i * 31 + j);
                }

            foreach (Rigidbody b in live)
            {
                if (b.moved) b.transform.position = b.pos;
                if (b.touched) b.w *= Mathf.Max(0f, 1f - ContactSpinLoss * dt);
            }
            Detect(cols);
            foreach (Rigidbody b in live)
            {
                bool free = !b.useGravity || Physics.gravity.sqrMagnitude == 0f;
                if (b.sleeping)
                {
                    if (!b.heldAsleep && ((!b.supported && !free) || b.pressed)) b.WakeUp();
                    continue;
                }
                // At rest when supported, hardly turning, and it drifted less than SleepSpeed on average over RestSteps steps
                // (contacts may leave a velocity that only pushes into them).
                float drift = SleepSpeed * RestSteps * dt;
                if ((b.supported || free) && b.w.sqrMagnitude < SleepTurn * SleepTurn && (b.pos - b.anchor).sqrMagnitude < drift * drift) b.restSteps++;
                else { b.restSteps = 0; b.anchor = b.pos; }
                if (b.restSteps >= RestSteps) Settle(b);
                // Exactly zero means at rest (the dice read their side then), so a body still settling never shows it.
                else if (b.v.x == 0f && b.v.y == 0f && b.v.z == 0f) b.v = new Vector3(0f, -1e-6f, 0f);
            }
        }

        static void Integrate(Rigidbody b, float dt)
        {
            if (b.useGravity) b.v += Physics.gravity * dt;
            b.v += b.force / b.mass * dt;
            if (b.torque != Vector3.zero) b.w += b.torque / b.Inertia * dt;
            if (b.drag > 0f) b.v *= 1f / (1f + b.drag * dt);
            if (b.angularDrag > 0f) b.w *= 1f / (1f + b.angularDrag * dt);
            b.w = Vector3.ClampMagnitude(b.w, MaxTurn);
            b.force = b.torque = Vector3.zero;
            Transform t = b.transform;
            if (b.v != Vector3.zero) t.position += b.v * dt;
            float turn = b.w.magnitude;
            if (turn > 0f) t.rotation = (Quaternion.AngleAxis(turn * dt * Mathf.Rad2Deg, b.w / turn) * t.rotation).normalized;
        }

        static bool Awake(Rigidbody r) { return r != null && !r.sleeping; }
        static bool Related(Collider a, Collider b)
        {
            if (a.gameObject == b.gameObject) return true;
            if (a.body != null && b.transform.IsChildOf(a.body.transform)) return true;
            return b.body != null && a.transform.IsChildOf(b.body.transform);
        }

        /// <summary>Overlap of the two world boxes along the axis where it is least: normal from a toward b.</summary>
        static float Overlap(Collider a, Collider b, int seed, out Vector3 n)
        {
            Vector3 d = b.box.center - a.box.center, ea = a.box.extents, eb = b.box.extents;
            float px = ea.x + eb.x - Mathf.Abs(d.x), py = ea.y + eb.y - Mathf.Abs(d.y), pz = ea.z + eb.z - Mathf.Abs(d.z);
            if (py <= px && py <= pz) { n = new Vector3(0f, Side(d.y, seed), 0f); return py; }
            if (px <= pz) { n = new Vector3(Side(d.x, seed), 0f, 0f); return px; }
            n = new Vector3(0f, 0f, Side(d.z, seed)); return pz;
        }

        /// <summary>
        /// Two bodies part sideways: along the level line between their centres, turned a little one way or the other
        /// (so a row of dice spreads out), by the distance that separates the boxes on x or z. Normal from a toward b.
        /// </summary>
        static float Apart(Collider a, Collider b, int seed, out Vector3 n)
        {
            Vector3 d = b.box.center - a.box.center, ea = a.box.extents, eb = b.box.extents;
            float px = ea.x + eb.x - Mathf.Abs(d.x), py = ea.y + eb.y - Mathf.Abs(d.y), pz = ea.z + eb.z - Mathf.Abs(d.z);
            n = Vector3.up;
            if (px <= 0f || py <= 0f || pz <= 0f) return Mathf.Min(px, Mathf.Min(py, pz));
            float angle = new Vector2(d.x, d.z).sqrMagnitude > 1e-8f ? Mathf.Atan2(d.z, d.x) : seed * 2.39996f;
            angle += (seed & 1) == 0 ? 0.25f : -0.25f;
            n = new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle));
            return Mathf.Min(Mathf.Abs(n.x) > 1e-4f ? px / Mathf.Abs(n.x) : float.MaxValue, Mathf.Abs(n.z) > 1e-4f ? pz / Mathf.Abs(n.z) : float.MaxValue);
        }
        static float Side(float d, int seed) { return d > 0f ? 1f : d < 0f ? -1f : (seed & 1) == 0 ? 1f : -1f; }

        static void Move(Rigidbody b, Vector3 d)
        {
            b.pos += d;
            b.moved = true;
            foreach (Collider c in b.cols) c.box.center += d;
        }

        /// <summary>Pushes the pair apart, removes the approaching speed, bounces fast hits and applies friction.</summary>
        static void Solve(Collider a, Collider b, int seed)
        {
            // Two bodies part sideways, a little each time: a die never comes to rest on another die.
            Rigidbody ra = a.body, rb = b.body;
            bool sideways = ra != null && rb != null;
            Vector3 n;
            float depth = sideways ? Apart(a, b, seed, out n) : Overlap(a, b, seed, out n);
            if (depth <= 0f) return;
            if (sideways) depth = Mathf.Min(depth, 0.2f * Mathf.Min(Smallest(a.box.extents), Smallest(b.box.extents)));
            Vector3 va = ra != null ? ra.v : Vector3.zero, vb = rb != null ? rb.v : Vector3.zero;
            Vector3 rel = vb - va;
            float vn = Vector3.Dot(rel, n);
            if (vn < -WakeSpeed)
            {
                if (ra != null && ra.sleeping) ra.WakeUp();
                if (rb != null && rb.sleeping) rb.WakeUp();
            }
            float ia = ra != null ? ra.InvMass : 0f, ib = rb != null ? rb.InvMass : 0f, sum = ia + ib;
            if (sum <= 0f) return;
            if (ia > 0f) { Move(ra, n * (-depth * ia / sum)); ra.touched = true; }
            if (ib > 0f) { Move(rb, n * (depth * ib / sum)); rb.touched = true; }
            if (vn >= 0f) return;
            float j = -(1f + (-vn > BounceSpeed ? Bounce : 0f)) * vn / sum;
            Vector3 vt = rel - n * vn;
            float slide = vt.magnitude;
            Vector3 impulse = n * j;
            if (slide > 0f) impulse -= vt / slide * Mathf.Min(slide / sum, Friction * j);
            if (ia > 0f) ra.v -= impulse * ia;
            if (ib > 0f) rb.v += impulse * ib;
        }

        /// <summary>Marks bodies that rest on something below, and sleeping bodies that something was pushed into.</summary>
        static void Detect(List<Collider> cols)
        {
            Vector3 down = Physics.gravity.normalized;
            for (int i = 0; i < cols.Count; i++)
            {
                Rigidbody r = cols[i].body;
                if (r == null) continue;
                for (int j = 0; j < cols.Count; j++)
                {
                    if (j == i || Related(cols[i], cols[j])) continue;
                    Collider a = cols[i], b = cols[j];
                    float depth = Overlap(a, b, i * 31 + j, out Vector3 n);
                    float small = Mathf.Min(Smallest(a.box.extents), Smallest(b.box.extents));
                    if (depth <= -Mathf.Max(1e-4f, 0.02f * small)) continue;
                    if (Vector3.Dot(n, down) > 0.3f) r.supported = true;
                    if (depth > 0.25f * small) r.pressed = true;
                }
            }
        }
        static float Smallest(Vector3 e) { return Mathf.Min(e.x, Mathf.Min(e.y, e.z)); }

        /// <summary>Comes to rest: turned to the nearest face-up rotation, its bottom kept where it was, and asleep.</summary>
        static void Settle(Rigidbody b)
        {
            Transform t = b.transform;
            Quaternion q = t.rotation, best = q;
            float bestDot = -1f;
            foreach (Quaternion f in faceUp)
            {
                float d = Mathf.Abs(Quaternion.Dot(q, f));
                if (d > bestDot) { bestDot = d; best = f; }
            }
            float before = b.cols.Count > 0 ? b.cols.Min(c => c.WorldBounds().min.y) : 0f;
            t.rotation = best;
            float after = b.cols.Count > 0 ? b.cols.Min(c => c.WorldBounds().min.y) : 0f;
            if (b.supported && Physics.gravity.y < 0f) t.position += new Vector3(0f, before - after, 0f);
            b.v = Vector3.zero;
            b.w = Vector3.zero;
            b.sleeping = true;
        }
    }
}
