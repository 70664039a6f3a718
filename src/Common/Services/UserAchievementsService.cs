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
    /// Announces achievements unlocked since the last one announced on this device.
    /// </summary>
    public class UserAchievementsService : Singleton<UserAchievementsService>
    {
        private const string lastNewestKey = "lastAchievementUnlockedAt";

        public void CheckForAchievements()
        {
            AchievementsService.GetStats()
                .Then(stats =>
                {
                    if (stats.count == 0 || stats.newest == PlayerPrefs.GetString(lastNewestKey)) return Promise.Resolved();

                    return AchievementsService.GetAchievements(null, true).Then(result =>
                    {
                        var newest = result.unlocked.OrderByDescending(a => a.unlockedAtDateTime).FirstOrDefault();
                        if (newest != null)
                        {
                            PageManager.instance.CreateAlert("Achievement unlocked: " + newest.definition.title, AlertType.INFO, 3f);
                        }
                        PlayerPrefs.SetString(lastNewestKey, stats.newest);
                        PlayerPrefs.Save();
                    });
                })
                .Catch(e => Debug.LogWarning("UserAchievementsService :: CheckForAchievements failed :: " + e.Message));
        }
    }
}
