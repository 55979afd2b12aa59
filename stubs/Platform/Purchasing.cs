// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in with no store behind it; every purchase answers unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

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

    public interface IStoreExtension { }
    public interface IStoreConfiguration { }
    public interface IPurchasingModule { }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public partial class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public partial class Product
    {
        internal Product(ProductDefinition definition, bool available) { this.definition = definition; availableToPurchase = available; }
        public ProductDefinition definition { get; private set; }
        public bool availableToPurchase { get; private set; }
    }

    public partial class ProductCollection
    {
        readonly List<Product> _all;
        internal ProductCollection(List<Product> all) { _all = all; }
        public Product WithID(string id) { return _all.Find(p => p.definition.id == id); }
    }

    public partial class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
        public Product purchasedProduct { get; private set; }
    }

    public partial class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return _instance; }
    }

    public partial class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> _products = new List<ProductDefinition>();
        internal string _public_key;
        ConfigurationBuilder() { }

        /// <summary>
        /// The modules are ignored and each call gives a new empty builder; in Unity IAP they
        /// supply the store and its configurations.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            _products.RemoveAll(p => p.id == id);
            _products.Add(new ProductDefinition(id, type));
            return this;
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            // A Google Play configuration comes back whatever T is, so asking for any other
            // configuration throws InvalidCastException; Unity IAP returns the one a module
            // registered for T.
            return (T)(object)new GoogleConfig(this);
        }

        class GoogleConfig : IGooglePlayConfiguration
        {
            readonly ConfigurationBuilder _b;
            public GoogleConfig(ConfigurationBuilder b) { _b = b; }
            public void SetPublicKey(string key) { _b._public_key = key; }
        }
    }

    public static partial class UnityPurchasing
    {
        static StandInStore _store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Every listed product counts as available; in Unity IAP only products the store
            // returned details for do.
            var products = builder._products.ConvertAll(d => new Product(d, true));
            _store = new StandInStore(listener, new ProductCollection(products));
            Debug.Log("UnityPurchasing stand-in: no store on this machine, " + products.Count + " products listed, purchases answer unpaid");
            listener.OnInitialized(_store, _store);
        }

        // Test-only: makes a purchase of productId go through to the listener's ProcessPurchase, as a paying store would.
        public static PurchaseProcessingResult DeliverForTest(string productId)
        {
            if (_store == null)
                throw new InvalidOperationException("UnityPurchasing not initialized");
            Product p = _store.products.WithID(productId) ?? new Product(new ProductDefinition(productId, ProductType.Consumable), false);
            return _store._listener.ProcessPurchase(new PurchaseEventArgs(p));
        }

        class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal readonly IStoreListener _listener;
            public ProductCollection products { get; private set; }
            public StandInStore(IStoreListener listener, ProductCollection products) { _listener = listener; this.products = products; }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                Debug.Log("UnityPurchasing stand-in: '" + product.definition.id + "' not paid, no store");
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
            }


            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Reports failure at once with nothing restored; Unity IAP passes restored
                // purchases to ProcessPurchase and reports success when the restore ends.
                if (callback != null)
                    callback(false);
            }
        }
    }
}
