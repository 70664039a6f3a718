namespace CYVANO.Common.Behaviours
{
    /// <summary>
    /// Phase of the beacon opening and closing; a beacon starts Collapsed.
    /// </summary>
    public enum AnimationPhase
    {
        Collapsed = 0,
        Base,
        Shield,
        Expanded
    }
}
