/*
 * Shows a fixed page whose header title is set once on load. Pressing the footer's main button
 * plays a click sound and pops the page.
 */
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using UnityEngine;

namespace CYVANO.UI
{
    public class ArmorPanel : CanvasPage
    {
        public PanelHeader panelHeader;
        public Transform panelContent;
        public PanelFooter panelFooter;
        
        public ArmorPanel() : base()
        {
        }

        /// <summary>
        /// Resolves the header, content and footer by child name; OnViewDidLoad needs the header
        /// and footer found here.
        /// </summary>
        public override void OnViewPreLoad()
        {
            panelHeader = transform.Find("PanelHeader").GetComponent<PanelHeader>();
            panelContent = transform.Find("PanelContent");
            panelFooter = transform.Find("PanelFooter").GetComponent<PanelFooter>();
        }

        public override void OnViewDidLoad()
        {
            panelHeader.SetTitle("Redeemer Chest Piece");
            panelFooter.AddMainButtonHandler(CloseButtonClickedHandler);
        }
        
        private void CloseButtonClickedHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            pageManager.Pop();
        }
    }
}
