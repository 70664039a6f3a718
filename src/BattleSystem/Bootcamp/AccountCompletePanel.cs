/*
 * Final bootcamp panel. When the view loads it records the bootcamp as visited through
 * UsersService, and its submit button plays the default sound and opens the map scene.
 */
using UnityEngine;
using UnityEngine.UI;

using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Services;
using CYVANO.Common.Data;
using CYVANO.Common.Utilities;

using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;


namespace CYVANO.BattleSystem.Bootcamp
{
	public class AccountCompletePanel : CanvasPage
	{
		public Button submitButton;

		public override void OnViewPreLoad()
		{
			// Always looked up by path, replacing any inspector assignment.
			submitButton = transform.Find("Panel/SubmitButton").GetComponent<Button>();
		}

		public override void OnViewDidLoad()
		{
			submitButton.onClick.AddListener(SubmitClickedHandler);
			UsersService.SetVisited(VisitType.BOOTCAMP, true);
		}

		private void SubmitClickedHandler()
		{
			Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);

			pageManager.ShowScene(Scenes.MAP);
		}
	}
}
