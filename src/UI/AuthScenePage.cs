/*
 * Decides where the app goes from the auth scene: with a stored token it skips login and opens the
 * bootcamp or the map, otherwise it shows the login panel. OnViewPreLoad caches MasterConfig,
 * which OnViewDidEnter and GoToBootcampOrMap read for the tutorial and bootcamp flags. When
 * appExists is false the page loads the menu and modal scenes itself and clears any stored token
 * before showing login.
 */
using UnityEngine;

using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;

using CYVANO.Common.Components;
using CYVANO.Common.DataStores;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Loaders;
using CYVANO.Common.Managers;
using CYVANO.Common.Services;
using CYVANO.Common.Data;

using RSG;

namespace CYVANO.UI
{
	public class AuthScenePage : CYVANO.Common.Components.ScenePage
	{
		MasterConfig masterConfig;

		public override void OnViewPreLoad()
		{
			masterConfig = ConfigManager.instance.getConfig("MasterConfig", true) as MasterConfig;
			// Depth-only clearing keeps this camera from wiping what lower scenes have already
			// drawn.
			if (appExists)
			{
				var camera = transform.GetComponentInChildren<Camera>();
				if (camera != null)
				{
					camera.clearFlags = CameraClearFlags.Depth;
				}
			}
			else
			{
				PlayStandalone();
			}
		}

		/// <summary>
		/// Each step starts only after the previous promise resolves: the audio bundle, then the
		/// menu and modal scenes, then Wait(1), then camera setup, token clearing and the login
		/// root.
		/// </summary>
		void PlayStandalone()
		{
			AssetBundleLoader.instance.LoadBundleByName(Bundles.AUDIO).Then(() => {
				return SceneLoader.instance.LoadBuildScenes(Scenes.MENU, Scenes.MODAL);
			}).Then(() => {
				return Wait(1);
			}).Then(() => {
				// NOTE  if we don't do this scenes will clear the screen of AUTH
				var target = pageManager.GetScenePage(Scenes.MENU);
				if (target != null)
				{
					var camera = target.transform.GetComponentInChildren<Camera>();
					if (camera != null)
					{
						camera.clearFlags = CameraClearFlags.Depth;
					}
				}
				target = pageManager.GetScenePage(Scenes.MODAL);
				if (target != null)
				{
					var camera = target.transform.GetComponentInChildren<Camera>();
					if (camera != null)
					{
						camera.clearFlags = CameraClearFlags.Depth;
					}
				}
				Debug.LogWarning("Clearing token");
				AuthService.ClearAuthToken();
				pageManager.SetRoot("LoginMainPanel");
			});
		}

		public override void OnViewDidEnter()
		{
			GetAuthToken().Catch((exception) => {
				// no token present start from beginning
				pageManager.SetRoot("LoginMainPanel");
			})
			.Then((authToken) => {
				DebugService.instance.Log("Token found: " + authToken);
				if (masterConfig.clearTutorialState)
				{
					UsersService.ClearVisited().Then((userProfile) => {
						ContinueWithUserLoggedIn();
					});
				}
				else
				{
					ContinueWithUserLoggedIn();
				}
			});
		}
		
		public void ContinueWithUserLoggedIn()
		{
			DebugService.instance.Log("ContinueWithUserLoggedIn");
			// going to map should dismiss the auth scene
			pageManager.HideScene(Scenes.AUTH);
			GoToBootcampOrMap();
		}
		
		//
		// Helper methods
		//
		protected void GoToBootcampOrMap() {
			// The bootcamp is shown when it was never visited or when forceBootcamp is set; only a
			// visited bootcamp with the flag off leads to the map.
			UsersService.GetVisited(VisitType.BOOTCAMP).Then((visited) => {
				if (!visited || masterConfig.forceBootcamp)
				{
					DebugService.instance.Log("SHOW BOOTCAMP");
					pageManager.ShowScene(Scenes.BOOTCAMP);
				}
				else
				{
					pageManager.ShowScene(Scenes.MAP);
				}
			});
		}
		
		/// <summary>
		/// Wraps the synchronous token read in a promise so callers can branch with Then and Catch;
		/// a null or empty string rejects, and any other value resolves.
		/// </summary>
		private IPromise<string> GetAuthToken() {
			return new Promise<string>((resolve, reject) => {
				string authToken = AuthService.GetAuthToken();
				if (!string.IsNullOrEmpty(authToken)) {
					resolve(authToken);
				} else {
					reject(new System.Exception("no token found on device"));
				}
			});
		}
	}
}
