/*
 * Pairs a leaderboard's display title with its identifier in a plain data holder; the constructor
 * copies both strings without checking them.
 */
using UnityEngine;

namespace CYVANO.API.Types
{
    public class LeaderboardProperties
    {
        public string title;
        public string leaderboardId;

        public LeaderboardProperties(string title, string leaderboardId)
        {
            this.title = title;
            this.leaderboardId  = leaderboardId;
        }
    }
}
