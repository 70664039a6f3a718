/*
 * Runs the battle scene page. It finds a BattleController among its children, subscribes to its
 * state-change event, and starts a battle from the MapItemCache handed in on entry. Each state
 * string the controller reports is turned into navigation back to the map, an alert, or battle-end
 * handling. UsersService detects the first battle: a chain of four dialogs runs when it starts,
 * and ending it records the visit and plays a video before the map. OnViewPreLoad must run before
 * OnViewDidLoad, which subscribes on the controller the former resolves.
 */
using System;

using UnityEngine;

using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;

using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Loaders;
using CYVANO.Common.Managers;
using CYVANO.Common.Navigation;
using CYVANO.Common.Behaviours;
using CYVANO.Common.Services;

using CYVANO.BattleSystem;


namespace CYVANO.BattleSystem
{
	public class BattleScenePage : ScenePage
	{
		public BattleController battleController;
		public MapItemCache activeMapItemCache;

		/// <summary>
		/// Holds the server's answer for the battle visit flag. Once true, CheckFirstBattle skips
		/// the request and EndBattle goes straight to the map.
		/// </summary>
		private bool battleVisited = false;

		public override void OnViewPreLoad()
		{
			if (battleController == null)
			{
				battleController = GetComponentInChildren<BattleController>(true);
			}
		}

		public override void OnViewDidLoad ()
		{
			battleController.battleStateChanged += BattleStateChangedHandler;

			// Important: for testing only when NOT in APP
			if (!appExists)
			{
				AuthService.SetAuthToken("YOUR_AUTH_TOKEN");
				// StartDemoBadge is called by name through Invoke after 3 seconds, so renaming
				// that method silently breaks the call.
				Invoke("StartDemoBadge", 3f);
			}
		}

		private void StartDemoBadge()
		{
			battleController.StartBattleDemo();
		}

		public override void OnViewDidEnter(object data = null)
		{
			// Anything but a MapItemCache, including null, throws. The battle is started with the
			// cache id and the positional flag of its MapItemBadge.
			if (data is MapItemCache)
			{
				activeMapItemCache = data as MapItemCache;

				MapItemBadge badge = activeMapItemCache.mapItem as MapItemBadge;

				battleController.StartBattle(activeMapItemCache.id, badge.positional, true);
			}
			else
			{
				throw new ArgumentException("Expected type MapItemCache");
			}
		}

		/// <summary>
		/// Each state is tested with a separate if, so an unknown string has no effect. "fleeing",
		/// "invalid-expired", "invalid-defeated" and "aborted" all return to the map; the two
		/// invalid states first show a 3 second error alert.
		/// </summary>
		private void BattleStateChangedHandler(string state)
		{
			if (state == "started")
			{
				CheckFirstBattle();
			}

			if (state == "fleeing")
			{
				pageManager.ShowScene(Scenes.MAP);
			}

			if (state == "defeated")
			{
				// Update MapItemBadge as defeated, if not done by web service
				if (activeMapItemCache.mapItemType == typeof(MapItemBadge))
				{
					(activeMapItemCache.mapItem as MapItemBadge).defeated = true;
				}

				EndBattle();
			}

			if (state == "invalid-expired")
			{
				pageManager.CreateAlert("The badge is no longer available", AlertType.ERROR, 3f);
				pageManager.ShowScene(Scenes.MAP);
			}

			if (state == "invalid-defeated")
			{
				pageManager.CreateAlert("The badge was already defeated", AlertType.ERROR, 3f);
				pageManager.ShowScene(Scenes.MAP);
			}

			if (state == "aborted")
			{
				pageManager.ShowScene(Scenes.MAP);
			}
		}

		#region First Battle Code

		/// <summary>
		/// Asks the server only while battleVisited is false, and a false answer starts the
		/// tutorial chain. Until the reply arrives battleVisited stays false, and EndBattle reads
		/// the same flag.
		/// </summary>
		protected void CheckFirstBattle()
		{
			if (battleVisited) { return; }

			UsersService.GetVisited(VisitType.BATTLE).Then(delegate(bool visited) {
				battleVisited = visited;
				if (!battleVisited)
				{
					ShowTutorial1();
				}
			});
		}

		/// <summary>
		/// First of four chained dialogs. Each dismiss callback waits 0.5 seconds and then opens
		/// the next, so ShowTutorial1 to ShowTutorial4 appear one after another.
		/// </summary>
		private void ShowTutorial1()
		{
			DialogData dialogData = new DialogData("Wait! Check out these features before you start the BATTLE.", DialogPosition.MIDDLE);

			ModalPage modal = pageManager.CreateModal("DialogModal", dialogData, new ModalOptions {
				showBackdrop = true,
				enableBackdropDismiss = true
			});
			modal.OnDidDismiss(delegate(object data) {
				PageManager.Wait(0.5f).Then(delegate() {
					ShowTutorial2();
				});
			});
			modal.Present();  // Fire-and-forget
		}

		private void ShowTutorial2()
		{
			DialogData dialogData = new DialogData("You can choose one of three SOUNDWAVES by swiping..", DialogPosition.MIDDLE);
			dialogData.showPointer = true;
			dialogData.pointerOffset = new Vector2(0, -0.7f);

			// showBackdrop is the inverse of showPointer, which is true here, so this dialog and
			// the next have no backdrop.
			ModalPage modal = pageManager.CreateModal("DialogModal", dialogData, new ModalOptions {
				showBackdrop = !dialogData.showPointer,
				enableBackdropDismiss = true
			});
			modal.OnDidDismiss(delegate(object data) {
				PageManager.Wait(0.5f).Then(delegate() {
					ShowTutorial3();
				});
			});
			modal.Present();  // Fire-and-forget
		}

		private void ShowTutorial3()
		{
			DialogData dialogData = new DialogData("..decide which SOUNDWAVES you need to defeat the BADGE, based on the colors in the enemy’s energy bar.", DialogPosition.MIDDLE);
			dialogData.showPointer = true;
			dialogData.pointerOffset = new Vector2(0, 0.8f);

			ModalPage modal = pageManager.CreateModal("DialogModal", dialogData, new ModalOptions {
				showBackdrop = !dialogData.showPointer,
				enableBackdropDismiss = true
			});
			modal.OnDidDismiss(delegate(object data) {
				PageManager.Wait(0.5f).Then(delegate() {
					ShowTutorial4();
				});
			});
			modal.Present();  // Fire-and-forget
		}

		/// <summary>
		/// Last dialog of the chain; it registers no dismiss callback, so nothing follows it.
		/// </summary>
		private void ShowTutorial4()
		{
			DialogData dialogData = new DialogData("Attack the BADGE just like I taught you during the practice. I think you’re ready, recruit!", DialogPosition.MIDDLE);

			ModalPage modal = pageManager.CreateModal("DialogModal", dialogData, new ModalOptions {
				showBackdrop = true,
				enableBackdropDismiss = true
			});
			modal.Present();  // Fire-and-forget
		}

		#endregion

		/// <summary>
		/// If battleVisited is already true the map is shown at once. Otherwise the visit is
		/// recorded, a video modal plays, and the map opens only when that modal is dismissed.
		/// </summary>
		public void EndBattle()
		{
			// In any case go back to map when first time visited
			if (battleVisited)
			{
				pageManager.ShowScene(Scenes.MAP);
				return;
			}

			// FIRST BATTLE FINISHED?
			UsersService.SetVisited(VisitType.BATTLE, true);

			// If not visited yet, proceed
			VideoModalData videoData = new VideoModalData(){
				uri = CachedFileLoader.FileNameToUri("03_aura_reapers_small.mp4")
			};

			ModalPage videoModal = pageManager.CreateModal("VideoModal", videoData);
			videoModal.OnDidDismiss(delegate(object data) {
				pageManager.ShowScene(Scenes.MAP);
			});
			videoModal.Present();  // Fire-and-forget
		}
	}
}
