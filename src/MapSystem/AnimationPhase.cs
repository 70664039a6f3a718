namespace CYVANO.MapSystem
{
    /// <summary>
    /// Steps of a map item's reveal; hiding walks them backwards to Remove.
    /// </summary>
    public enum AnimationPhase
    {
        Scale = 0,
        Legs,
        Projector,
        Complete,
        Remove
    }
}
