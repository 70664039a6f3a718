namespace CYVANO.API.Types
{
    /// <summary>
    /// The server's battle.state, parsed by name.
    /// </summary>
    public enum BattleLifecycle
    {
        UNDEFINED = 0,
        STARTED,
        ATTACKING,
        DEFEATED,
        FLED,
        FINALIZED
    }
}
