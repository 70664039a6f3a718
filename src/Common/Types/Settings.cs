namespace CYVANO.Common.Types
{
    /// <summary>
    /// PlayerPrefs keys of the player's settings.
    /// </summary>
    public static class Settings
    {
        public const string USE_SOUND = "useSound";
        public const string GLOBAL_VOLUME = "globalVolume";
        public const string USE_ANTIALIASING = "useAntialiasing";
        public const string USE_VIBRATIONS = "useVibrations";
    }
}
