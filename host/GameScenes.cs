// The build scenes (the engine's scene files are not here): each scene's root objects with their
// page components, and the app root. The host and the tests start the game from this table.
using System;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using CYVANO;
using CYVANO.BattleSystem;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.MapSystem;
using CYVANO.UI;

namespace Host
{
    public static class GameScenes
    {
        public static void Declare()
        {
            SceneTable.Clear();
            SceneTable.Add(Scenes.AUTH, Auth);
            SceneTable.Add(Scenes.BOOTCAMP, Bootcamp);
            SceneTable.Add(Scenes.MAP, Map);
            SceneTable.Add(Scenes.MENU, Menu);
            SceneTable.Add(Scenes.MODAL, Modal);
            SceneTable.Add(Scenes.BATTLE, Battle);
            SceneTable.Add(Scenes.BEACON, Beacon);
            // A map tile is a quad lying flat, 3 units a side (256 pixels of 0.01171875 units, as MapItem counts).
            SceneTable.Prefab(typeof(MapController), "mapTilePrefab", tile =>
            {
                tile.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
                tile.transform.localScale = new Vector3(3f, 3f, 3f);
            }, typeof(MapTile));
            SceneTable.Prefab(typeof(MapTile), "mapItemPrefab", typeof(MapItem));
        }

        /// <summary>The app root: the app and its startup panels.</summary>
        public static void StartApp()
        {
            SceneTable.Open("App", b =>
            {
                b.Add("App", typeof(RadicalRedemptionApp));
                LoadingPanel loading = b.Add("App/LoadingPanel", typeof(LoadingPanel)).GetComponent<LoadingPanel>();
                GameObject intro = b.Add("App/IntroVideoPanel", typeof(IntroVideoPanel));
                GameObject maintenance = b.Add("App/MaintenancePanel", typeof(MaintenancePanel));
                b.Set(loading, "introVideoPanel", intro.GetComponent<IntroVideoPanel>());
                b.Set(loading, "maintenancePanel", maintenance.GetComponent<MaintenancePanel>());
                foreach (GameObject panel in new[] {
                    loading.gameObject, intro, maintenance,
                    b.Add("App/DisconnectedPanel", typeof(DisconnectedPanel)),
                    b.Add("App/GenuinePanel", typeof(GenuinePanel)) })
                {
                    panel.SetActive(false);
                }
            });
        }

        /// <summary>One build scene alone, without the app (the editor's way of playing one scene).</summary>
        public static void StartScene(string name)
        {
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }

        private static void Auth(SceneBuilder b)
        {
            b.Add(Scenes.AUTH, typeof(AuthScenePage));
            b.Add(Scenes.AUTH + "/LoginMainPanel", typeof(LoginMainPanel)).SetActive(false);
        }

        private static void Bootcamp(SceneBuilder b)
        {
            b.Add(Scenes.BOOTCAMP, typeof(ScenePage));
        }

        // The map root moves so the device stays at the world origin, where the player stands (a root of its own).
        private static void Map(SceneBuilder b)
        {
            MapController map = b.Add(Scenes.MAP, typeof(MapController), typeof(MapScenePage)).GetComponent<MapController>();
            GameObject player = b.Add("Player", typeof(CompassFollower));
            GameObject camera = b.Add("Player/MapCamera", typeof(Camera));
            GameObject avatar = b.Add("Player/Avatar", typeof(CYVANO.MapSystem.Avatar));
            GameObject radar = b.Add("Player/Avatar/Radar", typeof(SpriteRenderer), typeof(DistanceHiding));
            GameObject compass = b.Add(Scenes.MAP + "/Compass", typeof(CYVANO.MapSystem.Compass));
            b.Add(Scenes.MAP + "/MapNotification", typeof(MapNotificationBehaviour));
            map.transform.position = player.transform.position = Vector3.zero;
            player.tag = "Player";
            camera.tag = "MapCamera";
            b.Set(map, "mapCamera", camera);
            b.Set(map, "player", player);
            b.Set(player.GetComponent<CompassFollower>(), "avatar", avatar);
            b.Set(player.GetComponent<CompassFollower>(), "compass", compass);
            b.Set(avatar.GetComponent<CYVANO.MapSystem.Avatar>(), "radar", radar);
            b.Set(radar.GetComponent<DistanceHiding>(), "referenceObject", camera);
        }

        private static void Menu(SceneBuilder b)
        {
            b.Add(Scenes.MENU, typeof(ScenePage));
            HUDPanel hud = b.Add(Scenes.MENU + "/HUDPanel", typeof(HUDPanel)).GetComponent<HUDPanel>();
            b.Set(hud, "userProfileComponent", b.Add(Scenes.MENU + "/HUDPanel/UserProfileComponent", typeof(UserProfileComponent), typeof(Button)));
            b.Set(hud, "menuButton", b.Add(Scenes.MENU + "/HUDPanel/MenuButton", typeof(Button)));
            hud.gameObject.SetActive(false);
        }

        private static void Modal(SceneBuilder b)
        {
            b.Add(Scenes.MODAL, typeof(ScenePage));
            b.Add(Scenes.MODAL + "/AlertModal", typeof(AlertModalPage)).SetActive(false);
        }

        private static void Battle(SceneBuilder b)
        {
            b.Add(Scenes.BATTLE, typeof(BattleScenePage));
        }

        // BeaconScenePage joins the build with issue 6.
        private static void Beacon(SceneBuilder b)
        {
            b.Add(Scenes.BEACON, typeof(ScenePage));
        }
    }
}
