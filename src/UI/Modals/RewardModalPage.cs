/*
 * A modal listing rewards. On did-enter it copies the IEnumerable<Reward> payload into a list and
 * creates one itemRenderer instance per reward under body. On leave it destroys them. The dismiss
 * button returns the page's data.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.UI;

namespace CYVANO.UI.Modals
{
	public class RewardModalPage : ModalPage
	{
		public Transform body;
		public Button dismissButton;
		public GameObject itemRenderer;

		#region ModalPage implementation
		public override void OnViewPreLoad ()
		{
			body = body != null ? body : transform.Find("Panel/Body");
			dismissButton = dismissButton != null ? dismissButton : transform.Find("Panel/DismissButton").GetComponent<Button>();
		}

		public override void OnViewDidLoad ()
		{
			dismissButton.onClick.AddListener(() => Dismiss(data));
		}
			
		public override void OnViewDidEnter (object data)
		{
			if(data is IEnumerable<Reward>) {
				// Copying to a List allows ForEach and enumerates the payload only once.
				List<Reward> reward = new List<Reward>(data as IEnumerable<Reward>);
				PopulateView(reward);
			} else {
				throw new System.ArgumentException("Expected type IEnumerable<Reward>");
			}

		}
		public override void OnViewDidLeave ()
		{
			ClearView();
		}
		#endregion

		#region HelperMethods
		private void PopulateView(List<Reward> rewards) {
			rewards.ForEach(reward => {
				GameObject go = GameObject.Instantiate<GameObject>(this.itemRenderer);
				RewardItemRenderer itemRenderer = go.GetComponent<RewardItemRenderer>();
				// Passing false keeps the prefab's local layout rather than its world position.
				itemRenderer.transform.SetParent(body, false);
				itemRenderer.SetData(reward);
			});
		}

		private void ClearView() {
			foreach (Transform child in body) {
				Destroy (child.gameObject);
			}
			// Destroy takes effect at the end of the frame, so the children are detached now to
			// leave body empty at once.
			body.DetachChildren ();
		}
		#endregion

		#region EventHandlers
		void DismissButtonClickHandler() {
			Dismiss(data);
		}
		#endregion
	}
}
