// The build scenes (the engine's scene files are not here): each scene's root objects with their
// page components, and the app root. The host and the tests start the game from this table.
using System;
using System.Collections.Generic;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using CYVANO;
using CYVANO.BattleSystem;
using CYVANO.BattleSystem.Bootcamp;
using CYVANO.Common.Behaviours;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.Navigation;
using CYVANO.MapSystem;
using CYVANO.UI;
using CYVANO.UI.Modals;
using Beacons = CYVANO.BeaconSystem;

namespace Host
{
    /// <summary>
    /// Builds the game's scenes in code. Declare fills SceneTable with one builder method per scene
    /// constant. It also names, for each owner type's prefab field, the components that prefab
    /// object carries, plus a setup step that gives the map tile its pose. Each builder gets a
    /// SceneBuilder and lays out objects by slash paths: b.Add adds components and b.Set wires
    /// serialized fields, mostly through Ref, which does both and returns the object so calls can
    /// chain. StartApp opens the app root the same way, and StartScene loads one scene additively
    /// by constant or scene name.
    /// </summary>
    public static class GameScenes
    {
        public static void Declare()
        {
            // The table is cleared first, then each Scenes constant is paired with the builder
            // method below that lays out that scene's objects.
            SceneTable.Clear();
            SceneTable.Add(Scenes.AUTH, Auth);
            SceneTable.Add(Scenes.BOOTCAMP, Bootcamp);
            SceneTable.Add(Scenes.MAP, Map);
            SceneTable.Add(Scenes.MENU, Menu);
            SceneTable.Add(Scenes.MODAL, Modal);
            SceneTable.Add(Scenes.BATTLE, Battle);
            SceneTable.Add(Scenes.BEACON, Beacon);
            // Each Prefab line names an owner type, the field on it that holds a prefab, and the
            // components that prefab object carries; MenuPanel has two such fields, each with its
            // own renderer type.
            SceneTable.Prefab(typeof(MenuPanel), "menuItemPrefab", typeof(MenuItemRenderer));
            SceneTable.Prefab(typeof(MenuPanel), "campaignItemPrefab", typeof(CampaignMenuItemRenderer));
            SceneTable.Prefab(typeof(RanksPanel), "rankPrefab", typeof(RankItemRenderer));
            SceneTable.Prefab(typeof(SettingsPanel), "togglePrefab", typeof(Toggle));
            SceneTable.Prefab(typeof(SettingsPanel), "sliderPrefab", typeof(Slider));
            SceneTable.Prefab(typeof(SettingsPanel), "buttonPrefab", typeof(Button));
            SceneTable.Prefab(typeof(LeaderboardPanel), "itemRenderer", typeof(LeaderboardItemRenderer));
            SceneTable.Prefab(typeof(NewsPanel), "itemRenderer", typeof(NewsPageItemRenderer));
            SceneTable.Prefab(typeof(StoryPanel), "storyItemRenderer", typeof(StoryItemRenderer));
            // The tab prefab carries two components, Tab and Button, so one tab object holds both.
            SceneTable.Prefab(typeof(PanelHeader), "tabPrefab", typeof(Tab), typeof(Button));
            SceneTable.Prefab(typeof(BadgesPanel), "categoryRenderer", typeof(CollectionCategoryRenderer));
            SceneTable.Prefab(typeof(StoreIAPPage), "itemRenderer", typeof(StoreItemRenderer));
            SceneTable.Prefab(typeof(AchievementsPanel), "itemRenderer", typeof(AchievementGroupItemRenderer));
            // A map tile is a quad lying flat, 3 units a side (256 pixels of 0.01171875 units, as MapItem counts).
            SceneTable.Prefab(typeof(MapController), "mapTilePrefab", tile =>
            {
                // The setup runs on the tile object: a 90° turn about X lays the quad, which faces
                // along Z, onto the XZ ground plane.
                tile.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
                tile.transform.localScale = new Vector3(3f, 3f, 3f);
            }, typeof(MapTile));
            // Items sit one level lower: the MapTile component, not the controller, owns the
            // mapItemPrefab field, so the prefab chain runs MapController, tile, item.
            SceneTable.Prefab(typeof(MapTile), "mapItemPrefab", typeof(MapItem));
            SceneTable.Prefab(typeof(RewardModalPage), "itemRenderer", typeof(RewardItemRenderer));
        }

        /// <summary>The app root: the app and its startup panels.</summary>
        public static void StartApp()
        {
            // The app root is built like a scene: the lambda lays out its objects through the same
            // SceneBuilder calls.
            SceneTable.Open("App", b =>
            {
                b.Add("App", typeof(RadicalRedemptionApp));
                // The loading panel owns the intro and maintenance references, so it is fetched as
                // a component before the two Ref calls that write into its fields.
                LoadingPanel loading = b.Add("App/LoadingPanel", typeof(LoadingPanel)).GetComponent<LoadingPanel>();
                GameObject intro = Ref(b, loading, "introVideoPanel", "App/IntroVideoPanel", typeof(IntroVideoPanel));
                GameObject maintenance = Ref(b, loading, "maintenancePanel", "App/MaintenancePanel", typeof(MaintenancePanel));
                // The notices of the panels that have no members of their own.
                Notice(b, "App/MaintenancePanel", "DOWN FOR MAINTENANCE");
                Notice(b, "App/DisconnectedPanel", "NO CONNECTION TO THE SERVER");
                Notice(b, "App/GenuinePanel", "THIS COPY OF THE GAME IS NOT GENUINE");
                // Every startup panel, the loading panel included, begins inactive; the
                // disconnected and genuine panels get their components here, after their Notice
                // lines already added text objects under the same paths.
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
            // Adds a child named Notice with a Text under the panel path and writes the message
            // into it, e.g. App/GenuinePanel gets App/GenuinePanel/Notice.
            b.Add(panel + "/Notice", typeof(Text)).GetComponent<Text>().text = text;
        }

        /// <summary>One build scene alone, without the app (the editor's way of playing one scene); the name is a
        /// Scenes constant's name (AUTH) or a scene's name (Auth).</summary>
        public static void StartScene(string name)
        {
            // GetField finds only a public field of Scenes with exactly this name; for AUTH its
            // value replaces the argument, while any other name, such as Auth, passes through
            // unchanged.
            System.Reflection.FieldInfo constant = typeof(Scenes).GetField(name);
            if (constant != null) name = (string)constant.GetValue(null);
            // Additive mode keeps every scene already loaded rather than replacing them.
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name, UnityEngine.SceneManagement.LoadSceneMode.Additive);
        }

        private static void Auth(SceneBuilder b)
        {
            b.Add(Scenes.AUTH, typeof(AuthScenePage));
            // The login panel is built under the auth page but starts hidden.
            b.Add(Scenes.AUTH + "/LoginMainPanel", typeof(LoginMainPanel)).SetActive(false);
        }

        /// <summary>The practice battle (target, reticle, attack button on the button wheel) and the bootcamp's panels.</summary>
        private static void Bootcamp(SceneBuilder b)
        {
            // battle is the prefix for the practice battle's objects, all of which sit under the
            // bootcamp root.
            const string root = Scenes.BOOTCAMP, battle = root + "/Battle";
            var page = b.Add(root, typeof(BootcampBattleScenePage)).GetComponent<BootcampBattleScenePage>();
            // The references chain owner to owner: the page holds the controller, the controller
            // the target, the target its pivot, each reached through the component on the object
            // Ref returns.
            var controller = Ref(b, page, "battleController", battle, typeof(BootcampBattleController)).GetComponent<BootcampBattleController>();
            var target = Ref(b, controller, "targetModel", battle + "/Target", typeof(TargetModel)).GetComponent<TargetModel>();
            Ref(b, target, "pivot", battle + "/Target/Pivot");
            // The wheel is added under the pivot with TargetWheelRotate and is not assigned to any
            // field.
            b.Add(battle + "/Target/Pivot/Wheel", typeof(TargetWheelRotate));
            var shots = Ref(b, controller, "shotsIndicator", battle + "/Target/Shots", typeof(ShotsIndicator)).GetComponent<ShotsIndicator>();
            shots.inactiveSprite = Resources.Load<Sprite>("shot_inactive");
            shots.activeSprite = Resources.Load<Sprite>("shot_active");
            // Five images, Shot1 to Shot5, are appended to the indicator's shots list in that
            // order, so index 0 is Shot1.
            for (int i = 1; i <= 5; i++) shots.shots.Add(b.Add(battle + "/Target/Shots/Shot" + i, typeof(Image)).GetComponent<Image>());
            Ref(b, controller, "reticle", battle + "/Reticle", typeof(Reticle));
            Ref(b, controller, "battleButtons", battle + "/BattleButtons", typeof(BattleButtons2));
            // The attack button carries sprite, collider, Button and ButtonLongPress, the same set
            // the battle scene gives its low, mid and high buttons.
            Ref(b, controller, "attackButton", battle + "/BattleButtons/Wheel/Attack/Button",
                typeof(SpriteRenderer), typeof(BoxCollider), typeof(Button), typeof(ButtonLongPress));

            // Each of these panels is placed under the root by its type name, e.g. Map03Panel at
            // root + "/Map03Panel", with no fields wired.
            foreach (Type panel in new[] { typeof(Map01Panel), typeof(Map02Panel), typeof(Map03Panel), typeof(Map04Panel), typeof(Map05Panel), typeof(BootcampEndPanel) })
                b.Add(root + "/" + panel.Name, panel);
            // The begin and account-complete panels are added inline and their submitButton fields
            // wired at once; the two buttons sit at different depths, Panel/Footer versus Panel.
            Ref(b, b.Add(root + "/BootcampBeginPanel", typeof(BootcampBeginPanel)).GetComponent<BootcampBeginPanel>(),
                "submitButton", root + "/BootcampBeginPanel/Panel/Footer/SubmitButton", typeof(Button));
            Ref(b, b.Add(root + "/AccountCompletePanel", typeof(AccountCompletePanel)).GetComponent<AccountCompletePanel>(),
                "submitButton", root + "/AccountCompletePanel/Panel/SubmitButton", typeof(Button));

            // Names in these paths contain spaces, such as Horizontal Scroll Snap; the host's
            // lookup joins command words back together to reach them.
            string path = root + "/ChoosePathPanel", snap = path + "/Panel/Horizontal Scroll Snap";
            var choose = b.Add(path, typeof(ChoosePathPanel)).GetComponent<ChoosePathPanel>();
            Ref(b, choose, "scrollSnap", snap, typeof(HorizontalScrollSnap));
            Ref(b, choose, "premiumPanel", snap + "/Content/Panel Premium", typeof(PremiumPanel));
            Ref(b, choose, "freePanel", snap + "/Content/Panel Free", typeof(FreePanel));
            Ref(b, choose, "submitButton", path + "/Footer/SubmitButton", typeof(Button));

            path = root + "/AccountCreatePanel";
            string content = path + "/Scroll View/Viewport/Content";
            var create = b.Add(path, typeof(AccountCreatePanel)).GetComponent<AccountCreatePanel>();
            // The content object gets a CanvasGroup and is the base path for every field in the
            // table below.
            Ref(b, create, "content", content, typeof(CanvasGroup));
            // Each tuple is field name, path under content, and the component that object carries;
            // Transform marks a plain object, e.g. nicknameField is content/NicknameField with no
            // UI component added.
            foreach (var (field, child, type) in new[] {
                ("genderText", "GenderField/Text", typeof(Text)), ("maleToggle", "GenderField/HGroup/MaleToggle", typeof(Toggle)),
                ("femaleToggle", "GenderField/HGroup/FemaleToggle", typeof(Toggle)), ("nicknameField", "NicknameField", typeof(Transform)),
                ("nicknameText", "NicknameField/Text", typeof(Text)), ("nicknameInput", "NicknameField/InputField", typeof(InputField)),
                ("nicknameButton", "NicknameField/CatchFocusButton", typeof(Button)), ("emailField", "EmailField", typeof(Transform)),
                ("emailText", "EmailField/Text", typeof(Text)), ("emailInput", "EmailField/InputField", typeof(InputField)),
                ("emailButton", "EmailField/CatchFocusButton", typeof(Button)), ("countryText", "CountryField/Text", typeof(Text)),
                ("countryDropdown", "CountryField/Dropdown", typeof(Dropdown)), ("submitDisabledButton", "Footer/SubmitButtonDisabled", typeof(Button)),
                ("submitEnabledButton", "Footer/SubmitButtonEnabled", typeof(Button)) })
            {
                Ref(b, create, field, content + "/" + child, type);
            }
            // Only the enabled submit button is hidden, leaving the disabled one showing; this
            // reads the field Ref just set, so it must follow the loop.
            create.submitEnabledButton.gameObject.SetActive(false);
            // The true argument makes GetComponentsInChildren include inactive objects, so every
            // CanvasPage under the bootcamp page is switched off, whether or not it was already
            // hidden.
            foreach (CanvasPage panel in page.GetComponentsInChildren<CanvasPage>(true)) panel.gameObject.SetActive(false);
        }

        /// <summary>Adds the object at PATH with its components and assigns it to the owner's field.</summary>
        private static GameObject Ref(SceneBuilder b, Component owner, string field, string path, params Type[] components)
        {
            // The added object is returned so callers can chain GetComponent or pass it to another
            // Set, as the menu's row buttons do.
            GameObject go = b.Add(path, components);
            b.Set(owner, field, go);
            return go;
        }

        // The map root moves so the device stays at the world origin, where the player stands (a root of its own).
        private static void Map(SceneBuilder b)
        {
            // One object carries both the map controller and the scene page.
            MapController map = b.Add(Scenes.MAP, typeof(MapController), typeof(MapScenePage)).GetComponent<MapController>();
            // The player path has no scene prefix, so it is a separate root while still assigned
            // to the controller's player field.
            CompassFollower player = Ref(b, map, "player", "Player", typeof(CompassFollower)).GetComponent<CompassFollower>();
            GameObject camera = Ref(b, map, "mapCamera", "Player/MapCamera", typeof(Camera));
            var avatar = Ref(b, player, "avatar", "Player/Avatar", typeof(CYVANO.MapSystem.Avatar)).GetComponent<CYVANO.MapSystem.Avatar>();
            // The radar's DistanceHiding is given the map camera object as its referenceObject.
            b.Set(Ref(b, avatar, "radar", "Player/Avatar/Radar", typeof(SpriteRenderer), typeof(DistanceHiding)).GetComponent<DistanceHiding>(), "referenceObject", camera);
            // The compass sits under the map root yet is a field of the player's CompassFollower.
            Ref(b, player, "compass", Scenes.MAP + "/Compass", typeof(CYVANO.MapSystem.Compass));
            b.Add(Scenes.MAP + "/MapNotification", typeof(MapNotificationBehaviour));
            // The chained assignment sets the player first and then the map root, both to the
            // origin.
            map.transform.position = player.transform.position = Vector3.zero;
            player.gameObject.tag = "Player";
            camera.tag = "MapCamera";
        }

        private static void Menu(SceneBuilder b)
        {
            b.Add(Scenes.MENU, typeof(ScenePage));
            HUDPanel hud = b.Add(Scenes.MENU + "/HUDPanel", typeof(HUDPanel)).GetComponent<HUDPanel>();
            // The profile component also gets a Button, so the HUD holds two buttons; both fields
            // are wired before the HUD is hidden.
            Ref(b, hud, "userProfileComponent", Scenes.MENU + "/HUDPanel/UserProfileComponent", typeof(UserProfileComponent), typeof(Button));
            Ref(b, hud, "menuButton", Scenes.MENU + "/HUDPanel/MenuButton", typeof(Button));
            hud.gameObject.SetActive(false);
            // Each page is named by its type and hidden, e.g. typeof(NewsPanel) lands at
            // Scenes.MENU + "/NewsPanel".
            foreach (Type page in new[] { typeof(MenuPanel), typeof(ProfilePanel), typeof(RanksPanel), typeof(ArmorPanel), typeof(AccountEditPanel),
                typeof(ContractUnlockedPanel), typeof(SettingsPanel), typeof(LeaderboardPanel), typeof(NewsPanel), typeof(StoryPanel), typeof(StoryDetailPanel) })
            {
                b.Add(Scenes.MENU + "/" + page.Name, page).SetActive(false);
            }
            // Adding the ProfilePanel path again with no components reaches the page the loop
            // made, so its ProfilePanel component is there to take the two sprites.
            ProfilePanel profile = b.Add(Scenes.MENU + "/ProfilePanel").GetComponent<ProfilePanel>();
            profile.maleSprite = Resources.Load<Sprite>("AvatarMale");
            profile.femaleSprite = Resources.Load<Sprite>("AvatarFemale");
            // The stories the scene gives StoryPanel (their art is absent: blank sprites).
            b.Add(Scenes.MENU + "/StoryPanel").GetComponent<StoryPanel>().stories = new List<Story> {
                new Story { name = "Chapter One", thumbImage = Resources.Load<Sprite>("ChapterOne") },
                new Story { name = "Chapter Two", thumbImage = Resources.Load<Sprite>("ChapterTwo") } };

            // Row prefabs whose buttons and labels the filler would split from the objects the rows show and hide.
            b.Add(Scenes.MENU + "/Prefabs").SetActive(false);
            // row and badge are the prefab rows that the inventory and collection subpanels
            // receive as their itemRenderer further down.
            const string row = Scenes.MENU + "/Prefabs/InventoryItemRenderer", badge = Scenes.MENU + "/Prefabs/CollectionItemRenderer";
            var inventoryRow = b.Add(row, typeof(InventoryItemRenderer)).GetComponent<InventoryItemRenderer>();
            // Ref stores the ItemPurchase object in purchaseButtonGO and returns it, and Set
            // writes that same object into purchaseButton, so two fields point at one object;
            // consume is wired the same way.
            b.Set(inventoryRow, "purchaseButton", Ref(b, inventoryRow, "purchaseButtonGO", row + "/ItemPurchase", typeof(Button)));
            b.Set(inventoryRow, "consumeButton", Ref(b, inventoryRow, "consumeButtonGO", row + "/ItemConsume", typeof(Button)));
            var badgeRow = b.Add(badge, typeof(CollectionItemRenderer)).GetComponent<CollectionItemRenderer>();
            Ref(b, badgeRow, "inventoryLabel", badge + "/LabelArrowSolid", typeof(Image));
            Ref(b, badgeRow, "inventoryAmount", badge + "/LabelArrowSolid/InventoryAmount", typeof(Text));

            string view = Scenes.MENU + "/InventoryPanel/PanelContent/Scroll View";
            // Panel hides the page and wires its content and footer before the scroll view is
            // attached.
            InventoryPanel inventory = Panel<InventoryPanel>(b, "InventoryPanel");
            Ref(b, inventory, "scrollView", view, typeof(ScrollRect));
            // scrollRect gets the same Scroll View object as scrollView; this Ref adds no
            // component, since the line above already added the ScrollRect.
            Ref(b, inventory, "scrollRect", view);
            Ref(b, inventory, "currencyText", Scenes.MENU + "/InventoryPanel/Wallet/CurrencyText", typeof(Text));
            // Two subpanels, Energy and Lures, each get their own InventorySubPanel under the
            // viewport and the same inventory row as itemRenderer; e.g. the first sets energyPanel
            // to the object at view + "/Viewport/Energy".
            foreach (var (field, tab) in new[] { ("energyPanel", "Energy"), ("luresPanel", "Lures") })
                b.Set(Ref(b, inventory, field, view + "/Viewport/" + tab, typeof(InventorySubPanel)).GetComponent<InventorySubPanel>(), "itemRenderer", inventoryRow);

            view = Scenes.MENU + "/CollectionPanel/PanelContent/Scroll View";
            CollectionPanel collection = Panel<CollectionPanel>(b, "CollectionPanel");
            Ref(b, collection, "scrollView", view, typeof(ScrollRect));
            Ref(b, collection, "scrollRect", view);
            // Badges and exclusives share the one badge row as their itemRenderer.
            b.Set(Ref(b, collection, "badgesPanel", view + "/Viewport/Badges", typeof(BadgesPanel)).GetComponent<BadgesPanel>(), "itemRenderer", badgeRow);
            b.Set(Ref(b, collection, "exclusivesPanel", view + "/Viewport/Exclusives", typeof(ExclusivesPanel)).GetComponent<ExclusivesPanel>(), "itemRenderer", badgeRow);

            // The store page is added without Panel, so it gets no panelContent or panelFooter
            // wiring.
            b.Add(Scenes.MENU + "/StorePanel", typeof(StoreIAPPage)).SetActive(false);
            // StoreIAPPage has no close of its own: the scene wires its footer's button to pop the page.
            b.Add(Scenes.MENU + "/StorePanel/PanelFooter/MainButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(() => PageManager.instance.Pop());
            // content sits under the page path Panel just created; nothing else on these two pages
            // is wired.
            Ref(b, Panel<AchievementsPanel>(b, "AchievementsPanel"), "content", Scenes.MENU + "/AchievementsPanel/PanelContent/Scroll View/Viewport/Content");
            Ref(b, Panel<AchievementDetailPanel>(b, "AchievementDetailPanel"), "content", Scenes.MENU + "/AchievementDetailPanel/PanelContent/Scroll View/Viewport/Content");
            // The menu's sell panel uses the same layout as the modal scene's sell modal, with its
            // own controller type.
            SellLayout(b, Scenes.MENU + "/SellPanel", typeof(SellPanelController));
            GameObject detail = b.Add(Scenes.MENU + "/StoreDetailPanel", typeof(StoreDetailPanelController));
            // The detail panel's wallet label starts at the same number as the sell layouts'
            // wallet labels.
            b.Add(Scenes.MENU + "/StoreDetailPanel/Wallet/Text", typeof(Text)).GetComponent<Text>().text = "250";
            Ref(b, detail.GetComponent<StoreDetailPanelController>(), "goBuyButton", Scenes.MENU + "/StoreDetailPanel/ButtonBuy", typeof(Button));
            // The detail page is hidden last, after its buy button field is set.
            detail.SetActive(false);
        }

        /// <summary>An inactive menu page with the content and footer its OnViewPreLoad looks up (its header it makes itself, awake at once).</summary>
        private static T Panel<T>(SceneBuilder b, string name) where T : Component
        {
            // The path is under the menu scene, so name is the page object's own name, e.g.
            // InventoryPanel.
            string path = Scenes.MENU + "/" + name;
            T page = b.Add(path, typeof(T)).GetComponent<T>();
            page.gameObject.SetActive(false);
            // panelContent gets a plain object; panelFooter carries a PanelFooter component.
            Ref(b, page, "panelContent", path + "/PanelContent");
            Ref(b, page, "panelFooter", path + "/PanelFooter", typeof(PanelFooter));
            return page;
        }

        private static void Modal(SceneBuilder b)
        {
            b.Add(Scenes.MODAL, typeof(ScenePage));
            b.Add(Scenes.MODAL + "/AlertModal", typeof(AlertModalPage)).SetActive(false);
            // The dialog object carries its own Button and becomes its own dismissButton on the
            // next line.
            GameObject dialog = b.Add(Scenes.MODAL + "/DialogModal", typeof(DialogModalPage), typeof(Button));
            b.Set(dialog.GetComponent<DialogModalPage>(), "dismissButton", dialog);
            dialog.SetActive(false);
            b.Add(Scenes.MODAL + "/ConfirmModal", typeof(ConfirmModalPage)).SetActive(false);
            b.Add(Scenes.MODAL + "/CountrySelectModal", typeof(CountrySelectModalPage)).SetActive(false);
            b.Add(Scenes.MODAL + "/RewardModal", typeof(RewardModalPage)).SetActive(false);
            ServerErrorModalPage error = b.Add(Scenes.MODAL + "/ServerErrorModal", typeof(ServerErrorModalPage)).GetComponent<ServerErrorModalPage>();
            // The alert text is wired first and then written through the field Ref just set,
            // before the modal is hidden.
            Ref(b, error, "alertText", Scenes.MODAL + "/ServerErrorModal/alertText", typeof(Text));
            error.alertText.text = "Server error";
            error.gameObject.SetActive(false);
            b.Add(Scenes.MODAL + "/VideoModal", typeof(VideoModalPage)).SetActive(false);
            foreach (Type page in new[] { typeof(LevelUpModalPage), typeof(LoadingModalPage), typeof(ProductModalPage) })
            {
                // The object name drops Page from the type name: LevelUpModalPage becomes
                // LevelUpModal, matching the other modals' paths.
                b.Add(Scenes.MODAL + "/" + page.Name.Replace("Page", ""), page).SetActive(false);
            }
            AlertLayout(b, "ConnectivityModal", typeof(ConnectivityModalPage), "");
            AlertLayout(b, "OutOfEnergyModal", typeof(OutOfEnergyModalPage), "You are out of energy");
            AlertLayout(b, "VelocityModal", typeof(VelocityModalPage), "You are moving too fast");
            // The services modal has two bodies; each pair below gives the body name and its
            // message.
            GameObject services = b.Add(Scenes.MODAL + "/ServicesModal", typeof(ServicesModalPage));
            foreach (string[] body in new[] { new[] { "Location", "Turn on location services" }, new[] { "Camera", "Allow the camera" } })
            {
                // The text child is added first; the next Add of the bare body path reaches its
                // parent and hides it, so both bodies start hidden, e.g. Body/Camera with its text
                // Allow the camera.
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
            // The non-generic GetComponent with the same Type returns the modal as a Component, so
            // Ref can write its fields.
            Component modal = b.Add(path, type).GetComponent(type);
            Ref(b, modal, "alertImage", path + "/AlertContainer/AlertPanel", typeof(Image));
            // The text is set on the Text fetched from the object Ref returns.
            Ref(b, modal, "alertText", path + "/AlertContainer/AlertPanel/AlertText", typeof(Text)).GetComponent<Text>().text = text;
            modal.gameObject.SetActive(false);
        }

        /// <summary>The sell/recharge panel: both footers (found by path while it wakes) and the wallet, whose
        /// labels hold the numbers the code reads.</summary>
        private static void SellLayout(SceneBuilder b, string path, Type type)
        {
            GameObject page = b.Add(path, type);
            // SellFooter is only a path with no component, so both footers exist side by side.
            b.Add(path + "/DetailContainer/InfoPanel/PanelFooter/SellFooter");
            // The recharge footer's energy label starts at 0 and the wallet label at 250.
            b.Add(path + "/DetailContainer/InfoPanel/PanelFooter/RechargeFooter/Text_EnergyPoints", typeof(Text)).GetComponent<Text>().text = "0";
            b.Add(path + "/Wallet/Text", typeof(Text)).GetComponent<Text>().text = "250";
            // goWallet points at the wallet object whose Text child was just added.
            Ref(b, page.GetComponent(type), "goWallet", path + "/Wallet");
            page.SetActive(false);
        }

        private static void Beacon(SceneBuilder b)
        {
            // r prefixes every beacon object and ui the panel's children, e.g. ui + "LeaveButton"
            // is the LeaveButton under BeaconPanel.
            string r = Scenes.BEACON + "/", ui = r + "BeaconPanel/";
            // The page and the controller sit on the same root object, and the Set below links the
            // page to that controller.
            Beacons.BeaconScenePage page = b.Add(Scenes.BEACON, typeof(Beacons.BeaconScenePage), typeof(Beacons.BeaconController)).GetComponent<Beacons.BeaconScenePage>();
            Beacons.BeaconController c = page.GetComponent<Beacons.BeaconController>();
            b.Set(page, "beaconController", c);
            b.Add(r + "BeaconCamera", typeof(Camera)); // BeaconControl looks it up by name
            // CameraSystem is internal to the game; it is looked up by name.
            Ref(b, c, "cameraSystem", r + "CameraSystem", typeof(Camera), typeof(Beacons.BeaconController).Assembly.GetType("CYVANO.BeaconSystem.CameraSystem"));
            // The AR camera system, its projector and the beacon model are all fields of the
            // controller.
            Ref(b, c, "cameraSystemAR", r + "CameraSystemAR", typeof(Camera), typeof(Beacons.CameraSystemAR));
            Ref(b, c, "projectorAR", r + "CameraSystemAR/Projector", typeof(RawImage));
            // The model object carries both BeaconModel and BeaconControl; the beaconControl field
            // gets that object.
            Ref(b, c, "beaconControl", r + "BeaconModel", typeof(Beacons.BeaconModel), typeof(BeaconControl));
            b.Add(r + "BeaconModel/Tower/Top/Rotator", typeof(Hover));

            b.Add(r + "BeaconPanel", typeof(Beacons.BeaconPanelCtrl));
            var bar = Ref(b, c, "beaconEnergyBar", ui + "BeaconEnergyBar", typeof(Beacons.BeaconEnergyBar)).GetComponent<Beacons.BeaconEnergyBar>();
            // Three bar images, Bar0 to Bar2, are appended to the energy bar's list, index 0
            // first.
            for (int i = 0; i < 3; i++) bar.energyBarImages.Add(b.Add(ui + "BeaconEnergyBar/Bar" + i, typeof(Image)).GetComponent<Image>());
            // The beacon passes its own UserEnergyBar class as a Type, so one layout method serves
            // both scenes.
            UserEnergyLayout(b, c, ui + "UserEnergyBar", typeof(Beacons.UserEnergyBar));
            Ref(b, c, "energyResultDisplay", ui + "EnergyResultDisplay", typeof(Text), typeof(Beacons.EnergyResultDisplay));
            var ar = Ref(b, c, "arToggle", ui + "ArToggle", typeof(Beacons.ArToggle)).GetComponent<Beacons.ArToggle>();
            // The toggle's handle carries Image and Button; its state text is wired next and set
            // to AR.
            Ref(b, ar, "handle", ui + "ArToggle/Handle", typeof(Image), typeof(Button));
            Ref(b, ar, "stateText", ui + "ArToggle/StateText", typeof(Text));
            ar.stateText.text = "AR";
            Ref(b, c, "leaveBeaconButton", ui + "LeaveButton", typeof(Button));
        }

        /// <summary>The controller's userEnergyBar (the battle's or the beacon's class): its fill inside its own rect.</summary>
        private static void UserEnergyLayout(SceneBuilder b, Component controller, string path, Type type)
        {
            // The bar is the controller's userEnergyBar field in both scenes; its component is
            // fetched by the given Type.
            Component bar = Ref(b, controller, "userEnergyBar", path, type).GetComponent(type);
            // The bar rect is the bar's own transform; the fill rect is the transform of the Fill
            // child, whose Image also goes into energyBarFill.
            b.Set(bar, "energyBarRectTransform", bar.transform);
            b.Set(bar, "energyFillRectTransform", Ref(b, bar, "energyBarFill", path + "/Fill", typeof(Image)).transform);
        }

        /// <summary>The battle: its controller, cameras, badge pivots, reticle, attack wheel and interface.</summary>
        private static void Battle(SceneBuilder b)
        {
            string r = Scenes.BATTLE + "/";
            BattleScenePage page = b.Add(Scenes.BATTLE, typeof(BattleScenePage)).GetComponent<BattleScenePage>();
            // Unlike the beacon's, the battle controller is its own child object, referenced by
            // the page.
            BattleController c = Ref(b, page, "battleController", r + "BattleController", typeof(BattleController)).GetComponent<BattleController>();
            Ref(b, c, "cameraSystem", r + "CameraSystem", typeof(Camera), typeof(CameraSystem));
            Ref(b, c, "cameraSystemAR", r + "CameraSystemAR", typeof(Camera), typeof(CameraSystemAR));
            // cameraSystemARScript is set from the field the Ref above just filled, so these two
            // lines must stay in this order.
            b.Set(c, "cameraSystemARScript", c.cameraSystemAR);
            Ref(b, c, "projectorAR", r + "CameraSystemAR/Projector", typeof(RawImage));
            // The badge container sits inside the badge pivot; both are plain objects.
            Ref(b, c, "badgePivot", r + "BadgePivot");
            Ref(b, c, "badgeContainer", r + "BadgePivot/BadgeContainer");
            Ref(b, c, "blastContainer", r + "BlastContainer");
            // The sprite effect under the blast container is added without any field pointing at
            // it.
            b.Add(r + "BlastContainer/SpriteEffect", typeof(SpriteRenderer), typeof(SpriteEffect));
            Ref(b, c, "reticlePivot", r + "ReticlePivot");
            Ref(b, c, "reticle", r + "ReticlePivot/Reticle", typeof(Reticle));

            string wheel = r + "BattleButtons2/Wheel/";
            BattleButtons2 buttons = Ref(b, c, "battleButtons", r + "BattleButtons2", typeof(BattleButtons2)).GetComponent<BattleButtons2>();
            Ref(b, buttons, "buttonsCamera", r + "BattleButtons2/BattleButton2Camera", typeof(Camera));
            Ref(b, buttons, "wheel", r + "BattleButtons2/Wheel");
            // Each button type builds the same three objects; the type name gives both the path
            // and the field names.
            foreach (string type in new[] { "low", "mid", "high" })
            {
                // Capitalizes the first letter: low gives Wheel/Low, so the fields are lowButton
                // and lowButtonCharge, with objects under Wheel/Low.
                string button = wheel + char.ToUpper(type[0]) + type.Substring(1);
                Ref(b, c, type + "Button", button + "/Button", typeof(SpriteRenderer), typeof(BoxCollider), typeof(Button), typeof(ButtonLongPress));
                Ref(b, c, type + "ButtonCharge", button + "/Charge", typeof(SpriteRenderer), typeof(BattleButtons2Charge));
                // ChargeAdd repeats the charge components one level down and is not assigned to a
                // field.
                b.Add(button + "/Charge/ChargeAdd", typeof(SpriteRenderer), typeof(BattleButtons2Charge));
            }

            string ui = r + "BattlePanel/BattleInterface/";
            b.Add(r + "BattlePanel", typeof(BattlePanelCtrl));
            // The interface object carries a CanvasGroup alongside its manager.
            Ref(b, c, "battleInterface", r + "BattlePanel/BattleInterface", typeof(CanvasGroup), typeof(BattleInterfaceManager));
            BadgeEnergyBar bar = Ref(b, c, "badgeEnergyBar", ui + "BadgeEnergyBar", typeof(BadgeEnergyBar)).GetComponent<BadgeEnergyBar>();
            // Three badge bar images, Bar0 to Bar2, fill energyBarImages in order.
            for (int i = 0; i < 3; i++) bar.energyBarImages.Add(b.Add(ui + "BadgeEnergyBar/Bar" + i, typeof(Image)).GetComponent<Image>());
            UserEnergyLayout(b, c, ui + "UserEnergyBar", typeof(UserEnergyBar));
            Ref(b, c, "attackResultDisplay", ui + "AttackResultDisplay", typeof(Text), typeof(AttackResultDisplay));
            Ref(b, c, "energyResultDisplay", ui + "EnergyResultDisplay", typeof(Text), typeof(EnergyResultDisplay));
            Ref(b, c, "badgeDirectionalIndictator", ui + "BadgeDirectionIndicator", typeof(BadgeDirectionIndicator));
            // This AR toggle is also a Button, and its button field points back at its own object.
            ArToggle ar = Ref(b, c, "toggleARButton", ui + "ArToggle", typeof(Button), typeof(ArToggle)).GetComponent<ArToggle>();
            b.Set(ar, "button", ar.gameObject);
            Ref(b, ar, "handle", ui + "ArToggle/CameraToggle", typeof(Image));
            Ref(b, ar, "stateText", ui + "ArToggle/ARStateText", typeof(Text));
            ar.stateText.text = "AR";
            Ref(b, c, "leaveBattleButton", ui + "LeaveButton", typeof(Button));
            Ref(b, c, "inventoryOpenButton", ui + "InventoryButton", typeof(Button));
        }
    }
}
