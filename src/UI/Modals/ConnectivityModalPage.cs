/*
 * An alert modal whose panel grows to fit its message. A string payload sets the alert text, then
 * UpdateTextLayout resizes the text and its background image from the text's preferred height.
 */
using UnityEngine;
using UnityEngine.UI;

using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.Common.Audio;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.UI.Modals
{
	public class ConnectivityModalPage : ModalPage
	{
		public Image alertImage;
		public RectTransform imageRect;
		public Text alertText;
		public RectTransform textRect;

		#region ModalPage implementation
		public override void OnViewPreLoad ()
		{
			alertImage 	= alertImage != null ? alertImage : transform.Find("AlertContainer/AlertPanel").GetComponent<Image>();
			imageRect 	= alertImage.GetComponent<RectTransform>();
			alertText 	= alertText != null ? alertText : transform.Find("AlertContainer/AlertPanel/AlertText").GetComponent<Text>();
			textRect 	= alertText.GetComponent<RectTransform>();
		}

		public override void OnViewWillEnter (object data)
		{
			if(data is string) {
				alertText.text = data == null ? "Alert title" : data.ToString();
				UpdateTextLayout();
			}
		}
		#endregion

		protected void UpdateTextLayout()
		{
			// Measures the text at its current rect size. h is 80% of the preferred height, and
			// the image gets h plus the text's vertical offset counted twice. For example, h 100
			// with offset -20 gives an image height of 140.
			TextGenerationSettings genSettings = alertText.GetGenerationSettings(textRect.rect.size);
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
