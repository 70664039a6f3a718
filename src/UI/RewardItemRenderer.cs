/*
 * Shows one reward's name, amount and units in three text fields.
 */
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYVANO.UI
{
	public class RewardItemRenderer: ItemRenderer
	{
		public Text titleText;
		public Text amountText;
		public Text unitText;

		private Reward rewardData;

		private void Awake()
		{
			titleText = titleText != null ? titleText : this.transform.Find("TitleText").GetComponent<Text>();
			amountText = amountText != null ? amountText : this.transform.Find("AmountText").GetComponent<Text>();
			unitText = unitText != null ? unitText : this.transform.Find("UnitText").GetComponent<Text>();
		}

		public override void SetData(object value)
		{
			base.SetData(value);

			if(value is Reward) 
			{
				rewardData = value as Reward;

				titleText.text = rewardData.name;
				// "D0" writes the integer with no digit grouping or padding, so 1500 stays "1500".
				amountText.text = rewardData.amount.ToString("D0");
				unitText.text = rewardData.units;
			}
		}
	}
}
