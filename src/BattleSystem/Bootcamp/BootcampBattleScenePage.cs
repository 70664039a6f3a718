/*
 * Runs the bootcamp practice battle. On load it hides the active child pages and, when no app is
 * running, loads the bundles, the sound banks and the modal scene itself. Once the view has loaded
 * it listens to the battle controller's hits. Each hit may show a coaching dialog picked by
 * accuracy band, and it also increases the hit counter. When hitsNeeded hits are reached, a
 * farewell dialog appears, and dismissing it makes Map01Panel the root. StartBootcamp opens the
 * welcome dialog after a one-second wait.
 */
using CYVANO.Common.Audio;
using CYVANO.Common.Behaviours;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.API.Model;
using CYVANO.Common.Loaders;
using CYVANO.Common.Navigation;
using UnityEngine;
using RSG;
using UnityEngine.UI;
using CYVANO.Common.Utilities;
using CYVANO.Common.Managers;
using CYVANO.BattleSystem.Bootcamp;


namespace CYVANO.BattleSystem.Bootcamp {
	public class BootcampBattleScenePage : ScenePage {

		public BootcampBattleController battleController;
		public int hitsNeeded = 5;
		private bool didHitLow = false;
		private bool didHitMed = false;
		private bool didHitMax = false;
		private int numHits = 0;

		// ===================== BootCamp Dialogs ========================
		private DialogData welcomeDialog = new DialogData("Welcome recruit! Try to hit the practice target. Tap or hold down the SOUNDWAVE (BUTTON) to charge and attack.", DialogPosition.TOP);
		private DialogData lowHitDialog = new DialogData("You can do better, rookie. Hold the button longer for a more powerful hit. Be aware not to overcharge it.", DialogPosition.TOP);
		private DialogData medHitDialog = new DialogData("A MEDIUM HIT! Use the shot indicators around the target to charge a CRITICAL HIT. Release the button as soon as the shot indicators cross.", DialogPosition.TOP);
		private DialogData maxHitDialog = new DialogData("BRUTAL! You’ve just made your first CRITICAL HIT. Now you know how to attack your target.", DialogPosition.TOP);
		private DialogData goodbyeDialog = new DialogData("Good job, recruit.\nStay put, more intel will follow.", DialogPosition.TOP);
		// ===================== BootCamp Dialogs ========================

		public override void OnViewPreLoad() {
			// Keeps a controller assigned in the inspector; otherwise it searches the children,
			// inactive ones included.
			this.battleController = this.battleController != null ? this.battleController : base.GetComponentInChildren<BootcampBattleController>(true);
			// Only the currently active CanvasPages are returned and switched off, so every child
			// panel starts hidden.
			CanvasPage[] childPages = transform.GetComponentsInChildren<CanvasPage>( false );
			foreach( CanvasPage page in childPages ) {
				page.gameObject.SetActive( false );
				Debug.LogWarning( "CanvasPage " + page.name + " has been set inactive!" );
			}
			if(!Page.appExists) {
				this.SetupStandaloneProject();
			}
		}

		private void SetupStandaloneProject() {
			// Each step starts only after the previous promise resolves: the bundles, then the
			// audio banks from the AUDIO bundle, then the modal scene, then its camera.
			AssetBundleLoader.instance.LoadMultipleBundlesByName(new string[]{
				Bundles.ASSETS2D,
				Bundles.AUDIO
			}).Then(() => {
				// Load SoundBanks
				return AudioManager.instance.LoadSoundBanks(
					Bundles.AUDIO,
					Sounds.BANK_BOOTCAMP,
					Sounds.BANK_BATTLE,
					Sounds.BANK_INTERFACE,
					Sounds.BANK_STORE
				);
			}).Then(() => {
				return SceneLoader.instance.LoadBuildScenes(new string[]{
					Scenes.MODAL
				});
			}).Then(() => {
				ScenePage scenePage = pageManager.GetScenePage(Scenes.MODAL);
				if(scenePage != null) {
					Camera mainCamera = scenePage.transform.GetComponentInChildren<Camera>();
					if(mainCamera != null) {
						// Clearing only depth and setting depth 98 draws the modal camera over
						// cameras of lower depth without erasing their image.
						mainCamera.clearFlags = CameraClearFlags.Depth;
						mainCamera.depth = 98;
					}
				}
			});
		}

		public override void OnViewDidLoad() {
			// Relies on battleController having been resolved in OnViewPreLoad.
			this.battleController.battleStateChanged += BattleStateChangedHandler;
			this.battleController.OnHit += HitHandler;
		}

		public override void OnViewDidEnter() {
			pageManager.SetRoot("BootcampBeginPanel");
		}

        public void StartBootcamp() {
            Debug.Log("-- StartBootcamp --");
            PageManager.Wait(1f).Then(() => {
                welcomeDialog.showPointer = true;
                welcomeDialog.pointerOffset = new Vector2(0f, -0.7f);
                // The backdrop is the inverse of showPointer, so it is off for this dialog.
                pageManager.CreateModal("DialogModal", welcomeDialog, new ModalOptions() {
                    showBackdrop = !welcomeDialog.showPointer,
                    enableBackdropDismiss = true
                }).Present();
            });
        }

		private void BattleStateChangedHandler(string state) {
		}

		private void HitHandler(string hitType, float accuracy, float damage) {
			ModalPage modal;
			// Accuracy is split into thirds: below 1/3 is low, from 1/3 up to 2/3 is medium, and
			// 2/3 or more is critical, so 0.5 picks the medium dialog. Each flag is set only when
			// its dialog is dismissed, so another hit in the same band before then presents that
			// dialog again.
			if(accuracy < 1f/3f && !didHitLow) {
				modal = pageManager.CreateModal("DialogModal", lowHitDialog, new ModalOptions() {
					showBackdrop = true,
					enableBackdropDismiss = true
				});
				modal.OnDidDismiss((object data) => {
					didHitLow = true;
				});
				modal.Present();
			}

			if(accuracy >= 1f/3f && accuracy < (2f/3f) && !didHitMed) {
				modal = pageManager.CreateModal("DialogModal", medHitDialog, new ModalOptions() {
					showBackdrop = true,
					enableBackdropDismiss = true
				});
				modal.OnDidDismiss((object data) => {
					didHitMed = true;
				});
				modal.Present();
			}

			if(accuracy >= 2f/3f && !didHitMax) {
				modal = pageManager.CreateModal("DialogModal", maxHitDialog, new ModalOptions() {
					showBackdrop = true,
					enableBackdropDismiss = true
				});
				modal.OnDidDismiss((object data) => {
					didHitMax = true;
				});
				modal.Present();
			}
			
            // Every hit counts, whatever its accuracy, and the controller receives the new total.
            this.battleController.DisplayHitCount(++this.numHits);

            // With the default hitsNeeded of 5, the farewell appears on the fifth hit. Because the
            // test is >=, it also appears on every later hit.
            if (this.numHits >= this.hitsNeeded) {
				ModalPage goodbyeModal = pageManager.CreateModal("DialogModal", goodbyeDialog, new ModalOptions() {
					showBackdrop = true,
					enableBackdropDismiss = true
				});
				goodbyeModal.Present();
				goodbyeModal.OnDidDismiss((object data) => {
					pageManager.SetRoot("Map01Panel");
				});
			}
		}
	}
}
