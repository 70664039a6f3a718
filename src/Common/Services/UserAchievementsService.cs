/*
 * Checks whether the player has unlocked achievements since the last recorded one by chaining
 * three requests: the stats, then the profile, then, only when they differ, the achievements after
 * the recorded one. It alerts the most recent of those and patches the profile with the stats'
 * newest id. A failure anywhere in the chain ends in one logged warning.
 */
using System.Linq;
using UnityEngine;
using RSG;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Navigation;

namespace CYVANO.Common.Services
{
    /// <summary>
    /// Announces an achievement unlocked after the one the profile last recorded (lastAchievement),
    /// then records the newest.
    /// </summary>
    public class UserAchievementsService : Singleton<UserAchievementsService>
    {
        public void CheckForAchievements()
        {
            // Held outside the chain so the profile step, which only receives the profile, can
            // still read the stats.
            AchievementStats stats = null;

            AchievementsService.GetStats()
                .Then(result =>
                {
                    stats = result;
                    return UsersService.GetProfile(true);
                })
                .Then(profile =>
                {
                    // When nothing is unlocked or the newest is already recorded, a resolved
                    // promise ends the chain without further requests.
                    if (stats.count == 0 || stats.newest == profile.lastAchievement) return Promise.Resolved();

                    string after = string.IsNullOrEmpty(profile.lastAchievement) ? null : profile.lastAchievement;
                    return AchievementsService.GetAchievements(after, true).Then(result =>
                    {
                        // Only one alert is shown even when several were unlocked: the one with
                        // the latest unlock time.
                        var newest = result.unlocked.OrderByDescending(a => a.unlockedAtDateTime).FirstOrDefault();
                        if (newest != null)
                        {
                            PageManager.instance.CreateAlert("Achievement unlocked: " + newest.definition.title, AlertType.INFO, 3f);
                        }

                        // Records the stats' newest id, so the next call stops at the check above
                        // unless more are unlocked.
                        profile.lastAchievement = stats.newest;
                        return UsersService.PatchProfile(profile).Then(patched => { });
                    });
                })
                .Catch(e => Debug.LogWarning("UserAchievementsService :: CheckForAchievements failed :: " + e.Message));
        }
    }
}
