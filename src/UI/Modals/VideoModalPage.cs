/*
 * Plays a video described by VideoModalData in a modal and closes the modal when playback ends or
 * is skipped. OnViewDidEnter fetches the file through CachedFileLoader and plays it from its local
 * path once the load resolves; other payload types only clear the message.
 */
using CYVANO.Common.Behaviours;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Loaders;
using UnityEngine;

namespace CYVANO.UI.Modals
{
	public class VideoModalPage : CYVANO.Common.Components.ModalPage
	{
		public StreamingVideoPlayer player;
		private VideoModalData videoData;
		
		public override void OnViewPreLoad()
		{
			player = player != null ? player : GetComponentInChildren<StreamingVideoPlayer>();
		}

		public override void OnViewDidLoad()
		{
			// Subscribed once at load; both events dismiss the modal the same way, passing data.
			player.onFinished += PlayerFinishedHandler;
			player.onSkipped += PlayerSkippedHandler;
		}
		
		public override void OnViewDidEnter(object data)
		{
			player.SetMessage(string.Empty);
			if (data is VideoModalData)
			{
				videoData = data as VideoModalData;
				player.progressSlider.gameObject.SetActive(videoData.showProgressBar);
				player.skipButton.gameObject.SetActive(videoData.showSkipButton);
				CachedFileLoader.instance.LoadFileResult(videoData.uri).Then((result) => {
					player.playOnLoadComplete = true;
					player.Play(result.fileInfo.FullName);
				});
			}
		}

		public override void OnViewDidLeave()
		{
			
		}

		void PlayerFinishedHandler(object sender, object target)
		{
			Dismiss(data);
		}
		
		void PlayerSkippedHandler(object sender, object target)
		{
			Dismiss(data);
		}
	}
}
