/*
 * Signs the user in against the auth host and keeps the resulting token in PlayerPrefs under a
 * single key. Login, Register, FacebookLogin and ChangePassword post JSON built by JsonUtility.
 * Each then stores the returned token in a Then step, so the token is written only when the
 * request resolves; a rejection skips that step and propagates. Other services read the token
 * through GetAuthToken, which returns null until a token is stored and again after ClearAuthToken.
 */
using UnityEngine;
using System;
using RSG;
using CYVANO.API.Types;
using CYVANO.Common.Services;
using CYVANO.Common.DesignPatterns;


namespace CYVANO.API
{
	public class AuthService: RequestSingleton<AuthService>
	{
		/// <summary>
		/// PlayerPrefs key that holds the token; HasAuthToken, GetAuthToken, SetAuthToken and
		/// ClearAuthToken all read or write it.
		/// </summary>
		private static string tokenKey = "authToken";

		public static string host = ExternalUrls.AUTH_API;
		public static string facebookEndpoint = "/facebook";
		public static string loginEndpoint = "/login";
		public static string registerEndpoint = "/register";
		public static string changePasswordEndpoint = "/changePassword";
		public static string retrievePasswordEndpoint = "/retrievePassword";

		

		public AuthService ()
		{

		}

		public static IPromise<TokenResponse> FacebookLogin(FacebookAccessToken accessToken)
		{

			return new RSG.Promise<TokenResponse>((resolve, reject) => {   

				string _requestEndpoint = facebookEndpoint;
				string _postData = JsonUtility.ToJson(accessToken);

				// The null token argument means this request is sent without an auth token, as are
				// Login, Register and RetrievePassword.
				instance.StartCoroutine(Post<TokenResponse>(host, _requestEndpoint, null, _postData, resolve, reject));
			}).Then((response) => { 

				SetAuthToken(response.token);

				return response;
													
			});
		}

		public static IPromise<TokenResponse> Login(LoginCredentials credentials)
		{

			return new RSG.Promise<TokenResponse>((resolve, reject) => {   

				string _requestEndpoint = loginEndpoint;
				string _postData = JsonUtility.ToJson(credentials);

				instance.StartCoroutine(Post<TokenResponse>(host, _requestEndpoint, null, _postData, resolve, reject));
			}).Then((response) => { 

				SetAuthToken(response.token);

				return response;
				
			});
		}
			
		public static IPromise<TokenResponse> Register(LoginCredentials credentials)
		{

			return new RSG.Promise<TokenResponse>((resolve, reject) => {   

				string _requestEndpoint = registerEndpoint;
				string _postData = JsonUtility.ToJson(credentials);

				instance.StartCoroutine(Post<TokenResponse>(host, _requestEndpoint, null, _postData, resolve, reject));
			}).Then((response) => { 

				SetAuthToken(response.token);

				return response;
				
			});
		}

		public static IPromise<TokenResponse> ChangePassword(PasswordCredentials credentials)
		{

			return new RSG.Promise<TokenResponse>((resolve, reject) => {   

				string _requestEndpoint = changePasswordEndpoint;
				string _postData = JsonUtility.ToJson(credentials);

				// Unlike the login calls, this sends the current token, and the token in the
				// response then replaces it.
				instance.StartCoroutine(Post<TokenResponse>(host, _requestEndpoint, GetAuthToken(), _postData, resolve, reject));
			}).Then((response) => { 
				SetAuthToken(response.token);
				return response;					
			});
		}

		/// <summary>
		/// The request is typed as TokenResponse, but the response body is discarded and the
		/// promise resolves to true once the request succeeds.
		/// </summary>
		public static IPromise<bool> RetrievePassword(LoginCredentials credentials)
		{
			return new RSG.Promise<TokenResponse>((resolve, reject) => {   

				string _requestEndpoint = retrievePasswordEndpoint;
				string _postData = JsonUtility.ToJson(credentials);

				instance.StartCoroutine(Post<TokenResponse>(host, _requestEndpoint, null, _postData, resolve, reject));
			}).Then((response) => { 
				
				return true;
				
			});
		}


		public static bool HasAuthToken()
		{
			return PlayerPrefs.HasKey(tokenKey);
		}

		public static string GetAuthToken()
		{
			// Checking the key first makes an absent token come back as null rather than as a
			// default value.
			return HasAuthToken() ? PlayerPrefs.GetString(tokenKey) : null;
		}

		public static void SetAuthToken(string authToken)
		{
			// Errors from storing or saving are logged and swallowed, so the login Then steps
			// still return the response to their callers.
			try
			{
				PlayerPrefs.SetString(tokenKey, authToken);
				// Save writes the preferences to disk so the token persists across app restarts.
				PlayerPrefs.Save();
				DebugService.instance.Log("authToken has been set");

			}
			catch(Exception ex)
			{
				Debug.LogError(ex.Message);
			}
		}

		/// <summary>
		/// The key is removed, so HasAuthToken returns false afterwards.
		/// </summary>
		public static void ClearAuthToken()
		{
			// The key is deleted and saved only when it exists.
			if(HasAuthToken ())
			{
				PlayerPrefs.DeleteKey(tokenKey);
				PlayerPrefs.Save();
			}
		}
	}
}
