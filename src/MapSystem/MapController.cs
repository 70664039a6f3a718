/*
 * Builds a square grid of map tiles around the device's tile and keeps it aligned with the device.
 * StartMap waits for the sensor service, then creates tiles with grid coordinates relative to the
 * origin tile and fills them with textures and map items. Every frame after that, Update shifts
 * the map so the device sits at its exact spot in the origin tile. It reloads the tiles when the
 * device enters another tile, and turns touches into camera zoom and player rotation. Timers renew
 * badges and beacons; a renewal that arrives before the origin is known waits for StartMap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CYVANO.Common.Utilities;
using CYVANO.Common.Loaders;
using CYVANO.Common.Managers;
using CYVANO.Common.DataStores;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Services;

namespace CYVANO.MapSystem {
    public class MapController : MonoBehaviour {
        [Range(1, 24)]
        public System.Int32 zoom = 18;

        public Camera mapCamera;
        public GameObject player;

        public List<MapTile> mapTiles = new List<MapTile>();

        public GameObject mapTilePrefab;

        /// <summary>
        /// This is the absolute tile coordinate of the device's tile. The renew methods read
        /// Vector3.zero here as meaning no origin yet.
        /// </summary>
        public Vector3 originTile;
        public Vector2 deviceLocation;

        public bool isReady = false;

        /// <summary>
        /// itemClicked is raised only through OnMapItemInteract, which passes along this
        /// controller, the item and its in-range flag.
        /// </summary>
        public delegate void MapItemHandler(MapController mapController, MapItemCache mapItemInstance, System.Boolean inRange);
        public event MapItemHandler itemClicked;
        public delegate void MapItemCallback(MapItemCache mapItemInstance, System.Boolean inRange);
        public MapItemCallback OnMapItemInteract;


        private MasterConfig masterConfig;
        private DeviceSensorService deviceSensorService;
        private MapTextureLoader mapTextureLoader;
        private MapItemService mapItemService;

        /// <summary>
        /// A flag is set when a renew timer fires before originTile is known. StartMap runs that
        /// renewal once the grid exists and then clears the flag.
        /// </summary>
        private bool deferRenewBadges = false;
        private bool deferRenewBeacons = false;

        private float previousAngle;

        private void Awake() {
            // Loaded in Awake so the config and services exist before any Start calls StartMap.
            this.masterConfig = Singleton<ConfigManager>.instance.getConfig("MasterConfig", true) as MasterConfig;
            this.deviceSensorService = Singleton<DeviceSensorService>.instance;
            this.mapItemService = Singleton<MapItemService>.instance;
            this.mapTextureLoader = Singleton<MapTextureLoader>.instance;
        }

        private void Start() {
            this.OnMapItemInteract = (MapItemCache mapItemCache, bool inRange) => {
                if (this.itemClicked != null) {
                    this.itemClicked(this, mapItemCache, inRange);
                }
            };
        }

        public void StartMap() {
            // A repeated call returns here. The isReady check inside the callback also stops a
            // second pending wait from building the grid twice.
            if (this.isReady || this.mapTiles.Count > 0) {
                return;
            }

            // The wait runs as a coroutine on the sensor service's own component, so it depends on
            // that object's lifetime rather than this one's.
            Singleton<DeviceSensorService>.instance.StartCoroutine(
                this.deviceSensorService.IsReady(
                    ()=> {
                        if (this.isReady) {
                            return;
                        }

                        this.isReady = true;
                        this.deviceLocation = this.deviceSensorService.GetLatLng();
                        this.originTile = GeoTools.Latlng2tile(this.deviceLocation);

                        // For a mapGridSize of 3, both loops run from -1 to 1, since Ceil(-1.5) is
                        // -1 and Ceil(1.5) is 2 (exclusive). For a size of 4 they run from -2 to
                        // 1.
                        for (var y = Mathf.Ceil(-this.masterConfig.mapGridSize / 2f); y < Mathf.Ceil(this.masterConfig.mapGridSize / 2f); y++) {
                            for (var x = Mathf.Ceil(-this.masterConfig.mapGridSize / 2f); x < Mathf.Ceil(this.masterConfig.mapGridSize / 2f); x++) {
                                var mapTileGameObject = Instantiate(mapTilePrefab);
                                var mapTile = mapTileGameObject.GetComponent<MapTile>();

                                mapTileGameObject.name = GenerateTileName(new Vector2(x, y));
                                mapTileGameObject.layer = this.gameObject.layer;
                                mapTileGameObject.transform.parent = this.gameObject.transform;

                                this.mapTiles.Add(mapTile);
                                // Tiles keep these relative coordinates; UpdateMapTiles and
                                // BindMapItems look tiles up by them.
                                mapTile.SetCoordinates((int)x, (int)y);
                            }
                        }

                        this.UpdateMapTiles();

                        // This starting position is the lowest y and most negative z that the
                        // pinch clamp allows.
                        this.mapCamera.transform.localPosition = new Vector3(0, 1.5f, -1.5f);

                        if (this.deferRenewBadges) {
                            this.RenewBadges();

                            this.deferRenewBadges = false;
                        }

                        if (this.deferRenewBeacons) {
                            this.RenewBeacons();

                            this.deferRenewBeacons = false;
                        }
                    }
                )
            );
        }

        private void OnEnable() {
            // A zero delay makes the first call happen on enable. If originTile is still zero
            // then, that call only sets the defer flag.
            this.InvokeRepeating("RenewBadges", 0.0f, 15.0f);
            this.InvokeRepeating("RenewBeacons", 0.0f, 30.0f);
        }

        private void OnDisable() {
            this.CancelInvoke("RenewBadges");
            this.CancelInvoke("RenewBeacons");
        }

        private void OnDestroy() {
            this.CancelInvoke("RenewBadges");
            this.CancelInvoke("RenewBeacons");
        }

        private void Update() {
            if (this.isReady) {
                this.UpdateMapPosition();
                this.HandleTouchInput();
            }
        }

        /// <summary>
        /// Gives each renderer found a sorting order from its shared material's instance id, so
        /// renderers sharing a material get the same order. A renderer without a material gets 0.
        /// </summary>
        private void SortRenderers() {
            object[] rendererObjects = GameObject.FindObjectsOfType(typeof(Renderer)) as UnityEngine.Renderer[];

            foreach (Renderer renderer in rendererObjects) {
                int sortingOrder = 0;

                // Make sure the renderer counts.
                if (renderer != null && renderer.sharedMaterial != null) {
                    // Get the material instance id.
                    int instanceID = renderer.sharedMaterial.GetInstanceID();
                    // Map it to a small number.
                    sortingOrder = instanceID & 0xFF;
                }

                renderer.sortingOrder = sortingOrder;
            }
        }

        #region Position

        private void HandleTouchInput() {
            // For a pinch, deltaMagnitudeDiff is positive when the fingers close. For example,
            // spacing that falls from 200 to 180 gives 20; with a zoom speed of 0.01, y and z each
            // rise by 0.2 before clamping to y 1.5–5 and z -1.5 to -0.1.
            if (Input.touchCount == 2) {
                var touchZero = Input.GetTouch(0);
                var touchOne = Input.GetTouch(1);

                var touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                var touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                var prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                var touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                var deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                var mapCameraOldPosition = this.mapCamera.transform.localPosition;

                var cameraYPosition = mapCameraOldPosition.y + deltaMagnitudeDiff * this.masterConfig.mapCameraZoomSpeed;
                var cameraZPosition = mapCameraOldPosition.z + deltaMagnitudeDiff * this.masterConfig.mapCameraZoomSpeed;

                var mapCameraNewPosition = new Vector3(0, Mathf.Clamp(cameraYPosition, 1.5f, 5f), Mathf.Clamp(cameraZPosition, -1.5f, -0.1f));

                this.mapCamera.transform.localPosition = mapCameraNewPosition;
            } else if (Input.touchCount == 1) {
                var touch = Input.GetTouch(0);
                var meScreenPos = this.mapCamera.WorldToScreenPoint(this.player.transform.position);
                var vector = touch.position - (Vector2)meScreenPos;
                var angle = Mathf.Atan2(vector.y, vector.x) * Mathf.Rad2Deg;

                // A fresh touch starts from its own angle, so the first frame's delta is 0 and the
                // player doesn't jump.
                if(touch.phase == TouchPhase.Began){
                    this.previousAngle = angle;
                }

                // Across Atan2's ±180 wrap, the shortest way round is the finger's turn.
                var deltaAngle = Mathf.DeltaAngle(this.previousAngle, angle);
                
                this.previousAngle = angle;

                // The player spins by the change in the finger's screen angle around it; for
                // example, going from 170 to -170 gives 20.
                this.player.transform.Rotate(0, deltaAngle, 0);

                // While followCompass is on, CompassFollower overwrites the player's rotation each
                // frame. A turn larger than 3 degrees in one frame switches it off, so the manual
                // rotation holds.
                if (Mathf.Abs(deltaAngle) > 3f) {
                    this.player.GetComponent<CompassFollower>().followCompass = false;
                }
            }

            // This runs each frame after input, so the camera keeps facing the world point (0,
            // 0.5, 0) after any zoom.
            this.mapCamera.transform.LookAt(new Vector3(0, 0.5f, 0));
        }

        #endregion

        #region MapUpdates

        private string GenerateTileName(Vector2 coords) {
            return "Tile (" + coords.x + "," + coords.y + ")";
        }

        private void UpdateMapPosition() {
            var deviceLocation = this.deviceSensorService.GetLatLng();

            // get the tile coordinate of the device
            var tileCoord = GeoTools.Latlng2tile(deviceLocation);

            // check if we entered a new tile
            if (tileCoord.x != this.originTile.x || tileCoord.y != this.originTile.y) {
                // tile transition detected
                this.originTile = tileCoord;

                // update the map
                this.UpdateMapTiles();

                // rebind existing MapItems data
                this.BindMapItems(this.mapItemService.cellCaches);

                // check for new data
                this.RenewBadges();
                this.RenewBeacons();
            }

            // lat and long of the upper left corner of the tile
            // tile is 1 space size
            var topLeftCornerOnTile = GeoTools.Tile2latlng(this.originTile, 0.0f);

            // centered on tile is tile +0.5
            var devicePositionOnTile = GeoTools.Tile2latlng(this.originTile, 0.5f);

            // bottom right corner is tile +1
            var bottomRightCornerOnTile = GeoTools.Tile2latlng(this.originTile, 1.0f);

            // distance between lat / lng
            var tileSpan = bottomRightCornerOnTile - topLeftCornerOnTile;

            // scale of the map (2 side using uniform scale)
            var scale = new Vector2(this.mapTilePrefab.transform.localScale.x, this.mapTilePrefab.transform.localScale.x);

            // difference tile center to device
            var diff = devicePositionOnTile - deviceLocation;

            // A device exactly at the tile center gives diff 0 and leaves the map at the origin. A
            // diff equal to a full tileSpan would shift it by one prefab scale.
            var offset = new Vector2(((diff.x / tileSpan.x) * scale.x), (diff.y / tileSpan.y) * scale.y);
            
            // set current plane center
            this.transform.position = new Vector3(offset.y, 0.0f, -offset.x);
        }

        private void UpdateMapTiles() {
            for (var y = Mathf.Ceil(-this.masterConfig.mapGridSize / 2f); y < Mathf.Ceil(this.masterConfig.mapGridSize / 2f); y++) {
                for (var x = Mathf.Ceil(-this.masterConfig.mapGridSize / 2f); x < Mathf.Ceil(this.masterConfig.mapGridSize / 2f); x++) {
                    // Absolute tile = origin + relative grid offset; textures and items are looked
                    // up by the absolute one.
                    var tileAbsoluteCoords = this.originTile + new Vector3(x, y, 0);
                    var texture = this.mapTextureLoader.Load(tileAbsoluteCoords);
                    var mapTile = mapTiles.Find((item) => item.GetCoordinates() == new Vector2(x, y));

                    mapTile.SetTexture(texture);
                    mapTile.BindMapItems(this.mapItemService.GetMapItemsForCell(tileAbsoluteCoords));

                    mapTile.tileCoordinates = tileAbsoluteCoords;
                }
            }

            // Cleanup runs only after the grid is loaded, with the current origin.
            this.mapTextureLoader.Cleanup(this.originTile);
        }

        #endregion

        #region MapBadges

        private void RenewBadges() {
            // Vector3.zero here stands for an origin that hasn't been set yet.
            if (this.originTile == Vector3.zero) {
                this.deferRenewBadges = true;

                return;
            }

            // BindMapItems is the callback, so renewed cells go straight onto the matching tiles.
            this.mapItemService.RenewBadges(this.originTile, this.BindMapItems);
        }

        #endregion

        #region MapBeacons

        private void RenewBeacons() {
            if (this.originTile == Vector3.zero) {
                this.deferRenewBeacons = true;

                return;
            }

            this.mapItemService.RenewBeacons(this.originTile, this.BindMapItems);            
        }

        #endregion

        private void BindMapItems(List<CellCache> cellCaches) {
            cellCaches.ForEach((CellCache cellCacheEntry) => {
                var mapItemCaches = cellCacheEntry.mapItemCaches;
                // Converts the absolute cell to grid coordinates. For example, cell (1001, 2000)
                // with origin (1000, 2000) becomes (1, 0); a cell outside the grid finds no tile
                // and is skipped.
                var tile = cellCacheEntry.cell - (Vector2)this.originTile;
                var mapTile = mapTiles.Find((item) => item.GetCoordinates() == tile);

                if (mapTile != null) {
                    mapTile.BindMapItems(mapItemCaches);
                }
            });
        }
    }
}
