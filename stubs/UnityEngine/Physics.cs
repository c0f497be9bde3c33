// Stand-in for the engine's plain physics: colliders bounded by the box that holds their turned shape, a
// CharacterController that stops at solid colliders and slides around other controllers (but for layers
// the collision matrix sets apart), rigidbodies with gravity that rest on box tops, triggers and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationZ = 64 }

    public class Collider : Behaviour
    {
        [NonSerialized] internal static readonly List<Collider> all = new List<Collider>();
        public bool isTrigger;
        public Vector3 center;

        public Collider() { all.Add(this); }

        protected virtual Vector3 Size => Vector3.one;

        /// <summary>Half the size, along the world axes, of the box that holds the turned shape.</summary>
        protected virtual Vector3 Extents(Quaternion rotation, Vector3 scale)
        {
            Vector3 half = Vector3.Scale(scale, Size) / 2;
            return Abs(rotation * new Vector3(half.x, 0, 0)) + Abs(rotation * new Vector3(0, half.y, 0)) + Abs(rotation * new Vector3(0, 0, half.z));
        }

        /// <summary>Extents of an upright capsule turned by rotation: its axis segment grown by the radius.</summary>
        internal static Vector3 CapsuleExtents(Quaternion rotation, Vector3 scale, float radius, float height)
        {
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.z));
            float half = Math.Max(height * Math.Abs(scale.y) / 2, r);
            return Abs(rotation * new Vector3(0, half - r, 0)) + new Vector3(r, r, r);
        }

        public Bounds bounds =>
            new Bounds(transform.TransformPoint(center), Extents(transform.rotation, transform.lossyScale) * 2);

        static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
        [NonSerialized] internal Bounds cached;
        [NonSerialized] internal int mark;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        protected override Vector3 Size => size;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f, height = 2f;
        protected override Vector3 Extents(Quaternion rotation, Vector3 scale) => CapsuleExtents(rotation, scale, radius, height);
    }

    public class ControllerColliderHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
        public GameObject gameObject => collider.gameObject;
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2f;
        protected override Vector3 Extents(Quaternion rotation, Vector3 scale) => CapsuleExtents(rotation, scale, radius, height);

        /// <summary>Moves by motion unless that runs into a solid collider (then slides along x or z);
        /// another controller is a capsule: the part of the move toward its centre is dropped and the
        /// rest slides around it. Every collider touched is sent to OnControllerColliderHit.</summary>
        public void Move(Vector3 motion)
        {
            if (!Live || motion.magnitude < 1e-7f) return;
            var hits = new List<Collider>();
            Bounds now = bounds, reach = Physics.Grow(now, motion.magnitude);
            List<Collider> near = Physics.Near(reach).FindAll(c => c != this && !c.isTrigger && Physics.Overlap(reach, c.cached) && c.Live && !c.transform.IsChildOf(transform)
                && !Physics.ignoredLayers.Contains(Physics.LayerPair(c.gameObject.layer, gameObject.layer)));
            foreach (Collider c in near)
            {
                if (c is not CharacterController) continue;
                Bounds b = c.bounds;
                Vector3 apart = b.center - now.center - motion;
                apart.y = 0;
                if (apart.magnitude >= now.extents.x + b.extents.x || now.min.y + motion.y >= b.max.y || now.max.y + motion.y <= b.min.y) continue;
                hits.Add(c);
                Vector3 toward = new Vector3(b.center.x - now.center.x, 0, b.center.z - now.center.z).normalized;
                motion -= toward * Math.Max(0, Vector3.Dot(motion, toward));
            }
            near.RemoveAll(c => c is CharacterController);
            // A blocked move moves nothing rather than stopping at the contact, and there is no
            // step offset or slope limit, so a low ledge blocks a walk that Unity's controller
            // would climb; Move also returns no CollisionFlags.
            if (!TryMove(now, motion, near, hits) && !TryMove(now, new Vector3(motion.x, 0, 0), near, hits))
                TryMove(now, new Vector3(0, 0, motion.z), near, hits);
            foreach (Collider c in hits.Distinct())
            {
                if (destroyed || c.destroyed) break;
                gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c });
            }
        }

        bool TryMove(Bounds now, Vector3 delta, List<Collider> near, List<Collider> hits)
        {
            if (delta.magnitude < 1e-7f) return false;
            Bounds next = now;
            next.center += delta;
            bool blocked = false;
            foreach (Collider c in near)
            {
                Bounds b = c.bounds;
                if (!Physics.Overlap(next, b)) continue;
                hits.Add(c);
                if (!Physics.Overlap(now, b)) blocked = true;
            }
            if (!blocked) transform.position += delta;
            return !blocked;
        }
    }

    public class Rigidbody : Component
    {
        [NonSerialized] internal static readonly List<Rigidbody> all = new List<Rigidbody>();
        public Rigidbody() { all.Add(this); }
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;

        /// <summary>
        /// ForceMode.Force changes velocity at once using Time.deltaTime, where Unity applies the
        /// force over the next fixed step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += mode == ForceMode.Impulse ? force / mass : force * Time.deltaTime / mass;

        internal void Step()
        {
            if (isKinematic) { velocity = Vector3.zero; return; }
            float dt = Time.deltaTime;
            // Gravity is a fixed -9.81 on y, not read from Physics.gravity, and every
            // non-kinematic body falls; mass, angularDrag and constraints play no part in the
            // step.
            velocity += new Vector3(0, -9.81f * dt, 0);
            velocity *= Math.Max(0, 1 - drag * dt);
            Collider own = GetComponent<Collider>();
            Bounds body = own != null && own.Live ? own.bounds : new Bounds(transform.position, Vector3.zero);
            float bottom = body.min.y;
            Vector3 p = transform.position;
            float drop = velocity.y * dt;
            if (velocity.y <= 0)
            {
                // Rests on the highest solid box top that the fall would pass, or is pushed up onto
                // one whose top it overlaps.
                Vector3 c = new Vector3(p.x + velocity.x * dt, 0, p.z + velocity.z * dt);
                foreach (Collider s in Collider.all)
                {
                    // Only box colliders stop a fall here, and nothing blocks sideways motion,
                    // unlike Unity, where a rigidbody collides with every non-trigger collider
                    // shape.
                    if (s is not BoxCollider || s.isTrigger || !s.Live || s.transform.IsChildOf(transform)) continue;
                    Bounds b = s.bounds;
                    if (c.x < b.min.x || c.x > b.max.x || c.z < b.min.z || c.z > b.max.z) continue;
                    if (b.max.y <= Math.Max(bottom + 0.05f, body.max.y) && b.max.y >= bottom + drop - 1e-4f)
                    {
                        drop = b.max.y - bottom;
                        velocity.y = 0;
                    }
                }
            }
            transform.position = p + new Vector3(velocity.x * dt, drop, velocity.z * dt);
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        const float Cell = 2f;
        static readonly Dictionary<(int, int), List<Collider>> grid = new Dictionary<(int, int), List<Collider>>();
        static readonly List<Collider> large = new List<Collider>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        internal static void Reset() { touching.Clear(); grid.Clear(); large.Clear(); ignoredLayers.Clear(); }

        /// <summary>The project's layer collision matrix: a controller passes through colliders on a layer set apart from its own.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Add(LayerPair(layer1, layer2));

        internal static (int, int) LayerPair(int a, int b) => (Math.Min(a, b), Math.Max(a, b));

        internal static bool Overlap(Bounds a, Bounds b)
        {
            const float e = 1e-3f;
            return a.min.x < b.max.x - e && a.max.x > b.min.x + e && a.min.y < b.max.y - e && a.max.y > b.min.y + e
                && a.min.z < b.max.z - e && a.max.z > b.min.z + e;
        }

        internal static bool IsChildOf(this Transform t, Transform of)
        {
            for (; t != null; t = t.parent) if (t == of) return true;
            return false;
        }


        static int stamp;

        internal static Bounds Grow(Bounds b, float by) => new Bounds(b.center, b.size + new Vector3(by, by, by) * 2);

        static readonly List<Collider> found = new List<Collider>();

        /// <summary>Colliders that may overlap b (from the grid made at this frame's physics step); the list is reused by the next call.</summary>
        internal static List<Collider> Near(Bounds b)
        {
            found.Clear();
            found.AddRange(large);
            stamp++;
            for (int x = (int)Math.Floor(b.min.x / Cell); x <= (int)Math.Floor(b.max.x / Cell); x++)
                for (int z = (int)Math.Floor(b.min.z / Cell); z <= (int)Math.Floor(b.max.z / Cell); z++)
                    if (grid.TryGetValue((x, z), out List<Collider> list))
                        foreach (Collider c in list)
                            if (c.mark != stamp) { c.mark = stamp; found.Add(c); }
            return found;
        }

        internal static void Step()
        {
            Collider.all.RemoveAll(c => c.destroyed);
            grid.Clear();
            large.Clear();
            List<Collider> live = Collider.all.Where(c => c.Live).ToList();
            foreach (Collider c in live)
            {
                Bounds b = c.cached = c.bounds;
                if (b.size.x > 40 || b.size.z > 40) { large.Add(c); continue; }
                for (int x = (int)Math.Floor((b.min.x - 1) / Cell); x <= (int)Math.Floor((b.max.x + 1) / Cell); x++)
                    for (int z = (int)Math.Floor((b.min.z - 1) / Cell); z <= (int)Math.Floor((b.max.z + 1) / Cell); z++)
                    {
                        if (!grid.TryGetValue((x, z), out List<Collider> list)) grid[(x, z)] = list = new List<Collider>();
                        list.Add(c);
                    }
            }
            Rigidbody.all.RemoveAll(r => r.destroyed);
            foreach (Rigidbody rb in Rigidbody.all.ToList())
                if (!rb.destroyed && rb.gameObject.activeInHierarchy) rb.Step();
            Triggers(live);
        }

        static void Triggers(List<Collider> live)
        {
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider t in live)
            {
                if (!t.isTrigger) continue;
                Bounds tb = t.cached;
                foreach (Collider c in Near(tb))
                {
                    if (c.isTrigger || !Overlap(tb, c.cached) || t.transform.IsChildOf(c.transform) || c.transform.IsChildOf(t.transform)) continue;
                    now.Add((t, c));
                }
            }
            // These messages need no Rigidbody on either side, and OnTriggerEnter is never sent,
            // only OnTriggerStay each step and then OnTriggerExit; Unity sends OnTriggerEnter
            // first and needs a Rigidbody or CharacterController on one side.
            foreach (var (t, c) in now)
            {
                if (t.Live && c.Live) { t.gameObject.SendMessage("OnTriggerStay", c); }
                if (t.Live && c.Live) { c.gameObject.SendMessage("OnTriggerStay", t); }
            }
            foreach (var (t, c) in touching)
            {
                if (now.Contains((t, c))) continue;
                if (!t.destroyed) t.gameObject.SendMessage("OnTriggerExit", c);
                if (!c.destroyed) c.gameObject.SendMessage("OnTriggerExit", t);
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray.origin, ray.direction, out hit, maxDistance);

        /// <summary>The nearest enabled collider of an active object along the ray within maxDistance,
        /// triggers included; colliders the ray starts in are not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            // Each collider is tested as its axis-aligned box, so a capsule is hit at its corners,
            // and there is no layer mask, so objects on the Ignore Raycast layer are hit, which
            // Unity's default mask skips.
            foreach (Collider c in Collider.all)
            {
                if (!c.Live) continue;
                Bounds b = c.bounds;
                float near = 0, far = float.MaxValue;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float o = i == 0 ? origin.x : i == 1 ? origin.y : origin.z;
                    float v = i == 0 ? d.x : i == 1 ? d.y : d.z;
                    float lo = i == 0 ? b.min.x : i == 1 ? b.min.y : b.min.z;
                    float hi = i == 0 ? b.max.x : i == 1 ? b.max.y : b.max.z;
                    if (Math.Abs(v) < 1e-8f) { miss = o < lo || o > hi; continue; }
                    float t1 = (lo - o) / v, t2 = (hi - o) / v;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                    miss = near > far;
                }
                bool inside = origin.x > b.min.x && origin.x < b.max.x && origin.y > b.min.y && origin.y < b.max.y && origin.z > b.min.z && origin.z < b.max.z;
                if (miss || inside || near > best) continue;
                best = near;
                hit = new RaycastHit { collider = c, distance = near, point = origin + d * near };
            }
            return hit.collider != null;
        }
    }
}
