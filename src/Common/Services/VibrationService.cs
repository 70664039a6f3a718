using UnityEngine;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Types;

namespace CYVANO.Common.Services
{
    /// <summary>
    /// Vibrates the device unless the player turned vibrations off in the settings (on when the
    /// setting was never saved).
    /// </summary>
    public class VibrationService : Singleton<VibrationService>
    {
        public void Vibrate(GameObject source)
        {
            if (!PlayerPrefs.HasKey(Settings.USE_VIBRATIONS) || PlayerPrefs.GetInt(Settings.USE_VIBRATIONS) == 1)
            {
                Handheld.Vibrate();
            }
        }
    }
}
