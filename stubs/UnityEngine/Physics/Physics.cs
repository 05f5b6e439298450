// Stand-in for UnityEngine.Physics (Unity engine): ray casts against collider bounds; the step moving rigidbodies and sending trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        /// <summary>
        /// Gravity is a fixed -9.81 on y here, while Unity exposes Physics.gravity as a settable
        /// vector.
        /// </summary>
        const float Gravity = -9.81f, Skin = 0.05f;
        static Dictionary<Collider, HashSet<Collider>> _touching = new(ReferenceEqualityComparer.Instance);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers) => Raycast(origin, direction, out _, maxDistance, layerMask);

        /// <summary>
        /// Each collider is tested as its world box (sphere colliders as spheres), not as Unity's
        /// exact shape, so capsules and meshes report box hits.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float m = direction.magnitude;
            if (m < 1e-6f) return false;
            var d = direction / m;
            bool found = false;
            foreach (var c in Engine.Live<Collider>())
            {
                if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0) continue;
                if (c.Hit(origin, d, out float t, out Vector3 n) && t <= maxDistance)
                {
                    maxDistance = t;
                    hitInfo = new RaycastHit(c, origin + d * t, n, t);
                    found = true;
                }
            }
            return found;
        }

        internal static float C(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        static bool Under(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (ReferenceEquals(t, root)) return true;
            return false;
        }

        // Clamps a downward move dy of box b so it stops on top of a non-trigger collider below it (outside self's hierarchy).
        // With lift (a rigidbody's), a box sunk no deeper than its middle into a collider without a rigidbody (the ground, say)
        // is pushed back up onto its top.
        internal static float Ground(Transform self, Bounds b, float dy, bool lift = false)
        {
            if (dy >= 0 && !lift) return dy;
            Vector3 lo = b.min, hi = b.max;
            float res = dy;
            foreach (var c in Engine.Live<Collider>())
            {
                if (!c.enabled || c.isTrigger || Under(c.transform, self)) continue;
                var o = c.bounds;
                Vector3 olo = o.min, ohi = o.max;
                if (lo.x >= ohi.x || hi.x <= olo.x || lo.z >= ohi.z || hi.z <= olo.z) continue;
                bool sunk = lift && ohi.y <= b.center.y && olo.y < lo.y && c.attachedRigidbody == null;
                if ((ohi.y <= lo.y + Skin || sunk) && ohi.y > lo.y + res) res = ohi.y - lo.y;
            }
            return res;
        }

        // Shapes overlap (surfaces only touching do not count).
        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                var v = sa.WorldCenter - sb.WorldCenter;
                float r = sa.WorldRadius + sb.WorldRadius;
                return Vector3.Dot(v, v) < r * r;
            }
            if (a is SphereCollider s1) return BoxSphere(b.bounds, s1);
            if (b is SphereCollider s2) return BoxSphere(a.bounds, s2);
            Bounds p = a.bounds, q = b.bounds;
            Vector3 plo = p.min, phi = p.max, qlo = q.min, qhi = q.max;
            return plo.x < qhi.x && phi.x > qlo.x && plo.y < qhi.y && phi.y > qlo.y && plo.z < qhi.z && phi.z > qlo.z;
        }

        static bool BoxSphere(Bounds box, SphereCollider s)
        {
            Vector3 c = s.WorldCenter, lo = box.min, hi = box.max;
            float r = s.WorldRadius, sum = 0;
            for (int i = 0; i < 3; i++)
            {
                float p = C(c, i), e = Math.Max(Math.Max(C(lo, i) - p, 0), p - C(hi, i));
                sum += e * e;
            }
            return sum < r * r;
        }

        /// <summary>
        /// Only gravity, drag, position freezes and landing on colliders below are simulated: no
        /// rotation, and nothing blocks sideways motion, unlike Unity.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Engine.Live<Rigidbody>().ToList())
            {
                if (rb.isKinematic) continue;
                var v = rb.velocity;
                if (rb.useGravity) v.y += Gravity * dt;
                v = v * Math.Max(0f, 1f - rb.drag * dt);
                var k = rb.constraints;
                if ((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                var d = v * dt;
                var col = rb.GetComponent<Collider>();
                if (col != null && col.enabled && !col.isTrigger)
                {
                    var b = col.bounds;
                    b.center += new Vector3(d.x, 0, d.z);
                    float dy = Ground(rb.transform, b, d.y, true);
                    if (dy > d.y)
                    {
                        // Landed: stop falling, and ground friction slows the slide.
                        float f = Math.Max(0f, 1f - 5f * dt);
                        // A fixed friction factor applies here, where Unity uses the colliders'
                        // physic materials.
                        v = new Vector3(v.x * f, 0, v.z * f);
                        d.y = dy;
                    }
                }
                rb.velocity = v;
                if (d != Vector3.zero) rb.transform.position += d;
            }

            // Trigger messages: directed pairs (receiver, other) whose shapes overlap and where either is a trigger.
            var cols = Engine.Live<Collider>().Where(c => c.enabled).ToList();
            var rbs = cols.Select(c => c.attachedRigidbody).ToList();
            var now = new Dictionary<Collider, HashSet<Collider>>(ReferenceEqualityComparer.Instance);
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Unity sends trigger messages only when one of the pair has a Rigidbody, but
                    // here any overlapping pair with a trigger gets them.
                    if (!a.isTrigger && !b.isTrigger || ReferenceEquals(a.gameObject, b.gameObject)) continue;
                    if (rbs[i] != null && ReferenceEquals(rbs[i], rbs[j]) || !Overlap(a, b)) continue;
                    Add(now, a, b);
                    Add(now, b, a);
                }
            var sends = new List<(Collider, string, Collider)>();
            foreach (var (a, set) in _touching)
                foreach (var b in set)
                    if (!(now.TryGetValue(a, out var s) && s.Contains(b)) && a) sends.Add((a, "OnTriggerExit", b));
            foreach (var (a, set) in now)
                foreach (var b in set)
                    sends.Add((a, _touching.TryGetValue(a, out var s) && s.Contains(b) ? "OnTriggerStay" : "OnTriggerEnter", b));
            _touching = now;
            foreach (var (a, msg, b) in sends)
                if (a) Engine.Send(a.gameObject, msg, b);
        }

        static void Add(Dictionary<Collider, HashSet<Collider>> map, Collider a, Collider b)
        {
            if (!map.TryGetValue(a, out var set)) map[a] = set = new HashSet<Collider>(ReferenceEqualityComparer.Instance);
            set.Add(b);
        }
    }
}
