// The build scenes (the engine's scene files are not here): each scene's root objects with their
// page components, and the app root. The host and the tests start the game from this table.
using System;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using CYVANO;
using CYVANO.BeaconSystem;
using CYVANO.Common.Behaviours;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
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
            SceneTable.Add(Scenes.BEACON, Beacon);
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

        private static void Map(SceneBuilder b)
        {
            b.Add(Scenes.MAP, typeof(ScenePage));
        }

        private static void Menu(SceneBuilder b)
        {
            b.Add(Scenes.MENU, typeof(ScenePage));
        }

        private static void Modal(SceneBuilder b)
        {
            b.Add(Scenes.MODAL, typeof(ScenePage));
            b.Add(Scenes.MODAL + "/AlertModal", typeof(AlertModalPage)).SetActive(false);
        }

        private static void Beacon(SceneBuilder b)
        {
            string r = Scenes.BEACON + "/", ui = r + "BeaconPanel/";
            BeaconScenePage page = b.Add(Scenes.BEACON, typeof(BeaconScenePage), typeof(BeaconController)).GetComponent<BeaconScenePage>();
            BeaconController c = page.GetComponent<BeaconController>();
            b.Set(page, "beaconController", c);
            b.Add(r + "BeaconCamera", typeof(Camera));
            // CameraSystem is internal to the game; it is looked up by name.
            b.Set(c, "cameraSystem", b.Add(r + "CameraSystem", typeof(Camera), typeof(BeaconController).Assembly.GetType("CYVANO.BeaconSystem.CameraSystem")));
            b.Set(c, "cameraSystemAR", b.Add(r + "CameraSystemAR", typeof(Camera), typeof(CameraSystemAR)));
            b.Set(c, "projectorAR", b.Add(r + "CameraSystemAR/Projector", typeof(RawImage)));
            b.Set(c, "beaconControl", b.Add(r + "BeaconModel", typeof(BeaconModel), typeof(BeaconControl)));

            b.Add(r + "BeaconPanel", typeof(BeaconPanelCtrl));
            BeaconEnergyBar bar = b.Add(ui + "BeaconEnergyBar", typeof(BeaconEnergyBar)).GetComponent<BeaconEnergyBar>();
            for (int i = 0; i < 3; i++) bar.energyBarImages.Add(b.Add(ui + "BeaconEnergyBar/Bar" + i, typeof(Image)).GetComponent<Image>());
            b.Set(c, "beaconEnergyBar", bar);
            UserEnergyBar user = b.Add(ui + "UserEnergyBar", typeof(UserEnergyBar)).GetComponent<UserEnergyBar>();
            b.Set(user, "energyBarFill", b.Add(ui + "UserEnergyBar/Fill", typeof(Image)));
            b.Set(user, "energyBarRectTransform", user.transform);
            b.Set(user, "energyFillRectTransform", user.transform.Find("Fill"));
            b.Set(c, "userEnergyBar", user);
            b.Set(c, "energyResultDisplay", b.Add(ui + "EnergyResultDisplay", typeof(Text), typeof(EnergyResultDisplay)));
            ArToggle ar = b.Add(ui + "ArToggle", typeof(ArToggle)).GetComponent<ArToggle>();
            b.Set(ar, "handle", b.Add(ui + "ArToggle/Handle", typeof(Image), typeof(Button)));
            b.Set(ar, "stateText", b.Add(ui + "ArToggle/StateText", typeof(Text)));
            ar.stateText.text = "AR";
            b.Set(c, "arToggle", ar);
            b.Set(c, "leaveBeaconButton", b.Add(ui + "LeaveButton", typeof(Button)));
        }
    }
}
