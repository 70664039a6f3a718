// Test harness: the game started as the host starts it (same scene table, same commands), against the
// server stand-in on a free loopback port, with frames on a simulated clock.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CYVANO.API;
using CYVANO.API.Types;
using CYVANO.Common.Navigation;
using EngineHost;
using GameServer;
using Host;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public sealed class GameSession : IDisposable
    {
        public readonly WebApplication server;
        public readonly State state;
        public readonly string dataPath;
        private readonly bool ownsServer;
        private readonly HostCommands commands = new HostCommands(Player.Frame);

        /// <summary>
        /// Starts the server and the app (or one scene alone). A second session on the same device passes the first's
        /// dataPath and server (the first one stops the server). The server's clock is put back to the start of its hour,
        /// so the badges (one generation an hour) stay the same for the whole test.
        /// </summary>
        public GameSession(string scene = null, string dataPath = null, WebApplication server = null)
        {
            ownsServer = server == null;
            this.server = server ?? ServerApp.Create(new[] { "--urls", "http://127.0.0.1:0" });
            state = ServerApp.State(this.server);
            if (ownsServer)
            {
                this.server.StartAsync().GetAwaiter().GetResult();
                state.Offset = -TimeSpan.FromTicks(DateTime.UtcNow.Ticks % TimeSpan.TicksPerHour);
            }
            this.dataPath = dataPath ?? Directory.CreateTempSubdirectory("game-").FullName;
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", ServerApp.BaseUrl(this.server));
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", this.dataPath);
            Player.Reset();
            GameStatics.Restore();
            Player.waitForNetwork = true;
            GameScenes.Declare();
            if (scene == null) GameScenes.StartApp(); else GameScenes.StartScene(scene);
        }

        /// <summary>Runs a host command; fails the test with the command's complaint (an object not shown, ...) if it has one.</summary>
        public void Run(string command) => Assert.Equal("", commands.Run(command));

        public string Screen() => HostCommands.Screen();

        /// <summary>The component T of the object at PATH.</summary>
        public static T Get<T>(string path) => HostCommands.Find(path).GetComponents<Component>().OfType<T>().Single();

        /// <summary>The device holds the token of an account past the bootcamp, as after an earlier login; setup changes the account first.</summary>
        public Account SignedIn(Action<Account> setup = null)
        {
            Account account = state.NewAccount("player@example.com", "secret1");
            account.profile.tutorialState = (int)VisitType.BOOTCAMP;
            setup?.Invoke(account);
            AuthService.SetAuthToken(state.NewToken(account));
            return account;
        }

        /// <summary>SignedIn, then the game runs on to the map with its HUD.</summary>
        public Account OnMap(Action<Account> setup = null)
        {
            Account account = SignedIn(setup);
            WaitFor("page Menu/HUDPanel");
            return account;
        }

        /// <summary>A signed-in player's game on the map, then a MENU page pushed as the HUD and the menus push it.</summary>
        public static GameSession OnPage(string page, out Account account, Action<Account> setup = null)
        {
            var game = new GameSession();
            account = game.OnMap(setup);
            PageManager.instance.Push(page);
            game.WaitFor("page Menu/" + page + " ");
            return game;
        }

        /// <summary>What the game and the stand-ins write to stderr (device logs such as vibrations and opened URLs) while the action runs.</summary>
        public static string Stderr(Action action)
        {
            TextWriter previous = Console.Error;
            var log = new StringWriter();
            Console.SetError(log);
            try { action(); } finally { Console.SetError(previous); }
            return log.ToString();
        }

        /// <summary>Runs frames until the screen shows the text; fails the test with the screen if it never does.</summary>
        public string WaitFor(string text, float seconds = 30f)
        {
            Assert.True(Player.RunUntil(() => Screen().Contains(text), seconds), "never shown: " + text + "\n" + Screen());
            return Screen();
        }

        /// <summary>Stops the game, and the server if this session started it.</summary>
        public void Dispose()
        {
            Player.Reset();
            if (ownsServer) Stop(server);
        }

        /// <summary>Stops a server and lets its port go.</summary>
        public static void Stop(WebApplication server)
        {
            server.StopAsync().GetAwaiter().GetResult();
            server.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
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
