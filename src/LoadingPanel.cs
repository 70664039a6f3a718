/*
 * Drives the startup sequence behind the loading screen: asset bundles, then cached files, then
 * the audio sound bank, then a server status check, then every build scene. Each step is a chained
 * promise, so any rejection skips the remaining steps and lands in the final Catch, which logs it.
 * The three loaders report through static events subscribed in Awake. Each progress event stores
 * that loader's fraction, and UpdateProgress averages the three into the text and slider. A
 * maintenance status shows the maintenance panel and rejects the chain. Restart repeats only the
 * status and scene steps after unloading scenes. ShowIntro then chooses between the intro video
 * and the auth scene.
 */
using System;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DataStores;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Loaders;
using CYVANO.Common.Managers;
using CYVANO.Common.Navigation;
using CYVANO.Common.Services;
using CYVANO.UI;
using RSG;

namespace CYVANO {
	public class LoadingPanel : MonoBehaviour {

		public Text loadingText;
		public Text progressText;
		public SimpleSlider progressSlider;
		public IntroVideoPanel introVideoPanel;
		public MaintenancePanel maintenancePanel;

		private DebugService debugService;
		private AssetBundleLoader assetBundleLoader;
		private CachedFileLoader cachedFileLoader;
		private SceneLoader sceneLoader;

		/// <summary>
		/// Set false at the start of Start and Restart and true only after scenes load;
		/// RadicalRedemptionApp compares it with the maintenance flag to decide whether to restart.
		/// </summary>
		public bool isRunning;
		/// <summary>
		/// Each of these three holds one loader's latest totalProgress; UpdateProgress averages
		/// them, so each stage weighs one third of the bar.
		/// </summary>
		private float assetBundleProgress;
		private float cachedFilesProgress;
		private float sceneLoadingProgress;

		/// <summary>
		/// Fields left empty in the Inspector are found by fixed child paths, or as sibling panels
		/// under the parent; a missing object makes Find return null and the GetComponent call on
		/// it throw. Subscribing here, before Start runs, means the first chain's start and
		/// progress events are already caught.
		/// </summary>
		private void Awake () {
			loadingText = loadingText != null ? loadingText : transform.Find ("ProgressContainer/LoadingText").GetComponent<Text> ();
			progressText = progressText != null ? progressText : transform.Find ("ProgressContainer/ProgressText").GetComponent<Text> ();
			progressSlider = progressSlider != null ? progressSlider : transform.Find ("ProgressContainer/ProgressSlider").GetComponent<SimpleSlider> ();
			introVideoPanel = introVideoPanel != null ? introVideoPanel : transform.parent.Find("IntroVideoPanel").GetComponent<IntroVideoPanel>();
			maintenancePanel = maintenancePanel != null ? maintenancePanel : transform.parent.Find("MaintenancePanel").GetComponent<MaintenancePanel>();

			EventSystemManager.CreateInstance ();
			debugService = DebugService.instance;

			assetBundleLoader = AssetBundleLoader.instance;
			AssetBundleLoader.onStart += AssetBundleLoaderStartHandler;
			AssetBundleLoader.onLoad += AssetBundleLoaderLoadHandler;
			AssetBundleLoader.onError += AssetBundleLoaderErrorHandler;
			AssetBundleLoader.onProgress += AssetBundleLoaderProgressHandler;
			AssetBundleLoader.onFinish += AssetBundleLoaderFinishHandler;
			cachedFileLoader = CachedFileLoader.instance;
			CachedFileLoader.onStart += CachedFileLoaderStartHandler;
			CachedFileLoader.onLoad += CachedFileLoaderLoadHandler;
			CachedFileLoader.onError += CachedFileLoaderErrorHandler;
			CachedFileLoader.onProgress += CachedFileLoaderProgressHandler;
			CachedFileLoader.onComplete += CachedFileLoaderCompleteHandler;
			CachedFileLoader.onFinish += CachedFileLoaderFinishHandler;
			sceneLoader = SceneLoader.instance;
			SceneLoader.onStart += SceneLoaderStartHandler;
			SceneLoader.onLoad += SceneLoaderLoadHandler;
			SceneLoader.onProgress += SceneLoaderProgressHandler;
			SceneLoader.onFinish += SceneLoaderFinishHandler;

			// Logs as a warning any promise exception that no Catch handled.
			Promise.UnhandledException += PromiseUnhandledException;
		}

		private void Start () {
			isRunning = false;

			// Each Then waits for the previous promise, so files are cached only after the bundles
			// load, and audio is read from the AUDIO bundle only after that.
			assetBundleLoader.LoadAllBundles ()
				.Then (() => {
					return cachedFileLoader.CacheAllFiles (null);
				})
				.Then (() => {
					return AudioManager.instance.LoadSoundBanks (Bundles.AUDIO, new Sound[][] {
						Sounds.BANK_ALL
					});
				})
				.Then (StatusService.GetStatus)
				.Then (status => {
					// The Status resolved by StatusService.GetStatus arrives here; returning a
					// rejected promise skips scene loading and the finishing step, so the chain
					// ends in the Catch with this message logged.
					if (status.maintenance) {
						ShowMaintenance ();
						return Promise.Rejected (new Exception ("Abort startup due to maintenance mode"));
					}

					// Continue to scene loading with no value.
					return Promise.Resolved ();
				})
				.Then (() => {
					return sceneLoader.LoadAllBuildScenes ();
				})
				.Then (() => {
					HideMaintenance ();
					isRunning = true;

					// Either scene page may be absent, hence the null checks before setting
					// keepActive.
					ScenePage menuPage = PageManager.instance.GetScenePage (Scenes.MENU);
					if (menuPage != null) {
						menuPage.keepActive = true;
					}

					ScenePage modalPage = PageManager.instance.GetScenePage (Scenes.MODAL);
					if (modalPage != null) {
						modalPage.keepActive = true;
					}

					debugService.Log ("DONE");

					ShowIntro ();
				})
				.Catch ((e) => {
					// Every rejection above, including the maintenance abort, ends here; the chain
					// does not resume, and a later Restart call is what runs it again.
					Debug.LogError (e.ToString());
				});
		}

		/// <summary>
		/// Repeats the tail of startup without reloading bundles, files or audio. All scenes are
		/// unloaded first, then status is checked and build scenes are loaded again, with the same
		/// maintenance abort and finishing steps as Start.
		/// </summary>
		public void Restart() {
			isRunning = false;

			sceneLoader.UnloadAllScenes ()
				.Then (StatusService.GetStatus)
				.Then (status => {
					if (status.maintenance) {
						ShowMaintenance ();
						return Promise.Rejected (new Exception ("Abort restart due to maintenance mode"));
					}

					return Promise.Resolved ();
				})
				.Then (() => {
					return sceneLoader.LoadAllBuildScenes ();
				})
				.Then (() => {
					HideMaintenance ();

					isRunning = true;

					ScenePage menuPage = PageManager.instance.GetScenePage (Scenes.MENU);
					if (menuPage != null) {
						menuPage.keepActive = true;
					}

					ScenePage modalPage = PageManager.instance.GetScenePage (Scenes.MODAL);
					if (modalPage != null) {
						modalPage.keepActive = true;
					}

					debugService.Log ("DONE");

					ShowIntro ();
				})
				.Catch ((e) => {
					Debug.LogError (e.ToString());
				});
		}

		/// <summary>
		/// Without a stored token, GetAuthToken rejects, and the Catch hides this panel and plays
		/// the cached intro video; skipping or finishing the video leads to GoToAuthScene. With a
		/// token, the Then handler goes to the auth scene directly.
		/// </summary>
		public void ShowIntro () {
			GetAuthToken ()
				.Catch (e => {
					Uri videoFile = CachedFileLoader.FileNameToUri ("rr_intro_small.mp4");

					gameObject.SetActive (false);
					introVideoPanel.Show ();
					introVideoPanel.playerSkipped += GoToAuthScene;
					introVideoPanel.playerFinished += GoToAuthScene;
					introVideoPanel.Play (videoFile);
				})
				.Then (authToken => {
					GoToAuthScene ();
				});
		}

		public void HideMaintenance() {
			maintenancePanel.Hide ();
		}

		public void ShowMaintenance() {
			maintenancePanel.Show ();
		}

		/// <summary>
		/// Example: bundles done (1), files half done (0.5), scenes at 0 gives 1.5 / 3 = 0.5, shown
		/// as 50%. The int cast truncates, so 0.999 shows 99%.
		/// </summary>
		private void UpdateProgress() {
			float progress = (assetBundleProgress + cachedFilesProgress + sceneLoadingProgress) / 3F;

			progressText.text = string.Format ("{0}%", (int)(progress * 100F));
			progressSlider.value = progress;
		}

		/// <summary>
		/// A CanvasGroup is added on demand because DOFade tweens its alpha. The panel fades to 0
		/// over one second with cubic ease-in, and only when the tween completes is it deactivated
		/// and the auth scene shown. Reload in the app sets the alpha back to 1 before reuse.
		/// </summary>
		private void GoToAuthScene() {
			CanvasGroup canvasGroup = gameObject.GetComponent<CanvasGroup> ();

			if (canvasGroup == null) {
				canvasGroup = gameObject.AddComponent<CanvasGroup>();
			}

			if (introVideoPanel.gameObject.activeSelf) {
				introVideoPanel.Hide ();
			}

			canvasGroup.DOFade (0F, 1F)
				.SetEase (Ease.InCubic)
				.OnComplete (() => {
					gameObject.SetActive (false);
					PageManager.instance.ShowScene(Scenes.AUTH);
				})
				.Play ();
		}

		#region EVENT HANDLERS
		/// <summary>
		/// Each loader's start event replaces the headline, so the label names whichever of the
		/// three stages is running.
		/// </summary>
		private void AssetBundleLoaderStartHandler(object sender, ProgressArgs args) {
			debugService.Log ("Starting AssetBundles chain");

			loadingText.text = "Loading assets".ToUpper();
		}

		private void AssetBundleLoaderLoadHandler(object sender, ProgressArgs args) {
			debugService.Log ("Loading file " + Path.GetFileName(args.path));
		}

		private void AssetBundleLoaderErrorHandler(object sender, ProgressArgs args) {
			debugService.LogError ("Error loading Assetbundle: " + Path.GetFileName(args.path));
		}

		private void AssetBundleLoaderProgressHandler(object sender, ProgressArgs args) {
			// Stored unscaled; the average is multiplied by 100 only for the percentage text.
			assetBundleProgress = args.totalProgress;

			UpdateProgress ();
		}

		private void AssetBundleLoaderFinishHandler(object sender, ProgressArgs args) {
			debugService.Log ("Finished AssetBundles chain");
		}

		private void CachedFileLoaderStartHandler(object sender, ProgressArgs args) {
			debugService.Log ("Starting CacheFiles chain");

			loadingText.text = "Loading files".ToUpper();
		}

		private void CachedFileLoaderLoadHandler(object sender, ProgressArgs args) {
			debugService.Log ("Loading file " + Path.GetFileName(args.path));
		}

		private void CachedFileLoaderErrorHandler(object sender, ProgressArgs args) {
			debugService.LogError ("Error loading file: " + Path.GetFileName(args.path));
		}

		private void CachedFileLoaderProgressHandler(object sender, ProgressArgs args) {
			cachedFilesProgress = args.totalProgress;

			UpdateProgress ();
		}

		private void CachedFileLoaderCompleteHandler(object sender, ProgressArgs args) {
			debugService.Log ("File complete: " + Path.GetFileName(args.path));
		}

		private void CachedFileLoaderFinishHandler(object sender, ProgressArgs args) {
			debugService.Log ("Finished CacheFiles chain");
		}

		private void SceneLoaderStartHandler(object sender, ProgressArgs args) {
			debugService.Log ("Starting Scene chain");

			loadingText.text = "Charging all beacons".ToUpper();
		}

		private void SceneLoaderLoadHandler(object sender, ProgressArgs args) {
			// The scene path is logged whole, unlike file paths, which are cut to the file name.
			debugService.Log ("Loading scene " + args.path);
		}

		private void SceneLoaderProgressHandler(object sender, ProgressArgs args) {
			sceneLoadingProgress = args.totalProgress;

			UpdateProgress ();
		}

		private void SceneLoaderFinishHandler(object sender, ProgressArgs args) {
			debugService.Log ("Finished Scene chain");
		}

		private void PromiseUnhandledException(object sender, ExceptionEventArgs e) {
			debugService.LogWarning ("An unhandled promises exception occured! - " + e.Exception.Message);
		}
		#endregion

		#region API
		/// <summary>
		/// Wraps the synchronous AuthService lookup in a promise; a null or empty token rejects, so
		/// callers handle the no-token case through Catch.
		/// </summary>
		private IPromise<String> GetAuthToken () {
			return new Promise<String> ((resolve, reject) => {
				String authToken = AuthService.GetAuthToken();

				if (!String.IsNullOrEmpty(authToken)) {
					resolve(authToken);
					return;
				} else {
					reject (new Exception ("no token found on device"));
					return;
				}
			});
		}
		#endregion
	}
}
