/*
 * A loading modal that spins its image every frame while it is active.
 */
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;

using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI.Modals
{
	public class LoadingModalPage : ModalPage
	{
		public Image loadingImage;
		public RectTransform loadingRect;
		private float rot;
		public float rotationSpeed = 60;

		#region ModalPage implementation
		public override void OnViewPreLoad ()
		{
			loadingImage 	= loadingImage != null ? loadingImage : transform.Find("LoadingImage").GetComponent<Image>();
			loadingRect 	= loadingImage.GetComponent<RectTransform>();
		}
		#endregion

		#region UnityEvents
		void Update()
		{
			// Frames are skipped until OnViewPreLoad has found the rect.
			if(loadingRect == null) {
				return;
			}

			// The angle accumulates with a negative step of rotationSpeed degrees per second. At
			// the default of 60, a full turn takes 6 seconds.
			rot += (-rotationSpeed * Time.deltaTime);
			loadingRect.localEulerAngles = new Vector3(1f,1f,rot);
		}
		#endregion
	}
}
