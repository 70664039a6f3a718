/*
 * Shows an alert modal with one dismiss button that plays the default button sound and closes with
 * no result. References set in the inspector are kept, and child paths are looked up only for
 * empty fields; OnViewDidLoad then wires the button, so it depends on OnViewPreLoad having run.
 */
using CYVANO.Common;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI.Modals
{
    public class VelocityModalPage : CYVANO.Common.Components.ModalPage
    {
        public Image alertImage;
        public RectTransform imageRect;
        
        public Text alertText;
        public RectTransform textRect;
        
        public Button dismissButton;
        public Text dissmissText;
        
        public override void OnViewPreLoad()
        {
            alertImage = alertImage != null ? alertImage : transform.Find("AlertContainer/AlertPanel").GetComponent<Image>();
            // Rect transforms come from the resolved components rather than from the inspector
            // fields.
            imageRect = alertImage.GetComponent<RectTransform>();
            alertText = alertText != null ? alertText : transform.Find("AlertContainer/AlertPanel/AlertText").GetComponent<Text>();
            textRect = alertText.GetComponent<RectTransform>();
            dismissButton = dismissButton != null ? dismissButton : transform.Find("DismissButton").GetComponent<Button>();
            dissmissText = dissmissText != null ? dissmissText : transform.Find("DismissButton/Text").GetComponent<Text>();
        }
        
        public override void OnViewDidLoad()
        {
           dismissButton.onClick.AddListener(DismissClickedHandler);
        }
        
        public override void OnViewWillEnter(object data)
        {
            if (data is string)
            {
            }
        }

        /// <summary>
        /// The text box gets 80% of its preferred height and the panel that height plus twice the
        /// text's vertical offset, e.g. 50 preferred and offset 10 give 40 and 60.
        /// </summary>
        protected void UpdateTextLayout()
        {
            var genSettings = alertText.GetGenerationSettings(textRect.rect.size);
            var height = (textGen.GetPreferredHeight(alertText.text, genSettings) * 0.8f);
            imageRect.sizeDelta = new Vector2(imageRect.sizeDelta.x, height + (Mathf.Abs(textRect.localPosition.y) * 2));
            textRect.sizeDelta = new Vector2(textRect.sizeDelta.x, height);
        }

        void DismissClickedHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            // returning null because nothing to do when app is closing
            Dismiss(null);
        }
    }
}
