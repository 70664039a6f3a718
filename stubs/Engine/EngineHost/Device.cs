// Stand-in for the device's sensors: where the host puts the device (location, heading, attitude).
using System;
using System.Globalization;
using UnityEngine;

namespace EngineHost
{
    public static class Device
    {
        public static Vector2 location = DefaultLocation();
        public static float heading;
        public static Quaternion attitude = Quaternion.identity;

        static Vector2 DefaultLocation()
        {
            string[] p = (Environment.GetEnvironmentVariable("DEVICE_LOCATION") ?? "").Split(',');
            return p.Length == 2 && float.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float lat)
                && float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float lng)
                ? new Vector2(lat, lng) : new Vector2(52.3731f, 4.8926f);
        }

        internal static void Reset()
        {
            location = DefaultLocation();
            heading = 0f;
            attitude = Quaternion.identity;
        }
    }
}
