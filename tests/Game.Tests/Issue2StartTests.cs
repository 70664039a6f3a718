/*
 * Covers startup from boot up to the login or the map. It checks the services and root objects
 * boot creates, and the loading texts, percentages and files cached in the data path. It also
 * checks that only a device without a token plays the intro. Separate panels must replace startup
 * when the server cannot be reached or the game assembly no longer matches its checksum.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using CYVANO;
using CYVANO.Common.Components;
using CYVANO.Common.Managers;
using CYVANO.Common.Services;
using EngineHost;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class Issue2StartTests
    {
        [Fact]
        public void BootStartsTheServicesThenTheLoadingOnceConnected()
        {
            using var game = new GameSession();
            game.WaitFor("text App/LoadingPanel/loadingText");

            Assert.True(NetworkQualityService.instance.connected);
            Assert.Contains("MasterConfigDevice", ConfigManager.instance.configs.Keys);
            Assert.DoesNotContain("MasterConfigEditor", ConfigManager.instance.configs.Keys);
            var roots = Player.RootObjects().Select(go => go.name).ToList();
            Assert.All(new[] { "OneSignalManager", "QualityManager", "StoreManager", "NetworkQualityService" }, name => Assert.Contains(name, roots));
            // The maintenance check must already be scheduled on the app.
            Assert.True(((RadicalRedemptionApp)App.instance).IsInvoking("VerifyMaintenanceStatus"));
            // The store finishes initialising on later frames, so frames run until it reports
            // done.
            Assert.True(Player.RunUntil(() => StoreManager.instance.IsInitialized()));
        }

        [Fact]
        public void LoadingReportsEachChainAndKeepsCachedFiles()
        {
            using var game = new GameSession();
            var texts = new List<string>();
            var percents = new List<int>();
            Player.RunUntil(() =>
            {
                string screen = game.Screen();
                Match text = Regex.Match(screen, "loadingText: \"(.*)\""), percent = Regex.Match(screen, "progressText: \"(\\d+)%\"");
                // Each frame's loading text and percentage are recorded only when they differ from
                // the last value recorded, so both lists hold the sequence of changes.
                if (text.Success && texts.LastOrDefault() != text.Groups[1].Value) texts.Add(text.Groups[1].Value);
                if (percent.Success && percents.LastOrDefault() != int.Parse(percent.Groups[1].Value)) percents.Add(int.Parse(percent.Groups[1].Value));
                return screen.Contains("IntroVideoPanel");
            });

            Assert.Equal(new[] { "LOADING ASSETS", "LOADING FILES", "LOADING ASSETS", "CHARGING ALL BEACONS" }, texts);
            // A third per chain: three bundles, two files, then a step per scene (the intro covers the last).
            Assert.Equal(new[] { 11, 22, 33, 50, 66 }, percents.Take(5));
            // For example, with ten scenes in the build, nine percentages follow the five fixed
            // ones.
            Assert.Equal(SceneManager.sceneCountInBuildSettings - 1, percents.Count - 5);
            // Every percentage must be above the one before and stay under 100.
            Assert.True(percents.Zip(percents.Skip(1)).All(step => step.First < step.Second && step.Second < 100));
            string intro = Path.Combine(game.dataPath, "rr_intro_small.mp4");
            Assert.True(File.Exists(Path.Combine(game.dataPath, "03_aura_reapers_small.mp4")));

            // Overwriting the cached intro and then starting a second session on the same data
            // path and server shows whether loading fetches the file again. Its contents must be
            // kept.
            File.WriteAllText(intro, "kept");
            using var again = new GameSession(dataPath: game.dataPath, server: game.server);
            again.WaitFor("IntroVideoPanel");
            Assert.Equal("kept", File.ReadAllText(intro));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void WithoutATokenTheIntroPlaysThenTheLoginShows(bool skip)
        {
            using var game = new GameSession();
            game.WaitFor("button App/IntroVideoPanel/player/skipButton");
            if (skip) game.Run("tap App/IntroVideoPanel/player/skipButton");

            // Skipped, the login must show within 1.5 seconds; played through, within 3.
            string screen = game.WaitFor("page Auth/LoginMainPanel", skip ? 1.5f : 3f);
            Assert.DoesNotContain("IntroVideoPanel", screen);
            Assert.Contains("button Auth/LoginMainPanel/loginButton (off)", screen);
        }

        [Fact]
        public void AStoredTokenSkipsTheIntroAndLogin()
        {
            using var game = new GameSession();
            game.SignedIn();

            bool introShown = false;
            Assert.True(Player.RunUntil(() =>
            {
                string screen = game.Screen();
                // The flag catches the intro on any frame, since it could show and leave before
                // the map appears.
                introShown |= screen.Contains("IntroVideoPanel");
                return screen.Contains("page Map");
            }));
            Assert.False(introShown);
            Assert.DoesNotContain("page Auth", game.Screen());
        }

        [Fact]
        public void AnUnreachableServerShowsTheDisconnectedPanel()
        {
            using var game = new GameSession();
            // Binding port 0 and then stopping the listener yields a loopback port with nothing
            // listening, and the game is pointed at it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            listener.Stop();

            string screen = game.WaitFor("App/DisconnectedPanel/Notice");
            Assert.DoesNotContain("LoadingPanel", screen);
        }

        [Fact]
        public void AnAlteredGameAssemblyShowsTheGenuinePanelAndLoadsNothing()
        {
            using var game = new GameSession();
            string copy = Path.Combine(game.dataPath, "build", "Game.dll");
            string built = typeof(RadicalRedemptionApp).Assembly.Location;
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(Path.ChangeExtension(built, ".sha256"), Path.ChangeExtension(copy, ".sha256"));
            // The copy is the built assembly with one zero byte appended, placed next to the
            // original's checksum file, so its content no longer matches.
            File.WriteAllBytes(copy, File.ReadAllBytes(built).Append((byte)0).ToArray());
            Player.genuineAssemblyPath = copy;

            game.WaitFor("App/GenuinePanel/Notice");
            // Five more seconds must add nothing: the screen stays exactly the app root and the
            // notice, and no video appears in the data path.
            Player.RunSeconds(5);
            Assert.Equal("root App\n  text App/GenuinePanel/Notice: \"THIS COPY OF THE GAME IS NOT GENUINE\"", game.Screen());
            Assert.Empty(Directory.GetFiles(game.dataPath, "*.mp4"));
        }
    }
}
