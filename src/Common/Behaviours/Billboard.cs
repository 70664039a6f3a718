/*
 * Turns the object every frame toward targetCamera, or Camera.main when none is set, and does
 * nothing if neither exists. In parallel mode it copies the camera's rotation, keeping only yaw
 * when straight. Otherwise it aims at the camera with LookAt, and flip negates pitch and adds 180
 * degrees of yaw.
 */
using UnityEngine;

namespace CYVANO.Common.Behaviours {
    public class Billboard : MonoBehaviour {
        protected Transform tf;
        public Camera targetCamera;
        public bool parallel = true;
        public bool straight = true;
        public bool flip = true;

        void Start() {
            tf = transform;
        }

        void Update() {
            Camera cam = targetCamera;

            if(cam == null) {
                cam = Camera.main;
            }

            if(cam == null) {
                return;
            }
            if(parallel) {
                Vector3 rotation = cam.transform.eulerAngles;

                // Example: with the camera at (20, 90, 0), straight on and flip off, the result is
                // (0, 270, 0).
                rotation.x = straight? 0 : rotation.x *= flip ? 1 : -1;
                
                if(!flip) {
                    rotation.y += 180;
                }

                rotation.z = straight? 0 : rotation.z *= flip ? 1 : -1;
                tf.rotation = Quaternion.Euler(rotation);
            } else {
                tf.LookAt(cam.transform.position, Vector3.up);
        
                if(flip) {
                    Vector3 rotation = tf.eulerAngles;
                    
                    rotation.x *= -1;
                    rotation.y += 180;

                    tf.rotation = Quaternion.Euler(rotation);
                }
            }
        }
    }
}
