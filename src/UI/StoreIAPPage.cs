/*
 * Lists in-app purchase products as store item renderers under bucksGrid and starts a purchase
 * when one is clicked. OnViewDidLoad subscribes to the StoreManager events, then either
 * initializes the store or, if it is already initialized, calls StoreInitializedHandler directly,
 * so the list is built either way. A click flows through StoreItemRendererClickedHandler to
 * BuyProductItem and storeManager.Purchase. The outcome comes back as an event: completion raises
 * onPurchaseSuccess and failure shows an alert, and both dismiss loaderModal when it is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.Common.Audio;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Data;
using CYVANO.Common.Managers;
using CYVANO.Common.Components;
using CYVANO.Common.Navigation;
using CYVANO.Common.Services;
using RSG;

namespace CYVANO.UI {
  public class StoreIAPPage: CanvasPage {

    // ------------------------------------------------------------------------
    // Public Vars
    // ------------------------------------------------------------------------
    public DataEvent<Product> onPurchaseSuccess;

    [Header("ItemRenderers")]
    public GameObject itemRenderer;

    [Header("References")]
    public Transform bucksGrid;

    // ------------------------------------------------------------------------
    // Protected Vars
    // ------------------------------------------------------------------------
    private StoreManager storeManager;
    private ModalPage loaderModal;

    // ==================
    // Page
    // ==================

    public override void OnViewPreLoad() {
      storeManager = Singleton<StoreManager>.instance;
      // With no grid assigned, items are added directly under this page's transform.
      bucksGrid = bucksGrid != null ? bucksGrid : transform;
    }

    public override void OnViewDidLoad() {
      // Subscribing first means the events raised by Initialize reach these handlers.
      storeManager.onInitialized += StoreInitializedHandler;
      storeManager.onInitializeFailed += StoreInitializeFailedHandler;
      storeManager.onPurchasePending += StorePurchasePendingHandler;
      storeManager.onPurchaseComplete += StorePurchaseCompleteHandler;
      storeManager.onPurchaseFailed += StorePurchaseFailedhandler;
      if (!storeManager.IsInitialized()){
        storeManager.Initialize();
      } else {
        StoreInitializedHandler(this);
      }
    }

    // ==================
    // Utils
    // ==================

    public Sprite GetSprite(string id) {
      Sprite sprite = Singleton<AssetManager>.instance.GetSprite(Bundles.ASSETS2D, id);
      // Falls back to the Blank sprite from Resources when the bundle has no sprite with that id.
      return sprite != null ? sprite : Resources.Load<Sprite>("Blank");
    }

    // ==================
    // Builders
    // ==================

    protected StoreItemRenderer CreateStoreItemRenderer(object data, Transform parent) {
      GameObject go = Instantiate(itemRenderer, parent, false);
      StoreItemRenderer renderer = go.GetComponent<StoreItemRenderer>();
      renderer.SetData(data);
      // Each renderer's click is routed to StoreItemRendererClickedHandler, which buys only
      // ProductItem data.
      renderer.clicked += StoreItemRendererClickedHandler;
      return renderer;
    }

    // ==================
    // Handlers
    // ==================

    // ------------------------------------------------------------------------
    // Event Handlers
    // ------------------------------------------------------------------------

    private void StoreInitializedHandler(object sender) {
      // Icons are looked up by the product's store-specific id; each call appends one renderer per
      // product without removing earlier ones.
      storeManager.GetProducts().ForEach(delegate(Product product) {
        ProductItem item = new ProductItem();
        item.product = product;
        item.icon = GetSprite(product.definition.storeSpecificId);
        CreateStoreItemRenderer(item, bucksGrid);
      });
    }

    public void StoreInitializeFailedHandler(object sender, InitializationFailureReason error) {
      if (loaderModal != null) {
        loaderModal.Dismiss();
      }
      Singleton<DebugService>.instance.LogError("Billing failed to initialize!");
      string message = string.Empty;
      // AppNotKnown shows an error alert and PurchasingUnavailable a warning alert;
      // NoProductsAvailable and any other reason are only logged.
      switch (error) {

        case InitializationFailureReason.AppNotKnown:
          message = "Is your App correctly uploaded on the relevant publisher console?";
          Singleton<DebugService>.instance.LogError(message);
          // Alert Modal
          pageManager.CreateAlert(
            message,
            AlertType.ERROR,
            0f,
            options: new ModalOptions { showBackdrop = true, enableBackdropDismiss = true }
          );
          break;

        case InitializationFailureReason.PurchasingUnavailable:
          // Ask the user if billing is disabled in device settings.
          message = "You currently have disabled billing in your device settings.\nPlease enable it if you want to buy Radical Bucks";
          // Alert Modal
          Singleton<DebugService>.instance.LogError(message);
          pageManager.CreateAlert(
            message,
            AlertType.WARNING,
            0f,
            options: new ModalOptions { showBackdrop = true, enableBackdropDismiss = true }
          );
          break;

        case InitializationFailureReason.NoProductsAvailable:
          message = "There are no products available for purchase!";
          Singleton<DebugService>.instance.LogError(message);
          break;
      }
    }

    private void StorePurchasePendingHandler(object sender, Product product) {
    }

    private void StorePurchaseCompleteHandler(object sender, Product product) {
      if (loaderModal != null) {
        loaderModal.Dismiss();
      }
      // The loader is dismissed before listeners hear of the purchase.
      DispatchDataEvent(onPurchaseSuccess, product);
    }

    private void StorePurchaseFailedhandler(object sender, Product product, PurchaseFailureReason failureReason) {
      if (loaderModal != null) {
        loaderModal.Dismiss();
      }
      // Concatenating the enum writes the failure reason's name into the alert text.
      pageManager.CreateAlert("Unable to purchase: " + failureReason, AlertType.ERROR, 3f);
    }

    // ==================
    // Utils
    // ==================

    public void BuyProductItem(ProductItem item) {
      // The sound plays only when Purchase returns true; completion or failure is reported through
      // the store events.
      bool purchased = storeManager.Purchase(item.product);

      if (purchased) {
        Singleton<AudioManager>.instance.PlayOneShot(Sounds.STORE_ITEM_UNLOCKED);
      }
    }

    private void StoreItemRendererClickedHandler(object sender, object data) {
      // Data that is not a ProductItem, including null, is ignored.
      if (data is ProductItem) {
        BuyProductItem(data as ProductItem);
      }
    }

  }

}
