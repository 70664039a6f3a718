/*
 * Closing bootcamp panel. On click it fetches user stats and pushes ChoosePathPanel for
 * non-premium users or when MasterConfig forces the choice, otherwise AccountCompletePanel. If the
 * stats request fails it also falls back to ChoosePathPanel.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using RSG;

using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DataStores;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Services;

using CYVANO.API;
using CYVANO.API.Model;


namespace CYVANO.BattleSystem.Bootcamp
{
	public class BootcampEndPanel : CanvasPage
	{
		public Button submitButton;
		private MasterConfig masterConfig;

		public override void OnViewPreLoad()
		{
			submitButton = submitButton != null ? submitButton : transform.Find("Panel/Footer/SubmitButton").GetComponent<Button>();
			// Loaded once before the view loads; the click handler reads forceChoosePath from it.
			masterConfig = Singleton<ConfigManager>.instance.getConfig("MasterConfig", true) as MasterConfig;
		}

		public override void OnViewDidLoad()
		{
			submitButton.onClick.AddListener(SubmitClickedHandler);
		}

		private void SubmitClickedHandler()
		{
			Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);

			// User Stats determine if user already picked a path.
			// If user is premium it has already made a choice.

			UsersService.GetUserStats(true).Then(delegate(UserStats userStats) {
				if (!userStats.premium || masterConfig.forceChoosePath)
				{
					pageManager.Push("ChoosePathPanel");
				}
				else
				{
					pageManager.Push("AccountCompletePanel");
				}
			}).Catch(delegate(Exception e) {
				Singleton<DebugService>.instance.LogError("No UserStats available: this should not happen!");
				pageManager.Push("ChoosePathPanel");
			});
		}
	}
}
