using UnityEngine;

namespace CYVANO.Common.Behaviours
{
    /// <summary>
    /// Spins the GameObject by the specified amount.
    /// </summary>
    public class Spin : MonoBehaviour
    {
        public float rotateSpeed = 40;
        void Update()
        {
            if (rotateSpeed != 0)
            {
                // Degrees per second about Z; positive values turn counter-clockwise.
                transform.Rotate(0, 0, (rotateSpeed * Time.deltaTime));
            }
        }
    }
}
