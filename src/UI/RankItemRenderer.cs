/*
 * A clickable rank tile that shows the upper-cased name and sprite of a RankItemData and raises
 * clicked with a sound.
 */
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYVANO.UI
{
	public class RankItemRenderer : ItemRenderer
	{
		public ClickEvent clicked;

		public Image rankImage;
		public Button rankButton;
		public Text rankText;

		private RankItemData rankItemData;

		private void Awake()
		{
			// The image and button are always taken from this object and override any Inspector
			// value; only the text keeps an assigned reference.
			rankImage = this.GetComponent<Image>();
			rankButton = this.GetComponent<Button>();
			rankText = rankText != null ? rankText : this.transform.Find("Text").GetComponent<Text>();
		}

		private void Start()
		{
			rankButton.onClick.AddListener(RankButtonClickedHandler);
		}

		public override void SetData(object value)
		{
			base.SetData(value);

			if(value is RankItemData) 
			{
				rankItemData = value as RankItemData;

				rankText.text = rankItemData.type.name.ToUpper();
				rankImage.sprite = rankItemData.sprite;
			}
		}

		private void RankButtonClickedHandler()
		{
			AudioManager.instance.PlayOneShot(Sounds.BTN_SECONDARY);
			DispatchClickEvent(clicked);
		}
	}
}
