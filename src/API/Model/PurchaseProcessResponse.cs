/*
 * Holds the effects returned after a purchase and splits them by sign. Both getters walk results
 * in order and copy matching entries into a new list, leaving the stored list unchanged.
 */
using System;
using System.Collections.Generic;

namespace CYVANO.API.Model
{
	[Serializable]
	public class PurchaseProcessResponse
	{
		public List<ResultEffect> results;

		public PurchaseProcessResponse()
		{

		}

		public List<ResultEffect> GetNegativeResults()
		{
			List<ResultEffect> negativeResults = new List<ResultEffect>();

			// results must be non-null, because iterating a null list throws here.
			foreach(ResultEffect result in results)
			{
				if(result.IsNegative())
				{
					negativeResults.Add(result);
				}
			}

			return negativeResults;
		}

		public List<ResultEffect> GetPositiveResults()
		{
			List<ResultEffect> positiveResults = new List<ResultEffect>();

			foreach(ResultEffect result in results)
			{
				if(result.IsPositive())
				{
					positiveResults.Add(result);
				}
			}

			return positiveResults;
		}
	}
}
