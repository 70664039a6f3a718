/*
 * Spins the object about its local y axis at rotateSpeed degrees per second and bobs it above its
 * starting height. Start captures the local position, which is rewritten whole each frame;
 * BeaconControl sets rotateSpeed on its rotator.
 */
using UnityEngine;

namespace CYVANO.Common.Behaviours {
    public class Hover : MonoBehaviour {
        protected Vector3 pos;
        protected float y;
        public float rotateSpeed = 40;
        public float frequency = 2f;    // updowns per second
        public float amplitude = 0.05f; // max up / down distance

        void Start () {
            pos = transform.localPosition;
            y = pos.y;
        }

        void Update () {
            if(rotateSpeed != 0) {
                transform.Rotate(0, rotateSpeed * Time.deltaTime, 0);
            }

            if(amplitude != 0) {
                // y stays between the start height and the start height plus twice the amplitude.
                // At frequency 2, one cycle takes about 3.14 s.
                pos.y = y + amplitude + Mathf.Sin(Time.time * frequency) * amplitude;
                transform.localPosition = pos;
            }
        }
    }
}
