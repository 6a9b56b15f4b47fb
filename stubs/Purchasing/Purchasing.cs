// Stand-in for Unity IAP (UnityEngine.Purchasing): a store whose products start not owned; a purchase is declined unless a test approves it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    /// <summary>
    /// Only Complete exists here, and ProcessPurchase's result is only logged; Unity IAP also has
    /// Pending, which keeps a transaction open until it is confirmed.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider { }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    // Store names used as keys of IDs.
    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class SamsungApps { public const string Name = "SamsungApps"; }
    public static class FacebookStore { public const string Name = "FacebookStore"; }
    public static class AmazonApps { public const string Name = "AmazonApps"; }
    public static class MacAppStore { public const string Name = "MacAppStore"; }

    // Store-specific ids of one product: store name -> id.
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) byStore[store] = id;
        }

        internal string ForStore(string store) => byStore.TryGetValue(store, out string id) ? id : null;

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => byStore.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The modules are ignored here; in Unity IAP they decide which store backs the
        /// configuration.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.RemoveAll(p => p.id == id);
            // Only the GooglePlay id is kept as the store-specific id, whatever the platform, or
            // the product id when none is given; Unity IAP picks the id for the running store.
            products.Add(new ProductDefinition(id, storeIDs?.ForStore(GooglePlay.Name) ?? id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public string localizedTitle { get; }
        public string localizedDescription { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }

        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        /// <summary>
        /// Always true in this stub; Unity IAP sets it from what the store reports for the product.
        /// </summary>
        public bool availableToPurchase { get; }
        public bool hasReceipt { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata, bool hasReceipt)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
            this.hasReceipt = hasReceipt;
        }
    }

    public class ProductCollection
    {
        private readonly Product[] products;
        internal ProductCollection(Product[] products) { this.products = products; }

        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            ProductDefinition[] definitions = builder.products.ToArray();
            Debug.Log("UnityPurchasing: Initialize with " + definitions.Length + " products: " + string.Join(", ", definitions.Select(d => d.id)));
            SdkState.Later(() =>
            {
                if (definitions.Length == 0)
                {
                    Debug.Log("UnityPurchasing: OnInitializeFailed(NoProductsAvailable)");
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                var controller = new StandInStore.Controller(listener, definitions);
                Debug.Log("UnityPurchasing: OnInitialized");
                listener.OnInitialized(controller, controller);
            });
        }
    }

    // The store behind the stand-in. Tests call ApproveNextPurchase() (and may set the metadata the store reports);
    // nothing else grants a purchase.
    public static class StandInStore
    {
        private static bool approveNext;
        private static readonly HashSet<string> owned = new HashSet<string>();
        private static readonly Dictionary<string, ProductMetadata> metadata = new Dictionary<string, ProductMetadata>();

        // The next InitiatePurchase succeeds (ProcessPurchase is called) instead of failing with PaymentDeclined.
        public static void ApproveNextPurchase() => approveNext = true;

        // The metadata the store reports for a product (by default: its id as title, no description, "$0.99").
        public static void SetMetadata(string productId, string title, string description, string priceString, decimal price, string currencyCode = "USD")
            => metadata[productId] = new ProductMetadata(priceString, title, description, currencyCode, price);

        internal static void ResetAll()
        {
            approveNext = false;
            owned.Clear();
            metadata.Clear();
        }

        internal class Controller : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;
            public ProductCollection products { get; }

            internal Controller(IStoreListener listener, ProductDefinition[] definitions)
            {
                this.listener = listener;
                // Metadata comes from SetMetadata or a fixed default rather than from a store, and
                // a non-consumable has a receipt only if it was bought earlier in this process,
                // where Unity IAP gets receipts from the store.
                products = new ProductCollection(definitions.Select(d => new Product(d,
                    metadata.TryGetValue(d.id, out ProductMetadata m) ? m : new ProductMetadata("$0.99", d.id, null, "USD", 0.99m),
                    d.type != ProductType.Consumable && owned.Contains(d.id))).ToArray());
            }

            public void InitiatePurchase(Product product)
            {
                bool approved = approveNext;
                approveNext = false;
                Debug.Log("UnityPurchasing: InitiatePurchase(" + product.definition.id + ") -> " + (approved ? "approved" : "declined"));
                SdkState.Later(() =>
                {
                    if (!approved)
                    {
                        Debug.Log("UnityPurchasing: OnPurchaseFailed(" + product.definition.id + ", PaymentDeclined)");
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    product.hasReceipt = true;
                    if (product.definition.type != ProductType.Consumable) owned.Add(product.definition.id);
                    Debug.Log("UnityPurchasing: ProcessPurchase(" + product.definition.id + ")");
                    PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                    Debug.Log("UnityPurchasing: ProcessPurchase(" + product.definition.id + ") returned " + result);
                });
            }
        }
    }
}
