// Stand-in for Unity IAP 1.x: module, configuration and initialization.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        /// <summary>
        /// Each call gives a new module, where Unity IAP hands back one shared instance;
        /// useFakeStoreUIMode has no effect here.
        /// </summary>
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        private ConfigurationBuilder() { }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            // The module argument is ignored.
            return new ConfigurationBuilder();
        }

        internal IEnumerable<ProductDefinition> definitionsInOrder => definitions;

        public ConfigurationBuilder AddProducts(IEnumerable<ProductDefinition> products)
        {
            foreach (var product in products)
            {
                if (!definitions.Contains(product)) definitions.Add(product);
            }
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // The store answers on the next frame: initialized with the builder's products, or
        // NoProductsAvailable when there are none.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.definitionsInOrder);
            EngineLoop.NextFrame(() => {
                if (store.products.all.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> list = new List<Product>();

        public Product[] all => list.ToArray();

        internal void Add(Product product)
        {
            list.Add(product);
        }

        public Product WithID(string id)
        {
            return list.Find(p => p.definition.id == id);
        }

        public Product WithStoreSpecificID(string id)
        {
            return list.Find(p => p.definition.storeSpecificId == id);
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void FetchAdditionalProducts(HashSet<ProductDefinition> products, System.Action successCallback, System.Action<InitializationFailureReason> failCallback);
        void ConfirmPendingPurchase(Product product);
    }
}
