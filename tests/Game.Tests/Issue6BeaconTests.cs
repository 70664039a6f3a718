/*
 * Drives the beacon scene. Each test puts a player with a chosen energy on the map and opens the
 * beacon of the device's tile through Open, as the map would. The tests then act on the tower with
 * horizontal drags. Open builds the client's MapItemBeacon from the server's beacon record and
 * waits for the tower to become active. It returns the cache, whose item the tests later check for
 * the used flag. Results are read from the screen text, the two energy bars and the Account.
 */
using System.Linq;
using CYVANO.API.Model;
using CYVANO.BeaconSystem;
using CYVANO.Common.Audio;
using CYVANO.Common.Behaviours;
using CYVANO.Common.Data;
using CYVANO.Common.Navigation;
using CYVANO.Common.Services;
using EngineHost;
using GameServer;
using Host;
using UnityEngine;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    public class Issue6BeaconTests
    {
        private static GameSession OnMap(int energy, out Account account)
        {
            var game = new GameSession();
            // The energy is set before the player reaches the map.
            account = game.OnMap(a => a.stats.energy = energy);
            return game;
        }

        /// <summary>Opens the beacon of the device's cell as the map does when it is tapped.</summary>
        private static MapItemCache Open(Account account)
        {
            var (x, y) = World.Tile(Device.location.x, Device.location.y);
            GameServer.Beacon b = World.BeaconAt(account, x, y);
            // The server record's fields are copied into the item the beacon scene receives.
            var cache = new MapItemCache(b.id, Vector2.zero, new MapItemBeacon { id = b.id, lat = b.lat, lng = b.lng, name = b.name, range = b.range, used = b.used });
            PageManager.instance.ShowScene(Scenes.BEACON, cache);
            Assert.True(Player.RunUntil(() => Get<BeaconControl>("Beacon/BeaconModel").active), "the tower never rose");
            // The map page must be gone once the tower is up.
            Assert.DoesNotContain("page Map (", HostCommands.Screen());
            return cache;
        }

        /// <summary>Whether the screen shows the leave button on (interactable).</summary>
        private static bool LeaveOffered(GameSession game) => game.Screen().Split('\n').Contains("  button Beacon/BeaconPanel/LeaveButton");

        /// <summary>
        /// A left-to-right drag across the tower.
        /// </summary>
        private static void Swipe(GameSession game) => game.Run("drag 100 500 900 500");

        [Fact]
        public void OpenShowsTheBeaconsAndTheUsersEnergy()
        {
            using var game = OnMap(40, out Account account);
            Open(account);
            // Compared to three decimal places: 40 of 100 is 0.4.
            Assert.Equal(0.4f, Get<UserEnergyBar>("Beacon/BeaconPanel/UserEnergyBar").energyLevel, 3);
            Assert.Equal(new[] { 1f }, Get<BeaconEnergyBar>("Beacon/BeaconPanel/BeaconEnergyBar").energyLevels);
            Assert.True(LeaveOffered(game));
        }

        [Fact]
        public void SwipingTheTowerUsesTheBeaconGainingEnergyUpToTheMaximum()
        {
            // At 90 the gain is capped at 10, giving exactly 100.
            using var game = OnMap(90, out Account account);
            MapItemCache cache = Open(account);
            Swipe(game);
            game.WaitFor(">+10</color>");
            // The leave button is off right after the gain is shown.
            Assert.Contains("button Beacon/BeaconPanel/LeaveButton (off)", game.Screen());
            Assert.Equal(100, account.stats.energy);
            Assert.Contains(cache.id, account.usedBeacons);
            Assert.True(((MapItemBeacon)cache.mapItem).used);
            Assert.True(Player.RunUntil(() => Get<UserEnergyBar>("Beacon/BeaconPanel/UserEnergyBar").energyLevel == 1f));
            // The beacon's single bar segment drops from 1 to 0.
            Assert.Equal(new[] { 0f }, Get<BeaconEnergyBar>("Beacon/BeaconPanel/BeaconEnergyBar").energyLevels);
        }

        [Fact]
        public void AFlickLeftSpinsFromTheFlicksSpeed()
        {
            using var game = OnMap(90, out Account account);
            Open(account);
            // A right-to-left flick; the tower's velocity right after must be at least 400.
            game.Run("drag 900 500 100 500");
            Assert.True(Get<BeaconControl>("Beacon/BeaconModel").currentVelocity >= 400f);
            game.WaitFor(">+10</color>");
        }

        [Fact]
        public void AUsedBeaconIsRefusedAndLeavingOffered()
        {
            using var game = OnMap(40, out Account account);
            MapItemCache cache = Open(account);
            // The beacon is marked used on the account after the scene opened, so only the swipe's
            // request meets the refusal.
            account.usedBeacons.Add(cache.id);
            Swipe(game);
            game.WaitFor("This beacon has already been used");
            Assert.True(LeaveOffered(game));
            Assert.Equal(40, account.stats.energy);
            // A refused use leaves the client item unmarked and the energy at 40.
            Assert.False(((MapItemBeacon)cache.mapItem).used);
        }

        [Fact]
        public void LeavingOrAFailureReturnsToTheMap()
        {
            using var game = OnMap(40, out Account account);
            MapItemCache cache = Open(account);
            Swipe(game);
            Assert.True(Player.RunUntil(() => LeaveOffered(game)));
            game.Run("tap Beacon/BeaconPanel/LeaveButton");
            string screen = game.WaitFor("page Menu/HUDPanel");
            Assert.Contains("page Map (", screen);
            Assert.DoesNotContain("page Beacon", screen);
            var (x, y) = World.Tile(Device.location.x, Device.location.y);
            // The server's beacon and the cached item are both marked used.
            Assert.True(World.BeaconAt(account, x, y).used && ((MapItemBeacon)cache.mapItem).used);

            // An id with no beacon behind it fails with a message and a return to the map.
            PageManager.instance.ShowScene(Scenes.BEACON, new MapItemCache("1.2.unknown", Vector2.zero, new MapItemBeacon { id = "1.2.unknown" }));
            screen = game.WaitFor("The beacon could not be reached");
            Assert.Contains("page Map (", screen);
            Assert.DoesNotContain("page Beacon", screen);
        }

        [Fact]
        public void ATowerLeftOpenRisesAgainOnTheNextVisit()
        {
            using var game = OnMap(40, out Account account);
            Open(account);
            game.Run("tap Beacon/BeaconPanel/LeaveButton");
            game.WaitFor("page Menu/HUDPanel");
            Open(account);
            // Three seconds into the second visit, no AudioSource on the audio manager may still
            // be playing.
            Player.RunSeconds(3);
            AudioManager.instance.masterMuted = true;
            Assert.DoesNotContain(AudioManager.instance.GetComponents<AudioSource>(), source => source.isPlaying);
        }
    }
}
