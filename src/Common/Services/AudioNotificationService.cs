using UnityEngine;
using CYVANO.Common.Audio;
using CYVANO.Common.DesignPatterns;

namespace CYVANO.Common.Services
{
    /// <summary>
    /// Plays the map's notification sounds through the AudioManager, which obeys the sound
    /// settings.
    /// </summary>
    public class AudioNotificationService : Singleton<AudioNotificationService>
    {
        public void Play(Sound sound, GameObject source)
        {
            Singleton<AudioManager>.instance.PlayOneShot(sound);
        }
    }
}
