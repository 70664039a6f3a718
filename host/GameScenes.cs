// The build scenes (the engine's scene files are not here): each scene's root objects with their
// page components, and the app root. The host and the tests start the game from this table.
using System;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using CYVANO;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.UI;
using CYVANO.UI.Modals;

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

        /// <summary>One build scene alone, without the app (the editor's way of playing one scene); the name is a
        /// Scenes constant's name (AUTH) or a scene's name (Auth).</summary>
        public static void StartScene(string name)
        {
            System.Reflection.FieldInfo constant = typeof(Scenes).GetField(name);
            if (constant != null) name = (string)constant.GetValue(null);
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
            SellLayout(b, Scenes.MENU + "/SellPanel", typeof(SellPanelController));
            GameObject detail = b.Add(Scenes.MENU + "/StoreDetailPanel", typeof(StoreDetailPanelController));
            b.Add(Scenes.MENU + "/StoreDetailPanel/Wallet/Text", typeof(Text)).GetComponent<Text>().text = "250";
            b.Set(detail.GetComponent<StoreDetailPanelController>(), "goBuyButton", b.Add(Scenes.MENU + "/StoreDetailPanel/ButtonBuy", typeof(Button)));
            detail.SetActive(false);
        }

        private static void Modal(SceneBuilder b)
        {
            b.Add(Scenes.MODAL, typeof(ScenePage));
            b.Add(Scenes.MODAL + "/AlertModal", typeof(AlertModalPage)).SetActive(false);
            foreach (Type page in new[] { typeof(LevelUpModalPage), typeof(LoadingModalPage), typeof(ProductModalPage) })
            {
                b.Add(Scenes.MODAL + "/" + page.Name.Replace("Page", ""), page).SetActive(false);
            }
            AlertLayout(b, "ConnectivityModal", typeof(ConnectivityModalPage), "");
            AlertLayout(b, "OutOfEnergyModal", typeof(OutOfEnergyModalPage), "You are out of energy");
            AlertLayout(b, "VelocityModal", typeof(VelocityModalPage), "You are moving too fast");
            GameObject services = b.Add(Scenes.MODAL + "/ServicesModal", typeof(ServicesModalPage));
            foreach (string[] body in new[] { new[] { "Location", "Turn on location services" }, new[] { "Camera", "Allow the camera" } })
            {
                b.Add(Scenes.MODAL + "/ServicesModal/Panel/Body/" + body[0] + "/Text", typeof(Text)).GetComponent<Text>().text = body[1];
                b.Add(Scenes.MODAL + "/ServicesModal/Panel/Body/" + body[0]).SetActive(false);
            }
            services.SetActive(false);
            SellLayout(b, Scenes.MODAL + "/SellModal", typeof(SellModalPage));
        }

        /// <summary>An alert modal: its text (authored, or set from the data) on the panel the code sizes to it.</summary>
        private static void AlertLayout(SceneBuilder b, string name, Type type, string text)
        {
            string path = Scenes.MODAL + "/" + name;
            GameObject modal = b.Add(path, type);
            b.Set(modal.GetComponent(type), "alertImage", b.Add(path + "/AlertContainer/AlertPanel", typeof(Image)));
            GameObject alert = b.Add(path + "/AlertContainer/AlertPanel/AlertText", typeof(Text));
            alert.GetComponent<Text>().text = text;
            b.Set(modal.GetComponent(type), "alertText", alert);
            modal.SetActive(false);
        }

        /// <summary>The sell/recharge panel: both footers (found by path while it wakes) and the wallet, whose
        /// labels hold the numbers the code reads.</summary>
        private static void SellLayout(SceneBuilder b, string path, Type type)
        {
            GameObject page = b.Add(path, type);
            b.Add(path + "/DetailContainer/InfoPanel/PanelFooter/SellFooter");
            b.Add(path + "/DetailContainer/InfoPanel/PanelFooter/RechargeFooter/Text_EnergyPoints", typeof(Text)).GetComponent<Text>().text = "0";
            b.Add(path + "/Wallet/Text", typeof(Text)).GetComponent<Text>().text = "250";
            b.Set(page.GetComponent(type), "goWallet", b.Add(path + "/Wallet"));
            page.SetActive(false);
        }
    }
}
