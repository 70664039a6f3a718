/*
 * Serializable holder for the single url string a webstore call returns.
 */
using System;

namespace CYVANO.API.Model
{
	[Serializable]
	public class WebstoreResult
	{
		public string url;

		public WebstoreResult()
		{

		}
	}
}
