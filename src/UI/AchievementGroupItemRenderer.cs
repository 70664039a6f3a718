/*
 * A list row for one achievement group: it shows the group's title in upper case, and a tap plays
 * the button sound and dispatches achievementGroupClicked with the bound group.
 */
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
	public class AchievementGroupItemRenderer : ItemRenderer
	{
		public DataEvent<AchievementGroup> achievementGroupClicked;

		public Button button;
		public Text titleText;

		public AchievementGroup achievementGroup;

		private void Awake()
		{
			button = button != null ? button : this.GetComponent<Button>();
			titleText = titleText != null ? titleText : this.transform.Find("Title").GetComponent<Text>();
		}

		/// <summary>
		/// The listener is added in Start, after Awake has found the button.
		/// </summary>
		private void Start()
		{
			button.onClick.AddListener(AchievementGroupClickedHandler);
		}

		public override void SetData(object value)
		{
			base.SetData(value);

			// Data of another type is still stored by the base, but the title and achievementGroup
			// keep their previous values.
			if(value is AchievementGroup) 
			{
				achievementGroup = value as AchievementGroup;
				titleText.text = achievementGroup.title.ToUpper();
			}
		}

		private void AchievementGroupClickedHandler()
		{
			AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
			DispatchDataEvent(achievementGroupClicked, achievementGroup);
		}
	}
}
