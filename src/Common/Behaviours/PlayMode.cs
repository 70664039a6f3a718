namespace CYVANO.Common.Behaviours
{
    /// <summary>
    /// State of a PlayButton; NONE hides the play image.
    /// </summary>
    public enum PlayMode
    {
        NONE = 0,
        LOADING,
        READY,
        PAUSED
    }
}
