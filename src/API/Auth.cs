/*
 * Serializable payloads: the current and new password sent for a password change, and a response
 * carrying a single token string.
 */
using System;

namespace CYVANO.API
{
	[Serializable]
	public class PasswordCredentials
	{
		public string currentPassword;
		public string newPassword;

		public PasswordCredentials( string currentPassword, string newPassword )
		{
			this.currentPassword = currentPassword;
			this.newPassword = newPassword;
		}
	}

	[Serializable]
	public class TokenResponse
	{
		public string token;
	}
}
