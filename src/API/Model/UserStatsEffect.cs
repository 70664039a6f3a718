/*
 * One timed effect with unsigned 64-bit start and end values and a duration; effectEnum maps the
 * effect name to UserStatsEffectType.
 */
using System;
using CYVANO.API.Types;

namespace CYVANO.API.Model
{
	[Serializable]
	public class UserStatsEffect
	{
		public string effect;
		public UInt64 start;
		public UInt64 end;
		public int duration;

		public UserStatsEffect()
		{

		}


		public UserStatsEffectType effectEnum
		{
			get{ 
				// Enum.Parse is case-sensitive here and throws ArgumentException for a name that
				// is not in the enum.
				return (UserStatsEffectType) Enum.Parse(typeof(UserStatsEffectType), effect);
			}
		}
	}
}
