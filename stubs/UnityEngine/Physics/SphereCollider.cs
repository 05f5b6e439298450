// Stand-in for UnityEngine.SphereCollider (Unity engine): a sphere (center, radius), tested as a sphere.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal Vector3 WorldCenter => transform.TransformPoint(center);

        internal float WorldRadius
        {
            get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }

        public override Bounds bounds => new Bounds(WorldCenter, Vector3.one * (2f * WorldRadius));

        internal override bool Hit(Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            Vector3 c = WorldCenter, oc = o - c;
            float r = WorldRadius, b = Vector3.Dot(oc, d), cc = Vector3.Dot(oc, oc) - r * r, disc = b * b - cc;
            t = 0;
            n = Vector3.zero;
            if (cc <= 0 || b > 0 || disc < 0) return false;
            t = -b - (float)Math.Sqrt(disc);
            n = (o + d * t - c) / r;
            return true;
        }
    }
}
