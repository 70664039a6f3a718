// The build scenes (the engine's scene files are not here): each scene's root objects with their
// page components, and the app root. The host and the tests start the game from this table.
using System;
using EngineHost;
using UnityEngine;
using CYVANO;
using CYVANO.BattleSystem;
using CYVANO.Common.Behaviours;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.UI;
using CYVANO.UI.Modals;
using UnityEngine.UI;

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
            SceneTable.Prefab(typeof(RewardModalPage), "itemRenderer", typeof(RewardItemRenderer));
            SceneTable.Prefab(typeof(InventorySubPanel), "itemRenderer", typeof(InventoryItemRenderer));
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
            b.Add(Scenes.MENU + "/InventoryPanel", typeof(InventoryPanel)).SetActive(false);
        }

        private static void Modal(SceneBuilder b)
        {
            string m = Scenes.MODAL + "/";
            b.Add(Scenes.MODAL, typeof(ScenePage));
            b.Add(m + "AlertModal", typeof(AlertModalPage)).SetActive(false);
            b.Add(m + "DialogModal", typeof(DialogModalPage)).SetActive(false);
            b.Add(m + "ConfirmModal", typeof(ConfirmModalPage)).SetActive(false);
            b.Add(m + "RewardModal", typeof(RewardModalPage)).SetActive(false);
            ServerErrorModalPage error = b.Add(m + "ServerErrorModal", typeof(ServerErrorModalPage)).GetComponent<ServerErrorModalPage>();
            b.Set(error, "alertText", b.Add(m + "ServerErrorModal/alertText", typeof(Text)));
            error.alertText.text = "Server error";
            error.gameObject.SetActive(false);
            b.Add(m + "VideoModal", typeof(VideoModalPage)).SetActive(false);
        }

        /// <summary>The battle: its controller, cameras, badge pivots, reticle, attack wheel and interface.</summary>
        private static void Battle(SceneBuilder b)
        {
            string r = Scenes.BATTLE + "/";
            BattleScenePage page = b.Add(Scenes.BATTLE, typeof(BattleScenePage)).GetComponent<BattleScenePage>();
            BattleController c = b.Add(r + "BattleController", typeof(BattleController)).GetComponent<BattleController>();
            b.Set(page, "battleController", c);
            b.Set(c, "cameraSystem", b.Add(r + "CameraSystem", typeof(Camera), typeof(CameraSystem)));
            b.Set(c, "cameraSystemAR", b.Add(r + "CameraSystemAR", typeof(Camera), typeof(CameraSystemAR)));
            b.Set(c, "cameraSystemARScript", c.cameraSystemAR);
            b.Set(c, "projectorAR", b.Add(r + "CameraSystemAR/Projector", typeof(RawImage)));
            b.Set(c, "badgePivot", b.Add(r + "BadgePivot"));
            b.Set(c, "badgeContainer", b.Add(r + "BadgePivot/BadgeContainer"));
            b.Set(c, "blastContainer", b.Add(r + "BlastContainer"));
            b.Add(r + "BlastContainer/SpriteEffect", typeof(SpriteRenderer), typeof(SpriteEffect));
            b.Set(c, "reticlePivot", b.Add(r + "ReticlePivot"));
            b.Set(c, "reticle", b.Add(r + "ReticlePivot/Reticle", typeof(Reticle)));

            string wheel = r + "BattleButtons2/Wheel/";
            BattleButtons2 buttons = b.Add(r + "BattleButtons2", typeof(BattleButtons2)).GetComponent<BattleButtons2>();
            b.Set(c, "battleButtons", buttons);
            b.Set(buttons, "buttonsCamera", b.Add(r + "BattleButtons2/BattleButton2Camera", typeof(Camera)));
            b.Set(buttons, "wheel", b.Add(r + "BattleButtons2/Wheel"));
            foreach (string type in new[] { "low", "mid", "high" })
            {
                string button = wheel + char.ToUpper(type[0]) + type.Substring(1);
                b.Set(c, type + "Button", b.Add(button + "/Button", typeof(SpriteRenderer), typeof(BoxCollider), typeof(Button), typeof(ButtonLongPress)));
                b.Set(c, type + "ButtonCharge", b.Add(button + "/Charge", typeof(SpriteRenderer), typeof(BattleButtons2Charge)));
                b.Add(button + "/Charge/ChargeAdd", typeof(SpriteRenderer), typeof(BattleButtons2Charge));
            }

            string ui = r + "BattlePanel/BattleInterface/";
            b.Add(r + "BattlePanel", typeof(BattlePanelCtrl));
            b.Set(c, "battleInterface", b.Add(r + "BattlePanel/BattleInterface", typeof(CanvasGroup), typeof(BattleInterfaceManager)));
            BadgeEnergyBar bar = b.Add(ui + "BadgeEnergyBar", typeof(BadgeEnergyBar)).GetComponent<BadgeEnergyBar>();
            for (int i = 0; i < 3; i++) bar.energyBarImages.Add(b.Add(ui + "BadgeEnergyBar/Bar" + i, typeof(Image)).GetComponent<Image>());
            b.Set(c, "badgeEnergyBar", bar);
            UserEnergyBar user = b.Add(ui + "UserEnergyBar", typeof(UserEnergyBar)).GetComponent<UserEnergyBar>();
            b.Set(user, "energyBarFill", b.Add(ui + "UserEnergyBar/Fill", typeof(Image)));
            b.Set(user, "energyBarRectTransform", user.transform);
            b.Set(user, "energyFillRectTransform", user.transform.Find("Fill"));
            b.Set(c, "userEnergyBar", user);
            b.Set(c, "attackResultDisplay", b.Add(ui + "AttackResultDisplay", typeof(Text), typeof(AttackResultDisplay)));
            b.Set(c, "energyResultDisplay", b.Add(ui + "EnergyResultDisplay", typeof(Text), typeof(EnergyResultDisplay)));
            b.Set(c, "badgeDirectionalIndictator", b.Add(ui + "BadgeDirectionIndicator", typeof(BadgeDirectionIndicator)));
            ArToggle ar = b.Add(ui + "ArToggle", typeof(Button), typeof(ArToggle)).GetComponent<ArToggle>();
            b.Set(ar, "button", ar.gameObject);
            b.Set(ar, "handle", b.Add(ui + "ArToggle/CameraToggle", typeof(Image)));
            b.Set(ar, "stateText", b.Add(ui + "ArToggle/ARStateText", typeof(Text)));
            ar.stateText.text = "AR";
            b.Set(c, "toggleARButton", ar.gameObject);
            b.Set(c, "leaveBattleButton", b.Add(ui + "LeaveButton", typeof(Button)));
            b.Set(c, "inventoryOpenButton", b.Add(ui + "InventoryButton", typeof(Button)));
        }
    }
}
