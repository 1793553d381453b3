// Stand-in for Unity IAP (UnityEngine.Purchasing). Billing is not rebuilt: THE STORE ANSWERS UNPAID.
// Initialize answers OnInitialized on a later frame with every product the game added, all available;
// InitiatePurchase answers OnPurchaseFailed(PaymentDeclined) on a later frame. Only a test's own call to
// UnityPurchasing.SimulatePaidPurchaseForTest(productId) makes the next purchase of that product answer
// ProcessPurchase instead; nothing in the game or the host calls it.
using System;
using System.Collections.Generic;
using StubsCommon;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined, DuplicateTransaction, Unknown }

    public enum InitializationFailureReason { NoProductsAvailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IUnityChannelExtensions
    {
        string GetLastPurchaseError();
    }

    public class ProductDefinition
    {
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// This stub always returns "USD", whereas Unity IAP takes the currency code from the
        /// store's localized price data.
        /// </summary>
        public string isoCurrencyCode { get; } = "USD";
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; } = true;

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();

        internal ProductCollection(IEnumerable<ProductDefinition> definitions)
        {
            foreach (ProductDefinition definition in definitions)
                byId[definition.id] = new Product(definition);
        }

        internal int Count => byId.Count;

        public Product WithID(string id) => id != null && byId.TryGetValue(id, out Product product) ? product : null;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static readonly HashSet<string> payNext = new HashSet<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, new ProductCollection(builder.products));
            NextFrame.Post(() =>
            {
                if (store.products.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }

        /// <summary>Test-only: the next InitiatePurchase of this product answers ProcessPurchase (paid) instead of failing.</summary>
        public static void SimulatePaidPurchaseForTest(string productId) => payNext.Add(productId);

        internal static bool TakePayment(string productId) => payNext.Remove(productId);
    }

    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public ProductCollection products { get; }

        internal Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            Debug.Log("UnityPurchasing: purchase of " + product.definition.id + " started");
            NextFrame.Post(() =>
            {
                if (UnityPurchasing.TakePayment(product.definition.id))
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }

        /// <summary>
        /// This stub does nothing here. In Unity IAP, this call tells the store that a pending
        /// purchase is finished, so it is not delivered again through ProcessPurchase.
        /// </summary>
        public void ConfirmPendingPurchase(Product product)
        {
        }

        public T GetExtension<T>() => this is T extension ? extension : default;

        /// <summary>
        /// This stub always reports success on a later frame and replays no purchases. Unity IAP's
        /// Apple restore instead asks the App Store and sends earlier purchases back through
        /// ProcessPurchase.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) => NextFrame.Post(() => callback(true));
    }
}
