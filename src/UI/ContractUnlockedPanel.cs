/*
 * Offers a contract, showing its price in euros, with a horizontal scroll snap whose page decides
 * the dialog text. Accepting fetches the webstore URL, opens it and returns to the root page,
 * while declining returns to the root at once.
 */
using DG.Tweening;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Navigation;
using RSG;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace CYVANO.UI
{
    public class ContractUnlockedPanel : CanvasPage
    {
        public HorizontalScrollSnap scrollSnap;

        public Text amountText;

        public Button declineButton;

        public Button acceptButton;

        public Text dialogText;

        public override void OnViewPreLoad()
        {
            this.scrollSnap = base.transform.Find("Panel/Content/Horizontal Scroll Snap").GetComponent<HorizontalScrollSnap>();
            // References already set in the inspector are kept, and only missing ones are looked
            // up by path; the scroll snap is always looked up.
            this.amountText = this.amountText != null ? this.amountText : base.transform.Find("Panel/AmountLabel/Text").GetComponent<Text>();
            this.declineButton = this.declineButton != null ? this.declineButton : base.transform.Find("Panel/Footer/DeclineButton").GetComponent<Button>();
            this.acceptButton = this.acceptButton != null ? this.acceptButton : base.transform.Find("Panel/Footer/AcceptButton").GetComponent<Button>();
            this.dialogText = this.dialogText != null ? this.dialogText : base.transform.Find("Panel/Content/DialogPanel/DialogText").GetComponent<Text>();
        }

        public override void OnViewWillEnter()
        {
            GetContractPrice().Then(delegate (int amount) {
                // The amount is in cents: 699 becomes 6.99 and shows as "€ 6.99". The "0.00"
                // format uses the current culture's decimal separator.
                float euros = amount / 100f;
                this.amountText.text = "€ " + euros.ToString("0.00");
            });
        }

        public override void OnViewDidLoad()
        {
            this.scrollSnap.OnSelectionPageChangedEvent.AddListener(this.PageChanged);
            this.declineButton.onClick.AddListener(this.DeclineClickedHandler);
            this.acceptButton.onClick.AddListener(this.AcceptClickedHandler);
        }

        private void PageChanged(int page)
        {
            // Page 0 gets the invitation text; every other page index gets the mail text.
            if (page == 0)
            {
                this.dialogText.text = "Radical, are you dedicated enough to officially join The One Man Army?";
            }
            else
            {
                this.dialogText.text = "Receive your personalized and signed Contract of Loyalty by mail.";
            }
        }

        private void DeclineClickedHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            this.pageManager.PopToRoot(null);
        }

        private void AcceptClickedHandler()
        {
            AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
            // The page pops to root only after the URL has arrived and been opened.
            GameStoreService.GetWebstoreUrl().Then(delegate (WebstoreResult result) {
                Application.OpenURL(result.url);

                this.pageManager.PopToRoot(null);
            });
            
        }

        private IPromise<int> GetContractPrice()
        {
            // Resolves at once with 699 cents, so the Then in OnViewWillEnter sets the label
            // straight away.
            return Promise<int>.Resolved(699);
        }
    }
}
