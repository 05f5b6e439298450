// Stand-in for UnityEngine.Rigidbody, RigidbodyConstraints and ForceMode (Unity engine): velocity, gravity, drag, forces.
namespace UnityEngine
{
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeRotation = 112,
        FreezeAll = 126
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime;
            // Velocity changes at once here, while Unity applies added forces at the next physics
            // step.
            velocity += mode switch
            {
                ForceMode.Force => force * (dt / mass), ForceMode.Acceleration => force * dt,
                ForceMode.Impulse => force / mass, _ => force
            };
        }
    }
}
