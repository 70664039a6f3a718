using System;
using System.Collections;
using UnityEngine;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Services
{
    /// <summary>
    /// The device's location, compass and gyro. In relative mode the attitude's yaw is measured
    /// from the direction the device faced at the last Recalibrate; in absolute mode it follows
    /// the compass.
    /// </summary>
    public class DeviceSensorService : Singleton<DeviceSensorService>
    {
        private bool absolute;
        private float calibrationYaw;

        public override void Awake()
        {
            base.Awake();
            Input.location.Start();
            Input.compass.enabled = true;
            Input.gyro.enabled = true;
        }

        public bool IsReady()
        {
            return Input.location.status == LocationServiceStatus.Running;
        }

        public IEnumerator IsReady(Action onReady)
        {
            while (!IsReady())
            {
                yield return null;
            }

            onReady();
        }

        /// <summary>
        /// x is the latitude, y the longitude.
        /// </summary>
        public Vector2 GetLatLng()
        {
            LocationInfo location = Input.location.lastData;

            return new Vector2(location.latitude, location.longitude);
        }

        public float GetHeading()
        {
            return Input.compass.trueHeading;
        }

        public Quaternion GetAttitude()
        {
            Quaternion attitude = Input.gyro.attitude;
            // Absolute yaw is the negated heading, matching the battle's badge pivot, which turns
            // by the negated bearing.
            float yaw = absolute ? -GetHeading() - attitude.eulerAngles.y : -calibrationYaw;

            return Quaternion.Euler(0f, yaw, 0f) * attitude;
        }

        public void Recalibrate()
        {
            calibrationYaw = Input.gyro.attitude.eulerAngles.y;
        }

        public void SetAbsolute()
        {
            absolute = true;
        }

        public void SetRelative()
        {
            absolute = false;
        }
    }
}
