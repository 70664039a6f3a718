/*
 * One page of a paged news listing, with its page numbers, result counts, next and previous page
 * references, and the results on that page.
 */
using System;
using System.Collections.Generic;

namespace CYVANO.API.Model
{
	[Serializable]
	public class NewsPagesCollection
	{
		public int page;
		public int results_per_page;
		public int results_size;
		public int total_results_size;
		public int total_pages;
		public string next_page;
		public string prev_page;
		public List<NewsPage> results;
		public string version;
		public string license;

		public NewsPagesCollection()
		{

		}

	}
}
