/*
 * Shows one news page by copying the first title entry and first body entry into two text fields.
 */
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
	public class NewsPageItemRenderer: ItemRenderer 
	{
		public Text titleText;
		public Text bodyText;

		NewsPage newsPage;

		private void Awake()
		{
			titleText = titleText != null ? titleText : this.transform.Find("TitleTextWrap/TitleText").GetComponent<Text>();
			bodyText = bodyText != null ? bodyText : this.transform.Find("BodyTextWrap/BodyText").GetComponent<Text>();
		}

		public override void SetData(object value)
		{
			base.SetData(value);

			if(value is NewsPage) 
			{
				newsPage = value as NewsPage;

				// Only entry 0 is used. An empty list leaves the text from the previous page in
				// place.
				var title = newsPage.data.title.Count > 0 ? newsPage.data.title[0] : null;

				if(title != null) {
					titleText.text = title.text;
				}

				var body = newsPage.data.body.Count > 0 ? newsPage.data.body[0] : null;

				if(body != null) {
					bodyText.text = body.text;
				}
			}
		}
	}
}
