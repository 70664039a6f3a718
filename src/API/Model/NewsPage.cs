/*
 * Serializable record of one news page, holding its identifiers, tags, languages and publication
 * dates as plain strings, with its title and body in data.
 */
using System;

namespace CYVANO.API.Model
{
	[Serializable]
	public class NewsPage
	{
		public string id;
		public string uid;
		public string type;
		public string href;
		public string[] tags;
		public string first_publication_date;
		public string last_publication_date;
		public string[] slugs;
		public string[] linked_documents;
		public string lang;
		public string[] alternate_languages;
		public NewsPageData data;

		public NewsPage()
		{

		}

	}
}
