/*
 * Serializable user profile that keeps lastAchievement as text and parses it each time
 * lastAchievementDateTime is read.
 */
using System;
using CYVANO.API.Types;

namespace CYVANO.API.Model
{
	[Serializable]
	public class UserProfile
	{
		public string id;
		public string nickname;
		public string email;
		public string country;
		public string gender;
		public int tutorialState;
		public bool incomplete;
		public string lastAchievement;

		public UserProfile()
		{

		}

		public DateTime lastAchievementDateTime
		{
			get{ 
				// Convert.ToDateTime parses with the current culture; a null string gives
				// DateTime.MinValue, and unparsable text throws FormatException.
				return Convert.ToDateTime(lastAchievement);
			}
		}

	}
}
