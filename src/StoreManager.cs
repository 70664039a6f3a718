using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using CYVANO.API;
using CYVANO.API.Model;
using CYVANO.API.Types;
using CYVANO.Common.Data;
using CYVANO.Common.DataStores;
using CYVANO.Common.DesignPatterns;
using CYVANO.Common.Managers;
using CYVANO.Common.Services;
using RSG;

namespace CYVANO
{
    public class StoreManager : Singleton<StoreManager>, IStoreListener
    {
        private DebugService debugService;

        private IStoreController storeController;
        private IExtensionProvider storeExtensionProvider;
        private IAppleExtensions appleExtensions;

        public string lastTransationID;
        public string lastReceipt;

        private HashSet<string> pendingProducts = new HashSet<string>();
		public bool purchaseInProgress = false;
		public bool confirmInBackend = false;

		public event StoreInitializedEvent onInitialized;
		public event StoreInitializeFailedEvent onInitializeFailed;
		public event StorePurchasePendingEvent onPurchasePending;
		public event StorePurchaseCompleteEvent onPurchaseComplete;
		public event StorePurchaseFailedEvent onPurchaseFailed;

        public delegate void StoreInitializedEvent(object sender);
        public delegate void StoreInitializeFailedEvent(object sender, InitializationFailureReason error);
        public delegate void StorePurchasePendingEvent(object sender, Product product);
        public delegate void StorePurchaseCompleteEvent(object sender, Product product);
        public delegate void StorePurchaseFailedEvent(object sender, Product product, PurchaseFailureReason failureReason);

        public bool IsInitialized()
        {
            // Both are set together in OnInitialized, so either being null means initialization
            // has not finished.
            return storeController != null && storeExtensionProvider != null;
        }

        public void Initialize()
        {
            // If we have already connected to Purchasing ...
            if(IsInitialized()) {
                // ... we are done here.
                return;
            }

            debugService = Singleton<DebugService>.instance;

            StandardPurchasingModule module = StandardPurchasingModule.Instance();
            var masterConfig = ConfigManager.instance.getConfig("MasterConfig", true) as MasterConfig;
            // With the fake store, Unity IAP shows developer dialogs so purchases can be tested
            // without a real store.
            if(masterConfig.fakeStore) {
                module.useFakeStoreUIMode = FakeStoreUIMode.DeveloperUser;
            }

			var builder = ConfigurationBuilder.Instance(module);
            var products = new List<ProductDefinition>() {
                new ProductDefinition(10000.ToString("N0") + " Credits", "game.radicalredemption.credits_10000", ProductType.Consumable, true),
                new ProductDefinition(21000.ToString("N0") + " Credits", "game.radicalredemption.credits_21000", ProductType.Consumable, true),
                new ProductDefinition(55500.ToString("N0") + " Credits", "game.radicalredemption.credits_55500", ProductType.Consumable, true),
                new ProductDefinition(115000.ToString("N0") + " Credits", "game.radicalredemption.credits_115000", ProductType.Consumable, true),
                new ProductDefinition(245000.ToString("N0") + " Credits", "game.radicalredemption.credits_245000", ProductType.Consumable, true),
                new ProductDefinition(645000.ToString("N0") + " Credits", "game.radicalredemption.credits_645000", ProductType.Consumable, true),
                new ProductDefinition(1350000.ToString("N0") + " Credits", "game.radicalredemption.credits_1350000", ProductType.Consumable, true)
            };

            ProductDefinition premiumAccount = new ProductDefinition("Premium Account", "game.radicalredemption.account.premium", ProductType.NonConsumable, true);

            // Premium is offered only to users whose stats say they lack it; if the stats call
            // fails it is offered anyway so the store still initializes.
            UsersService.GetUserStats(true)
            .Then(stats => {
                if (!stats.premium)
                {
                    products.Add(premiumAccount);
                }

                builder.AddProducts(products);
                UnityPurchasing.Initialize(this, builder);
            })
            .Catch(e => {
                products.Add(premiumAccount);

                builder.AddProducts(products);
                UnityPurchasing.Initialize(this, builder);
            });
        }

		/// <summary>
		/// Called when Unity IAP is ready to make purchases.
		/// </summary>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
            storeController = controller;
			storeExtensionProvider = extensions;

			// On Apple platforms we need to handle deferred purchases caused by Apple's Ask to Buy feature.
			// On non-Apple platforms this will have no effect; the handler will never be called.
			appleExtensions = extensions.GetExtension<IAppleExtensions>();
			// Deferred (Ask to Buy) purchases are only logged; purchaseInProgress stays set until
			// the purchase later completes or fails.
			appleExtensions.RegisterPurchaseDeferredListener(RegisterPurchaseDeferredHandler);

			if(onInitialized != null) {
				onInitialized(this);
			}
		}

		void RegisterPurchaseDeferredHandler(Product item) {
			debugService.Log("Purchase deferred: " + item.definition.id);
		}

        /// <summary>
		/// Called when Unity IAP encounters an unrecoverable initialization error.
        ///
		/// Note that this will not be called if Internet is unavailable; Unity IAP
		/// will attempt initialization until it becomes available.
		/// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            debugService.Log("OnInitializeFailed InitializationFailureReason:" + error);
			if (onInitializeFailed != null) {
				onInitializeFailed(this, error);
			}
        }

		public List<Product> GetProducts() {
            // Drops products whose localized price is under 0.01, so unpriced or zero-priced
            // entries never reach the store UI.
            return new List<Product>(storeController.products.all).FindAll(product => product.metadata.localizedPrice >= 0.01m);
        }

        public Product FindProduct(string storeSpecificId)
        {
            return storeController.products.WithStoreSpecificID(storeSpecificId);
        }

		public StoreProductData FindProductData(string storeSpecificId) {
			Product product = FindProduct(storeSpecificId);
			if(product == null){
				return null;
			}

			return new StoreProductData(){
				availableToPurchase = product.availableToPurchase,
				type = product.definition.type.ToString(),
				title = product.metadata.localizedTitle,
				description = product.metadata.localizedDescription,
				price = product.metadata.localizedPrice,
				priceString = product.metadata.localizedPriceString
			};
		}

        public IPromise FetchAdditionalProducts(HashSet<ProductDefinition> products)
        {
            return new Promise((resolve, reject) => {
                // Each failure reason becomes an Exception whose message is the reason name, so
                // callers can tell them apart from the message alone.
                storeController.FetchAdditionalProducts(products, resolve, (InitializationFailureReason reason) => {
                    if(reason == InitializationFailureReason.PurchasingUnavailable) {
                        reject(new System.Exception("PurchasingUnavailable"));
                    } else if(reason == InitializationFailureReason.NoProductsAvailable) {
                        reject(new System.Exception("NoProductsAvailable"));
                    } else if(reason == InitializationFailureReason.AppNotKnown) {
                        reject(new System.Exception("AppNotKnown"));
                    } else {
                        reject(new System.Exception("Undefined InitializationFailureReason"));
                    }
				});
            });
        }

        public bool Purchase(string storeSpecificId)
        {
            if(!IsInitialized()){
                return false;
            }

            Product product = FindProduct(storeSpecificId);
            return product != null ? Purchase(product) : false;
        }

        public bool Purchase(Product product)
        {
			// One purchase at a time; the flag is cleared on completion, on failure, or right away
			// if the product cannot be bought.
			if(purchaseInProgress){
				return false;
			}

			purchaseInProgress = true;

                    // If the look up found a product for this device's store and that product is ready to be sold ...
                    if (product != null && product.availableToPurchase) {
                        // ... buy the product. Expect ProcessPurchase(PurchaseEventArgs) to be called when the asynchronous purchase finishes.
                        storeController.InitiatePurchase(product);
                    }
                    // Otherwise ...
                    else {
                        // ... report the product look-up failure situation
                        debugService.LogError("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                        purchaseInProgress = false;
                    }

			// True means the request was accepted here, not that the store started a purchase; an
			// unavailable product still returns true.
			return true;
        }

		/// <summary>
		/// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google.
		/// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
		/// </summary>
		public void RestorePurchases()
		{
			// If Purchasing has not yet been set up ...
			if (!IsInitialized())
			{
				// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
				debugService.LogError("RestorePurchases FAIL. Not initialized.");
				return;
			}

			// If we are running on an Apple device ...
            if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer)
			{
				// ... begin restoring purchases
				debugService.Log("RestorePurchases started ...");

				// Fetch the Apple store-specific subsystem.
				var apple = storeExtensionProvider.GetExtension<IAppleExtensions>();
				// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
				// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
				apple.RestoreTransactions((bool success) => {
					// The first phase of restoration. If no more responses are received on ProcessPurchase then 
					// no purchases are available to be restored.
					debugService.Log("RestorePurchases continuing: " + success + ". If no further messages, no purchases available to restore.");
				});
			}
			// Otherwise ...
			else
			{
				// We are not running on an Apple device. No work is necessary to restore purchases.
				debugService.LogError("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}

        /// <summary>
        /// Called when a purchase completes.
        ///
        /// May be called at any time after OnInitialized().
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
			debugService.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			lastTransationID = args.purchasedProduct.transactionID;
			lastReceipt = args.purchasedProduct.receipt;
			debugService.Log("Purchase OK: " + lastTransationID);
			debugService.Log("Receipt: " + lastReceipt);

			// With backend confirmation, returning Pending keeps the transaction open until
			// ConfirmPendingPurchase runs, so a failed server check does not consume the purchase.
			if(confirmInBackend){
				if(onPurchasePending != null){
					onPurchasePending(this, args.purchasedProduct);
				}

				debugService.Log("pending purchase for receipt validation");
                StartCoroutine(ConfirmPendingPurchase(args.purchasedProduct));
				return PurchaseProcessingResult.Pending;

			} else {

				// Without backend confirmation the purchase is marked Complete at once, before the
				// server answers; a server failure only clears the flag and raises no failure
				// event.
				GameStoreService.Process(lastReceipt)
				.Then(response => {
					debugService.Log("recieved response: " + response);
					purchaseInProgress = false;

					if(onPurchaseComplete != null) {
						onPurchaseComplete(this, args.purchasedProduct);
					}
				})
				.Catch(e => {
					purchaseInProgress = false;
					debugService.LogError("fault: " + e.Message);
				});

				return PurchaseProcessingResult.Complete;
			}
        }

		public IEnumerator ConfirmPendingPurchase(Product product)
		{
            // Ids stay in this set until the server accepts the receipt; a rejected receipt leaves
            // its id here and the purchase stays pending with the store.
            pendingProducts.Add(product.definition.id);

            debugService.Log("Delaying confirmation of " + product.definition.id + " for 5 seconds.");
			bool pending = true;

			// This sends lastReceipt as it is at start-up, so a second ProcessPurchase before this
			// line runs would submit the newer receipt for this product.
			GameStoreService.Process(lastReceipt)
			.Then(response => {
				pending = false;
				debugService.Log("SUCCESS");
				debugService.Log("Confirming purchase of " + product.definition.id);
                // Only after the server accepts the receipt is the store told the purchase is
                // done; until then Unity IAP keeps it pending and hands it back on a later launch.
                storeController.ConfirmPendingPurchase(product);

                pendingProducts.Remove(product.definition.id);
				purchaseInProgress = false;

				if(onPurchaseComplete != null) {
					onPurchaseComplete(this, product);
				}
			})
			.Catch(e => {
				pending = false;
				debugService.Log("FAIL");
				debugService.LogError(e.Message);
                OnPurchaseFailed(product, PurchaseFailureReason.SignatureInvalid);
			});

			// Polls once a second so the coroutine lives until the server answers; the promise
			// callbacks do the real work and clear the flag.
			while(pending) {
                yield return new WaitForSeconds(1.0f);
			}
		}

        /// <summary>
        /// Called when a purchase fails.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            debugService.LogError(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
			purchaseInProgress = false;

			if(onPurchaseFailed != null) {
				onPurchaseFailed(this, product, failureReason);
			}
        }
    }
}
