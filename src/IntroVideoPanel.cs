using CYVANO.Common.Behaviours;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Loaders;
using System;
using UnityEngine;

namespace CYVANO
{
    public class IntroVideoPanel : MonoBehaviour
    {
        public delegate void PlayingEndedEvent();

        public event PlayingEndedEvent playerFinished;
        public event PlayingEndedEvent playerSkipped;

        public StreamingVideoPlayer player;

        private void Awake()
        {
            player = player != null ? player : GetComponentInChildren<StreamingVideoPlayer>();
        }

        private void Start()
        {
            player.onFinished += PlayerFinishedHandler;
            player.onSkipped += PlayerSkippedHandler;
            player.SetMessage(string.Empty);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Play(Uri source)
        {
            if (source is Uri)
            {
                var file = new Uri(source.ToString());
                Singleton<CachedFileLoader>.instance.LoadFileResult(file).Then((result) =>
                {
                    player.playOnLoadComplete = true;
                    player.Play(result.fileInfo.FullName);
                });
            }
            else
            {
                throw new ArgumentException("Expected type string or Uri");
            }
        }

        private void PlayerFinishedHandler(object sender, UnityEngine.Object target = null)
        {
            if (playerFinished != null)
            {
                playerFinished();
            }
        }

        private void PlayerSkippedHandler(object sender, UnityEngine.Object target = null)
        {
            if (playerSkipped != null)
            {
                playerSkipped();
            }
        }
    }
}
