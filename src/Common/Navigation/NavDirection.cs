/*
 * Which way a page transition moves.
 */
namespace CYVANO.Common.Navigation
{
    public enum NavDirection
    {
        FORWARD,
        BACK
    }
}
