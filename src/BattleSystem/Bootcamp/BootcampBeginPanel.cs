/*
 * Opening bootcamp panel. Its button plays a click sound, looks up the bootcamp scene page and
 * starts the bootcamp on it, then hides the active page. The hide happens even when the lookup
 * fails and only an error is logged.
 */
using UnityEngine;
using UnityEngine.UI;

using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;


namespace CYVANO.BattleSystem.Bootcamp
{
	public class BootcampBeginPanel : CanvasPage
	{
		public Button submitButton;

		public override void OnViewPreLoad()
		{
			submitButton = transform.Find("Panel/Footer/SubmitButton").GetComponent<Button>();
		}

		public override void OnViewDidLoad()
		{
			submitButton.onClick.AddListener(SubmitClickedHandler);
		}

		private void SubmitClickedHandler()
		{
			Singleton<AudioManager>.instance.PlayOneShot(Sounds.BTN_DEFAULT);

			BootcampBattleScenePage bootcamp = pageManager.GetScenePage(Scenes.BOOTCAMP) as BootcampBattleScenePage;
			if (bootcamp == null)
			{
				Debug.LogError("BootcampBattleScenePage not found!");
			}
			else
			{
				bootcamp.StartBootcamp();
			}
			pageManager.GetActive().Hide();
		}
	}
}
