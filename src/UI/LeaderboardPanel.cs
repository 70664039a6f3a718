/*
 * Page that lists a leaderboard's top entries. Entering sets the header title, removes the old
 * rows, then requests the first ten entries and adds one row per entry, named by its rank. The
 * footer's main button plays the button sound and pops the page.
 */
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using UnityEngine;

namespace CYVANO.UI
{
    /// <summary>
    /// The top ten of a leaderboard: the one the page is given, or the global one.
    /// </summary>
    public class LeaderboardPanel : CanvasPage
    {
        [Header("ItemRenderers")]
        public GameObject itemRenderer;

        [Header("References")]
        public PanelHeader panelHeader;
        public Transform panelContent;
        public PanelFooter panelFooter;

        public Transform content;

        /// <summary>
        /// These child paths must exist in the page's hierarchy; Find returns null for a missing
        /// one.
        /// </summary>
        public override void OnViewPreLoad()
        {
            panelHeader = transform.Find("PanelHeader").GetComponent<PanelHeader>();
            panelContent = transform.Find("PanelContent");
            panelFooter = transform.Find("PanelFooter").GetComponent<PanelFooter>();

            content = panelContent.Find("Scroll View/Viewport/Content");
        }

        public override void OnViewDidLoad()
        {
            panelFooter.AddMainButtonHandler(CloseButtonClickedHandler);
        }

        public override void OnViewWillEnter(object data)
        {
            // Null or data of another type falls back to the board with id global and the title
            // Leaderboard.
            LeaderboardProperties properties = data as LeaderboardProperties ?? new LeaderboardProperties("Leaderboard", "global");
            panelHeader.SetTitle(properties.title);

            // Rows are removed before the request, so the list stays empty until the answer
            // arrives, and stays empty if the request fails.
            foreach (Transform child in content)
            {
                Destroy(child.gameObject);
            }
            // Each visit sends its own request; rows are added in the order the answer lists them.
            LeaderboardsService.GetEntriesTop(properties.leaderboardId, 10).Then(collection =>
            {
                foreach (LeaderboardEntry entry in collection.entries)
                {
                    GameObject go = Instantiate(itemRenderer, content, false);
                    go.name = entry.rank.ToString();
                    go.GetComponent<LeaderboardItemRenderer>().SetData(entry);
                }
            });
        }

        private void CloseButtonClickedHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            pageManager.Pop();
        }
    }
}
