/*
 * Serializable snapshot of a user's progress counters, premium flag and list of active effects.
 */
using System;
using System.Collections.Generic;
using CYVANO.API.Types;

namespace CYVANO.API.Model
{
	[Serializable]
	public class UserStats
	{
		public int xp;
		public int maxXp;
		public int energy;
		public int maxEnergy;
		public int level;
		public bool premium;
		public int games;
		public int points;
		public int credits;
		public List<UserStatsEffect> activeEffects;

		public UserStats()
		{

		}
	}
}
