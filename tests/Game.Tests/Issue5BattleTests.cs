/*
 * Drives the battle scene end to end against the game server that the session runs. Battle signs a
 * player in on the map, opens a nearby badge the way the map does and waits until the battle has
 * started. Attack and TurnWheel then act through the wheel buttons. Each one waits on the
 * controller's state rather than a fixed time, so the server's answer has arrived before anything
 * is read. Tests check the screen text, the BattleController's bars and state, and the Account
 * object that the server's answers are expected to update.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.BattleSystem;
using CYVANO.Common.Data;
using CYVANO.Common.Navigation;
using CYVANO.Common.Services;
using EngineHost;
using GameServer;
using Host;
using UnityEngine;
using Xunit;
using static Game.Tests.GameSession;
using Account = GameServer.Account;
using Badge = GameServer.Badge;

namespace Game.Tests
{
    public class Issue5BattleTests
    {
        /// <summary>
        /// Path prefix of the battle interface's buttons; tests append a child name such as
        /// LeaveButton.
        /// </summary>
        const string Ui = "Battle/BattlePanel/BattleInterface/";
        /// <summary>
        /// Indexed by battleButtons.activeButton, so Wheel[activeButton] names the front button;
        /// lowercased, the same names pick an energy in Energy.
        /// </summary>
        static readonly string[] Wheel = { "Low", "Mid", "High" };

        /// <summary>
        /// Looked up again on each access, so a test always reaches the controller of the scene now
        /// loaded.
        /// </summary>
        static BattleController Controller => Get<BattleController>("Battle/BattleController");

        /// <summary>
        /// A signed-in player's game on the map (tutorialState 3: past the battle tutorial too), then a badge near the
        /// device opened as the map opens it when tapped.
        /// </summary>
        static GameSession Battle(out Account account, out Badge badge, int tutorialState = 3, Action<Account> setup = null)
        {
            var game = new GameSession();
            account = game.OnMap(a =>
            {
                a.profile.tutorialState = tutorialState;
                setup?.Invoke(a);
            });
            // The device's location becomes a map tile, and the first badge there that is not
            // positional is taken; First throws if the tile has none.
            var (x, y) = World.Tile(Device.location.x, Device.location.y);
            badge = World.Badges(game.state, account, x, y).First(b => !b.positional);
            Open(badge);
            // Both conditions must hold: the Battle object active and the lifecycle at STARTED.
            Assert.True(Player.RunUntil(() => HostCommands.Find("Battle").activeSelf && Controller.battleLifecycle == BattleLifecycle.STARTED));
            Player.RunFrames(1);
            return game;
        }

        static void Open(Badge badge)
        {
            // The server's Badge is round-tripped through JSON with the shared Http.Json options
            // into the client's MapItemBadge, which then opens the battle scene at a zero
            // position.
            var item = JsonSerializer.Deserialize<MapItemBadge>(JsonSerializer.Serialize(badge, Http.Json), Http.Json);
            PageManager.instance.ShowScene(Scenes.BATTLE, new MapItemCache(badge.id, Vector2.zero, item));
        }

        /// <summary>
        /// Only "low" and "mid" are matched; any other string, "high" included, reads the high
        /// energy.
        /// </summary>
        static float Energy(BattleController c, string type) =>
            type == "low" ? c.badgeState.energy.low : type == "mid" ? c.badgeState.energy.mid : c.badgeState.energy.high;

        /// <summary>
        /// Waits until the reticle's accuracy is in [min, max), holds the front wheel button and waits for the answer:
        /// the screen, and the wall-clock milliseconds the hold took (the button times its press by the wall clock).
        /// </summary>
        static (string screen, long heldMs) Attack(GameSession game, float min, float max)
        {
            BattleController c = Controller;
            // The accuracy is read twice in one check, and the buttons must be enabled, so the
            // hold starts inside the band and not while the wheel turns.
            Assert.True(Player.RunUntil(() => c.battleButtons.buttonsEnabled && c.reticle.GetAccuracy() >= min && c.reticle.GetAccuracy() < max));
            var before = c.badgeState;
            // The stopwatch times only the hold command, so heldMs is an upper bound on the press
            // length the button measured.
            var clock = Stopwatch.StartNew();
            game.Run("hold Battle/BattleButtons2/Wheel/" + Wheel[c.battleButtons.activeButton] + "/Button 0");
            long heldMs = clock.ElapsedMilliseconds;
            // Waiting for badgeState to differ from the snapshot means the server's answer has
            // been applied.
            Assert.True(Player.RunUntil(() => c.badgeState != before));
            // Two more frames let the hit and energy result texts reach the screen that is
            // returned.
            Player.RunFrames(2);
            return (game.Screen(), heldMs);
        }

        static void TurnWheel(GameSession game)
        {
            BattleButtons2 buttons = Controller.battleButtons;
            // Next index with wraparound: 0→1, 1→2, 2→0.
            int target = (buttons.activeButton + 1) % 3;
            // A right-to-left drag across the screen at height 960.
            game.Run("drag 800 960 200 960");
            // The buttons are disabled while the wheel turns, so the wait needs the new front and
            // the buttons enabled again.
            Assert.True(Player.RunUntil(() => buttons.activeButton == target && buttons.buttonsEnabled));
        }

        [Fact]
        public void StartShowsTheBadgeItsBarsByDescendingSizeAndTheTutorial()
        {
            // tutorialState 1 keeps the battle tutorial, whose first dialog is awaited next.
            using var game = Battle(out Account account, out Badge badge, tutorialState: 1);
            game.WaitFor("Wait! Check out these features before you start the BATTLE.");
            BattleController c = Controller;
            // Opening the battle counts as one game in the account's stats.
            Assert.Equal(1, account.stats.games);
            Assert.NotNull(HostCommands.Find("Battle/BadgePivot/BadgeContainer/Badge: " + badge.name.Replace(' ', '_')));
            float[] max = { badge.energy.low, badge.energy.mid, badge.energy.high };
            // badgeEnergyOrder holds EnergyType values; low, mid and high map to indexes 0–2
            // through the minus one.
            float[] ordered = c.badgeEnergyOrder.Select(t => max[(int)t - 1]).ToArray();
            // The order must sort the maxima largest first: maxima 100, 200, 300 give high, mid,
            // low.
            Assert.Equal(ordered.OrderByDescending(e => e), ordered);
            // Each bar segment is its maximum over the sum: 300, 200, 100 of 600 give 0.5, 0.333,
            // 0.167.
            Assert.Equal(ordered.Select(e => e / max.Sum()), c.badgeEnergyBar.energyLevels);
            Assert.Equal(1f, c.userEnergyBar.energyLevel);
            // Tapping the dialog moves the tutorial on to its next step.
            game.Run("tap Modal/DialogModal");
            game.WaitFor("You can choose one of three SOUNDWAVES by swiping..");
        }

        [Fact]
        public void HorizontalDragTurnsTheWheelToTheNextEnergyType()
        {
            using var game = Battle(out _, out Badge badge);
            // The wheel starts with mid in front, index 1.
            Assert.Equal(EnergyType.mid, (EnergyType)(Controller.battleButtons.activeButton + 1));
            TurnWheel(game);
            // After one turn the front is high, so a weak hit lowers high and leaves mid at its
            // maximum.
            Assert.Contains("<color=#28D0E9FF>-", Attack(game, 0, 1).screen);
            Assert.True(Controller.badgeState.energy.high < badge.energy.high);
            Assert.Equal(badge.energy.mid, Controller.badgeState.energy.mid);
        }

        [Fact]
        public void ButtonsDisabledWhileTheWheelTurnsStayDisabledWhenItStops()
        {
            // The attack leaves the player out of energy, which disables the buttons for good.
            using var game = Battle(out _, out _, setup: a => a.stats.energy = 3);
            BattleButtons2 buttons = Controller.battleButtons;
            Assert.True(Player.RunUntil(() => buttons.buttonsEnabled));
            int front = buttons.activeButton;
            // The hold follows the drag at once, while the wheel is still turning, on the button
            // that was in front.
            game.Run("drag 800 960 200 960");
            game.Run("hold Battle/BattleButtons2/Wheel/" + Wheel[front] + "/Button 0");
            game.WaitFor("You have run out of energy!");
            // The wheel finishes its turn after the out-of-energy prompt appears.
            Assert.True(Player.RunUntil(() => buttons.activeButton != front));
            Player.RunFrames(2);
            Assert.All(buttons.buttonLongPresses, b => Assert.False(b.canPress));
        }

        [Fact]
        public void HoldAndReleaseAttacksTheBadgeByTheAccuracyBandAndCostsTheUserEnergy()
        {
            using var game = Battle(out Account account, out _);
            // Expected player energy, starting from the full 100 a new account holds.
            int energy = 100;
            // The bands leave gaps at 0.3–0.4 and 0.6–0.7, so no attack lands near a band edge.
            foreach (var (min, max, label, damage) in new[] { (0f, 0.3f, "WEAK", 50), (0.4f, 0.6f, "MEDIUM", 150), (0.7f, 1f, "BRUTAL", 400) })
            {
                // One turn brings forward the next energy when the front one holds less than the
                // band's damage; the hit is capped at what remains.
                if (Energy(Controller, Wheel[Controller.battleButtons.activeButton].ToLower()) < damage) TurnWheel(game);
                string type = Wheel[Controller.battleButtons.activeButton].ToLower();
                float before = Energy(Controller, type);
                var (screen, heldMs) = Attack(game, min, max);
                // Captures the hit label and the number after the minus sign from the attack
                // result text.
                Match hit = Regex.Match(screen, @"AttackResultDisplay: "".*>(\w+) HIT<.*>-(\d+)<");
                Assert.Equal(label, hit.Groups[1].Value);
                int shown = int.Parse(hit.Groups[2].Value);
                Assert.Equal(before - Energy(Controller, type), shown);
                // The band's damage plus a tenth of the milliseconds held (no more than the hold took).
                Assert.InRange(shown, Math.Min(before, damage), Math.Min(before, damage + heldMs / 10));
                // The charge time is the button's wall-clock time, so the server's cost is 3 plus what it adds for it.
                int cost = int.Parse(Regex.Match(screen, @"EnergyResultDisplay: "".*>-(\d+)</color>").Groups[1].Value);
                // The screen is passed as the failure message.
                Assert.True(cost >= 3, screen);
                energy -= cost;
                Assert.Equal(energy, account.stats.energy);
            }
            // The bar follows the account: 100 − costs, as a fraction of 100.
            Assert.True(Player.RunUntil(() => Controller.userEnergyBar.energyLevel == energy / 100f));
        }

        [Fact]
        public void PointerLeavingTheHeldButtonCancelsWithoutAHit()
        {
            using var game = Battle(out Account account, out Badge badge);
            Assert.True(Player.RunUntil(() => Controller.battleButtons.buttonsEnabled));
            // The battle service counts actions sent to the server, so the cancelled hold can
            // still be seen to reach it.
            int actions = BattleService.instance.state.actions;
            // The hold command's "away" moves the pointer off the button during the 0.5 s hold.
            game.Run("hold Battle/BattleButtons2/Wheel/Mid/Button 0.5 away");
            Assert.True(Player.RunUntil(() => BattleService.instance.state.actions == actions + 1 && Controller.battleButtons.buttonsEnabled));
            // The battle stays ATTACKING; no hit is shown, and neither the badge's mid energy nor
            // the player's 100 changes.
            Assert.Equal("ATTACKING", BattleService.instance.state.state);
            Assert.DoesNotContain("HIT", game.Screen());
            Assert.Equal(badge.energy.mid, Controller.badgeState.energy.mid);
            Assert.Equal(100, account.stats.energy);
        }

        [Fact]
        public void DefeatShowsTheRewardsThenTheFirstWinVideoThenTheMap()
        {
            using var game = Battle(out Account account, out Badge badge, tutorialState: 1);
            // Prefixes of the four tutorial dialogs, each dismissed by tapping before the fight.
            foreach (string step in new[] { "Wait! Check out", "You can choose", "..decide which", "Attack the BADGE" })
            {
                game.WaitFor(step);
                game.Run("tap Modal/DialogModal");
            }
            // Brutal attacks repeat until the badge is defeated; a front energy at 0 turns the
            // wheel first.
            while (Controller.battleLifecycle != BattleLifecycle.DEFEATED)
            {
                if (Energy(Controller, Wheel[Controller.battleButtons.activeButton].ToLower()) == 0) TurnWheel(game);
                Attack(game, 0.7f, 1);
            }
            string screen = game.WaitFor("text Modal/RewardModal/body/itemRenderer(Clone)/titleText");
            int tier = World.Tier(badge.category);
            // The reward is 50 times the badge category's tier; the clone may carry an index
            // suffix such as "[1]".
            Assert.Matches(@"text Modal/RewardModal/body/itemRenderer\(Clone\)(\[\d\])?/amountText: """ + 50 * tier + "\"", screen);
            Assert.Contains(badge.id, account.defeated);
            // Credits are the starting 1000 plus that reward.
            Assert.Equal(1000 + 50 * tier, account.stats.credits);
            // The cache is taken before dismissing, since the battle page closes afterwards.
            MapItemCache cache = Get<BattleScenePage>("Battle").activeMapItemCache;
            game.Run("tap Modal/RewardModal/dismissButton");
            game.WaitFor("page Modal/VideoModal");
            game.WaitFor("page Map (MapScenePage)");
            Assert.DoesNotContain("page Battle", game.Screen());
            Assert.True(((MapItemBadge)cache.mapItem).defeated);
            // The first win moves tutorialState from 1 to 3, past the battle tutorial.
            Assert.Equal(3, account.profile.tutorialState);
            // Every modal, the video included, must close once the map is back.
            Assert.True(Player.RunUntil(() => !game.Screen().Contains("page Modal/")), game.Screen());

            game.WaitFor("page Menu/HUDPanel");
            // Opening the same badge again is refused with a message, and the map stays shown.
            Open(badge);
            game.WaitFor("The badge was already defeated");
            Assert.Contains("page Map (MapScenePage)", game.Screen());
        }

        [Fact]
        public void LeaveButtonFleesToTheMap()
        {
            using var game = Battle(out _, out _);
            game.Run("tap " + Ui + "LeaveButton");
            game.WaitFor("page Map (MapScenePage)");
            Assert.Equal(BattleLifecycle.FLED, Controller.battleLifecycle);
            Assert.DoesNotContain("page Battle", game.Screen());
        }

        [Fact]
        public void ItemUsedFromTheInventoryRestoresEnergyInBattle()
        {
            // The first "energy packs used" tier is already unlocked and announced: this use unlocks nothing, whose
            // INFO alert would take the one AlertModal over the SUCCESS alert.
            using var game = Battle(out Account account, out _, setup: a =>
            {
                // Half energy, one small pack, and one use already counted toward the achievement.
                a.stats.energy = 50;
                a.items["energy_01"] = a.counters["item.energy.use"] = 1;
                a.unlocked["item.energy.use.1"] = DateTime.UtcNow;
                // lastAchievement is set to the unlock time in UTC, in the format given here.
                a.profile.lastAchievement = a.unlocked["item.energy.use.1"].ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);
            });
            // 50 of 100 shows as 0.5 on the bar.
            Assert.Equal(0.5f, Controller.userEnergyBar.energyLevel);
            // An attack first: the item's answer shows no hit of its own in place of the attack's.
            static string Hit(string screen) => string.Join(" ", Regex.Match(screen, @"AttackResultDisplay: "".*>(\w+ HIT)<.*>(-\d+)<").Groups.Values.Skip(1));
            string hit = Hit(Attack(game, 0, 0.3f).screen);
            Assert.StartsWith("WEAK HIT -", hit);
            int energy = account.stats.energy;
            UsePack(game, 1);
            game.WaitFor("'Small Energy Pack' has been applied!");
            // A small pack adds 25; the bar shows the new total over 100.
            Assert.Equal(energy + 25, account.stats.energy);
            Assert.Equal(0, account.items["energy_01"]);
            Assert.Equal((energy + 25) / 100f, Controller.userEnergyBar.energyLevel);
            // The attack's hit text must still be shown after the pack is used.
            Assert.Equal(hit, Hit(game.Screen()));
            // The inventory shows its pack again, priced at 100, once the pack is used.
            Assert.True(Player.RunUntil(() => game.Screen().Contains("text " + Pack + "itemPrice: \"100\"")));
        }

        /// <summary>
        /// Path prefix of the energy pack's row in the inventory panel.
        /// </summary>
        const string Pack = "Menu/InventoryPanel/PanelContent/Scroll View/Viewport/Energy/InventoryItemRenderer(Clone)/";

        /// <summary>Opens the inventory from the battle and waits for the energy packs' count.</summary>
        static void OpenInventory(GameSession game, int packs)
        {
            game.Run("tap " + Ui + "InventoryButton");
            // The count is shown as "Nx", e.g. "2x"; the half-second wait follows before any tap.
            game.WaitFor("text " + Pack + "itemAmount: \"" + packs + "x\"");
            game.Run("wait 0.5");
        }

        /// <summary>Opens the inventory and confirms the use of one energy pack.</summary>
        static void UsePack(GameSession game, int packs)
        {
            OpenInventory(game, packs);
            game.Run("tap " + Pack + "ItemConsume");
            game.WaitFor("Use item?");
            game.Run("tap Modal/ConfirmModal/okButton");
        }

        [Fact]
        public void TheInventoryOpenedTwiceUsesOneItemPerUse()
        {
            using var game = Battle(out Account account, out _, setup: a => { a.stats.energy = 50; a.items["energy_01"] = 2; });
            // Opening and closing the inventory once must not use a pack; the later use takes
            // exactly one of the two.
            OpenInventory(game, 2);
            game.Run("tap Menu/InventoryPanel/PanelFooter/MainButton");
            Assert.True(Player.RunUntil(() => !game.Screen().Contains("page Menu/InventoryPanel")));
            UsePack(game, 2);
            game.WaitFor("has been applied!");
            // Two more seconds give any second use time to reach the account.
            Player.RunSeconds(2);
            Assert.Equal(1, account.items["energy_01"]);
        }

        [Fact]
        public void OutOfEnergyOffersLeavingOrTheInventory()
        {
            // At zero energy the prompt appears as soon as the battle starts.
            using var game = Battle(out _, out Badge badge, setup: a => a.stats.energy = 0);
            game.WaitFor("You have run out of energy!");
            // Cancel leaves the battle for the map.
            game.Run("tap Modal/ConfirmModal/cancelButton");
            game.WaitFor("page Map (MapScenePage)");
            Assert.True(Player.RunUntil(() => !game.Screen().Contains("page Modal/ConfirmModal")));

            game.WaitFor("page Menu/HUDPanel");
            Open(badge);
            game.WaitFor("You have run out of energy!");
            // The same prompt's ok button reads INVENTORY and opens the inventory panel.
            Assert.Contains("text Modal/ConfirmModal/okButton: \"INVENTORY\"", game.Screen());
            game.Run("tap Modal/ConfirmModal/okButton");
            game.WaitFor("page Menu/InventoryPanel");
        }

        [Fact]
        public void ArToggleSwitchesCamerasAndRemembersTheChoice()
        {
            using var game = Battle(out _, out _);
            BattleController c = Controller;
            // The plain camera is on by default.
            Assert.True(c.cameraSystem.activeSelf);
            game.Run("tap " + Ui + "ArToggle");
            Assert.True(c.cameraSystemAR.activeSelf && !c.cameraSystem.activeSelf);
            // Turning AR on plays the webcam texture on the AR projector and stores useAR as 1;
            // turning it off stops the texture and stores 0.
            Assert.True(((WebCamTexture)c.projectorAR.GetComponent<UnityEngine.UI.RawImage>().texture).isPlaying);
            Assert.Equal(1, PlayerPrefs.GetInt("useAR"));
            game.Run("tap " + Ui + "ArToggle");
            Assert.True(c.cameraSystem.activeSelf && !c.cameraSystemAR.activeSelf);
            Assert.False(((WebCamTexture)c.projectorAR.GetComponent<UnityEngine.UI.RawImage>().texture).isPlaying);
            Assert.Equal(0, PlayerPrefs.GetInt("useAR"));
        }

        [Fact]
        public void ServerFailureShowsTheErrorModalWhichReturnsToTheMap()
        {
            using var game = Battle(out _, out _);
            // The server is stopped before the hold, so the attack request fails.
            game.server.StopAsync().GetAwaiter().GetResult();
            game.Run("hold Battle/BattleButtons2/Wheel/Mid/Button 0.2");
            game.WaitFor("text Modal/ServerErrorModal/dissmissText: \"RETURN TO THE MAP\"");
            game.Run("tap Modal/ServerErrorModal/dismissButton");
            game.WaitFor("page Map (MapScenePage)");
        }

        [Fact]
        public void ServerRefusesATamperedState()
        {
            using var game = Battle(out Account account, out _);
            // The client-held battle state is changed before the attack; the server answers with
            // an error and the player's 100 energy stays.
            BattleService.instance.state.badge.energy.low = 0;
            game.Run("hold Battle/BattleButtons2/Wheel/Mid/Button 0.2");
            game.WaitFor("page Modal/ServerErrorModal");
            Assert.Equal(100, account.stats.energy);
        }
    }
}
