/*
 * Shows one story, passed as the data of OnViewWillEnter: its name becomes the header title and
 * its thumbnail the panel image. OnViewPreLoad finds the header, content and footer by path.
 * OnViewDidLoad wires the footer button to play a sound and pop the page.
 */
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI
{
    /// <summary>
    /// One story: its name as the title and its image.
    /// </summary>
    public class StoryDetailPanel : CanvasPage
    {
        public PanelHeader panelHeader;
        public Transform panelContent;
        public PanelFooter panelFooter;
        public Image storyImage;

        public override void OnViewPreLoad()
        {
            panelHeader = transform.Find("PanelHeader").GetComponent<PanelHeader>();
            panelContent = transform.Find("PanelContent");
            panelFooter = transform.Find("PanelFooter").GetComponent<PanelFooter>();
            // An image set in the Inspector is kept; otherwise the child named Image under
            // PanelContent is used.
            storyImage = storyImage != null ? storyImage : panelContent.Find("Image").GetComponent<Image>();
        }

        public override void OnViewDidLoad()
        {
            panelFooter.AddMainButtonHandler(CloseButtonClickedHandler);
        }

        public override void OnViewWillEnter(object data)
        {
            // Other data, including null, keeps the story shown last.
            if (data is Story)
            {
                Story story = data as Story;
                // The title is set here on each entry, because OnViewDidLoad sets none.
                panelHeader.SetTitle(story.name);
                storyImage.sprite = story.thumbImage;
            }
        }

        private void CloseButtonClickedHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            pageManager.Pop();
        }
    }
}
