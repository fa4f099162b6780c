// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store that initializes with the given products and answers every purchase unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
        public bool enabled { get { return true; } }
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId ?? id; this.type = type; }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
        public override bool Equals(object obj) { return obj is ProductDefinition d && d.id == id; }
        public override int GetHashCode() { return id.GetHashCode(); }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; }
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> products;
        internal ProductCollection(List<Product> products) { this.products = products; }
        public Product[] all { get { return products.ToArray(); } }
        public HashSet<Product> set { get { return new HashSet<Product>(products); } }
        public Product WithID(string id) { return products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(string productId, string payload);
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IGooglePlayStoreExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) ids[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        private ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public HashSet<ProductDefinition> products { get { return new HashSet<ProductDefinition>(definitions); } }
        internal List<ProductDefinition> Definitions { get { return definitions; } }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            var specific = storeIDs?.Select(p => p.Value).FirstOrDefault() ?? id;
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id, specific, type));
            return this;
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Starts the store; the listener's OnInitialized comes on the next frame (OnInitializeFailed if no product was added).</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            TestStore.Log("initialize with " + builder.Definitions.Count + " products");
            TestStore.Later(() =>
            {
                if (builder.Definitions.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
                var store = new TestStore.Controller(listener, builder.Definitions);
                listener.OnInitialized(store, store);
            });
        }
    }

    /// <summary>
    /// The local store. Every purchase fails with PaymentDeclined, unless a test called PayNextPurchase(): then the next
    /// purchase is paid and goes to the listener's ProcessPurchase. A paid non-consumable is owned and comes back on
    /// restore; restore finds nothing else. Prices come from Prices by product id, else DefaultPrice. Answers arrive on
    /// the next frame.
    /// </summary>
    public static class TestStore
    {
        public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();
        public static decimal DefaultPrice = 0.99m;
        /// <summary>Every product id a purchase was asked for, in order.</summary>
        public static readonly List<string> PurchaseRequests = new List<string>();
        private static int paidPurchases;
        private static int transactions;
        private static readonly HashSet<string> owned = new HashSet<string>();
        private static readonly List<Action> pending = new List<Action>();
        private static bool hooked, busyChained;

        /// <summary>Test hook: the next purchase asked for is paid.</summary>
        public static void PayNextPurchase() { paidPurchases++; }
        /// <summary>Forgets paid and owned purchases and requests (tests call it between runs).</summary>
        public static void Reset() { paidPurchases = 0; owned.Clear(); PurchaseRequests.Clear(); pending.Clear(); }

        internal static void Log(string what) { Debug.Log("Store: " + what); }

        internal static void Later(Action a)
        {
            pending.Add(a);
            Engine.AfterUpdate -= Run;
            Engine.AfterUpdate += Run;
            if (!busyChained)
            {
                busyChained = true;
                var previous = Engine.BusyCheck;
                Engine.BusyCheck = () => (previous != null && previous()) || pending.Count > 0;
            }
            hooked = true;
        }

        private static void Run()
        {
            var now = pending.ToArray();
            pending.Clear();
            foreach (var a in now)
            {
                try { a(); }
                catch (Exception e) { Debug.LogException(e); }
            }
            if (pending.Count == 0 && hooked) { Engine.AfterUpdate -= Run; hooked = false; }
        }

        internal class Controller : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
        {
            private readonly IStoreListener listener;
            private readonly ProductCollection collection;
            private Product inFlight;
            private readonly List<Product> awaitingConfirm = new List<Product>();

            internal Controller(IStoreListener listener, List<ProductDefinition> definitions)
            {
                this.listener = listener;
                collection = new ProductCollection(definitions.Select(d =>
                {
                    var price = Prices.TryGetValue(d.id, out var p) ? p : DefaultPrice;
                    return new Product
                    {
                        definition = d,
                        availableToPurchase = true,
                        metadata = new ProductMetadata
                        {
                            localizedPrice = price,
                            localizedPriceString = "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
                            localizedTitle = d.id,
                            localizedDescription = "",
                            isoCurrencyCode = "USD"
                        }
                    };
                }).ToList());
            }

            public ProductCollection products { get { return collection; } }
            public void InitiatePurchase(Product product, string payload) { Purchase(product, product?.definition.id); }
            public void InitiatePurchase(string productId, string payload) { Purchase(collection.WithID(productId), productId); }
            public void InitiatePurchase(Product product) { InitiatePurchase(product, ""); }
            public void InitiatePurchase(string productId) { InitiatePurchase(productId, ""); }

            private void Purchase(Product product, string id)
            {
                PurchaseRequests.Add(id);
                if (product == null || !product.availableToPurchase)
                {
                    Log("purchase " + id + ": unavailable");
                    Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
                    return;
                }
                if (inFlight != null)
                {
                    Log("purchase " + id + ": another purchase is pending");
                    Later(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                    return;
                }
                bool paid = paidPurchases > 0;
                if (paid) paidPurchases--;
                inFlight = product;
                Log("purchase " + id + (paid ? ": paid" : ": declined"));
                Later(() =>
                {
                    inFlight = null;
                    if (!paid) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                    Deliver(product);
                });
            }

            private void Deliver(Product product)
            {
                product.transactionID = "test-transaction-" + (++transactions);
                if (product.definition.type != ProductType.Consumable) owned.Add(product.definition.id);
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                    awaitingConfirm.Add(product);
            }

            public void ConfirmPendingPurchase(Product product) { awaitingConfirm.Remove(product); }

            public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }

            /// <summary>Delivers the owned non-consumables again, then answers true.</summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                Log("restore: " + owned.Count + " owned");
                Later(() =>
                {
                    foreach (var p in collection.all.Where(p => owned.Contains(p.definition.id)).ToList()) Deliver(p);
                    callback?.Invoke(true);
                });
            }
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}
