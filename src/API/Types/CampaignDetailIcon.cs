/*
 * Two kinds of campaign detail icon: info and time.
 */
namespace CYVANO.API.Types
{
    public enum CampaignDetailIcon
    {
        INFO,
        TIME
    }
}
