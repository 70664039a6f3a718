/*
 * Serializable wrapper that holds a list of Country entries in countries.
 */
using System;
using System.Collections.Generic;

namespace CYVANO.API.Model
{
	[Serializable]
	public class CountryCollection
	{
		public List<Country> countries;

		public CountryCollection()
		{

		}
	}
}
