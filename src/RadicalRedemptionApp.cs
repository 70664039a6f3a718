/*
 * Top-level app component: Awake registers it as the App instance and initialises it. Start
 * applies the master config to the auth token, creates the push and quality singletons, schedules
 * a status check every 60 seconds, initialises the store and waits for a network connection. Once
 * connected, it shows either the genuine-check panel or the loading panel, whose startup chain
 * takes over. Losing focus freezes time; regaining it restores time and reloads if the pause
 * exceeded maxPauseTime minutes. Status updates that disagree with the loading panel's isRunning
 * flag trigger a restart.
 */
using System;
using UnityEngine;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Components;
using CYVANO.Common.DataStores;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Services;

namespace CYVANO {
	public class RadicalRedemptionApp : App {
		[Tooltip ("Maximum pause time for the game in MINUTES")]
		public int maxPauseTime = 10;
		/// <summary>
		/// The realtimeSinceStartup reading taken when focus was lost; pause length is measured
		/// from it.
		/// </summary>
		private float lastFrameTime;
		/// <summary>
		/// These two keep the time values from before focus was lost so they can be put back on
		/// return.
		/// </summary>
		public float oldTimeScale;
		public float oldFixedDeltaTime;
		/// <summary>
		/// Static copy of this transform, set in Start, used to find the loading panel among
		/// children, inactive ones included.
		/// </summary>
		private static Transform ownTransform;

		private void Awake () {
			instance = this;

			Initialize ();
		}
		
		private void Start () {
			ownTransform = transform;

			// --- SETUP BEGIN ---
			MasterConfig config = ConfigManager.instance.getConfig ("MasterConfig", true) as MasterConfig;

			// A stored token makes the loading panel's GetAuthToken resolve, so the intro video is
			// skipped; clearing the token sends startup through the intro video first.
			if (config.skipAuthentication) {
				AuthService.SetAuthToken ("YOUR_DEV_AUTH_TOKEN");
			} else if (config.clearTokenAtStartup) {
				AuthService.ClearAuthToken ();
			}

			OneSignalManager.CreateInstance ();

			QualityManager.CreateInstance ();
			// --- SETUP END ---

			InvokeRepeating ("VerifyMaintenanceStatus", 60F, 60F);
			// Each scheduled UpdateStatus call delivers its result here through statusUpdated.
			StatusService.instance.statusUpdated += MaintenanceStatusUpdated;

			StoreManager storeManager = StoreManager.instance;

			if (!storeManager.IsInitialized()) {
				storeManager.Initialize ();
			}

			// If already connected, the handler runs at once; otherwise it is subscribed and
			// removes itself on the first connected event.
			if (NetworkQualityService.instance.connected) {
				ConnectivityChangedHandler (null, true);
			} else {
				NetworkQualityService.instance.onConnectivityChanged += ConnectivityChangedHandler;
			}
		}

		private void OnApplicationFocus(bool hasFocus) {
			if (hasFocus) {
				// Restores only a stored scale above 0.01; while oldTimeScale still holds 0,
				// nothing is restored.
				if (oldTimeScale > 0.01F) {
					Time.timeScale = oldTimeScale;
					Time.fixedDeltaTime = oldFixedDeltaTime;
				}

				float pauseTime = Time.realtimeSinceStartup - lastFrameTime;

				// maxPauseTime is in minutes and pauseTime in seconds: with the default 10, a
				// pause over 600 seconds reloads.
				if (pauseTime > maxPauseTime*60) {
					DebugService.instance.Log ("Application was paused for: " + (pauseTime/60F).ToString("0.#") + " minutes, RELOADING!");
					Reload ();
				} else {
					DebugService.instance.Log ("Application was paused for: " + (pauseTime/60F).ToString("0.#") + " minutes, resuming.");
				}
			} else {
				oldTimeScale = Time.timeScale;
				oldFixedDeltaTime = Time.fixedDeltaTime;

				// Zeroing both stops scaled time and physics steps while the app is out of focus.
				Time.timeScale = 0F;
				Time.fixedDeltaTime = 0F;

				lastFrameTime = Time.realtimeSinceStartup;
			}
		}

		/// <summary>
		/// Makes the loading panel visible again, resetting the alpha its fade-out left at 0, then
		/// restarts its status and scene chain; throws if no LoadingPanel child exists.
		/// </summary>
		public override void Reload() {
			LoadingPanel loadingPanel = ownTransform.GetComponentInChildren<LoadingPanel> (true);

			if (loadingPanel != null) {
				loadingPanel.gameObject.SetActive (true);
				loadingPanel.GetComponent<CanvasGroup> ().alpha = 1F;
			} else {
				throw new Exception ("Missing LoadingPanel");
			}

			loadingPanel.Restart ();
		}

		private void VerifyMaintenanceStatus() {
			StatusService.UpdateStatus ();
		}

		public void MaintenanceStatusUpdated(Status status) {
			LoadingPanel loadingPanel = ownTransform.GetComponentInChildren<LoadingPanel> (true);
			
			if (loadingPanel == null) {
				throw new Exception ("Missing LoadingPanel");
			}

			Debug.Log ("Maintenance status updated, maintenance: " + status.maintenance);

			// Restarts only when status and panel disagree: maintenance ended while the panel is
			// stopped, or began while it runs, in which case Restart shows the maintenance panel
			// and aborts.
			if (!status.maintenance && !loadingPanel.isRunning) {
				loadingPanel.Restart ();
			} else if (status.maintenance && loadingPanel.isRunning) {
				loadingPanel.Restart ();
			}
		}

		#region EVENT HANDLERS
		private void ConnectivityChangedHandler(System.Object sender, bool connected) {
			Debug.Log ("ConnectivityChangedHandler connected: " + connected);

			if (!connected) {
				// While disconnected, the handler stays subscribed, so the next change is handled
				// here again.
				DisconnectedPanel disconnectedPanel = transform.GetComponentInChildren<DisconnectedPanel> (true);
				
				if (disconnectedPanel != null) {
					disconnectedPanel.gameObject.SetActive (true);
				} else {
					throw new Exception ("Missing DisconnectedPanel");
				}
			} else {
				NetworkQualityService.instance.onConnectivityChanged -= ConnectivityChangedHandler;

				DebugService.instance.Log ("genuineCheckAvailable: " + Application.genuineCheckAvailable + ", genuine: " + Application.genuine);

				// genuine is only checked when genuineCheckAvailable; a failed check shows the
				// genuine panel instead of loading.
				if (Application.genuineCheckAvailable && !Application.genuine) {
					GenuinePanel genuinePanel = transform.GetComponentInChildren<GenuinePanel> (true);
					
					if (genuinePanel != null) {
						genuinePanel.gameObject.SetActive (true);
					} else {
						throw new Exception ("Missing GenuinePanel");
					}
				} else {
					// Activating an inactive loading panel for the first time runs its Awake and
					// Start, which begin the full startup chain.
					LoadingPanel loadingPanel = transform.GetComponentInChildren<LoadingPanel> (true);
					
					if (loadingPanel != null) {
						loadingPanel.gameObject.SetActive (true);
					} else {
						throw new Exception ("Missing LoadingPanel");
					}
				}
			}
		}
		#endregion
	}
}
