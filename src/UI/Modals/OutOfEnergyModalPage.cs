/*
 * An alert modal with a dismiss button. References are resolved by child path, and the button
 * plays the default click sound and dismisses the modal. UpdateTextLayout can resize the alert
 * panel to fit its text.
 */
using UnityEngine;
using UnityEngine.UI;

using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.Common.Audio;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.UI.Modals
{
	public class OutOfEnergyModalPage : ModalPage
	{
		public Image alertImage;
		public RectTransform imageRect;
		public Text alertText;
		public RectTransform textRect;

		public Button dismissButton;
		public Text dissmissText;

		#region ModalPage implementation
		public override void OnViewPreLoad ()
		{
			alertImage 	= alertImage != null ? alertImage : transform.Find("AlertContainer/AlertPanel").GetComponent<Image>();
			imageRect 	= alertImage.GetComponent<RectTransform>();
			alertText 	= alertText != null ? alertText : transform.Find("AlertContainer/AlertPanel/AlertText").GetComponent<Text>();
			textRect 	= alertText.GetComponent<RectTransform>();

			dismissButton 	= dismissButton != null ? dismissButton : transform.Find ("DismissButton").GetComponent <Button> ();
			dissmissText 	= dissmissText != null ? dissmissText : transform.Find ("DismissButton/Text").GetComponent <Text> ();
		}
	
		public override void OnViewDidLoad ()
		{
			// Added once after loading, so reopening the modal does not add a second listener.
			dismissButton.onClick.AddListener (DismissClickedHandler);
		}
	
		public override void OnViewWillEnter (object data)
		{
			if (data is string) {
			}
		}
		#endregion
		protected void UpdateTextLayout()
		{
			TextGenerationSettings genSettings = alertText.GetGenerationSettings(textRect.rect.size);
			// The text height is 80% of its preferred height, and the panel adds the text's
			// vertical offset twice. For example, a preferred height of 150 with offset 10 gives
			// text 120 and panel 140.
			float h = textGen.GetPreferredHeight(alertText.text, genSettings) * 0.8f;
			imageRect.sizeDelta = new Vector2(imageRect.sizeDelta.x, h + Mathf.Abs(textRect.localPosition.y) * 2); 
			textRect.sizeDelta = new Vector2(textRect.sizeDelta.x, h);
		}

		#region EventHandlers
		void DismissClickedHandler ()
		{
			Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
			Dismiss();
		}
		#endregion
	}
}
