namespace CYVANO.API.Types
{
    /// <summary>
    /// The player's answer to a campaign.
    /// </summary>
    public enum CampaignJoinState
    {
        INVITED,
        ACCEPTED,
        DECLINED
    }
}
