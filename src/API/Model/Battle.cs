/*
 * Serializable battle and beacon responses: a battle state with its user, badge and signature,
 * per-tier badge energies, and result effects that both response types split into negative and
 * positive lists.
 */
using System;
using System.Collections.Generic;

namespace CYVANO.API.Model
{
	// BattleBadge
	[Serializable]
	public class BattleBadge
	{
		public string id;
		public float multiplier;
		public string itemList;
		public BattleBadgeEnergy energy;
		public BattleBadgeEnergy maxEnergy;
	}

	// BattleBadgeEnergy
	[Serializable]
	public class BattleBadgeEnergy
	{
		public float low;
		public float mid;
		public float high;
	}
	
	// BattleConfig
	[Serializable]
	public class BattleConfig
	{
		public int overchargeStart;
	}

	// BattleResponse
	[Serializable]
	public class BattleResponse
	{
		public BattleState battle;
		public List<ResultEffect> results;
		public MapItemBadge badge;
        public BattleConfig config;

		/// <summary>
		/// Keeps results for which IsNegative holds. A result carrying both a minus and a plus
		/// value lands in both lists, and one with neither lands in none. A null results list
		/// throws.
		/// </summary>
		public List<ResultEffect> GetNegativeResults()
		{
			var negatives = new List<ResultEffect>();

			foreach ( var result in results )
				if ( result.IsNegative() )
					negatives.Add( result );

			return negatives;
		}

		public List<ResultEffect> GetPositiveResults()
		{
			var positives = new List<ResultEffect>();

			foreach ( var result in results )
				if ( result.IsPositive() )
					positives.Add( result );

			return positives;
		}
	}

	// BattleState
	[Serializable]
	public class BattleState
	{
		public BattleUser user;
		public BattleBadge badge;
		public int actions;
		public int game;
		public string state;
		public long startedAt;
		public string signature;
	}

	// BattleUser
	[Serializable]
	public class BattleUser
	{
		public string id;
		public int level;
		public int xp;
		public float energy;
		public float maxEnergy;
	}

	// BeaconResponse
	[Serializable]
	public class BeaconResponse
	{
		public List<ResultEffect> results;
		public UserStats userStats;

		/// <summary>
		/// Same split as in BattleResponse, applied to the beacon's results.
		/// </summary>
		public List<ResultEffect> GetNegativeResults()
		{
			var negatives = new List<ResultEffect>();

			foreach ( var result in results )
				if ( result.IsNegative() )
					negatives.Add( result );

			return negatives;
		}

		public List<ResultEffect> GetPositiveResults()
		{
			var positives = new List<ResultEffect>();

			foreach ( var result in results )
				if ( result.IsPositive() )
					positives.Add( result );

			return positives;
		}
	}

}
