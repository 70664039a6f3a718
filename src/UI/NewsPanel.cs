/*
 * Lists the pages of the news service's current ref each time the panel is entered. Existing rows
 * are cleared first. The current ref is then fetched and passed to the page request, and one row
 * is made per result. The two requests are chained, so pages are asked for only after the ref
 * arrives.
 */
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using UnityEngine;

namespace CYVANO.UI
{
    /// <summary>
    /// The news pages of the news service's current ref, one row each.
    /// </summary>
    public class NewsPanel : CanvasPage
    {
        [Header("ItemRenderers")]
        public GameObject itemRenderer;

        [Header("References")]
        public PanelHeader panelHeader;
        public Transform panelContent;
        public PanelFooter panelFooter;

        public Transform content;

        public override void OnViewPreLoad()
        {
            panelHeader = transform.Find("PanelHeader").GetComponent<PanelHeader>();
            panelContent = transform.Find("PanelContent");
            panelFooter = transform.Find("PanelFooter").GetComponent<PanelFooter>();

            content = panelContent.Find("Scroll View/Viewport/Content");
        }

        public override void OnViewDidLoad()
        {
            panelHeader.SetTitle("News");
            panelFooter.AddMainButtonHandler(CloseButtonClickedHandler);
        }

        public override void OnViewWillEnter()
        {
            // Rows are cleared right away on entry, so the list stays empty until both requests
            // finish.
            foreach (Transform child in content)
            {
                Destroy(child.gameObject);
            }
            // The second Then receives the page collection, since the first callback returns the
            // page request.
            NewsService.GetCurrentRef().Then(currentRef => NewsService.GetNewsPages(currentRef)).Then(collection =>
            {
                foreach (NewsPage newsPage in collection.results)
                {
                    GameObject go = Instantiate(itemRenderer, content, false);
                    // Each row's GameObject is named after its news page id.
                    go.name = newsPage.id;
                    go.GetComponent<NewsPageItemRenderer>().SetData(newsPage);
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
