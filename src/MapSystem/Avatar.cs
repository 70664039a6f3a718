/*
 * Each frame, reads the device position from the shared sensor service, sizes the radar object
 * from range and that position, and spins the radar scan at a steady rate.
 */
using UnityEngine;
using CYVANO.Common.Services;
using CYVANO.Common.Behaviours;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Utilities;

namespace CYVANO.MapSystem {

    public class Avatar: MonoBehaviour {
        [Range(10, 50)]
        public int range = 25;

        public GameObject radar;
        public GameObject radarScan;

        public bool isReady;

        private DeviceSensorService deviceSensorService;

        private void Start() {
            this.deviceSensorService = Singleton<DeviceSensorService>.instance;
        }

        private void Update() {
            var latlng = this.deviceSensorService.GetLatLng();

            // radar ping size offset for the player icon
            var size = (range / GeoTools.PixelDimension(latlng.x)) * (1 / 255f) * 2;

            this.radar.transform.localScale = new Vector3(size, size, size);

            // Multiplying by deltaTime makes the spin -60 degrees per second about z, so one full
            // turn takes 6 seconds at any frame rate.
            this.radarScan.transform.Rotate(0, 0, -60 * Time.deltaTime);
        }
    }
}
