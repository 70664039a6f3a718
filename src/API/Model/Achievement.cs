/*
 * Models achievements and groups tiered ones. An AchievementGroup starts from one achievement and
 * takes its groupId, or else its own id. It keeps later additions sorted by groupIndex and treats
 * the first locked entry as the current tier, whose text, counts and progress it exposes. Date
 * strings are parsed on each read.
 */
using System;
using System.Collections.Generic;

namespace CYVANO.API.Model
{
	// Achievement
	[Serializable]
	public class Achievement
	{
		public string id;
		public bool unlocked;
		public string unlockedAt;
		public int current;
		public AchievementDefinition definition;

		/// <summary>
		/// Convert.ToDateTime returns DateTime.MinValue for null and throws FormatException for
		/// text it can't parse; newestDateTime behaves the same.
		/// </summary>
		public DateTime unlockedAtDateTime
		{
			get { return Convert.ToDateTime( unlockedAt ); }
		}
	}

	// AchievementDefinition
	[Serializable]
	public class AchievementDefinition
	{
		public int max;
		public string title;
		public string subtitle;
		public string description;
		public string groupId;
		public int groupIndex;
	}

	// AchievementGroup
	[Serializable]
	public class AchievementGroup
	{
		public string id;
		
		List<Achievement> achievements;

		public AchievementGroup( Achievement achievement )
		{
			// Without a groupId, the achievement forms a group keyed by its own id.
			id = !string.IsNullOrEmpty( achievement.definition.groupId ) ? achievement.definition.groupId : achievement.id;

			achievements = new List<Achievement>{ achievement };
		}

		/*
		 *	Accessors
		 */
		public int currentTier
		{
			// Returns the first locked tier in list order, else the last index: tiers [unlocked,
			// locked, locked] give 1, and all unlocked gives Count - 1. The list always holds the
			// constructor's entry, so this isn't -1.
			get
			{
				for (int i = 0, n = achievements.Count; i < n; i++)
					if ( !achievements[i].unlocked )
						return i;

				return achievements.Count - 1;
			}
		}

		public Achievement currentAchievement
		{
			get { return currentTier > -1 ? achievements[currentTier] : null; }
		}

		/// <summary>
		/// Null when the current tier is the last, which includes the all-unlocked case.
		/// </summary>
		public Achievement nextAchievement
		{
			get
			{
				int next = currentTier + 1;

				return next < achievements.Count ? achievements[next] : null;
			}
		}

		/// <summary>
		/// Null or empty text comes back as string.Empty; subtitle and description follow the same
		/// rule.
		/// </summary>
		public string title
		{
			get { return !string.IsNullOrEmpty( currentAchievement.definition.title ) ? currentAchievement.definition.title : string.Empty; }
		}

		public string subtitle
		{
			get { return !string.IsNullOrEmpty( currentAchievement.definition.subtitle ) ? currentAchievement.definition.subtitle : string.Empty; }
		}

		public string description
		{
			get { return !string.IsNullOrEmpty( currentAchievement.definition.description ) ? currentAchievement.definition.description : string.Empty; }
		}

		public int max
		{
			get { return currentAchievement.definition.max; }
		}

		public int current
		{
			get { return currentAchievement.current; }
		}

		/// <summary>
		/// Float division: current 3 of max 4 gives 0.75, and a max of 0 yields infinity or NaN
		/// instead of throwing.
		/// </summary>
		public float progress
		{
			get { return currentAchievement.current / (float) currentAchievement.definition.max; }
		}

		public int totalTiers
		{
			get { return achievements.Count; }
		}

		public bool unlocked
		{
			get
			{
				for ( int i = 0, n = achievements.Count; i < n; i++ )
					if ( achievements[i].unlocked )
						return true;

				return false;
			}
		}
		
		/*
		 *	Methods
		 */
		public void AddAchievement( Achievement achievement )
		{
			achievements.Add( achievement );

			// Sorting after every add keeps tiers in groupIndex order whatever the arrival order,
			// which currentTier relies on. List.Sort is unstable, so entries with equal indices
			// may swap.
			achievements.Sort( ( a, b ) => a.definition.groupIndex.CompareTo( b.definition.groupIndex ));
		}

		public Achievement GetAchievementAt( int index )
		{
			return index >= 0 && index < achievements.Count ? achievements[index] : null;
		}
	}

	// AchievementsResult
	[Serializable]
	public class AchievementsResult
	{
		public List<Achievement> locked;
		public List<Achievement> unlocked;
	}

	// AchievementStats
	[Serializable]
	public class AchievementStats
	{
		public int count;
		public string newest;

		public DateTime newestDateTime
		{
			get { return Convert.ToDateTime( newest ); }
		}
	}
}
