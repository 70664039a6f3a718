// Stand-in for the Unity engine's video player (UnityEngine.Video): no decoding. Prepare takes a
// frame; playback runs on game time for the clip's length, read from an MP4 header (a blank or
// unknown file plays 1 s), then raises loopPointReached. A missing local file raises errorReceived.
// A new url or clip has to be prepared again.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

    public class VideoClip : Object
    {
        /// <summary>
        /// Fixed at 1 second in this stub; in Unity it is the clip's real duration.
        /// </summary>
        public double length { get; } = 1.0;
    }

    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        private const double FrameRate = 30.0;

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        private bool preparing;
        private bool playWhenPrepared;
        private bool startRaised;

        public VideoSource source { get; set; }
        private string urlValue;
        private VideoClip clipValue;
        public string url { get => urlValue; set { urlValue = value; isPrepared = isPlaying = false; } }
        public VideoClip clip { get => clipValue; set { clipValue = value; isPrepared = isPlaying = false; } }
        public bool playOnAwake { get; set; } = true;
        public VideoAudioOutputMode audioOutputMode { get; set; }
        /// <summary>
        /// Has no setter and is always null here; in Unity it can be set, and the video renders
        /// into it.
        /// </summary>
        public RenderTexture targetTexture { get; }
        public Texture texture { get; private set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public double time { get; set; }
        public double length { get; private set; }
        public long frame => (long)(time * FrameRate);
        public ulong frameCount => (ulong)Math.Round(length * FrameRate);

        /// <summary>
        /// This method and SetTargetAudioSource are empty in this stub, so audio settings change
        /// nothing, unlike Unity.
        /// </summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
        }

        public void Prepare()
        {
            if (!isPrepared) preparing = true;
        }

        public void Play()
        {
            if (!isPrepared)
            {
                playWhenPrepared = true;
                Prepare();
                return;
            }
            isPlaying = true;
        }

        public void Pause()
        {
            playWhenPrepared = false;
            isPlaying = false;
        }

        private void Update()
        {
            if (preparing)
            {
                preparing = false;
                FinishPrepare();
                return;
            }
            if (!isPlaying) return;
            if (!startRaised)
            {
                startRaised = true;
                started?.Invoke(this);
            }
            time += Time.deltaTime;
            if (time < length) return;
            time = length;
            isPlaying = false;
            loopPointReached?.Invoke(this);
        }

        private void FinishPrepare()
        {
            double? clipLength = source == VideoSource.VideoClip ? clip?.length : UrlLength(url);
            if (clipLength == null)
            {
                playWhenPrepared = false;
                errorReceived?.Invoke(this, "Cannot read file: " + url);
                return;
            }
            length = clipLength.Value > 0 ? clipLength.Value : 1.0;
            time = 0;
            startRaised = false;
            // Always a new 1280 by 720 texture here; in Unity the texture has the video's own size
            // and shows its frames.
            texture = new Texture2D(1280, 720);
            isPrepared = true;
            prepareCompleted?.Invoke(this);
            if (playWhenPrepared)
            {
                playWhenPrepared = false;
                isPlaying = true;
            }
        }

        // Seconds in the MP4 file at url; 1 for a remote, blank or unknown file; null when a
        // local file is missing.
        private static double? UrlLength(string url)
        {
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return null;
            if (!uri.IsFile) return 1.0;
            if (!File.Exists(uri.LocalPath)) return null;
            return Mp4Length(File.ReadAllBytes(uri.LocalPath)) ?? 1.0;
        }

        // Duration from the movie header box ("mvhd": version, flags, times, timescale, duration).
        private static double? Mp4Length(byte[] data)
        {
            for (int i = 0; i + 36 <= data.Length; i++)
            {
                if (data[i] != 'm' || data[i + 1] != 'v' || data[i + 2] != 'h' || data[i + 3] != 'd') continue;
                bool wide = data[i + 4] == 1;
                int at = i + (wide ? 24 : 16);
                if (at + (wide ? 12 : 8) > data.Length) return null;
                double timescale = ReadUInt(data, at, 4);
                double duration = ReadUInt(data, at + 4, wide ? 8 : 4);
                return timescale > 0 ? duration / timescale : (double?)null;
            }
            return null;
        }

        private static ulong ReadUInt(byte[] data, int at, int count)
        {
            ulong value = 0;
            for (int i = 0; i < count; i++) value = (value << 8) | data[at + i];
            return value;
        }
    }
}
