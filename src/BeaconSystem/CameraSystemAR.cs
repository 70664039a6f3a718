/*
 * Turns this object each frame to match the device attitude reported by DeviceSensorService. While
 * this object is enabled, a bottom UI object is hidden and then shown again on disable. Enabling
 * recalibrates the sensor service once the service has been fetched and reports ready.
 */
namespace CYVANO.BeaconSystem
{
    using CYVANO.Common.DesignPatterns;
    using CYVANO.Common.Services;
    using UnityEngine;

    public class CameraSystemAR : MonoBehaviour
    {
        private DeviceSensorService deviceSensorService;
        public GameObject uiBottom;
        public bool useAbsolutePositioning = false;

        private void Start()
        {
            deviceSensorService = Singleton<DeviceSensorService>.instance;
        }

        private void Update()
        {
            transform.localRotation = deviceSensorService.GetAttitude();
        }

        private void OnEnable()
        {
            // Unity runs OnEnable before Start on the first enable, so the service is still null
            // then and recalibration waits for a later enable.
            if (deviceSensorService != null && deviceSensorService.IsReady())
            {
                deviceSensorService.Recalibrate();
            }

            if (uiBottom)
            {
                uiBottom.SetActive(false);
            }
        }

        private void OnDisable()
        {
            if (uiBottom)
            {
                uiBottom.SetActive(true);
            }
        }

        public void Activate()
        {
        }

        public void Deactivate()
        {
        }
    }
}
