// Stand-in for UnityEngine.CapsuleCollider (Unity engine): an upright capsule (center, radius, height), tested as its box.
using System;

namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override Vector3 Center => center;
        internal override Vector3 Half => new Vector3(radius, Math.Max(height * 0.5f, radius), radius);
    }
}
