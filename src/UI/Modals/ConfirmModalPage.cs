/*
 * A yes/no modal. Unset inspector references are filled from fixed child paths, and the buttons
 * get their click handlers once after loading. Each entry relabels the title, message and buttons
 * from a ConfirmData, and leaving restores the default labels. OK dismisses with true and Cancel
 * with false, so the caller reads the choice from the dismiss result.
 */
using UnityEngine;
using UnityEngine.UI;

using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.Common.Audio;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.UI.Modals
{
	public class ConfirmModalPage : ModalPage
	{
		public Text titleText;
		public Text messageText;
		public Button okButton;
		public Button cancelButton;

		/// <summary>
		/// These labels are written back on leave, so the modal holds generic text between uses.
		/// </summary>
		private ConfirmData defaultConfirmData = new ConfirmData{
			title = "CONFIRMATION NEEDED",
			message = "ARE YOU SURE?",
			cancelButtonLabel = "CANCEL",
			okButtonLabel = "OK"
		};

		#region ModalPage implementation
		public override void OnViewPreLoad ()
		{
			titleText 	= titleText != null ? titleText : transform.Find("ConfirmPanel/TitleText").GetComponent<Text>();
			messageText = messageText != null ? messageText : transform.Find("ConfirmPanel/MessagePanel/MessageText").GetComponent<Text>();
			okButton 	= okButton != null ? okButton : transform.Find("ButtonHGroup/OkButton").GetComponent<Button>();
			cancelButton = cancelButton != null ? cancelButton : transform.Find("ButtonHGroup/CancelButton").GetComponent<Button>();
		}

		public override void OnViewDidLoad ()
		{
			// Listeners are added here rather than on enter, so repeated openings do not stack
			// handlers.
			okButton.onClick.AddListener(OKClickedHandler);
			cancelButton.onClick.AddListener(CancelClickedHandler);
		}

		public override void OnViewWillEnter (object data)
		{
			if (data is ConfirmData) {
				SetLabels(data as ConfirmData);
			} else {
				throw new System.ArgumentException("Expected type ConfirmData");
			}
		}
		public override void OnViewDidLeave ()
		{
			SetLabels(defaultConfirmData);
		}
		#endregion

		#region Labels
		protected void SetLabels(ConfirmData confirmData) {
			titleText.text = confirmData.title;
			messageText.text = confirmData.message;

			// A null or empty button label leaves the button's current text in place; after a
			// leave that is the upper-cased default. For example, okButtonLabel "yes" shows "YES".
			if(!string.IsNullOrEmpty(confirmData.okButtonLabel)) {
				Text okText = okButton.GetComponentInChildren<Text>();
				if(okText != null) {
					okText.text = confirmData.okButtonLabel.ToUpper();
				}
			}
			
			if(!string.IsNullOrEmpty(confirmData.cancelButtonLabel)) {
				Text cancelText = cancelButton.GetComponentInChildren<Text>();
				if(cancelText != null) {
					cancelText.text = confirmData.cancelButtonLabel.ToUpper();
				}
			}
		}
		#endregion
		#region EventHandlers
		void OKClickedHandler ()
		{
			Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
			Dismiss(true);
		}
		void CancelClickedHandler ()
		{
			Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);
			Dismiss(false);
		}
		#endregion
		
	}
}
