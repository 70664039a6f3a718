/*
 * Fills one leaderboard row from a LeaderboardEntry: colours, rank badge, name, country flag,
 * score and position. In Awake it requests the player's profile so that SetData can highlight the
 * player's own row. The first three ranks get medal colours, and the badge sprite and flag come
 * from the 2D asset bundle through the AssetManager singleton.
 */
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.UI;
using CYVANO.Common.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using RSG;

namespace CYVANO.UI
{
	public class LeaderboardItemRenderer : ItemRenderer
	{
		private UserProfile userProfile;
		/// <summary>
		/// Shared by every row; SetData only assigns these and never changes them.
		/// </summary>
		private static Color32 colorSelf = new Color32(19, 58, 64, 255);
		private static Color32 colorBorder = new Color32(33, 121, 135, 255);
		private static Color32 colorGold = new Color32(214, 175, 20, 255);
		private static Color32 colorSilver = new Color32(155, 155, 155, 255);
		private static Color32 colorBronze = new Color32(137, 79, 16, 255);
		private static Color32 colorBlack = new Color32(0, 0, 0, 255);
		private static Color32 colorWhite = new Color32(255, 255, 255, 255);

		public Image self;
		public Image colorFill;
		public Image playerRank;
		public Image playerRankImage;
		public Text playerName;
		public Image playerFlag;
		public Text playerScoreLabel;
		public Text playerScore;
		public Text playerPosition;

		private void Awake()
		{
			self = self != null ? self : this.transform.GetComponent<Image>();
			colorFill = colorFill != null ? colorFill : this.transform.Find("ColorFill").GetComponent<Image>();
			playerRank = playerRank != null ? playerRank : this.transform.Find("PlayerRank").GetComponent<Image>();
			playerRankImage = playerRankImage != null ? playerRankImage : this.transform.Find("PlayerRank/PlayerRankImage").GetComponent<Image>();
			playerName = playerName != null ? playerName : this.transform.Find("PlayerName").GetComponent<Text>();
			playerFlag = playerFlag != null ? playerFlag : this.transform.Find("PlayerName/PlayerFlag").GetComponent<Image>();
			playerScoreLabel = playerScoreLabel != null ? playerScoreLabel : this.transform.Find("PlayerScoreLabel").GetComponent<Text>();
			playerScore = playerScore != null ? playerScore : this.transform.Find("PlayerScoreLabel/PlayerScore").GetComponent<Text>();
			playerPosition = playerPosition != null ? playerPosition : this.transform.Find("PlayerPosition").GetComponent<Text>();

			// The profile arrives asynchronously; until it does, userProfile is null and SetData
			// marks no row as the player's own.
			UsersService.GetProfile(true).Then((UserProfile profile) => { userProfile = profile; });
		}

		public override void SetData(object value)
		{
			base.SetData(value);

			if(value is LeaderboardEntry)
            {
				LeaderboardEntry leaderboardEntry = value as LeaderboardEntry;

				// The entry's user is compared with the profile id to find the player's own row,
				// which gets the border and fill colours.
				if(userProfile != null && leaderboardEntry.user == userProfile.id)
				{
					self.color = playerRank.color = colorBorder;
					colorFill.color = colorSelf;
				}

				// Runs after the self check, so a player placed in the top three shows the medal
				// colour rather than the self colours.
				if(leaderboardEntry.rank == 1)
				{
					self.color = playerRank.color = colorFill.color = colorGold;
				}

				if(leaderboardEntry.rank == 2)
				{
					self.color = playerRank.color = colorFill.color = colorSilver;
				}

				if(leaderboardEntry.rank == 3)
				{
					self.color = playerRank.color = colorFill.color = colorBronze;
				}

				// The top three rows use black label text and white score text on their medal
				// colour.
				if(leaderboardEntry.rank <= 3)
				{
					playerScoreLabel.color = colorBlack;
					playerScore.color = colorWhite;
				}

				// Clamps the level into 1..RankType.ALL.Length and then shifts to a zero-based
				// index. With 10 rank types, level 0 maps to index 0 and level 25 maps to index 9,
				// so the array is never read out of range.
				int playerRankTypeIndex = Mathf.Clamp(leaderboardEntry.level, 1, RankType.ALL.Length) - 1;
				playerRankImage.sprite = Singleton<AssetManager>.instance.GetSprite(Bundles.ASSETS2D, RankType.ALL[playerRankTypeIndex].spriteName);

				playerName.text = leaderboardEntry.name;

				if(!string.IsNullOrEmpty(leaderboardEntry.country))
				{
					// The country code is upper-cased to match the sprite name, and a missing
					// sprite falls back to the Blank resource.
					Sprite flagIcon = Singleton<AssetManager>.instance.GetSprite(Bundles.ASSETS2D, leaderboardEntry.country.ToUpper());
					playerFlag.sprite = flagIcon != null ? flagIcon : Resources.Load<Sprite>("Blank");
				}
				else
					playerFlag.sprite = Resources.Load<Sprite>("Blank");

				// "N0" groups digits using the current culture and drops decimals, for example
				// 12345 becomes "12,345".
				playerScore.text = leaderboardEntry.score.ToString("N0");
				playerPosition.text = leaderboardEntry.rank.ToString("N0");
			}
		}

	}
}
