/*
 * Checks app pausing. Focus off sets timeScale to 0 and focus on restores it. With maxPauseTime at
 * 1, an absence of 59.5 s keeps the map, while 61 s shows the loading panel, destroys the map and
 * returns to the HUD.
 */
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
        public void FocusOffFreezesTimeAndAnAbsenceLongerThanMaxPauseTimeReloadsToTheMap()
        {
            using var game = new GameSession();
            game.OnMap();
            ((RadicalRedemptionApp)App.instance).maxPauseTime = 1;
            // The reference is kept so the map's destruction can be observed, since Unity makes a
            // destroyed object compare equal to null.
            GameObject map = HostCommands.Find("Map");

            // Leaving late in a second: 59.5 s away is still under the minute.
            Player.RunUntil(() => Time.realtimeSinceStartup % 1f > 0.8f);
            game.Run("focus off");
            Assert.Equal(0f, Time.timeScale);
            game.Run("wait 59.5");
            game.Run("focus on");
            Assert.Equal(1f, Time.timeScale);
            game.Run("wait 2");
            // A short absence leaves the map in place.
            Assert.True(map != null);

            game.Run("focus off");
            game.Run("wait 61");
            game.Run("focus on");
            Assert.True(HostCommands.Find("App/LoadingPanel").activeSelf);
            // RunUntil returns true only once the old map has been destroyed by the reload.
            Assert.True(Player.RunUntil(() => map == null));
            game.WaitFor("page Menu/HUDPanel");
        }
    }
}
