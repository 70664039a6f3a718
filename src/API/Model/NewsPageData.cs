/*
 * Holds a page's title and body, each as a list of typed text fields.
 */
using System;
using System.Collections.Generic;

namespace CYVANO.API.Model
{
	[Serializable]
	public class NewsPageData
	{
		public List<NewsPageField> title;
		public List<NewsPageField> body;

		public NewsPageData()
		{

		}

	}
}
