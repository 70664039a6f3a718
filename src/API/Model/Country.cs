/*
 * Pairs a code with a name; the sprite name is the code in upper case.
 */
using System;

namespace CYVANO.API.Model
{
	[Serializable]
	public class Country
	{
		public string code;
		public string name;

		public Country()
		{

		}

		public string GetSpriteName()
		{
			return code.ToUpper();
		}
	}
}
