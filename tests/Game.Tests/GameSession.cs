// Test harness: the game started as the host starts it (same scene table, same commands), against the
// server stand-in on a free loopback port, with frames on a simulated clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using EngineHost;
using GameServer;
using Host;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public sealed class GameSession : IDisposable
    {
        public readonly WebApplication server;
        public readonly State state;
        public readonly string dataPath;
        private readonly HostCommands commands = new HostCommands(Player.Frame);

        /// <summary>Starts the server and the app (or one scene alone); dataPath may carry a device over from an earlier session.</summary>
        public GameSession(string scene = null, string dataPath = null, WebApplication server = null)
        {
            this.server = server ?? ServerApp.Create(new[] { "--urls", "http://127.0.0.1:0" });
            if (server == null) this.server.StartAsync().GetAwaiter().GetResult();
            state = ServerApp.State(this.server);
            this.dataPath = dataPath ?? Directory.CreateTempSubdirectory("game-").FullName;
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", ServerApp.BaseUrl(this.server));
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", this.dataPath);
            Player.Reset();
            GameStatics.Restore();
            Player.waitForNetwork = true;
            GameScenes.Declare();
            if (scene == null) GameScenes.StartApp(); else GameScenes.StartScene(scene);
        }

        public string Run(string command) => commands.Run(command);

        public string Screen() => HostCommands.Screen();

        /// <summary>Runs frames until the screen shows the text; fails the test with the screen if it never does.</summary>
        public string WaitFor(string text, float seconds = 30f)
        {
            Assert.True(Player.RunUntil(() => Screen().Contains(text), seconds), "never shown: " + text + "\n" + Screen());
            return Screen();
        }

        /// <summary>Stops the game; the server keeps running when keepServer (for a second session).</summary>
        public void Stop(bool keepServer = false)
        {
            Player.Reset();
            if (keepServer) return;
            server.StopAsync().GetAwaiter().GetResult();
            server.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }

        public void Dispose() => Stop();
    }

    /// <summary>The game's static fields as they were before any test ran, put back before each test.</summary>
    internal static class GameStatics
    {
        private static List<KeyValuePair<FieldInfo, object>> initial;

        public static void Restore()
        {
            if (initial == null)
            {
                var types = typeof(CYVANO.RadicalRedemptionApp).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
                foreach (Type t in types) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                initial = types.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsLiteral && !f.IsInitOnly)
                    .Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
            }
            foreach (var field in initial) field.Key.SetValue(null, field.Value);
        }
    }
}
