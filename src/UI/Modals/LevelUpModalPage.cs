/*
 * A rank-up modal. A UserStats payload picks the rank whose sprite, name and promotion message
 * fill the panel, and other payloads are ignored. A win sound plays once the modal has entered.
 */
using UnityEngine;
using UnityEngine.UI;

using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;

namespace CYVANO.UI.Modals
{
	public class LevelUpModalPage : ModalPage
	{
		public Text titleText;
		public Image rankImage;
        public Text dialogText;

		#region ModalPage implementation
		public override void OnViewPreLoad ()
		{
			titleText = titleText != null ? titleText : transform.Find("Panel/TitleLabel/Text").GetComponent<Text>();
			rankImage = rankImage != null ? rankImage : transform.Find("Panel/ImageContainer/Image").GetComponent<Image>();
			dialogText = dialogText != null ? dialogText : transform.Find("Panel/DialogPanel/DialogText").GetComponent<Text>();
		}

		public override void OnViewWillEnter (object data)
		{
			if(data is UserStats) {
				UserStats stats = data as UserStats;
				SetRank(stats.level);
			}
		}
		public override void OnViewDidEnter ()
		{
			Singleton<AudioManager>.instance.PlayOneShot(Sounds.BATTLE_WIN);
		}
		#endregion

		#region RankDisplay
		public void SetRank (int level)
		{
			// Clamping to 1..RankType.ALL.Length keeps the index below in range. Level 0 shows the
			// first rank, and with 5 ranks, level 9 uses ALL[4].
			level = Mathf.Clamp(level, 1, RankType.ALL.Length);

			// ranktypes are in ascending order
			RankType rank = RankType.ALL[level-1];

			rankImage.sprite = Singleton<AssetManager>.instance.GetSprite(Bundles.ASSETS2D, rank.spriteName);
			titleText.text = rank.name;

            dialogText.text = "You've ranked up and are now promoted to \"" + rank.name.ToUpper() + "\"";
		}
		#endregion
	}
}
