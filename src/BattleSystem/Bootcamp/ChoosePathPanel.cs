/*
 * Lets the player choose a premium or a free account from pages on a horizontal scroll snap. Store
 * events are hooked once on load. Each time the view is about to enter, it either starts store
 * initialization or, when the store is already initialized, fills the premium card with the
 * store's title and price at once. Submit buys the premium product on page 0 or asks the player to
 * confirm the free path on page 1. A confirmed free path, or a completed purchase once its alert
 * closes, pushes AccountCreatePanel.
 */
using UnityEngine;
using UnityEngine.UI;
using RSG;
using UnityEngine.UI.Extensions;
using UnityEngine.Purchasing;
using CYVANO.API.Model;
using CYVANO.Common.Audio;
using CYVANO.Common.Components;
using CYVANO.Common.Data;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Navigation;
using CYVANO.Common.Services;
using CYVANO.Common.Utilities;

namespace CYVANO.BattleSystem.Bootcamp {
	public class ChoosePathPanel : CanvasPage {
		private StoreManager storeManager;
		public HorizontalScrollSnap scrollSnap;
		public PremiumPanel premiumPanel;
		public FreePanel freePanel;
		public Button submitButton;
		private ModalPage loaderModal;

		public override void OnViewPreLoad() {
			// The scroll snap and the submit button are always looked up by fixed path, while the
			// two panels keep any inspector assignment. A renamed child makes Find return null,
			// and the GetComponent call then throws.
			scrollSnap = transform.Find("Panel/Horizontal Scroll Snap").GetComponent<HorizontalScrollSnap>();
			premiumPanel = premiumPanel != null ? premiumPanel : scrollSnap.transform.Find("Content/Panel Premium").GetComponent<PremiumPanel>();
			freePanel = freePanel != null ? freePanel : scrollSnap.transform.Find("Content/Panel Free").GetComponent<FreePanel>();
			submitButton = transform.Find("Footer/SubmitButton").GetComponent<Button>();
			storeManager = StoreManager.instance;
		}

		public override void OnViewDidLoad() {
			storeManager.onInitialized += StoreInitializedHandler;
			storeManager.onInitializeFailed += StoreInitializeFailedHandler;
			storeManager.onPurchasePending += StorePurchasePendingHandler;
			storeManager.onPurchaseComplete += StorePurchaseCompleteHandler;
			storeManager.onPurchaseFailed += StorePurchaseFailedhandler;
			submitButton.onClick.AddListener(SubmitClickedHandler);
		}

		public override void OnViewWillEnter() {
			// Results come back through onInitialized or onInitializeFailed. When the store is
			// already initialized, the handler is called directly so the price is still filled in.
			if(!storeManager.IsInitialized()) {
				storeManager.Initialize();
			} else {
				StoreInitializedHandler(this);
			}
			premiumPanel.gameObject.SetActive(true);
			freePanel.gameObject.SetActive(true);
		}

		///////// CALLBACKS & HANDLERS //////////

		private void SubmitClickedHandler() {
			AudioManager.instance.PlayOneShot(Sounds.BTN_DEFAULT);
			// Page 0 is the premium card and page 1 the free card; any other page index does
			// nothing.
			if(scrollSnap.CurrentPage == 0) {
				ChoosePremiumPath();
			}
			if(scrollSnap.CurrentPage == 1) {
				ChooseFreePath();
			}
		}

		private void ChoosePremiumPath() {
			BuyPremium();
		}

		private void ChooseFreePath() {
			ConfirmData confirmData = new ConfirmData {
				title = "You've chosen the FREE path",
				message = "You won't be able to compete in the leaderboard.\nBut upgrading later is possible!",
				okButtonLabel = "GOT IT",
				cancelButtonLabel = "NO WAIT!"
			};
			ModalPage page = pageManager.CreateModal("ConfirmModal", confirmData, new ModalOptions(){
				showBackdrop = true
			});
			page.OnDidDismiss((object data) => {
				// The dismiss data is cast to bool. True continues to account creation, and false
				// leaves the player on this panel.
				if((bool)data) {
					pageManager.Push("AccountCreatePanel");
				}
			});
			page.Present();
		}

		private void StoreInitializedHandler(object sender) {
			// If no data exists for this product ID, the premium card keeps its current texts.
			string productId = "game.radicalredemption.account.premium";
			StoreProductData product = storeManager.FindProductData(productId);
			if(product != null) {
				premiumPanel.titleText.text = product.title;
				premiumPanel.amountText.text = product.priceString;
			}
		}

		private void BuyPremium() {
			string productId = "game.radicalredemption.account.premium";
			// The unlock sound plays as soon as Purchase returns true, before the complete or
			// failed handler runs. A false result is reported as PurchasingUnavailable.
			bool success = storeManager.Purchase(productId);
			if(success) {
				AudioManager.instance.PlayOneShot(Sounds.STORE_ITEM_UNLOCKED);
			} else {
				StoreInitializeFailedHandler(this, InitializationFailureReason.PurchasingUnavailable);
			}
		}

		public void StoreInitializeFailedHandler(object sender, InitializationFailureReason error) {
			if(loaderModal != null) {
				loaderModal.Dismiss();
			}
			AudioManager.instance.PlayOneShot(Sounds.ERROR);
			DebugService.instance.LogError("Billing failed to initialize!");
			string message = string.Empty;
			// AppNotKnown shows an error alert and PurchasingUnavailable shows a warning alert.
			// NoProductsAvailable only logs, and any other reason gets only the generic log line
			// above.
			switch (error) {
				case InitializationFailureReason.AppNotKnown:
					message = "Is your App correctly uploaded on the relevant publisher console?";
					DebugService.instance.LogError(message);
					pageManager.CreateAlert(message, AlertType.ERROR, 0f, new ModalOptions() { showBackdrop = true, enableBackdropDismiss = true });
					break;
				case InitializationFailureReason.PurchasingUnavailable:
					message = "You currently have disabled billing in your device settings.\nPlease enable it if you want to buy a Premium Account";
					DebugService.instance.LogError(message);
					pageManager.CreateAlert(message, AlertType.WARNING, 0f, new ModalOptions() { showBackdrop = true, enableBackdropDismiss = true });
					break;
				case InitializationFailureReason.NoProductsAvailable:
					message = "There are no products available for purchase!";
					DebugService.instance.LogError(message);
					break;
			}
		}

		private void StorePurchasePendingHandler(object sender, Product product) {
		}

		private void StorePurchaseCompleteHandler(object sender, Product product) {
			if(loaderModal != null) {
				loaderModal.Dismiss();
			}
			// Account creation is pushed only when the 3-second alert is dismissed.
			pageManager.CreateAlert("Purchase complete", AlertType.SUCCESS, 3f).OnDidDismiss((object data) => pageManager.Push("AccountCreatePanel"));
		}

		private void StorePurchaseFailedhandler(object sender, Product product, PurchaseFailureReason failureReason) {
			if(loaderModal != null) {
				loaderModal.Dismiss();
			}
			// The failure reason's enum name is shown as it is.
			pageManager.CreateAlert("Unable to purchase: " + failureReason.ToString(), AlertType.ERROR, 3f);
		}
	}
}
