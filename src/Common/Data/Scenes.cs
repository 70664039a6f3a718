namespace CYVANO.Common.Data
{
    /// <summary>
    /// Build scene names; each is also the key of its ScenePage.
    /// </summary>
    public static class Scenes
    {
        public const string AUTH = "Auth";
        public const string BOOTCAMP = "Bootcamp";
        public const string MAP = "Map";
        public const string MENU = "Menu";
        public const string MODAL = "Modal";
        public const string BATTLE = "Battle";
        public const string BEACON = "Beacon";
    }
}
