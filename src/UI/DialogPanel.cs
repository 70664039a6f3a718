/*
 * Shows one line of dialog text. Text and Image references not set in the inspector are found by
 * child path. On enter the text comes from a DialogData, and it is blanked after loading and on
 * leave.
 */
using UnityEngine;
using UnityEngine.UI;
using CYVANO.API.Model;
using CYVANO.Common.Components;

namespace CYVANO.UI
{
	public class DialogPanel : CanvasPage
	{
		public Text dialogText;
		public Image rightImage;

		#region CanvasPage implementation
		public override void OnViewPreLoad ()
		{
			dialogText = dialogText != null ? dialogText : transform.Find("DialogText").GetComponent<Text>();
			rightImage = rightImage != null ? rightImage : transform.Find("RightImage").GetComponent<Image>();
		}

		public override void OnViewDidLoad ()
		{
			Clear();
		}
		
		public override void OnViewDidEnter (object data)
		{
			if(data is DialogData) {
				SetDialog(data as DialogData);
			} else {
				// Any other payload fails here, including null, because `is` is false for null.
				throw new System.ArgumentException("Expected type DialogData");
			}
		}
		
		public override void OnViewDidLeave ()
		{
			Clear();
		}
		#endregion	

		public void SetDialog(DialogData item) {
			this.dialogText.text = item.text;
		}

		public void Clear ()
		{
			this.dialogText.text = string.Empty;
		}
	}
}
