/*
 * Holds the premium card's texts, and Awake fills unassigned references from fixed child paths.
 * ChoosePathPanel later writes the store's product title and price into titleText and amountText.
 */
using UnityEngine;
using UnityEngine.UI;
using CYVANO.Common.Components;
using CYVANO.API.Model;

namespace CYVANO.BattleSystem.Bootcamp {
	public class PremiumPanel : BaseComponent {
		public Text titleText;
		public Text amountText;
		public Text descriptionText;

		private void Awake() {
			titleText = titleText != null ? titleText : transform.Find("TitleLabel/Text").GetComponent<Text>();
			amountText = amountText != null ? amountText : transform.Find("AmountLabel/Text").GetComponent<Text>();
			descriptionText = descriptionText != null ? descriptionText : transform.Find("VGroup/Row Main/Text").GetComponent<Text>();
		}
	}
}
