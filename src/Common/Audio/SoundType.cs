/*
 * Whether a sound plays once or loops.
 */
namespace CYVANO.Common.Audio
{
    public enum SoundType
    {
        ONE_SHOT,
        LOOP
    }
}
