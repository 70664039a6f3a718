/*
 * Whether a page transition shows or hides a page.
 */
namespace CYVANO.Common.Navigation
{
    public enum NavTransition
    {
        IN,
        OUT
    }
}
