/*
 * Turns this object and the avatar to match the device heading from the sensor service. While
 * following is on, this object takes the heading and the avatar sits at a fixed 180 degrees inside
 * it. While it is off, this object keeps its own rotation and only the avatar is turned. A compass
 * click toggles following.
 */
using System;
using UnityEngine;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Services;


namespace CYVANO.MapSystem {
    public class CompassFollower : MonoBehaviour {
        public GameObject avatar;
        public Compass compass;

        public System.Boolean followCompass = true;

        private DeviceSensorService deviceSensorService;

        private void Start() {
            this.deviceSensorService = Singleton<DeviceSensorService>.instance;
            // Removed again in OnDestroy, so the compass keeps no handler for a destroyed
            // follower.
            this.compass.clicked += CompassClicked;
        }

        private void OnDestroy() {
            this.compass.clicked -= CompassClicked;
        }

        private void Update() {
            var heading = this.deviceSensorService.GetHeading();
            
            if (this.followCompass) {
                this.transform.localRotation = Quaternion.Euler(0, heading, 0);
                this.avatar.transform.localRotation = Quaternion.Euler(0, 180, 0);
            } else {
                // This works out to heading - worldY - 180; for example, heading 90 with this
                // object at world y 30 gives -120.
                this.avatar.transform.localRotation = Quaternion.Euler(0, -(-heading + this.transform.rotation.eulerAngles.y) - 180, 0);
            }
        }

        private void CompassClicked(System.Object obj) {
            // The toggle hits the follower on the object named "Player", not necessarily this one.
            GameObject.Find("Player").GetComponent<CompassFollower>().followCompass = !GameObject.Find("Player").GetComponent<CompassFollower>().followCompass;
        }
    }
}
