/*
 * Shows one story as a button with its upper-cased name and thumbnail. SetData keeps the Story,
 * and a click plays a sound and sends it through clicked.
 */
using DG.Tweening;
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
	public class StoryItemRenderer: ItemRenderer 
	{
		public DataEvent<Story> clicked;

		public Button button;
		public Text storyText;
		public Image storyImage;

		public Story storyData;

		private void Awake()
		{
			button = button != null ? button : this.GetComponent<Button>();
			storyText = storyText != null ? storyText : this.transform.Find("Description/Text").GetComponent<Text>();
			storyImage = storyImage != null ? storyImage : this.transform.Find("Image").GetComponent<Image>();
		}

		private void Start()
		{
			button.onClick.AddListener(StoryClickedHandler);
		}

		public override void SetData(object value)
		{
			base.SetData(value);

			// Values that are not a Story leave the previous story, text and image in place.
			if(value is Story) 
			{
				storyData = value as Story;

				storyText.text = storyData.name.ToUpper();
				storyImage.sprite = storyData.thumbImage;
			}
		}

		void StoryClickedHandler()
		{
			AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
			DispatchDataEvent(clicked, storyData);
		}
	}
}
