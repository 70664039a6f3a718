/*
 * Serializable leaderboard rows, each a user with rank, display name, score, country and level,
 * and a list wrapper holding them.
 */
using System;
using System.Collections.Generic;

namespace CYVANO.API.Model
{
	// LeaderboardEntry
	[Serializable]
	public class LeaderboardEntry
	{
		public string user;
		public int rank;
		public string name;
		public int score;
		public string country;
		public int level;
	}
	
	// Collection
	[Serializable]
	public class LeaderboardEntryCollection
	{
		public List<LeaderboardEntry> entries;
	}
}
