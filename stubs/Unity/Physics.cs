// Stand-in for UnityEngine physics (Unity engine): colliders, rigidbodies, raycasts, overlap and collision/trigger messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag = 0f;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        [NonSerialized] Vector3 accel, angAccel;

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// Sets the transform at once. Unity's MovePosition and MoveRotation instead move the body
        /// during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float m = mass > 0 ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: accel += force / m; break;
                case ForceMode.Acceleration: accel += force; break;
                case ForceMode.Impulse: velocity += force / m; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float m = mass > 0 ? mass : 1f;
            // Force and Impulse torques are divided by mass here. Unity divides torque by the
            // body's inertia tensor, so there the angular response depends on the body's shape and
            // size, but in this stub it does not.
            if (mode == ForceMode.Force) angAccel += torque / m;
            else if (mode == ForceMode.Acceleration) angAccel += torque;
            else angularVelocity += mode == ForceMode.Impulse ? torque / m : torque;
        }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);

        internal void Integrate(float dt)
        {
            if (isKinematic) { accel = angAccel = Vector3.zero; return; }
            velocity += accel * dt;
            if (useGravity) velocity += Physics.gravity * dt;
            velocity *= Math.Max(0f, 1f - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
            if (velocity != Vector3.zero) transform.position += velocity * dt;

            angularVelocity += angAccel * dt;
            angularVelocity *= Math.Max(0f, 1f - angularDrag * dt);
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0;
            float w = angularVelocity.magnitude;
            if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            accel = angAccel = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        static int counter;
        [NonSerialized] internal readonly int id = ++counter;
        public bool isTrigger;
        public bool enabled = true;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parentT)
                {
                    var r = t.go.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }

        // Shape in world space: a box (centre, axes, half extents) or a rounded segment (a..b, radius).
        internal virtual bool IsBox => false;
        internal virtual void Box(out Vector3 c, out Quaternion r, out Vector3 h) { c = transform.position; r = transform.rotation; h = Vector3.zero; }
        internal virtual void Round(out Vector3 a, out Vector3 b, out float radius) { a = b = transform.position; radius = 0; }

        public Vector3 ClosestPoint(Vector3 p)
        {
            if (IsBox)
            {
                Box(out var c, out var r, out var h);
                Vector3 l = Quaternion.Inverse(r) * (p - c);
                l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
                return c + r * l;
            }
            Round(out var a, out var b, out float rad);
            Vector3 s = Physics.OnSegment(a, b, p), d = p - s;
            return d.magnitude <= rad ? p : s + d.normalized * rad;
        }

        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            if (IsBox)
            {
                Box(out var c, out var r, out var h);
                Vector3 e = Vector3.zero;
                foreach (var ax in new[] { Vector3.right * h.x, Vector3.up * h.y, Vector3.forward * h.z })
                {
                    Vector3 w = r * ax;
                    e += new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z));
                }
                min = c - e; max = c + e;
                return;
            }
            Round(out var a, out var b, out float rad);
            Vector3 rv = new Vector3(rad, rad, rad);
            min = new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)) - rv;
            max = new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)) + rv;
        }

        // Distance along a normalized ray to the surface; a ray starting inside does not hit (as in Unity).
        internal bool Raycast(Vector3 o, Vector3 d, out float dist, out Vector3 normal)
        {
            dist = 0; normal = Vector3.zero;
            if (IsBox)
            {
                Box(out var c, out var r, out var h);
                var inv = Quaternion.Inverse(r);
                Vector3 lo = inv * (o - c), ld = inv * d;
                float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
                int axis = -1;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(ld[i]) < 1e-9f) { if (lo[i] < -h[i] || lo[i] > h[i]) return false; continue; }
                    float t1 = (-h[i] - lo[i]) / ld[i], t2 = (h[i] - lo[i]) / ld[i];
                    if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                    if (t1 > tmin) { tmin = t1; axis = i; }
                    if (t2 < tmax) tmax = t2;
                    if (tmin > tmax) return false;
                }
                if (tmin < 0 || axis < 0) return false;
                dist = tmin;
                Vector3 n = Vector3.zero;
                n[axis] = ld[axis] > 0 ? -1 : 1;
                normal = r * n;
                return true;
            }
            Round(out var a, out var b, out float rad);
            if ((o - Physics.OnSegment(a, b, o)).magnitude <= rad) return false;
            float t = Physics.RayCapsule(o, d, a, b, rad);
            if (t < 0) return false;
            dist = t;
            Vector3 p = o + d * t;
            normal = (p - Physics.OnSegment(a, b, p)).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override bool IsBox => true;
        internal override void Box(out Vector3 c, out Quaternion r, out Vector3 h)
        {
            c = transform.TransformPoint(center);
            r = transform.rotation;
            Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f;
            h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override void Round(out Vector3 a, out Vector3 b, out float r)
        {
            a = b = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        internal override void Round(out Vector3 a, out Vector3 b, out float r) =>
            Physics.Capsule(transform, center, radius, height, 1, out a, out b, out r);

        // Moves by motion; when moving down it stands on the first solid collider below instead of sinking into it.
        public CollisionFlags Move(Vector3 motion)
        {
            // Unity sweeps the capsule against colliders in every direction and stops at walls and
            // ceilings. This stub instead moves the transform by the whole motion first and only
            // probes straight down, from the centre to 0.05 below the bottom. So it passes through
            // sideways and upward obstacles and never returns Sides or Above.
            var t = transform;
            t.position += motion;
            isGrounded = false;
            var flags = CollisionFlags.None;
            if (motion.y <= 0)
            {
                Vector3 c = t.TransformPoint(center);
                float half = height * 0.5f * Math.Abs(t.lossyScale.y);
                if (Physics.Cast(c, Vector3.down, half + 0.05f, -5, this, false, out var hit))
                {
                    float bottom = c.y - half;
                    if (bottom < hit.point.y) t.position += Vector3.up * (hit.point.y - bottom);
                    isGrounded = true;
                    flags = CollisionFlags.Below;
                }
            }
            velocity = Time.deltaTime > 0 ? motion / Time.deltaTime : Vector3.zero;
            return flags;
        }
        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, Physics.gravity.y, speed.z) * Time.deltaTime);
            return isGrounded;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
        public Transform transform
        {
            get
            {
                if (collider == null) return null;
                var r = rigidbody;
                return r != null ? r.transform : collider.transform;
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public Transform transform { get { var r = rigidbody; return r != null ? r.transform : collider.transform; } }
        public GameObject gameObject => collider.gameObject;
        public Vector3 relativeVelocity { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static Dictionary<(int, int), (Collider a, Collider b, bool trigger)> contacts = new Dictionary<(int, int), (Collider, Collider, bool)>();

        static (int, int) Key(Collider a, Collider b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);
        internal static void ResetContacts() => contacts.Clear();
        internal static void ResetState() { contacts.Clear(); ignored.Clear(); gravity = new Vector3(0, -9.81f, 0); }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (Object.IsNull(collider1) || Object.IsNull(collider2)) return;
            if (ignore) ignored.Add(Key(collider1, collider2)); else ignored.Remove(Key(collider1, collider2));
        }
        public static bool GetIgnoreCollision(Collider collider1, Collider collider2) => ignored.Contains(Key(collider1, collider2));

        static List<Collider> Colliders()
        {
            var list = Engine.Active<Collider>();
            list.RemoveAll(c => !c.enabled);
            return list;
        }

        internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, Collider skip, bool triggers, out RaycastHit hit)
        {
            hit = default;
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Colliders())
            {
                if (c == skip || (!triggers && c.isTrigger) || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (c.Raycast(origin, d, out float t, out var n) && t <= best)
                {
                    best = t;
                    found = true;
                    hit = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
                }
            }
            return found;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, maxDistance, layerMask, null, true, out _);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, direction, maxDistance, layerMask, null, true, out hitInfo);
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray.origin, ray.direction, maxDistance, layerMask, null, true, out _);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(ray.origin, ray.direction, maxDistance, layerMask, null, true, out hitInfo);

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            var list = new List<Collider>();
            foreach (var c in Colliders())
                if (((1 << c.gameObject.layer) & layerMask) != 0 && (c.ClosestPoint(position) - position).magnitude <= radius) list.Add(c);
            return list.ToArray();
        }

        // ---- geometry ----
        internal static Vector3 OnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude;
            if (l < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        internal static void Capsule(Transform t, Vector3 center, float radius, float height, int direction, out Vector3 a, out Vector3 b, out float r)
        {
            Vector3 s = t.lossyScale, axis = direction == 0 ? Vector3.right : direction == 2 ? Vector3.forward : Vector3.up;
            float along = Math.Abs(s[direction]), across = Math.Max(Math.Abs(s[(direction + 1) % 3]), Math.Abs(s[(direction + 2) % 3]));
            r = radius * across;
            float half = Math.Max(0f, height * 0.5f * along - r);
            Vector3 c = t.TransformPoint(center), w = t.rotation * axis;
            a = c - w * half;
            b = c + w * half;
        }

        // Ray (normalized direction) against a capsule a..b of radius r; -1 when missed.
        internal static float RayCapsule(Vector3 ro, Vector3 rd, Vector3 pa, Vector3 pb, float r)
        {
            Vector3 ba = pb - pa, oa = ro - pa;
            float baba = Vector3.Dot(ba, ba);
            if (baba > 1e-10f)
            {
                float bard = Vector3.Dot(ba, rd), baoa = Vector3.Dot(ba, oa), rdoa = Vector3.Dot(rd, oa), oaoa = Vector3.Dot(oa, oa);
                float qa = baba - bard * bard, qb = baba * rdoa - baoa * bard, qc = baba * oaoa - baoa * baoa - r * r * baba;
                float h = qb * qb - qa * qc;
                if (h < 0) return -1;
                if (qa > 1e-10f)
                {
                    float t = (-qb - (float)Math.Sqrt(h)) / qa, y = baoa + t * bard;
                    if (y > 0 && y < baba) return t;
                    oa = y <= 0 ? oa : ro - pb;
                }
                else oa = baoa <= 0 ? oa : ro - pb;
            }
            float sb = Vector3.Dot(rd, oa), sc = Vector3.Dot(oa, oa) - r * r, sh = sb * sb - sc;
            return sh < 0 ? -1 : -sb - (float)Math.Sqrt(sh);
        }

        static bool Overlap(Collider x, Collider y)
        {
            if (x.IsBox && y.IsBox)
            {
                // Two boxes are compared by their world-axis-aligned bounds. Rotated boxes can
                // therefore count as overlapping here when Unity's exact test keeps them apart.
                x.Bounds(out var amin, out var amax);
                y.Bounds(out var bmin, out var bmax);
                return amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z;
            }
            if (x.IsBox) { var t = x; x = y; y = t; }
            x.Round(out var a, out var b, out float r);
            Vector3 p = (a + b) * 0.5f, q;
            if (y.IsBox)
            {
                for (int i = 0; i < 3; i++) { q = y.ClosestPoint(p); p = OnSegment(a, b, q); }
                return (y.ClosestPoint(p) - p).magnitude <= r;
            }
            y.Round(out var c, out var d, out float r2);
            q = OnSegment(c, d, p);
            for (int i = 0; i < 4; i++) { p = OnSegment(a, b, q); q = OnSegment(c, d, p); }
            return (p - q).magnitude <= r + r2;
        }

        // Moves the bodies, then sends collision and trigger messages for pairs that start, keep or stop overlapping.
        internal static void Step(float dt)
        {
            foreach (var rb in Engine.Active<Rigidbody>()) rb.Integrate(dt);
            var cols = Colliders();
            var now = new Dictionary<(int, int), (Collider, Collider, bool)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if (a.go == b.go) continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra != null && ra == rb) continue;
                    // A pair with no rigidbody is skipped, as in Unity, but here a
                    // CharacterController counts as a body, so it gets OnCollision messages.
                    // Unity's controller reports solid contacts through OnControllerColliderHit
                    // instead. Kinematic bodies are not filtered either, so kinematic and static
                    // colliders exchange OnCollision messages, which Unity does not send by
                    // default.
                    if (ra == null && rb == null && !(a is CharacterController) && !(b is CharacterController)) continue;
                    var key = Key(a, b);
                    if (ignored.Contains(key) || !Overlap(a, b)) continue;
                    now[key] = (a, b, a.isTrigger || b.isTrigger);
                }
            var before = contacts;
            contacts = now;
            foreach (var kv in now)
            {
                var (a, b, trig) = kv.Value;
                bool stay = before.TryGetValue(kv.Key, out var old) && old.trigger == trig;
                Send(a, b, trig, trig ? (stay ? "OnTriggerStay" : "OnTriggerEnter") : (stay ? "OnCollisionStay" : "OnCollisionEnter"));
            }
            foreach (var kv in before)
                if (!now.ContainsKey(kv.Key))
                {
                    var (a, b, trig) = kv.Value;
                    if (Live(a) && Live(b)) Send(a, b, trig, trig ? "OnTriggerExit" : "OnCollisionExit");
                }
        }

        static bool Live(Collider c) => !Object.IsNull(c) && c.enabled && c.go.isLive && c.go.activeInHierarchy;

        static void Send(Collider a, Collider b, bool trigger, string message)
        {
            Deliver(a, b, trigger, message);
            Deliver(b, a, trigger, message);
        }

        static void Deliver(Collider self, Collider other, bool trigger, string message)
        {
            if (!Live(self) || Object.IsNull(other)) return;
            object arg = trigger ? other : (object)new Collision
            {
                collider = other,
                relativeVelocity = (other.attachedRigidbody?.velocity ?? Vector3.zero) - (self.attachedRigidbody?.velocity ?? Vector3.zero)
            };
            var targets = new List<GameObject> { self.go };
            var rb = self.attachedRigidbody;
            if (rb != null && rb.go != self.go) targets.Add(rb.go);
            foreach (var g in targets)
                foreach (var c in g.components.ToArray())
                    if (c is MonoBehaviour m && !m.destroyed && g.activeInHierarchy) Engine.Message(m, message, arg);
        }
    }
}
