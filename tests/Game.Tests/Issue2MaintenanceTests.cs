/*
 * Turns maintenance on by pointing MAINTENANCE_FILE at an empty flag file in the session's data
 * path, and off by deleting that file. This is tried once before startup gets anywhere and once
 * after the login page is up. While the file exists only the notice may show, and the login must
 * come back after it is gone. Dispose clears the variable so later tests run without maintenance.
 */
using System;
using System.IO;
using Xunit;

namespace Game.Tests
{
    public class Issue2MaintenanceTests : IDisposable
    {
        const string Notice = "text App/MaintenancePanel/Notice";

        static string Maintenance(GameSession game)
        {
            string flag = Path.Combine(game.dataPath, "maintenance");
            File.WriteAllText(flag, "");
            Environment.SetEnvironmentVariable("MAINTENANCE_FILE", flag);
            return flag;
        }

        public void Dispose() => Environment.SetEnvironmentVariable("MAINTENANCE_FILE", null);

        [Fact]
        public void MaintenanceAtStartStopsStartupUntilThePollSeesItEnd()
        {
            using var game = new GameSession();
            string flag = Maintenance(game);

            game.WaitFor(Notice);
            // Thirty seconds on, no page may have loaded behind the notice.
            game.Run("wait 30");
            Assert.DoesNotContain("page", game.Screen());

            File.Delete(flag);
            string screen = game.WaitFor("page Auth/LoginMainPanel", 60f);
            Assert.DoesNotContain("MaintenancePanel", screen);
        }

        [Fact]
        public void MaintenanceBeginningWhileRunningUnloadsTheScenesUntilItEnds()
        {
            using var game = new GameSession();
            game.WaitFor("page Auth/LoginMainPanel");
            string flag = Maintenance(game);

            string screen = game.WaitFor(Notice, 60f);
            Assert.DoesNotContain("page", screen);

            File.Delete(flag);
            game.WaitFor("page Auth/LoginMainPanel", 65f);
            Assert.DoesNotContain("MaintenancePanel", game.Screen());
        }
    }
}
