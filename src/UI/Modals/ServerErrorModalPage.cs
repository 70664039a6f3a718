/*
 * Shows a server error alert with a single dismiss button. OnViewPreLoad resolves the image, text
 * and button references, OnViewDidLoad wires the button, and OnViewWillEnter can relabel it from a
 * string payload. Dismissing plays the default button sound and closes the modal with no result.
 */
using CYVANO.Common;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using UnityEngine;
using UnityEngine.UI;

namespace CYVANO.UI.Modals
{
    public class ServerErrorModalPage : CYVANO.Common.Components.ModalPage
    {
        public Image alertImage;
        public RectTransform imageRect;

        public Text alertText;
        public RectTransform textRect;

        public Button dismissButton;
        public Text dissmissText;

        public override void OnViewPreLoad()
        {
            // References assigned in the inspector are kept; the child paths are looked up only
            // when a field is empty.
            alertImage = alertImage != null ? alertImage : transform.Find("AlertContainer/AlertPanel").GetComponent<Image>();
            // The rect transforms are taken from the resolved components, so they follow whichever
            // references were kept or looked up.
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
        
        /// <summary>
        /// Only string payloads change the button label; any other data keeps the existing text.
        /// </summary>
        public override void OnViewWillEnter(object data)
        {
            if (data is string)
            {
                dissmissText.text = data != null ? data.ToString() : "RETURN TO THE MAP";
            }
        }

        /// <summary>
        /// Sizes the text box to 80% of its preferred height and the panel to that plus twice the
        /// text's vertical offset, e.g. preferred 100 and offset -20 give text 80 and panel 120.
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
