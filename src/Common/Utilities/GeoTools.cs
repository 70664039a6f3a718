using System;
using UnityEngine;

namespace CYVANO.Common.Utilities
{
    /// <summary>
    /// Web-map (slippy) tile maths at one zoom level, with 256 pixel tiles. Coordinates are
    /// Vector2 with x = latitude and y = longitude, in degrees.
    /// </summary>
    public static class GeoTools
    {
        public const int zoom = 18;

        const double EarthRadius = 6378137.0;
        const double MeanEarthRadius = 6371000.0;
        const double Rad = Math.PI / 180.0;

        public static Vector3 Latlng2tile(Vector2 latlng)
        {
            double n = 1 << zoom;
            double latRad = latlng.x * Rad;
            double x = Math.Floor((latlng.y + 180.0) / 360.0 * n);
            double y = Math.Floor((1.0 - Math.Log(Math.Tan(latRad) + 1.0 / Math.Cos(latRad)) / Math.PI) / 2.0 * n);

            return new Vector3((float)x, (float)y, zoom);
        }

        /// <summary>
        /// frac 0 gives the tile's north-west corner, 0.5 its centre and 1 its south-east corner.
        /// </summary>
        public static Vector2 Tile2latlng(Vector3 tile, float frac)
        {
            double n = 1 << zoom;
            double lng = (tile.x + frac) / n * 360.0 - 180.0;
            double lat = Math.Atan(Math.Sinh(Math.PI * (1.0 - 2.0 * (tile.y + frac) / n))) / Rad;

            return new Vector2((float)lat, (float)lng);
        }

        /// <summary>
        /// Metres per map pixel at this latitude.
        /// </summary>
        public static float PixelDimension(float lat)
        {
            return (float)(2.0 * Math.PI * EarthRadius * Math.Cos(lat * Rad) / (256.0 * (1 << zoom)));
        }

        /// <summary>
        /// Great-circle distance in metres (haversine).
        /// </summary>
        public static float Gps2GpsDistance(Vector2 from, Vector2 to)
        {
            double dLat = (to.x - from.x) * Rad;
            double dLng = (to.y - from.y) * Rad;
            double a = Math.Pow(Math.Sin(dLat / 2.0), 2.0) + Math.Cos(from.x * Rad) * Math.Cos(to.x * Rad) * Math.Pow(Math.Sin(dLng / 2.0), 2.0);

            return (float)(2.0 * MeanEarthRadius * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1.0 - a)));
        }

        /// <summary>
        /// Initial bearing from one point to the other, in degrees clockwise from north (0..360).
        /// </summary>
        public static float Gps2GpsHeading(Vector2 from, Vector2 to)
        {
            double lat1 = from.x * Rad;
            double lat2 = to.x * Rad;
            double dLng = (to.y - from.y) * Rad;
            double y = Math.Sin(dLng) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLng);

            return (float)((Math.Atan2(y, x) / Rad + 360.0) % 360.0);
        }
    }
}
