namespace CYVANO.Common.Data
{
    /// <summary>
    /// Asset bundle names, as served under ExternalUrls.ASSETS/bundles/.
    /// </summary>
    public static class Bundles
    {
        public const string AUDIO = "audio";
        public const string ASSETS2D = "assets2d";
        public const string ASSETS3D = "assets3d";
    }
}
