/*
 * Kinds of campaign image; a thumbnail is the only one declared.
 */
namespace CYVANO.API.Types
{
    public enum CampaignImageType
    {
        THUMBNAIL
    }
}
