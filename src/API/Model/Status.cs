/*
 * Serializable holder for a single maintenance flag.
 */
using System;

namespace CYVANO.API.Model
{
	[Serializable]
	public class Status
	{
		public bool maintenance;

		public Status()
		{

		}
	}
}
