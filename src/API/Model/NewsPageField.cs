/*
 * One text fragment, made of a type string and its text.
 */
using System;

namespace CYVANO.API.Model
{
	[Serializable]
	public class NewsPageField
	{
		public string type;
		public string text;

		public NewsPageField()
		{

		}

	}
}
