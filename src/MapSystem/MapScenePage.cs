using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.Services;

namespace CYVANO.MapSystem
{
    /// <summary>
    /// Map scene page: starts the map, shows the HUD over it, and opens the battle for a tapped
    /// badge or the beacon scene for a tapped beacon when it is in range.
    /// </summary>
    public class MapScenePage : ScenePage
    {
        private MapController mapController;

        public override void OnViewPreLoad()
        {
            mapController = GetComponentInChildren<MapController>(true);
        }

        public override void OnViewDidLoad()
        {
            mapController.itemClicked += ItemClickedHandler;
        }

        /// <summary>
        /// Runs the first frame the scene is shown, after the controller's own Start.
        /// </summary>
        public override void Start()
        {
            base.Start();

            mapController.StartMap();
        }

        public override void OnViewDidEnter()
        {
            pageManager.SetRoot("HUDPanel");
        }

        public override void OnViewDidLeave()
        {
            pageManager.Clear();
        }

        private void ItemClickedHandler(MapController sender, MapItemCache mapItemCache, bool inRange)
        {
            if (!inRange)
            {
                pageManager.CreateAlert("This is too far away: walk closer", AlertType.INFO, 3f);
            }
            else if (mapItemCache.mapItemType == typeof(MapItemBadge))
            {
                pageManager.ShowScene(Scenes.BATTLE, mapItemCache);
            }
            else if (mapItemCache.mapItemType == typeof(MapItemBeacon))
            {
                pageManager.ShowScene(Scenes.BEACON, mapItemCache);
            }
        }
    }
}
