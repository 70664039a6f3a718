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
                // The notices of the panels that have no members of their own.
                Notice(b, "App/MaintenancePanel", "DOWN FOR MAINTENANCE");
                Notice(b, "App/DisconnectedPanel", "NO CONNECTION TO THE SERVER");
                Notice(b, "App/GenuinePanel", "THIS COPY OF THE GAME IS NOT GENUINE");
                foreach (GameObject panel in new[] {
                    loading.gameObject, intro, maintenance,
                    b.Add("App/DisconnectedPanel", typeof(DisconnectedPanel)),
                    b.Add("App/GenuinePanel", typeof(GenuinePanel)) })
                {
                    panel.SetActive(false);
                }
            });
        }

        private static void Notice(SceneBuilder b, string panel, string text)
        {
            b.Add(panel + "/Notice", typeof(Text)).GetComponent<Text>().text = text;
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
    }
}
