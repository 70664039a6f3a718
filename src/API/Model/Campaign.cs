/*
 * Campaign data as received, with properties that turn millisecond Unix timestamps into UTC
 * DateTimes and turn state, icon and image-type strings into enums from CYVANO.API.Types. Each
 * conversion runs on every read.
 */
using System;
using System.Collections.Generic;
using CYVANO.API.Types;

namespace CYVANO.API.Model
{
	// Campaign
	[Serializable]
	public class Campaign
	{
		public string id;
		public string name;
		public string description;
		public ulong start;
		public ulong end;
		public string state;
		public string joinState;
		public bool notified;
		public List<CampaignImage> images;
		public CampaignLeaderboard leaderboard;
		public List<CampaignDetail> details;
		public List<CampaignReward> rewards;

		/// <summary>
		/// start counts milliseconds since the Unix epoch, so 1000 gives 00:00:01 UTC on 1 January
		/// 1970. Values outside the DateTimeOffset range throw ArgumentOutOfRangeException.
		/// </summary>
		public DateTime startDate
		{
			get { return DateTimeOffset.FromUnixTimeMilliseconds( (long) start ).UtcDateTime; }
		}

		public DateTime endDate
		{
			get { return DateTimeOffset.FromUnixTimeMilliseconds( (long) end ).UtcDateTime; }
		}

		/// <summary>
		/// Enum.Parse here is case-sensitive and throws on null or on a name that isn't a
		/// CampaignState member; the other enum properties parse the same way.
		/// </summary>
		public CampaignState stateEnum
		{
			get { return (CampaignState) Enum.Parse( typeof( CampaignState ), state ); }
		}

		public CampaignJoinState joinStateEnum
		{
			get { return (CampaignJoinState) Enum.Parse( typeof( CampaignJoinState ), joinState ); }
		}
	}

	// CampaignCollection
	[Serializable]
	public class CampaignCollection
	{
		public int totalCount;
		public int endedCount;
		public int runningCount;
		public int pendingCount;
		public List<Campaign> campaigns;
	}

	// CampaignDetail
	[Serializable]
	public class CampaignDetail
	{
		public string icon;
		public string text;

		public CampaignDetailIcon iconEnum
		{
			get { return (CampaignDetailIcon) Enum.Parse( typeof( CampaignDetailIcon ), icon ); }
		}
	}

	// CampaignImage
	[Serializable]
	public class CampaignImage
	{
		public string type;
		public string url;
		public string description;

		public CampaignImageType typeEnum
		{
			get { return (CampaignImageType) Enum.Parse( typeof( CampaignImageType ), type ); }
		}
	}

	// CampaignLeaderboard
	[Serializable]
	public class CampaignLeaderboard
	{
		public string id;
	}

	// CampaignReward
	[Serializable]
	public class CampaignReward
	{
		public int rank;
		public string text;
	}
}
