/*
 * A campaign's state on the server: pending, running or ended.
 */
namespace CYVANO.API.Types
{
    public enum CampaignState
    {
        PENDING,
        RUNNING,
        ENDED
    }
}
