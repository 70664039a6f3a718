namespace CYVANO.API.Types
{
    public enum CampaignImageType
    {
        BANNER,
        THUMBNAIL
    }
}
