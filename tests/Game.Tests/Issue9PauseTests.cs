using CYVANO;
using CYVANO.Common.Components;
using EngineHost;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class Issue9PauseTests
    {
        [Fact]
        public void FocusOffFreezesTimeAndAnAbsenceLongerThanMaxPauseTimeReloads()
        {
            using var game = new GameSession();
            game.WaitFor("page Auth/LoginMainPanel");
            ((RadicalRedemptionApp)App.instance).maxPauseTime = 1;
            GameObject auth = HostCommands.Find("Auth");

            // Leaving late in a second: 59.5 s away is still under the minute.
            Player.RunUntil(() => Time.realtimeSinceStartup % 1f > 0.8f);
            game.Run("focus off");
            Assert.Equal(0f, Time.timeScale);
            game.Run("wait 59.5");
            game.Run("focus on");
            Assert.Equal(1f, Time.timeScale);
            game.Run("wait 2");
            Assert.True(auth != null);

            game.Run("focus off");
            game.Run("wait 61");
            game.Run("focus on");
            Assert.True(HostCommands.Find("App/LoadingPanel").activeSelf);
            game.WaitFor("page Auth/LoginMainPanel");
            Assert.True(auth == null);
        }
    }
}
