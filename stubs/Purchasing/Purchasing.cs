// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service. Every purchase answers unpaid
// (OnPurchaseFailed); only a test's own call to StoreController.PayNextPurchase makes the next one
// paid (ProcessPurchase). A restore restores nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum InitializationFailureReason { PurchasingUnavailable }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum PurchaseProcessingResult { Complete }

    public interface IPurchasingModule { }
    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    // Product ids per store: { id, store }.
    public class IDs : IEnumerable
    {
        internal readonly List<string> ids = new List<string>();
        /// <summary>
        /// The stores are dropped here and only the id is kept, while Unity's IDs keeps an id for
        /// each store.
        /// </summary>
        public void Add(string id, params string[] stores) { ids.Add(id); }
        public IEnumerator GetEnumerator() { return ids.GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // storeSpecificId is the first id given, whatever the store, or the product id when
            // there is none. Unity picks the id of the current store.
            products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = storeIDs.ids.FirstOrDefault() ?? id } });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
    }

    public class Product
    {
        public ProductDefinition definition;
        /// <summary>
        /// Always true here, while in Unity it follows the store's product data.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        internal List<Product> all;
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static bool payNext;
        readonly IStoreListener listener;
        public ProductCollection products { get; private set; }

        internal StoreController(IStoreListener listener, List<Product> all)
        {
            this.listener = listener;
            products = new ProductCollection { all = all };
        }

        // For tests only: the next purchase is paid.
        public static void PayNextPurchase() { payNext = true; }
        internal static void Reset() { payNext = false; }

        public void InitiatePurchase(Product product)
        {
            Debug.Log("Store purchase " + product.definition.id + (payNext ? ": paid" : ": unpaid"));
            if (payNext) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            payNext = false;
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        public void RestoreTransactions(Action<bool> callback)
        {
            Debug.Log("Store restore: nothing to restore");
            callback(true);
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Succeeds at once and synchronously, and OnInitializeFailed is never called. Unity
        /// answers only after the store replies.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Debug.Log("UnityPurchasing.Initialize " + builder.products.Count + " products");
            var store = new StoreController(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }

    // The store button of Unity IAP's UI: here nothing but enabled.
    public class IAPButton : MonoBehaviour { }
}
