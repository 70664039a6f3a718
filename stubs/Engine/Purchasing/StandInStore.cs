// Stand-in for the app store behind Unity IAP: products with made-up local prices, purchases
// answered unpaid (PaymentDeclined) on the next frame unless EngineHost.Store.approvePurchases.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    internal sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static int transactions;

        private readonly IStoreListener listener;

        public ProductCollection products { get; } = new ProductCollection();

        internal StandInStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            this.listener = listener;
            Add(definitions);
        }

        // The n-th product (from 0) costs n + 0.99 dollars.
        private void Add(IEnumerable<ProductDefinition> definitions)
        {
            foreach (var definition in definitions)
            {
                if (products.WithID(definition.id) != null) continue;
                decimal price = products.all.Length + 0.99m;
                string priceString = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
                products.Add(new Product(definition, new ProductMetadata(priceString, definition.id, definition.id, price)));
            }
        }

        public void InitiatePurchase(Product product)
        {
            EngineLoop.NextFrame(() => {
                if (product == null || !product.availableToPurchase)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                if (!EngineHost.Store.approvePurchases)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.transactionID = "transaction-" + (++transactions);
                product.receipt = JsonConvert.SerializeObject(new Dictionary<string, string> {
                    { "Store", "fake" }, { "TransactionID", product.transactionID }, { "Payload", product.definition.storeSpecificId }
                });
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        /// <summary>
        /// failCallback is never called: the additions always succeed on the next frame, though
        /// Unity IAP can report failure.
        /// </summary>
        public void FetchAdditionalProducts(HashSet<ProductDefinition> additional, Action successCallback, Action<InitializationFailureReason> failCallback)
        {
            Add(additional);
            EngineLoop.NextFrame(successCallback);
        }

        /// <summary>
        /// Empty, so a Pending purchase is never finished, unlike Unity IAP, which completes the
        /// transaction with the store.
        /// </summary>
        public void ConfirmPendingPurchase(Product product)
        {
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        // Nothing was bought before on this device: restoring succeeds with nothing to hand back.
        public void RestoreTransactions(Action<bool> callback)
        {
            EngineLoop.NextFrame(() => callback(true));
        }

        // Deferred (Ask to Buy) purchases never happen here.
        public void RegisterPurchaseDeferredListener(Action<Product> callback)
        {
        }
    }
}
