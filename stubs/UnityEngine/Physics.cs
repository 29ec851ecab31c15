// A stand-in for the Unity engine: plain physics with colliders as axis-aligned boxes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => Array.IndexOf(Engine.Layers, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    /// <summary>
    /// This stub's Collision carries only the other collider and what follows from it; Unity's
    /// Collision also gives contact points, impulse and relative velocity.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>The box in local space, before the transform.</summary>
        internal virtual (Vector3 center, Vector3 size) LocalBox => (Vector3.zero, Vector3.one);

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        internal bool Active => enabled && !destroyed && gameObject.activeInHierarchy && gameObject.live;

        /// <summary>The world axis-aligned box around the transformed local box.</summary>
        public (Vector3 min, Vector3 max) WorldBox
        {
            get
            {
                var (center, size) = LocalBox;
                Vector3 position = transform.position, scale = transform.lossyScale;
                Quaternion rotation = transform.rotation;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + new Vector3((i & 1) == 0 ? -size.x / 2 : size.x / 2, (i & 2) == 0 ? -size.y / 2 : size.y / 2, (i & 4) == 0 ? -size.z / 2 : size.z / 2);
                    Vector3 p = position + rotation * Vector3.Scale(scale, corner);
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return (min, max);
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override (Vector3, Vector3) LocalBox => (center, size);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>
        /// The capsule is approximated by an axis-aligned box, radius*2 wide and at least that tall
        /// along local y, with no direction setting; Unity's CapsuleCollider has rounded ends and a
        /// selectable axis.
        /// </summary>
        internal override (Vector3, Vector3) LocalBox => (center, new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2));
    }

    /// <summary>
    /// With an empty body this stub's MeshCollider falls back to the base unit box centred on the
    /// object, whereas Unity's MeshCollider uses the shape of its mesh.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float linearDamping;
        public float angularDamping = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool freezeRotation;
        [NonSerialized] Vector3 force, torque;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(Vector3 force, ForceMode mode) => Apply(ref this.force, ref linearVelocity, force, mode);

        public void AddTorque(Vector3 torque) => AddTorque(torque, ForceMode.Force);

        /// <summary>
        /// Torque here goes through the same Apply as force, so ForceMode.Force divides by mass;
        /// Unity divides torque by the body's inertia tensor instead.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode) => Apply(ref this.torque, ref angularVelocity, torque, mode);

        /// <summary>Forces add to this step's acceleration; impulses change the velocity at once.</summary>
        void Apply(ref Vector3 acceleration, ref Vector3 velocity, Vector3 amount, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: acceleration += amount / mass; break;
                case ForceMode.Acceleration: acceleration += amount; break;
                case ForceMode.Impulse: velocity += amount / mass; break;
                case ForceMode.VelocityChange: velocity += amount; break;
            }
        }

        internal void Integrate(float dt)
        {
            Vector3 accel = force, angularAccel = torque;
            force = torque = Vector3.zero;
            if (isKinematic || !gameObject.activeInHierarchy) return;
            if (useGravity) accel += Physics.gravity;
            linearVelocity = (linearVelocity + accel * dt) * (1f / (1f + dt * linearDamping));
            transform.position += linearVelocity * dt;
            if (freezeRotation) { angularVelocity = Vector3.zero; return; }
            angularVelocity = (angularVelocity + angularAccel * dt) * (1f / (1f + dt * angularDamping));
            float speed = angularVelocity.magnitude;
            if (speed > 1e-6f) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity / speed) * transform.rotation;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static readonly HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> contactPairs = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders(int layerMask) =>
            Engine.components.OfType<Collider>().Where(c => c.Active && (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (Collider c in Colliders(layerMask))
            {
                var (min, max) = c.WorldBox;
                Vector3 grow = new Vector3(radius, radius, radius);
                if (RayBox(ray, min - grow, max + grow, out float t) && t > 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    // For a sphere cast this stub reports the sphere centre on the ray as point,
                    // found against a box grown by the radius; Unity reports the contact point on
                    // the collider's surface.
                    hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => SphereCast(ray, 0, out hitInfo, maxDistance, layerMask);

        public static bool CheckSphere(Vector3 position, float radius, int layerMask) =>
            Colliders(layerMask).Any(c => DistanceToBox(position, c.WorldBox) <= radius);

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask) =>
            Colliders(layerMask).Where(c =>
            {
                var box = c.WorldBox;
                // The capsule is tested at 17 evenly spaced points along its axis, so a box
                // thinner than the gaps between samples can be missed; Unity's OverlapCapsule
                // tests the exact shape.
                for (int i = 0; i <= 16; i++)
                    if (DistanceToBox(Vector3.Lerp(point0, point1, i / 16f), box) <= radius) return true;
                return false;
            }).ToArray();

        /// <summary>The distance along the ray to the box; false when the ray misses it or starts inside.</summary>
        static bool RayBox(Ray ray, Vector3 min, Vector3 max, out float enter)
        {
            enter = 0;
            float tMin = float.MinValue, tMax = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(a, b));
                tMax = Math.Min(tMax, Math.Max(a, b));
            }
            if (tMax < tMin || tMin <= 0) return false;
            enter = tMin;
            return true;
        }

        internal static float DistanceToBox(Vector3 p, (Vector3 min, Vector3 max) box)
        {
            Vector3 closest = new Vector3(Mathf.Clamp(p.x, box.min.x, box.max.x), Mathf.Clamp(p.y, box.min.y, box.max.y), Mathf.Clamp(p.z, box.min.z, box.max.z));
            return Vector3.Distance(p, closest);
        }

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;

        /// <summary>One fixed step: bodies move, are pushed out of solid colliders, and triggers report.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Engine.components.OfType<Rigidbody>().ToArray())
                if (!body.destroyed && body.gameObject.live) body.Integrate(dt);

            Collider[] all = Colliders(~0).ToArray();
            int n = all.Length;
            var bodies = new Rigidbody[n];
            var boxes = new (Vector3 min, Vector3 max)[n];
            var parts = new Dictionary<Rigidbody, List<int>>();
            for (int i = 0; i < n; i++)
            {
                bodies[i] = all[i].attachedRigidbody;
                boxes[i] = all[i].WorldBox;
                if (bodies[i] == null) continue;
                if (!parts.TryGetValue(bodies[i], out List<int> list)) parts[bodies[i]] = list = new List<int>();
                list.Add(i);
            }
            var seenContacts = new HashSet<(Collider, Collider)>();
            var seenTriggers = new HashSet<(Collider, Collider)>();
            // Sweep along x: only boxes whose x ranges meet can overlap.
            int[] order = Enumerable.Range(0, n).OrderBy(i => boxes[i].min.x).ToArray();
            for (int a = 0; a < n; a++)
                for (int b = a + 1; b < n && boxes[order[b]].min.x <= boxes[order[a]].max.x; b++)
                {
                    int i = order[a], j = order[b];
                    Rigidbody bi = bodies[i], bj = bodies[j];
                    if ((bi == null && bj == null) || bi == bj || (all[i].isTrigger && all[j].isTrigger) || !Overlap(boxes[i], boxes[j])) continue;
                    if (all[i].isTrigger || all[j].isTrigger)
                    {
                        var pair = all[i].isTrigger ? (all[i], all[j]) : (all[j], all[i]);
                        seenTriggers.Add(pair);
                        string message = triggerPairs.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                        SendTo(pair.Item1, message, pair.Item2);
                        SendTo(pair.Item2, message, pair.Item1);
                        continue;
                    }
                    // A kinematic body carried inside another (the seated pilot) rides with it: its box, turned
                    // with the carrier, would otherwise push the carrier out of its own passenger.
                    if (Rides(bi, bj) || Rides(bj, bi)) continue;
                    var boxI = boxes[i];
                    float mi = Moves(bi) ? bi.mass : 0, mj = Moves(bj) ? bj.mass : 0;
                    if (mi > 0) Shift(parts[bi], boxes, PushOut(bi, boxI, boxes[j], mj > 0 ? mj / (mi + mj) : 1f));
                    if (mj > 0) Shift(parts[bj], boxes, PushOut(bj, boxes[j], boxI, mi > 0 ? mi / (mi + mj) : 1f));
                    var contact = Order(all[i], all[j]);
                    // Only OnCollisionEnter is sent for solid contacts; unlike Unity, this stub
                    // never sends OnCollisionStay or OnCollisionExit, and contactPairs serves only
                    // to keep Enter from repeating.
                    if (seenContacts.Add(contact) && !contactPairs.Contains(contact))
                    {
                        SendTo(all[i], "OnCollisionEnter", new Collision { collider = all[j] });
                        SendTo(all[j], "OnCollisionEnter", new Collision { collider = all[i] });
                    }
                }
            contactPairs.Clear();
            contactPairs.UnionWith(seenContacts);

            foreach (var (trigger, other) in triggerPairs.Except(seenTriggers).ToArray())
            {
                if (trigger) SendTo(trigger, "OnTriggerExit", other);
                if (other) SendTo(other, "OnTriggerExit", trigger);
            }
            triggerPairs.Clear();
            triggerPairs.UnionWith(seenTriggers);
        }

        static bool Moves(Rigidbody body) => body != null && !body.isKinematic;

        static bool Rides(Rigidbody rider, Rigidbody carrier)
        {
            if (rider == null || carrier == null || !rider.isKinematic) return false;
            for (Transform t = rider.transform.parent; t != null; t = t.parent)
                if (t == carrier.transform) return true;
            return false;
        }

        static void Shift(List<int> parts, (Vector3 min, Vector3 max)[] boxes, Vector3 moved)
        {
            foreach (int part in parts) boxes[part] = (boxes[part].min + moved, boxes[part].max + moved);
        }

        static (Collider, Collider) Order(Collider a, Collider b) => a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);

        /// <summary>Moves the body its share of the way out along the shallowest axis.</summary>
        static Vector3 PushOut(Rigidbody body, (Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b, float share)
        {
            float[] push =
            {
                b.max.x - a.min.x, b.min.x - a.max.x,
                b.max.y - a.min.y, b.min.y - a.max.y,
                b.max.z - a.min.z, b.min.z - a.max.z,
            };
            int best = 0;
            for (int i = 1; i < 6; i++)
                if (Math.Abs(push[i]) < Math.Abs(push[best])) best = i;
            Vector3 axis = best < 2 ? Vector3.right : best < 4 ? Vector3.up : Vector3.forward;
            Vector3 moved = axis * (push[best] * share);
            body.transform.position += moved;
            float into = Vector3.Dot(body.linearVelocity, axis) * Math.Sign(push[best]);
            if (into < 0) body.linearVelocity -= axis * Vector3.Dot(body.linearVelocity, axis);
            return moved;
        }

        /// <summary>A message goes to the collider's object and, when another, its body's object.</summary>
        static void SendTo(Collider target, string message, object argument)
        {
            if (!target || !target.gameObject.activeInHierarchy) return;
            var receivers = new List<GameObject> { target.gameObject };
            Rigidbody body = target.attachedRigidbody;
            if (body != null && body.gameObject != target.gameObject) receivers.Add(body.gameObject);
            foreach (GameObject go in receivers)
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                    Engine.Send(mb, message, argument);
        }
    }
}
