/*
 * A product detail modal. Before loading, it fills its title, image, name and description
 * references from fixed child paths under Panel when they are not set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Components;

namespace CYVANO.UI.Modals
{
	public class ProductModalPage : ModalPage
	{
		public Text titleText;
		public Image productImage;
		public Text nameText;
		public Text descriptionText;

		#region ModalPage implementation
		public override void OnViewPreLoad ()
		{
			// Each path must exist; otherwise Find returns null and GetComponent throws.
			titleText = titleText != null ? titleText : transform.Find("Panel/TitleText").GetComponent<Text>();
			productImage = productImage != null ? productImage : transform.Find("Panel/Product/Image").GetComponent<Image>();
			nameText = nameText != null ? nameText : transform.Find("Panel/NameText").GetComponent<Text>();
			descriptionText = descriptionText != null ? descriptionText : transform.Find("Panel/DescriptionText").GetComponent<Text>();
		}

		public override void OnViewDidEnter (object data)
		{
		}
		#endregion	
	}
}
