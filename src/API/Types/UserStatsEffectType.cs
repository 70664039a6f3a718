namespace CYVANO.API.Types
{
    /// <summary>
    /// The server's names of an effect active on the player.
    /// </summary>
    public enum UserStatsEffectType
    {
        LURE
    }
}
