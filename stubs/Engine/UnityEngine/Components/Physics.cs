// Stand-in for the Unity engine: Rigidbody and colliders as property bags (no physics simulation runs here).
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1f;
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 angularVelocity { get; set; }

        // A change of angular velocity applied at once (the force modes divided by mass, one fixed step for forces).
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.rotation * torque, mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Vector3 w = angularVelocity + Change(torque, mode);
            angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
        }

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.VelocityChange: return v;
                case ForceMode.Impulse: return v / mass;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                default: return v * Time.fixedDeltaTime / mass;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
}
