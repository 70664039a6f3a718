/*
 * Holds the free card's title, amount and description texts. Awake fills any reference left
 * unassigned in the inspector by looking it up under a fixed child path.
 */
using UnityEngine;
using UnityEngine.UI;
using CYVANO.Common.Components;

namespace CYVANO.BattleSystem.Bootcamp {
	public class FreePanel : BaseComponent {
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
