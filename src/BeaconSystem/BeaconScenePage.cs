/*
 * A scene page that starts a beacon for the map item it is opened with and sends the user back to
 * the map scene when the beacon is left or aborted. Awake looks among child objects, inactive ones
 * included, for a controller if none is assigned. Start subscribes to the controller's state
 * changes and, when appExists is false, starts a demo beacon after one second. Entering the page
 * with anything but a MapItemCache throws.
 */
namespace CYVANO.BeaconSystem
{
    using System;
    using CYVANO.API.Model;
    using CYVANO.Common.Components;
    using CYVANO.Common.Data;
    using CYVANO.Common.Services;

    public class BeaconScenePage : ScenePage
    {
        public BeaconController beaconController;
        public MapItemCache activeMapItemCache;

        public override void Awake()
        {
            base.Awake();

            if (beaconController == null)
            {
                beaconController = GetComponentInChildren<BeaconController>(true);
            }
        }

        public override void Start()
        {
            base.Start();

            // Subscribing here, after Awake has found beaconController, means the handler receives
            // every state string the controller reports from now on.
            beaconController.beaconStateChanged += BeaconStateChangedHandler;

            if (!appExists)
            {
                Invoke("StartDemoBeacon", 1f);
            }
        }

        private void StartDemoBeacon()
        {
            beaconController.StartBeaconDemo();
        }

        public override void OnViewDidEnter(object data)
        {
            // The cache is kept so that later state changes can update the same map item the
            // beacon was started for.
            if (data is MapItemCache)
            {
                activeMapItemCache = data as MapItemCache;
                beaconController.StartBeacon(activeMapItemCache.id);
            }
            else
            {
                throw new ArgumentException("Expected type MapItemCache");
            }
        }

        private void BeaconStateChangedHandler(string state)
        {
            // The item is marked used only when the cached entry holds a MapItemBeacon; other map
            // item types are left unchanged.
            if (state == "using" && activeMapItemCache.mapItemType == typeof(MapItemBeacon))
            {
                (activeMapItemCache.mapItem as MapItemBeacon).used = true;
            }

            if (state == "leaving")
            {
                UnityEngine.Debug.Log("BeaconScenePage - Left the Beacon => return to MapScene");
                pageManager.ShowScene(Scenes.MAP);
            }

            if (state == "aborted")
            {
                pageManager.ShowScene(Scenes.MAP);
            }
        }
    }
}
