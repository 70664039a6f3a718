using System;

namespace CYVANO.API
{
	/// <summary>
	/// Body of the login, register and retrievePassword calls.
	/// </summary>
	[Serializable]
	public class LoginCredentials
	{
		public string email;
		public string password;

		public LoginCredentials( string email, string password )
		{
			this.email = email;
			this.password = password;
		}
	}
}
