// Stand-in for UnityEngine.CharacterController and CollisionFlags (Unity engine): moves its transform, lands on colliders below.
using System;

namespace UnityEngine
{
    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        internal override Vector3 Center => center;
        internal override Vector3 Half => new Vector3(radius, Math.Max(height * 0.5f, radius), radius);

        // Horizontal motion is free; downward motion stops on top of a non-trigger collider below (then grounded).
        public CollisionFlags Move(Vector3 motion)
        {
            if (!enabled) return CollisionFlags.None;
            var b = bounds;
            b.center += new Vector3(motion.x, 0, motion.z);
            float dy = Physics.Ground(transform, b, motion.y);
            isGrounded = dy > motion.y;
            var d = new Vector3(motion.x, dy, motion.z);
            transform.position += d;
            velocity = Time.deltaTime > 0 ? d / Time.deltaTime : Vector3.zero;
            return isGrounded ? CollisionFlags.Below : CollisionFlags.None;
        }
    }
}
