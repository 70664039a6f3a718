// Stand-in for the Unity engine: Input (touches, mouse and keys from EngineHost.InputState; sensors from EngineHost.Device).
using System.Linq;
using EngineHost;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, UpArrow = 273, DownArrow = 274 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude { get; internal set; }
        public float longitude { get; internal set; }
    }

    public class LocationService
    {
        public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;
        public LocationInfo lastData => status != LocationServiceStatus.Running ? default : new LocationInfo { latitude = Device.location.x, longitude = Device.location.y };
        /// <summary>
        /// Start jumps straight to Running in this stub, unlike Unity, where the service first
        /// reports Initializing and can end in Failed.
        /// </summary>
        public void Start() => status = LocationServiceStatus.Running;
    }

    public class Compass
    {
        public bool enabled { get; set; }
        public float trueHeading => Device.heading;
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude => Device.attitude;
    }

    public static class Input
    {
        static LocationService locationService = new LocationService();
        static Compass compassSensor = new Compass();
        static Gyroscope gyroSensor = new Gyroscope();

        public static LocationService location => locationService;
        public static Compass compass => compassSensor;
        public static Gyroscope gyro => gyroSensor;

        public static int touchCount => InputState.touches.Count;
        public static Touch[] touches => InputState.touches.ToArray();
        public static Touch GetTouch(int index) => InputState.touches[index];
        public static bool touchSupported => true;
        /// <summary>
        /// Fixed false here, unlike Unity, which reports whether a mouse is attached.
        /// </summary>
        public static bool mousePresent => false;
        public static Vector3 mousePosition => InputState.mousePosition;
        public static bool GetMouseButton(int button) => InputState.mouseHeld.Contains(button);
        public static bool GetKey(KeyCode key) => InputState.keysHeld.Contains(key);

        internal static void Reset()
        {
            locationService = new LocationService();
            compassSensor = new Compass();
            gyroSensor = new Gyroscope();
        }
    }
}
