// Stand-in for UnityEngine.Collider (Unity engine): a Component (not a Behaviour) with a world box; ray tests.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Vector3 Center => Vector3.zero;
        internal virtual Vector3 Half => Vector3.zero;

        // World AABB of the local box (Center, Half) under the transform's rotation and scale.
        public virtual Bounds bounds
        {
            get
            {
                var t = transform;
                Vector3 s = t.lossyScale, h = Half, r = t.right, u = t.up, f = t.forward;
                float ex = Math.Abs(s.x) * h.x, ey = Math.Abs(s.y) * h.y, ez = Math.Abs(s.z) * h.z;
                var e = new Vector3(Math.Abs(r.x) * ex + Math.Abs(u.x) * ey + Math.Abs(f.x) * ez,
                    Math.Abs(r.y) * ex + Math.Abs(u.y) * ey + Math.Abs(f.y) * ez,
                    Math.Abs(r.z) * ex + Math.Abs(u.z) * ey + Math.Abs(f.z) * ez);
                return new Bounds(t.TransformPoint(Center), e * 2f);
            }
        }

        // Ray (unit direction d) against the bounds; a ray starting inside does not hit (as in Unity).
        internal virtual bool Hit(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            var b = bounds;
            Vector3 lo = b.min, hi = b.max;
            float tin = float.NegativeInfinity, tout = float.PositiveInfinity;
            int axis = 0;
            n = Vector3.zero;
            t = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = Physics.C(o, i), di = Physics.C(d, i), l = Physics.C(lo, i), h = Physics.C(hi, i);
                if (Math.Abs(di) < 1e-8f)
                {
                    if (oi < l || oi > h) return false;
                    continue;
                }
                float t1 = (l - oi) / di, t2 = (h - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tin) { tin = t1; axis = i; }
                tout = Math.Min(tout, t2);
            }
            if (tin > tout || tin < 0) return false;
            t = tin;
            float sg = -Math.Sign(Physics.C(d, axis));
            n = new Vector3(axis == 0 ? sg : 0, axis == 1 ? sg : 0, axis == 2 ? sg : 0);
            return true;
        }
    }
}
