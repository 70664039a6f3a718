using System;
using System.Collections.Generic;
using System.Linq;
using CYVANO.API.Types;
using CYVANO.BattleSystem;
using CYVANO.Common.Loaders;
using CYVANO.Common.Services;
using CYVANO.Common.Types;
using CYVANO.Common.Utilities;
using CYVANO.MapSystem;
using CYVANO.UI;
using EngineHost;
using GameServer;
using Host;
using UnityEngine;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
    public class Issue4MapTests
    {
        /// <summary>A signed-in player's game on the map, once its tiles are up.</summary>
        static GameSession OnMap(out Account account, Action<GameSession, Account> setup = null)
        {
            var game = new GameSession();
            account = game.OnMap(a => setup?.Invoke(game, a));
            // The session's OnMap waits only for the HUD, so frames run until the map is ready
            // with tiles, and then one second more.
            Assert.True(Player.RunUntil(() => Map.isReady && Map.mapTiles.Count > 0));
            Player.RunSeconds(1);
            return game;
        }

        static MapController Map => Get<MapController>("Map");
        /// <summary>
        /// Inactive children are searched too, so a hidden item is still found; the result is null
        /// when no item has that id.
        /// </summary>
        static MapItem Item(string id) => HostCommands.Find("Map").GetComponentsInChildren<MapItem>(true).FirstOrDefault(i => i.name == id);
        static bool Shown(string id) => Item(id) != null && Item(id).transform.localScale.x > 0f;
        /// <summary>
        /// Builds the full hierarchy path from the root that a tap command takes.
        /// </summary>
        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        /// <summary>
        /// Invariant formatting keeps the decimal point a dot whatever the culture.
        /// </summary>
        static void Goto(GameSession game, double lat, double lng) => game.Run(FormattableString.Invariant($"goto {lat} {lng}"));

        /// <summary>
        /// Yields the (2·reach+1)² cells centred on the device's tile, row by row: reach 1 gives 9
        /// cells, and reach 2 gives 25.
        /// </summary>
        static IEnumerable<(long x, long y)> Cells(int reach)
        {
            Vector3 origin = GeoTools.Latlng2tile(Device.location);
            for (int dy = -reach; dy <= reach; dy++)
                for (int dx = -reach; dx <= reach; dx++) yield return ((long)origin.x + dx, (long)origin.y + dy);
        }

        /// <summary>Badges the distance rule applies to (exclusives always show), in the cells next to the device.</summary>
        static List<Badge> NearBadges(GameSession game, Account a) =>
            Cells(1).SelectMany(c => World.Badges(game.state, a, c.x, c.y)).Where(b => !b.positional).ToList();

        /// <summary>
        /// Cells without a beacon give null and are dropped.
        /// </summary>
        static List<Beacon> Beacons(Account a, int reach) =>
            Cells(reach).Select(c => World.BeaconAt(a, c.x, c.y)).Where(b => b != null).ToList();

        [Fact]
        public void MapStartsAroundTheDeviceAndFollowsItToNewTiles()
        {
            using var game = OnMap(out _);
            MapController map = Map;
            Assert.Equal(GeoTools.Latlng2tile(Device.location), map.originTile);
            // 25 tiles form the 5 by 5 grid around the origin tile.
            Assert.Equal(25, map.mapTiles.Count);
            var centre = map.mapTiles.Find(t => t.GetCoordinates() == Vector2.zero);
            Texture oldTexture = centre.material.mainTexture;

            Goto(game, 52.3801, 4.9051);
            Vector3 tile = GeoTools.Latlng2tile(new Vector2(52.3801f, 4.9051f));
            Assert.Equal(tile, map.originTile);
            Assert.Equal(tile, centre.tileCoordinates);
            Assert.Same(MapTextureLoader.instance.Load(tile), centre.material.mainTexture);
            // The centre tile object is reused with the new coordinates and texture. The old
            // texture must compare equal to null under Unity's equality, which means it was
            // destroyed.
            Assert.True(oldTexture == null, "the far tile's texture is forgotten");
        }

        [Fact]
        public void AMistypedLocationIsRefusedAndTheDeviceStays()
        {
            using var game = OnMap(out _);
            Vector2 location = Device.location;
            // A separate command runner returns the complaint itself, where Run would fail the
            // test.
            Assert.Equal("not a number: goto abc 1", new HostCommands(Player.Frame).Run("goto abc 1"));
            game.Run("wait 1");
            Assert.Equal((location, GeoTools.Latlng2tile(location)), (Device.location, Map.originTile));
        }

        [Fact]
        public void ItemsOfTheServerAreBoundAndNearBadgesShowButDefeatedOnesAndUsedBeaconsDoNot()
        {
            Badge shown = null, defeated = null;
            Beacon used = null, unused = null;
            using var game = OnMap(out Account a, (g, acc) =>
            {
                var badges = NearBadges(g, acc);
                (shown, defeated) = (badges[0], badges[1]);
                (used, unused) = (Beacons(acc, 1)[0], Beacons(acc, 1)[1]);
                acc.defeated.Add(defeated.id);
                acc.usedBeacons.Add(used.id);
            });
            Vector3 origin = Map.originTile;
            var expected = World.BadgeIds(game.state, (long)origin.x, (long)origin.y).ToList();
            if (World.BeaconAt(a, (long)origin.x, (long)origin.y) is { } beacon) expected.Add(beacon.id);
            var centre = HostCommands.Find("Map/Tile (0,0)").transform;
            // The centre tile's children whose names contain a dot are its bound items. They must
            // be exactly the cell's badge ids, plus its beacon if the account has one there.
            Assert.Equal(expected.OrderBy(id => id), Enumerable.Range(0, centre.childCount).Select(i => centre.GetChild(i).name).Where(n => n.Contains('.')).OrderBy(id => id));

            Goto(game, shown.lat, shown.lng);
            game.WaitFor("A badge is nearby!");
            Assert.True(Player.RunUntil(() => Shown(shown.id)));
            Vector3 at = Item(shown.id).transform.position;
            // Standing on the badge, the device must find it within 0.05 of the world origin on
            // the ground plane.
            Assert.True(Mathf.Abs(at.x) < 0.05f && Mathf.Abs(at.z) < 0.05f, "the badge under the device is at the origin: " + at);
            Assert.True(Shown(unused.id));

            Goto(game, defeated.lat, defeated.lng);
            // Ten seconds on the defeated badge's spot must still bring up neither it nor the used
            // beacon.
            Player.RunSeconds(10);
            Assert.False(Shown(defeated.id));
            Assert.False(Shown(used.id));
        }

        [Fact]
        public void ABadgeShowsWithinFiftyMetresAndHidesBeyondVibratingUnlessTurnedOff()
        {
            using var game = OnMap(out Account a);
            Badge badge = NearBadges(game, a)[0];
            Assert.Contains("[device] vibrate", Stderr(() =>
            {
                // 40 / 111200 degrees of latitude is about 40 metres north, inside the 50 m range;
                // the 60 m step below is outside it.
                Goto(game, badge.lat + 40 / 111200.0, badge.lng);
                Assert.True(Player.RunUntil(() => Shown(badge.id)));
            }));
            Goto(game, badge.lat + 60 / 111200.0, badge.lng);
            Assert.True(Player.RunUntil(() => !Shown(badge.id)));
            // An exclusive badge more than 60 m away, within two cells, must show anyway.
            Badge exclusive = Cells(2).SelectMany(c => World.Badges(game.state, a, c.x, c.y)).First(b => b.category == "exclusive" && GeoTools.Gps2GpsDistance(Device.location, new Vector2(b.lat, b.lng)) > 60);
            Assert.True(Player.RunUntil(() => Shown(exclusive.id)), "an exclusive badge shows from afar");

            PlayerPrefs.SetInt(Settings.USE_VIBRATIONS, 0);
            Assert.DoesNotContain("[device] vibrate", Stderr(() =>
            {
                Goto(game, badge.lat + 40 / 111200.0, badge.lng);
                Assert.True(Player.RunUntil(() => Shown(badge.id)));
            }));
        }

        [Fact]
        public void RenewalRemovesTheBadgesTheServerNoLongerHas()
        {
            using var game = OnMap(out _);
            Vector3 origin = Map.originTile;
            var before = World.BadgeIds(game.state, (long)origin.x, (long)origin.y);
            Assert.All(before, id => Assert.NotNull(Item(id)));

            // Moving the server clock an hour on makes a new generation of badges. The map must
            // bind all of the new ones within 20 seconds, then drop the old ones from the scene
            // and from the item service's cell.
            game.state.Offset += TimeSpan.FromHours(1);
            var after = World.BadgeIds(game.state, (long)origin.x, (long)origin.y);
            Assert.True(Player.RunUntil(() => after.All(id => Item(id) != null), 20f));
            Assert.True(Player.RunUntil(() => before.All(id => Item(id) == null)));
            Assert.DoesNotContain(MapItemService.instance.GetMapItemsForCell(origin), c => before.Contains(c.id));
        }

        /// <summary>Beacons show from afar (badges only within 50 m): a far one tapped alerts; walked to, it opens.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TappingAnItemOpensItsSceneInRangeAndAlertsOutOfRange(bool beacon)
        {
            using var game = OnMap(out Account a);
            string id;
            float lat, lng;
            if (beacon)
            {
                Vector3 origin = Map.originTile;
                // Beacon ids begin with their cell's x and y. This picks one exactly two cells
                // out, by the larger of the two differences, which is too far to open but still
                // shown.
                Beacon far = Beacons(a, 2).First(b => Math.Max(Math.Abs(long.Parse(b.id.Split('.')[0]) - origin.x), Math.Abs(long.Parse(b.id.Split('.')[1]) - origin.y)) == 2);
                Assert.True(Player.RunUntil(() => Shown(far.id)));
                game.Run("tap " + PathOf(Item(far.id).transform));
                game.WaitFor("text Modal/AlertModal/messageText: \"This is too far away: walk closer\"");
                (id, lat, lng) = (far.id, far.lat, far.lng);
            }
            else
            {
                Badge near = NearBadges(game, a)[0];
                (id, lat, lng) = (near.id, near.lat, near.lng);
            }

            Goto(game, lat, lng);
            Assert.True(Player.RunUntil(() => Shown(id)));
            game.Run("tap " + PathOf(Item(id).transform));
            game.WaitFor("page " + (beacon ? "Beacon" : "Battle") + " (");
            Assert.Equal(id, (beacon ? Get<CYVANO.BeaconSystem.BeaconScenePage>("Beacon").activeMapItemCache : Get<BattleScenePage>("Battle").activeMapItemCache).id);
            // Leaving the map for the item's scene must take the HUD away too.
            Assert.True(Player.RunUntil(() => !game.Screen().Contains("page Menu/HUDPanel")), "the HUD leaves with the map");
        }

        [Fact]
        public void PinchZoomsWithinLimitsDragTurnsTheMapAndTheCompassTogglesFollowing()
        {
            using var game = OnMap(out _);
            Transform camera = Map.mapCamera.transform, player = Map.player.transform;
            var follower = Get<CompassFollower>("Player");

            game.Run("drag 140 960 490 960 940 960 590 960");
            // The first drag and its reverse must pin the camera to each end of its zoom range.
            Assert.True(camera.localPosition == new Vector3(0f, 5f, -0.1f), "zoomed out to the limit: " + camera.localPosition);
            game.Run("drag 490 960 140 960 590 960 940 960");
            Assert.True(camera.localPosition == new Vector3(0f, 1.5f, -1.5f), "zoomed in to the limit: " + camera.localPosition);

            game.Run("heading 90");
            Assert.Equal(90f, player.eulerAngles.y, 1);
            // With heading 90, the player faces 90 while the follower's avatar ends at 270.
            Assert.Equal(270f, follower.avatar.transform.eulerAngles.y, 1);

            Vector3 p = Map.mapCamera.WorldToScreenPoint(player.position);
            // A one-finger drag from 300 px right of the player to 300 px above it stops compass
            // following and turns the player to 180. Tapping the compass turns following back on
            // and restores the heading of 90.
            game.Run(FormattableString.Invariant($"drag {p.x + 300} {p.y} {p.x} {p.y + 300}"));
            Assert.False(follower.followCompass);
            Assert.Equal(180f, player.eulerAngles.y, 1);

            game.Run("tap Map/Compass");
            Assert.True(follower.followCompass);
            Assert.Equal(90f, player.eulerAngles.y, 1);
        }

        [Fact]
        public void HudShowsTheStatsRefreshedByThePollAndOpensProfileAndMenu()
        {
            using var game = OnMap(out Account a, (g, acc) => { acc.profile.nickname = "Ann"; acc.stats.level = 2; acc.stats.xp = 50; acc.stats.maxXp = 200; acc.stats.energy = 40; });
            game.WaitFor("text Menu/HUDPanel/UserProfileComponent/rankText: \"" + RankType.ALL[1].name.ToUpper() + "\"");
            Assert.Contains("text Menu/HUDPanel/UserProfileComponent/nicknameText: \"Ann\"", game.Screen());
            var profile = Get<UserProfileComponent>("Menu/HUDPanel/UserProfileComponent");
            // Level 2 shows the second rank. 50 of 200 xp fills the bar to 0.25, and 40 energy
            // fills it to 0.4, as 80 gives 0.8 below.
            Assert.Equal(0.25f, profile.xpSlider.progressBar.fillAmount, 3);
            Assert.Equal(0.4f, profile.energySlider.progressBar.fillAmount, 3);

            a.stats.energy = 80;
            // Energy changed on the server reaches the HUD within a minute of frames, through the
            // poll.
            Player.RunSeconds(60);
            Assert.Equal(0.8f, profile.energySlider.progressBar.fillAmount, 3);

            game.Run("tap Menu/HUDPanel/UserProfileComponent");
            game.WaitFor("page Menu/ProfilePanel (ProfilePanel)");
            Assert.True(Player.RunUntil(() => !HostCommands.Find("Map").activeSelf), "the map hides under the profile");
            game.Run("tap Menu/ProfilePanel/PanelFooter/MainButton");
            game.WaitFor("page Map (MapScenePage)");
            game.Run("tap Menu/HUDPanel/MenuButton");
            game.WaitFor("page Menu/MenuPanel (MenuPanel)");
        }

        [Fact]
        public void TileMathsFindsTheWebMapTileOfACoordinateAndBack()
        {
            Vector3 tile = GeoTools.Latlng2tile(new Vector2(52.3731f, 4.8926f));
            // At zoom 18, x = floor((4.8926 + 180) / 360 · 2^18) = floor(0.51359 · 262144) =
            // 134634.
            Assert.Equal(new Vector3(134634f, 86146f, 18f), tile);
            // An offset of 0 gives the tile's north-west corner. The offset of 0.5 below gives a
            // point inside it that maps back to the same tile.
            Vector2 northWest = GeoTools.Tile2latlng(tile, 0f);
            Assert.Equal(52.373922f, northWest.x, 4);
            Assert.Equal(4.891663f, northWest.y, 4);
            Assert.Equal(tile, GeoTools.Latlng2tile(GeoTools.Tile2latlng(tile, 0.5f)));
            Assert.Equal(0.36458f, GeoTools.PixelDimension(52.3731f), 4);
        }
    }
}
