// Part of the engine stand-in (stubs/UnityEngine): a plain physics stand-in, not a solver. Colliders are
// axis-aligned boxes from the transform's position and scale; bodies fall, move and turn by their
// velocities and stop against solid colliders; overlaps give trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct Bounds
    {
        public Vector3 min, max;
        public Bounds(Vector3 min, Vector3 max) { this.min = min; this.max = max; }

        public bool Intersects(Bounds o, float margin = 0)
        {
            return min.x <= o.max.x + margin && max.x >= o.min.x - margin
                && min.y <= o.max.y + margin && max.y >= o.min.y - margin
                && min.z <= o.max.z + margin && max.z >= o.min.z - margin;
        }
    }

    public class Collider : Component
    {
        [SerializeField] bool enabledFlag = true;
        public bool isTrigger;

        public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
        internal virtual Vector3 Extents { get { return Vector3.one / 2; } }
        internal virtual Vector3 Center { get { return Vector3.zero; } }

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.position + Vector3.Scale(Center, s);
                Vector3 e = Vector3.Scale(Extents, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(c - e, c + e);
            }
        }

        internal bool Usable { get { return enabledFlag && !destroyed && gameObject.activeInHierarchy && gameObject.InScene; } }

        internal Rigidbody Body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb)
                        return rb;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Extents { get { return size / 2; } }
        internal override Vector3 Center { get { return center; } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        internal override Vector3 Extents { get { return new Vector3(radius, Math.Max(height / 2, radius), radius); } }
        internal override Vector3 Center { get { return center; } }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7;
        public float mass = 1;
        public bool useGravity = true;
        public bool isKinematic;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += Change(force, mode);
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            // The torque becomes a change of angular velocity through mass alone, like a force,
            // while Unity divides it by the body's inertia tensor.
            angularVelocity += Change(transform.rotation * torque, mode);
        }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return f * Time.fixedDeltaTime / mass;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / mass;
                default: return f;
            }
        }

        internal void Step(float dt, List<Collider> solids)
        {
            if (useGravity)
                velocity += Physics.gravity * dt;
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            Collider own = null;
            foreach (Component c in gameObject.components)
            {
                if (c is Collider col && col.Usable && !col.isTrigger)
                {
                    own = col;
                    break;
                }
            }
            Vector3 move = velocity * dt;
            for (int axis = 0; axis < 3; axis++)
            {
                float d = move[axis];
                if (d == 0)
                    continue;
                if (own != null)
                {
                    Bounds b = own.bounds;
                    foreach (Collider other in solids)
                    {
                        if (other == own || other.gameObject == gameObject)
                            continue;
                        Bounds o = other.bounds;
                        if (b.Intersects(o, -1e-4f))
                            continue;
                        Bounds swept = b;
                        swept.min[axis] += Math.Min(d, 0);
                        swept.max[axis] += Math.Max(d, 0);
                        if (!swept.Intersects(o, -1e-4f))
                            continue;
                        d = d > 0 ? Math.Max(0, Math.Min(d, o.min[axis] - b.max[axis])) : Math.Min(0, Math.Max(d, o.max[axis] - b.min[axis]));
                        Vector3 v = velocity;
                        v[axis] = 0;
                        // A body resting on a solid below it slows to a stop.
                        if (axis == 1 && move.y < 0)
                        {
                            v.x *= 0.8f;
                            v.z *= 0.8f;
                        }
                        velocity = v;
                    }
                }
                Vector3 p = transform.position;
                p[axis] += d;
                transform.position = p;
            }
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * Mathf.Rad2Deg * dt, angularVelocity) * transform.rotation;
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) { return m.value; }
        public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                if (Host.layers.TryGetValue(n, out int layer))
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (Component c in Host.components)
            {
                if (c is Collider col && col.Usable)
                    list.Add(col);
            }
            return list;
        }

        public static Collider[] OverlapSphere(Vector3 center, float radius)
        {
            var hits = new List<Collider>();
            foreach (Collider c in Colliders())
            {
                Bounds b = c.bounds;
                Vector3 closest = new Vector3(Mathf.Clamp(center.x, b.min.x, b.max.x), Mathf.Clamp(center.y, b.min.y, b.max.y), Mathf.Clamp(center.z, b.min.z, b.max.z));
                if ((closest - center).sqrMagnitude <= radius * radius)
                    hits.Add(c);
            }
            return hits.ToArray();
        }

        /// <summary>
        /// The mask -1 takes in every layer here, while Unity's default mask leaves out the Ignore
        /// Raycast layer.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, -1); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                // Trigger colliders are always skipped in this stub, while Unity's raycasts hit
                // triggers unless queriesHitTriggers is turned off.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                Bounds b = c.bounds;
                float tmin = 0, tmax = float.PositiveInfinity;
                bool miss = false;
                for (int a = 0; a < 3 && !miss; a++)
                {
                    float o = ray.origin[a], d = ray.direction[a];
                    if (Math.Abs(d) < 1e-8f)
                    {
                        miss = o < b.min[a] || o > b.max[a];
                        continue;
                    }
                    float t1 = (b.min[a] - o) / d, t2 = (b.max[a] - o) / d;
                    tmin = Math.Max(tmin, Math.Min(t1, t2));
                    tmax = Math.Min(tmax, Math.Max(t1, t2));
                    miss = tmin > tmax;
                }
                // A ray that starts inside a collider does not hit it.
                if (miss || tmin <= 0 || tmin > best)
                    continue;
                best = tmin;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * tmin, collider = c };
            }
            return hitInfo.collider != null;
        }

        // One fixed step: bodies move, then contacts begin, stay and end.
        internal static void Step(float dt)
        {
            List<Collider> all = Colliders();
            var solids = all.FindAll(c => !c.isTrigger);
            foreach (Component c in Host.components.ToArray())
            {
                if (c is Rigidbody rb && !rb.destroyed && !rb.isKinematic && rb.gameObject.activeInHierarchy && rb.gameObject.InScene)
                    rb.Step(dt, solids);
            }
            all = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            var began = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                Rigidbody bi = all[i].Body;
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody bj = b.Body;
                    if ((bi == null && bj == null) || a.gameObject == b.gameObject)
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !((bi != null && !bi.isKinematic) || (bj != null && !bj.isKinematic)))
                        continue;
                    if (!a.bounds.Intersects(b.bounds, trigger ? 0 : 0.01f))
                        continue;
                    now.Add((a, b));
                    if (!contacts.Contains((a, b)))
                        began.Add((a, b));
                    else if (trigger)
                        Both(a, b, "OnTriggerStay");
                }
            }
            // Only enter messages and trigger stay and exit messages are sent: OnCollisionStay and
            // OnCollisionExit, which Unity sends, never come from this stub.
            foreach (var pair in began)
                Both(pair.Item1, pair.Item2, pair.Item1.isTrigger || pair.Item2.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
            foreach (var pair in contacts)
            {
                if (!now.Contains(pair) && pair.Item1.Usable && pair.Item2.Usable && (pair.Item1.isTrigger || pair.Item2.isTrigger))
                    Both(pair.Item1, pair.Item2, "OnTriggerExit");
            }
            contacts = now;
        }

        static void Both(Collider a, Collider b, string message)
        {
            Send(a, b, message);
            Send(b, a, message);
        }

        static void Send(Collider to, Collider other, string message)
        {
            if (!to.Usable)
                return;
            object arg = message == "OnCollisionEnter" ? new Collision { collider = other } : (object)other;
            foreach (Component c in to.gameObject.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                    mb.Send(message, arg);
            }
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        bool hasDestination;
        Vector3 target;

        public Vector3 destination
        {
            get { return hasDestination ? target : transform.position; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 point)
        {
            target = point;
            hasDestination = true;
            // Every point is accepted and true is returned, while Unity's SetDestination returns
            // false when the request fails, as for an agent not placed on a NavMesh.
            return true;
        }

        // Straight toward the destination at speed, facing the way it goes.
        internal void Move(float dt)
        {
            if (isStopped || !hasDestination)
                return;
            Vector3 to = target - transform.position;
            float step = speed * dt;
            if (to.magnitude <= step)
            {
                transform.position = target;
                return;
            }
            transform.position += to.normalized * step;
            to.y = 0;
            if (to != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(to);
        }
    }
}
