/*
 * A modal that places a DialogPanel and an optional pointer before showing dialog text. On
 * will-enter it moves the panel to top, middle or bottom, toggles the prev, next and pointer
 * markers, and positions the pointer from DialogData. On did-enter it writes the text, and on
 * leave it clears it. When no dismiss button is assigned, the Button on the modal itself is used,
 * and dismissing returns the current data.
 */
using UnityEngine;
using UnityEngine.UI;
using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.UI;

namespace CYVANO.UI.Modals
{
	public class DialogModalPage : ModalPage
	{
		public DialogPanel dialogPanel; 
        public Button dismissButton;
		public Transform prev;
		public Transform next;
		public Transform pointer;

		#region ModalPage implementation
		public override void OnViewPreLoad ()
		{
			dismissButton = dismissButton != null ? dismissButton : GetComponent<Button>();
			pointer = pointer != null ? pointer : transform.Find("Pointer");
			dialogPanel = dialogPanel != null ? dialogPanel : transform.Find("DialogPanel").GetComponent<DialogPanel>();

			prev = prev != null ? prev : transform.Find("DialogPanel/Prev");
			next = next != null ? next : transform.Find("DialogPanel/Next");
		}

		public override void OnViewDidLoad ()
		{
			dismissButton.onClick.AddListener(() => Dismiss(data));
		}

		public override void OnViewWillEnter (object data)
		{
			if(data is DialogData) {
				DialogData dialogData = data as DialogData;

				float panelWidth = GetComponent <RectTransform>().rect.width;
				float panelHeight = GetComponent <RectTransform>().rect.height;

				// Position the DialogPanel according to the position from Dialog Data
				float ySignCoefficient = 0;
				// With a height of 800, TOP puts the panel centre 400 * 0.6 = 240 above the middle
				// and BOTTOM at -240. Any other position value stays at 0.
				if (dialogData.position == DialogPosition.TOP ) ySignCoefficient = 0.6f;
				if (dialogData.position == DialogPosition.MIDDLE) ySignCoefficient = 0;
				if (dialogData.position == DialogPosition.BOTTOM) ySignCoefficient = -0.6f;

				RectTransform rect = dialogPanel.gameObject.GetComponent<RectTransform>();
				Vector3 pos = rect.localPosition;
				pos.y = panelHeight/2 * ySignCoefficient;
				rect.localPosition = pos;

				// Activate or deactivate Prev, Next and Pointer if nescessary
				prev.gameObject.SetActive(dialogData.showPrev);
				next.gameObject.SetActive(dialogData.showNext);
				pointer.gameObject.SetActive(dialogData.showPointer);

				// Position the pointer according to the x, y Pointer Offset
				rect = pointer.GetComponent<RectTransform>();
				pos = rect.localPosition;
				// pointerOffset is a fraction of the half-size. With a 600x800 rect, an offset of
				// (0.5, -1) places the pointer at (150, -400).
				pos.x = panelWidth / 2 * dialogData.pointerOffset.x;
				pos.y = panelHeight / 2 * dialogData.pointerOffset.y;
				rect.localPosition = pos;
			} else {
				throw new System.ArgumentException("Expected type DialogData");
			}
		}
		public override void OnViewDidEnter (object data)
		{
			if(data is DialogData) {
				DialogData dialogData = data as DialogData;

				dialogPanel.SetDialog(dialogData);
			} else {
				throw new System.ArgumentException("Expected type DialogData");
			}
		}
		public override void OnViewDidLeave ()
		{
			dialogPanel.Clear();
		}
		#endregion	
	}
}
