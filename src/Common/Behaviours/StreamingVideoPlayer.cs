/*
 * Plays a VideoClip or URL through Unity's VideoPlayer into a RawImage, with sound routed to an
 * AudioSource. Each Play overload sets the source and starts preparation. The prepareCompleted
 * handler then sizes and binds the texture and, when playOnLoadComplete is set, starts video and
 * audio together. Pause toggles between playing and paused, and falls back to preparing when
 * nothing is prepared yet. Skipping or reaching the clip end blackens the image and raises
 * onSkipped or onFinished. Awake must run first, since it finds or creates the player and audio
 * source and subscribes the handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using System;
using System.Collections;

using CYVANO.Common.Components;

namespace CYVANO.Common.Behaviours
{
    public class StreamingVideoPlayer : BaseComponent
    {
        public static bool VERBOSE = false;

        public event ClickEvent onSkipped = null;
        public event ClickEvent onFinished = null;

        private VideoPlayer videoPlayer;
        private VideoSource videoSource;

        private AudioSource audioSource;

        private float videoProgress = 0f;

        public RawImage image;
        public Text statusText;
        public Slider progressSlider;

        public Button button;
        public Button playButton;
        public Button skipButton;

        public bool playOnLoadComplete = true;

        void Awake()
        {
            // Black tints the image until playback starts and sets the colour to white.
            image.color = Color.black;


            button = button != null ? button : gameObject.GetComponent<Button>();
            // A click anywhere on the player toggles playback through Pause, or starts preparation
            // if no video is prepared yet.
            button.onClick.AddListener(() => { Pause(); });


            videoPlayer = GetComponent<VideoPlayer>();
            if (videoPlayer == null) { videoPlayer = gameObject.AddComponent<VideoPlayer>(); }
            
            videoPlayer.playOnAwake = false;

            // Audio track 0 is decoded into the AudioSource, so each start or stop must drive both
            // audioSource and videoPlayer, as Pause, Skip and the prepare handler do.
            videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;

            audioSource = GetComponent<AudioSource>();
            if (audioSource == null) { audioSource = gameObject.AddComponent<AudioSource>(); }

            audioSource.playOnAwake = false;

            videoPlayer.EnableAudioTrack(0, true);
            videoPlayer.SetTargetAudioSource(0, audioSource);

            videoPlayer.prepareCompleted += VideoPlayerPrepareCompletedHandler;
            videoPlayer.started += VideoPlayerStartedHandler;
            videoPlayer.errorReceived += VideoPlayerErrorReceivedHandler;
            videoPlayer.loopPointReached += VideoPlayerLoopPointReachedHandler;

            playButton.gameObject.SetActive(false);

            skipButton.onClick.AddListener(() => { Skip(); });
        }

        void Update()
        {
            if (videoPlayer.isPlaying)
            {
                // The fraction of the clip shown, from 0 to 1: frame 150 of 300 gives 0.5. It is
                // updated only while playing, so a paused slider keeps its value.
                videoProgress = ((float)videoPlayer.frame / videoPlayer.frameCount);
                if (progressSlider != null) { progressSlider.value = videoProgress; }
            } else {
                
            }
        }

        void OnDestroy()
        {
            Destroy(videoPlayer.targetTexture);
            Destroy(videoPlayer.gameObject);
        }

        public void Play(VideoClip clip)
        {
            videoPlayer.source = VideoSource.VideoClip;
            videoPlayer.clip = clip;

            StartCoroutine(LoadVideoPlayer());
        }

        public void Play(Uri uri)
        {
            videoPlayer.source = VideoSource.Url;
            videoPlayer.url = uri.ToString();

            StartCoroutine(LoadVideoPlayer());
        }

        public void Play(string url)
        {
            videoPlayer.source = VideoSource.Url;
            videoPlayer.url = url;

            StartCoroutine(LoadVideoPlayer());
        }

        /// <summary>
        /// Acts only on a prepared, stopped player, then relies on Pause's toggle to start video
        /// and audio. A call before preparation does nothing.
        /// </summary>
        public void Play()
        {
            if (videoPlayer.isPrepared)
            {
                if (videoPlayer.isPlaying == false)
                {
                    Pause();
                }
            }
        }

        public void Pause()
        {
            if (videoPlayer.isPrepared == false)
            {
                // Playback then begins in the prepareCompleted handler, and only if
                // playOnLoadComplete is true.
                StartCoroutine(LoadVideoPlayer());
                return;
            }
            
            Debug.Log("isPlaying: " + videoPlayer.isPlaying);
            if (videoPlayer.isPlaying)
            {
                Debug.Log("pause now!");
                videoPlayer.Pause();
                audioSource.Pause();
                SetMessage("Paused");
            } else {
                Debug.Log("play now!");
                videoPlayer.Play();
                audioSource.Play();
                image.color = Color.white;
                SetMessage("Playing");
            }
        }

        public void Skip()
        {
            if (videoPlayer.isPlaying)
            {
                videoPlayer.Pause();
                audioSource.Pause();
                SetMessage("Stop & skip");
            }
            image.color = Color.black;

            // onSkipped is raised even when nothing was playing.
            DispatchClickEvent(onSkipped, null);
        }

        public void SetMessage(string message)
        {
            // Messages reach the screen only when VERBOSE is on and a status text is assigned;
            // otherwise they are dropped.
            if (statusText != null && VERBOSE) { statusText.text = message; }
        }

        IEnumerator LoadVideoPlayer()
        {
            Debug.Log("StreamingVideoPlayer::LoadVideoPlayer");
            SetMessage("will prepare Video");

            audioSource.Pause();

            // Prepare runs asynchronously, and its completion arrives through
            // VideoPlayerPrepareCompletedHandler, not through this coroutine.
            videoPlayer.Prepare();
            yield return null;
        }
        /* Event Listeners */
        void VideoPlayerPrepareCompletedHandler(VideoPlayer source)
        {
            Debug.Log("StreamingVideoPlayer::COMPLETE");
            SetMessage("Done Preparing Video");

            var fitter = image.gameObject.GetComponent<AspectRatioFitter>();
            if (fitter == null) { fitter = image.gameObject.AddComponent<AspectRatioFitter>(); }
            // Keeps the RawImage at the video's proportions: a 1920x1080 texture gives about 1.78.
            fitter.aspectRatio = ((float)videoPlayer.texture.width / videoPlayer.texture.height);

            image.enabled = true;
            image.texture = videoPlayer.texture;

            if (playOnLoadComplete)
            {
                videoPlayer.Play();
                audioSource.Play();
                image.color = Color.white;
            } else {

            }           
        }

        void VideoPlayerErrorReceivedHandler(VideoPlayer source, string message)
        {
            SetMessage("Error: " + message);
            // An error resets progress but leaves the image colour and the slider at their last
            // values.
            videoProgress = 0f;
        }

        void VideoPlayerStartedHandler(VideoPlayer source)
        {
            SetMessage("Playing");
        }

        void VideoPlayerLoopPointReachedHandler(VideoPlayer source)
        {
            SetMessage("Video End");
            videoProgress = 0f;

            image.color = Color.black;

            DispatchClickEvent(onFinished, null);
        }
    }
}
