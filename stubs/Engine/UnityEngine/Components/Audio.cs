// Stand-in for the Unity engine: AudioSource (plays for its clip's length in game time) and AudioListener.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float startTime = -1f, pausedAt = -1f, oneShotUntil = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying =>
            startTime >= 0f && pausedAt < 0f && (loop || Time.time < startTime + (clip != null ? clip.length : 0f)) || Time.time < oneShotUntil;

        public void Play()
        {
            if (clip == null) return;
            startTime = Time.time;
            pausedAt = -1f;
        }
        public void Play(ulong delay) { Play(); startTime += delay / 44100f; }
        public void Stop() { startTime = -1f; pausedAt = -1f; oneShotUntil = -1f; }
        public void Pause() { if (startTime >= 0f && pausedAt < 0f) pausedAt = Time.time; }
        public void PlayOneShot(AudioClip shot, float volumeScale)
        {
            if (shot != null) oneShotUntil = Mathf.Max(oneShotUntil, Time.time + shot.length);
        }
    }

    public class AudioListener : Behaviour { }
}
