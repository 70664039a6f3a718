using System;

namespace CYVANO.API.Types
{
    /// <summary>
    /// Bits of the profile's tutorialState: which tutorials were seen.
    /// </summary>
    [Flags]
    public enum VisitType
    {
        BOOTCAMP = 1,
        BATTLE = 2
    }
}
