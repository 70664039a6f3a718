// Stand-in for the Unity engine: Rigidbody and colliders as property bags (no physics simulation runs here).
namespace UnityEngine
{
    public enum ForceMode { VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity { get; set; } = 7f;
        public Vector3 angularVelocity { get; private set; }

        // A change of angular velocity (in the body's own axes) applied at once, capped at maxAngularVelocity.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            Vector3 w = angularVelocity + transform.rotation * torque;
            angularVelocity = w.magnitude > maxAngularVelocity ? w.normalized * maxAngularVelocity : w;
        }
    }

    public class BoxCollider : Component { }
}
