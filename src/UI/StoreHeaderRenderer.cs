/*
 * Shows a section header in the store by upper-casing a string; other data is ignored.
 */
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
	public class StoreHeaderRenderer : ItemRenderer
	{
		public Text headerText;

		private void Awake()
		{
			headerText = headerText != null ? headerText : this.transform.Find("Header/HeaderText").GetComponent<Text>();
		}

		private void Start()
		{
		}

		public override void SetData(object data)
		{
			base.SetData(data);

			if(data is string) 
			{
				headerText.text = data.ToString().ToUpper();
			}
		}
	}
}
