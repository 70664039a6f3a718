// The build scenes (the engine's scene files are not here): each scene's root objects with their
// page components, and the app root. The host and the tests start the game from this table.
using System;
using EngineHost;
using UnityEngine;
using CYVANO;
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
            SceneTable.Prefab(typeof(PanelHeader), "tabPrefab", typeof(Tab), typeof(Button));
            SceneTable.Prefab(typeof(BadgesPanel), "categoryRenderer", typeof(CollectionCategoryRenderer));
            SceneTable.Prefab(typeof(StoreIAPPage), "itemRenderer", typeof(StoreItemRenderer));
            SceneTable.Prefab(typeof(AchievementsPanel), "itemRenderer", typeof(AchievementGroupItemRenderer));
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
            // Row prefabs whose buttons and labels the filler would split from the objects the rows show and hide.
            b.Add(Scenes.MENU + "/Prefabs").SetActive(false);
            const string row = Scenes.MENU + "/Prefabs/InventoryItemRenderer";
            var inventoryRow = b.Add(row, typeof(InventoryItemRenderer)).GetComponent<InventoryItemRenderer>();
            GameObject purchase = b.Add(row + "/ItemPurchase", typeof(Button)), consume = b.Add(row + "/ItemConsume", typeof(Button));
            b.Set(inventoryRow, "purchaseButtonGO", purchase);
            b.Set(inventoryRow, "purchaseButton", purchase);
            b.Set(inventoryRow, "consumeButtonGO", consume);
            b.Set(inventoryRow, "consumeButton", consume);
            var badgeRow = b.Add(Scenes.MENU + "/Prefabs/CollectionItemRenderer", typeof(CollectionItemRenderer)).GetComponent<CollectionItemRenderer>();
            b.Set(badgeRow, "inventoryLabel", b.Add(Scenes.MENU + "/Prefabs/CollectionItemRenderer/LabelArrowSolid", typeof(Image)));
            b.Set(badgeRow, "inventoryAmount", b.Add(Scenes.MENU + "/Prefabs/CollectionItemRenderer/LabelArrowSolid/InventoryAmount", typeof(Text)));

            const string view = "PanelContent/Scroll View";
            InventoryPanel inventory = Panel<InventoryPanel>(b, "InventoryPanel", "PanelHeaderTabs");
            Part(b, inventory, "scrollView", view, typeof(ScrollRect));
            Part(b, inventory, "scrollRect", view);
            Part(b, inventory, "currencyText", "Wallet/CurrencyText", typeof(Text));
            foreach (var (field, tab) in new[] { ("energyPanel", "Energy"), ("luresPanel", "Lures") })
                b.Set(Part(b, inventory, field, view + "/Viewport/" + tab, typeof(InventorySubPanel)).GetComponent<InventorySubPanel>(), "itemRenderer", inventoryRow);

            CollectionPanel collection = Panel<CollectionPanel>(b, "CollectionPanel", "PanelHeaderTabs");
            Part(b, collection, "scrollView", view, typeof(ScrollRect));
            Part(b, collection, "scrollRect", view);
            b.Set(Part(b, collection, "badgesPanel", view + "/Viewport/Badges", typeof(BadgesPanel)).GetComponent<BadgesPanel>(), "itemRenderer", badgeRow);
            b.Set(Part(b, collection, "exclusivesPanel", view + "/Viewport/Exclusives", typeof(ExclusivesPanel)).GetComponent<ExclusivesPanel>(), "itemRenderer", badgeRow);

            b.Add(Scenes.MENU + "/StorePanel", typeof(StoreIAPPage)).SetActive(false);
            Part(b, Panel<AchievementsPanel>(b, "AchievementsPanel", "PanelHeader"), "content", view + "/Viewport/Content");
            Part(b, Panel<AchievementDetailPanel>(b, "AchievementDetailPanel", "PanelHeader"), "content", view + "/Viewport/Content");
        }

        /// <summary>An inactive menu page with the header, content and footer its OnViewPreLoad looks up.</summary>
        private static T Panel<T>(SceneBuilder b, string name, string header) where T : Component
        {
            GameObject go = b.Add(Scenes.MENU + "/" + name, typeof(T));
            go.SetActive(false);
            T page = go.GetComponent<T>();
            Part(b, page, "panelHeader", header, typeof(PanelHeader));
            Part(b, page, "panelContent", "PanelContent");
            Part(b, page, "panelFooter", "PanelFooter", typeof(PanelFooter));
            return page;
        }

        /// <summary>The object at PATH under a menu page, set into the page's field.</summary>
        private static GameObject Part(SceneBuilder b, Component page, string field, string path, params Type[] components)
        {
            GameObject go = b.Add(Scenes.MENU + "/" + page.name + "/" + path, components);
            b.Set(page, field, go);
            return go;
        }

        private static void Modal(SceneBuilder b)
        {
            b.Add(Scenes.MODAL, typeof(ScenePage));
            b.Add(Scenes.MODAL + "/AlertModal", typeof(AlertModalPage)).SetActive(false);
            b.Add(Scenes.MODAL + "/ConfirmModal", typeof(ConfirmModalPage)).SetActive(false);
        }
    }
}
