// The build scenes (the engine's scene files are not here): each scene's root objects with their
// page components, and the app root. The host and the tests start the game from this table.
using System;
using System.Collections.Generic;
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
            SceneTable.Prefab(typeof(MenuPanel), "menuItemPrefab", typeof(MenuItemRenderer));
            SceneTable.Prefab(typeof(MenuPanel), "campaignItemPrefab", typeof(CampaignMenuItemRenderer));
            SceneTable.Prefab(typeof(RanksPanel), "rankPrefab", typeof(RankItemRenderer));
            SceneTable.Prefab(typeof(SettingsPanel), "togglePrefab", typeof(Toggle));
            SceneTable.Prefab(typeof(SettingsPanel), "sliderPrefab", typeof(Slider));
            SceneTable.Prefab(typeof(SettingsPanel), "buttonPrefab", typeof(Button));
            SceneTable.Prefab(typeof(LeaderboardPanel), "itemRenderer", typeof(LeaderboardItemRenderer));
            SceneTable.Prefab(typeof(NewsPanel), "itemRenderer", typeof(NewsPageItemRenderer));
            SceneTable.Prefab(typeof(StoryPanel), "storyItemRenderer", typeof(StoryItemRenderer));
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
            foreach (Type page in new[] { typeof(MenuPanel), typeof(ProfilePanel), typeof(RanksPanel), typeof(ArmorPanel), typeof(AccountEditPanel),
                typeof(ContractUnlockedPanel), typeof(SettingsPanel), typeof(LeaderboardPanel), typeof(NewsPanel), typeof(StoryPanel), typeof(StoryDetailPanel) })
            {
                b.Add(Scenes.MENU + "/" + page.Name, page).SetActive(false);
            }
            ProfilePanel profile = b.Add(Scenes.MENU + "/ProfilePanel").GetComponent<ProfilePanel>();
            profile.maleSprite = Resources.Load<Sprite>("AvatarMale");
            profile.femaleSprite = Resources.Load<Sprite>("AvatarFemale");
            // The stories the scene gives StoryPanel (their art is absent: blank sprites).
            b.Add(Scenes.MENU + "/StoryPanel").GetComponent<StoryPanel>().stories = new List<Story> {
                new Story { name = "Chapter One", thumbImage = Resources.Load<Sprite>("ChapterOne") },
                new Story { name = "Chapter Two", thumbImage = Resources.Load<Sprite>("ChapterTwo") } };
        }

        private static void Modal(SceneBuilder b)
        {
            b.Add(Scenes.MODAL, typeof(ScenePage));
            b.Add(Scenes.MODAL + "/AlertModal", typeof(AlertModalPage)).SetActive(false);
            b.Add(Scenes.MODAL + "/ConfirmModal", typeof(ConfirmModalPage)).SetActive(false);
            b.Add(Scenes.MODAL + "/CountrySelectModal", typeof(CountrySelectModalPage)).SetActive(false);
        }
    }
}
