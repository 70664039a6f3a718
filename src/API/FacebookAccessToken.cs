using System;

namespace CYVANO.API
{
	/// <summary>
	/// Body of the facebook login call.
	/// </summary>
	[Serializable]
	public class FacebookAccessToken
	{
		public string accessToken;

		public FacebookAccessToken( string accessToken )
		{
			this.accessToken = accessToken;
		}
	}
}
