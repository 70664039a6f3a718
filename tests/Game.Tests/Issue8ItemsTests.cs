/*
 * End-to-end tests that drive the game through a GameSession opened on a menu page. They tap
 * screen paths, wait for rendered text, and then check the server-side Account for the effect.
 * Accounts are seeded through the lambda passed to OnPage, or changed after the page has rendered
 * so that the server disagrees with what the client last showed. The tests cover inventory buying
 * and use, insufficient funds, server refusals, collection and achievement grouping, a declined
 * store payment, and achievement announcements after a buy.
 */
using System;
using System.Collections.Generic;
using EngineHost;
using GameServer;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    public class Issue8ItemsTests
    {
        /// <summary>
        /// Path of the item renderer in the inventory's Energy group. Suffixes such as "/itemPrice"
        /// address its children, and "[2]" addresses another renderer of the same name.
        /// </summary>
        private const string Row = "Menu/InventoryPanel/PanelContent/Scroll View/Viewport/Energy/InventoryItemRenderer(Clone)";
        /// <summary>
        /// Confirms whatever prompt the shared confirm modal is showing: buy, use, insufficient
        /// funds or store redirect.
        /// </summary>
        private const string Yes = "tap Modal/ConfirmModal/okButton";

        [Fact]
        public void InventoryBuysAnItemThenUsesIt()
        {
            // Energy starts at 50 so the pack's effect is measurable. The wallet starts at 1,000,
            // so a 100-Buck buy leaves 900.
            using var game = OnPage("InventoryPanel", out Account account, a => a.stats.energy = 50);
            // Waiting for the price ensures the list has rendered before Screen is read below.
            game.WaitFor(Row + "/itemPrice: \"100\"");
            Assert.Contains("Wallet/CurrencyText: \"1,000\"", game.Screen());
            Assert.Contains("Tabs/tabPrefab(Clone)[1]/Title: \"Lures\"", game.Screen());

            game.Run("tap " + Row + "/ItemPurchase");
            game.WaitFor("Are you sure you want to purchase 'Small Energy Pack' for 100 Bucks?");
            game.Run(Yes);
            game.WaitFor("The item has been bought and added to your inventory!");
            game.WaitFor("Wallet/CurrencyText: \"900\"");
            // WaitFor returns the screen once it matches, so the Use button is checked on the same
            // snapshot that shows the count of 1.
            Assert.Contains("button " + Row + "/ItemConsume", game.WaitFor(Row + "/itemAmount: \"1x\""));
            Assert.Equal(1, account.items["energy_01"]);

            game.Run("tap " + Row + "/ItemConsume");
            game.WaitFor("Are you sure you want to apply 'Small Energy Pack'?");
            game.Run(Yes);
            game.WaitFor("'Small Energy Pack' has been applied!");
            // Once the last one is used, the row goes back to showing its price.
            game.WaitFor(Row + "/itemPrice: \"100\"");
            // The count drops back to 0 and energy rises 50 + 25 = 75.
            Assert.Equal((0, 75), (account.items["energy_01"], account.stats.energy));

            // Tab [1] is the Lures tab checked earlier; switching to it replaces the Energy list
            // entirely.
            game.Run("tap Menu/InventoryPanel/PanelHeaderTabs/Tabs/tabPrefab(Clone)[1]");
            Assert.Contains("Lures/InventoryItemRenderer(Clone)/itemName: \"Lure\"", game.Screen());
            Assert.DoesNotContain("Viewport/Energy/", game.Screen());
        }

        [Fact]
        public void BuyingWithoutEnoughCreditsOffersTheStore()
        {
            // 50 credits is below the 100 price, so the client refuses up front and confirming
            // sends the player to the store instead of buying.
            using var game = OnPage("InventoryPanel", out Account account, a => a.stats.credits = 50);
            game.WaitFor("Wallet/CurrencyText: \"50\"");
            game.Run("tap " + Row + "/ItemPurchase");
            game.WaitFor("You have insufficient funds to purchase 'Small Energy Pack' for 100 Bucks");
            game.Run(Yes);
            game.WaitFor("page Menu/StorePanel");
            // GetValueOrDefault is used because the account never held the item; neither the items
            // nor the credits change.
            Assert.Equal((0, 50), (account.items.GetValueOrDefault("energy_01"), account.stats.credits));
        }

        [Fact]
        public void BuyingRefusedByTheServerShowsTheError()
        {
            // The page renders with the default 1,000, so the client allows the buy. Lowering
            // credits on the server afterwards makes the server refuse it.
            using var game = OnPage("InventoryPanel", out Account account);
            game.WaitFor("Wallet/CurrencyText: \"1,000\"");
            account.stats.credits = 50;
            game.Run("tap " + Row + "/ItemPurchase");
            // The confirm prompt appears because the client still believes the player can afford
            // the item.
            game.WaitFor("Purchase item?");
            game.Run(Yes);
            game.WaitFor("Unable to buy this item: buy more bucks first");
            Assert.Equal((0, 50), (account.items.GetValueOrDefault("energy_01"), account.stats.credits));
        }

        [Fact]
        public void UsingAnItemAtCountZeroChangesNothing()
        {
            // Same trick for using an item: the client renders 1x and enables Use, then the
            // server's count is set to 0 before the tap.
            using var game = OnPage("InventoryPanel", out Account account, a => { a.items["energy_01"] = 1; a.stats.energy = 50; });
            game.WaitFor(Row + "/itemAmount: \"1x\"");
            account.items["energy_01"] = 0;
            game.Run("tap " + Row + "/ItemConsume");
            game.WaitFor("Use item?");
            game.Run(Yes);
            // Running two seconds gives the server reply time to arrive, so the absence check
            // cannot pass merely because nothing has rendered yet.
            Player.RunSeconds(2);
            Assert.DoesNotContain("has been applied", game.Screen());
            // The server refused, so the count stays 0 and energy stays at 50.
            Assert.Equal((0, 50), (account.items["energy_01"], account.stats.energy));
        }

        [Fact]
        public void CollectionGroupsBadgesByCategory()
        {
            const string Badges = "Menu/CollectionPanel/PanelContent/Scroll View/Viewport/Badges/categoryRenderer(Clone)";
            // Holding 3 of one badge makes exactly one grid renderer show an amount label.
            using var game = OnPage("CollectionPanel", out _, a => a.items["reactive_02"] = 3);
            // Waiting for the category at [2] ensures all three category renderers exist before
            // the others are checked.
            string screen = game.WaitFor(Badges + "[2]/titleText: \"PRECIOUS\"");
            Assert.Contains(Badges + "/titleText: \"REACTIVE\"", screen);
            Assert.Contains(Badges + "[1]/titleText: \"TRANSITION\"", screen);
            // Only the renderer at [1] carries the amount label with the seeded 3; the unsuffixed
            // renderer, Reactive 01, has none.
            Assert.Contains(Badges + "/Grid/CollectionItemRenderer(Clone)[1]/LabelArrowSolid/InventoryAmount: \"3\"", screen);
            Assert.Contains(Badges + "/Grid/CollectionItemRenderer(Clone)/inventoryName: \"Reactive 01\"", screen);
            Assert.DoesNotContain(Badges + "/Grid/CollectionItemRenderer(Clone)/LabelArrowSolid", screen);
            // Exclusive items belong to the other tab, so they must not appear here.
            Assert.DoesNotContain("Exclusive 01", screen);

            // Tab [1] swaps the Badges categories for the Exclusives list.
            game.Run("tap Menu/CollectionPanel/PanelHeaderTabs/Tabs/tabPrefab(Clone)[1]");
            screen = game.Screen();
            Assert.Contains("Exclusives/categoryRenderer(Clone)/titleText: \"EXCLUSIVE\"", screen);
            Assert.Contains("Exclusive 01", screen);
            Assert.DoesNotContain("REACTIVE", screen);
        }

        [Fact]
        public void StorePurchaseIsDeclinedAndAddsNoCredits()
        {
            const string Pack = "Menu/StorePanel/bucksGrid/itemRenderer(Clone)";
            using var game = OnPage("StorePanel", out Account account);
            game.WaitFor(Pack + "/itemName: \"10,000 Credits\"");
            Assert.Contains(Pack + "/itemPrice: \"0.99\"", game.Screen());
            game.Run("tap " + Pack + "/button");
            // The store shows the payment error rather than granting the pack.
            game.WaitFor("Unable to purchase: PaymentDeclined");
            // The extra second lets any late credit grant land before credits are checked against
            // the starting 1,000.
            Player.RunSeconds(1);
            Assert.Equal(1000, account.stats.credits);
        }

        [Fact]
        public void AchievementGroupsAreSortedAndOpenTheirDetail()
        {
            const string Content = "Menu/AchievementsPanel/PanelContent/Scroll View/Viewport/Content/";
            // The counters and the unlocked tier ids seed progress for two achievement groups.
            using var game = OnPage("AchievementsPanel", out _, a =>
            {
                a.counters["badges.collect"] = 3;
                a.counters["item.energy.collect"] = 25;
                foreach (string id in new[] { "badges.collect.1", "item.energy.collect.1", "item.energy.collect.2", "item.energy.collect.3" })
                    a.unlocked[id] = DateTime.UtcNow;
            });
            // Waiting for the last group's title ensures the whole list is on screen before
            // positions are compared.
            string screen = game.WaitFor(Content + "beacon.use/titleText: \"BEACON SEEKER\"");
            // Screen positions give display order: BADGE HUNTER must come before BEACON SEEKER,
            // which must come before STOCKPILER. The screen text is passed as the failure message.
            int hunter = screen.IndexOf("BADGE HUNTER"), seeker = screen.IndexOf("BEACON SEEKER"), stockpiler = screen.IndexOf("STOCKPILER");
            Assert.True(hunter >= 0 && hunter < seeker && seeker < stockpiler, screen);

            game.Run("tap " + Content + "badges.collect/button");
            screen = game.WaitFor("page Menu/AchievementDetailPanel");
            // Detail for badges.collect: tier 1 of 3 is unlocked, tier 2 is next, and the counter
            // of 3 is measured against that tier's target of 10.
            Assert.Contains("Title: \"Badge Hunter 1 / 3\"", screen);
            Assert.Contains("subtitleText: \"TIER 2\"", screen);
            Assert.Contains("progressText: \"Progress 3 / 10\"", screen);
            Assert.Contains("descriptionText: \"Badges defeated: 10\"", screen);
        }

        [Fact]
        public void ABuyAnnouncesANewlyUnlockedAchievementOnce()
        {
            using var game = OnPage("InventoryPanel", out Account account);
            game.WaitFor(Row + "/itemPrice: \"100\"");
            game.Run("tap " + Row + "/ItemPurchase");
            game.WaitFor("Purchase item?");
            game.Run(Yes);
            // The first buy unlocks Stockpiler, and the server records it on the profile.
            game.WaitFor("Achievement unlocked: Stockpiler");
            Assert.NotNull(account.profile.lastAchievement);

            // The renderer at [2] in the same row path is the 320-Buck Large Energy Pack.
            game.Run("tap " + Row + "[2]/ItemPurchase");
            game.WaitFor("'Large Energy Pack' for 320 Bucks");
            game.Run(Yes);
            game.WaitFor("The item has been bought");
            // After a second, the bought message must still be what is shown, meaning no repeat
            // achievement announcement has replaced it.
            Player.RunSeconds(1);
            Assert.Contains("The item has been bought", game.Screen());
            // The counter counts buys, so two purchases give 2.
            Assert.Equal(2, account.counters["item.energy.collect"]);
        }
    }
}
