using UnityEngine;
using CYVANO.Common.Types;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Services;

namespace CYVANO.Common.Managers
{
    // Summary: Sets and controls graphics settings
    public class QualityManager : Singleton<QualityManager>
    {
        void Start()
        {
            // Defaults
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;
            // Unity ignores targetFrameRate while vSync is on, so vSync is turned off here to make
            // the 30 fps cap apply.
            QualitySettings.vSyncCount = 0;
            QualitySettings.antiAliasing = 0;

            // With no saved preference, anti-aliasing defaults to on. Only a stored value of 1
            // counts as on.
            bool use_antialiasing = (PlayerPrefs.HasKey(Settings.USE_ANTIALIASING)) ? PlayerPrefs.GetInt(Settings.USE_ANTIALIASING) == 1 : true;
            UseAntialiasing(use_antialiasing);

            Singleton<DebugService>.instance.Log("Current quality level is: " + QualitySettings.GetQualityLevel());
            Singleton<DebugService>.instance.Log("Possible quality names: " + string.Join(", ",QualitySettings.names));
        }

        // Sets the quality level of the game instance
        //
        // @param: level [int] valid quality levels, 0 to 5
        // @return: n/a
        // @visibility: public
        // @static
        public static void SetQualityLevel(int level)
        {
            // Out-of-range values are clamped to 0..5 rather than rejected, so 9 gives level 5 and
            // -2 gives level 0.
            level = Mathf.Clamp(level,0,5);
            QualitySettings.SetQualityLevel(level);
        }

        public static void IncreaseLevel()
        {
            QualitySettings.IncreaseLevel();
        }
        
        public static void DecreaseLevel()
        {
            QualitySettings.DecreaseLevel();
        }

        public static void UseAntialiasing(bool value)
        {
            // 2x multisampling; a value of 1 would turn it off in Unity, the same as 0.
            QualitySettings.antiAliasing = (value) ? 2 : 0;
        }
    }		
}
