// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store that initializes with the given products, prices them
// from its own catalogue and answers every purchase unpaid.
using System;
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
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId ?? id; this.type = type; }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
        public override bool Equals(object obj) { return obj is ProductDefinition d && d.id == id; }
        public override int GetHashCode() { return id.GetHashCode(); }
    }

    public class ProductMetadata
    {
        /// <summary>
        /// Only the price text is kept; Unity IAP's metadata also carries the localized title,
        /// description, decimal price and ISO currency code.
        /// </summary>
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        private readonly List<Product> products;
        internal ProductCollection(List<Product> products) { this.products = products; }
        public Product[] all { get { return products.ToArray(); } }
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
        /// <summary>
        /// Only products and InitiatePurchase are declared here; Unity IAP's store controller also
        /// offers ConfirmPendingPurchase and FetchAdditionalProducts, which this stub lacks.
        /// </summary>
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    /// <summary>
    /// Only RestoreTransactions is kept of Unity IAP's Apple extensions, which also offer receipt
    /// refresh and other calls.
    /// </summary>
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        private ConfigurationBuilder() { }
        /// <summary>
        /// The modules passed in are ignored: in Unity IAP they supply the store to use, while here
        /// every builder ends up with the local TestStore.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        internal List<ProductDefinition> Definitions { get { return definitions; } }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id, type));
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
    /// restore; restore finds nothing else. Products are priced from the store's catalogue; one the catalogue does not
    /// list is unavailable, as a real store answers. Answers arrive on the next frame.
    /// </summary>
    public static class TestStore
    {
        /// <summary>The catalogue: a price in dollars per product id, by the id's last part (after its last '_'),
        /// since the game's ids share one prefix.</summary>
        private static readonly Dictionary<string, decimal> Catalogue = new Dictionary<string, decimal>
        {
            { "candies25", 0.99m }, { "candies135", 4.99m }, { "candies275", 9.99m }, { "candies585", 19.99m },
            { "candies1525", 49.99m }, { "candies3350", 99.99m }, { "starter", 1.99m },
            { "life5", 0.99m }, { "life11", 1.99m }, { "life30", 4.99m }, { "lifeto7", 2.99m },
            { "mashadress1", 0.99m }, { "mashadress2", 0.99m }, { "mashadress3", 0.99m }, { "mashadress4", 0.99m },
            { "mashadress5", 0.99m }, { "mashadress6", 0.99m }, { "pack", 3.99m },
        };
        private static int paidPurchases;
        private static readonly HashSet<string> owned = new HashSet<string>();
        private static readonly List<Action> pending = new List<Action>();
        private static bool hooked, busyChained;

        /// <summary>Test hook: the next purchase asked for is paid.</summary>
        public static void PayNextPurchase() { paidPurchases++; }
        /// <summary>Forgets paid and owned purchases (tests call it between runs).</summary>
        public static void Reset() { paidPurchases = 0; owned.Clear(); pending.Clear(); }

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

        internal class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;
            private readonly ProductCollection collection;
            private Product inFlight;

            internal Controller(IStoreListener listener, List<ProductDefinition> definitions)
            {
                this.listener = listener;
                collection = new ProductCollection(definitions.Select(d =>
                {
                    var listed = Catalogue.TryGetValue(d.id.Substring(d.id.LastIndexOf('_') + 1), out var price);
                    return new Product
                    {
                        definition = d,
                        availableToPurchase = listed,
                        metadata = new ProductMetadata
                        {
                            localizedPriceString = listed ? "$" + price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : ""
                        }
                    };
                }).ToList());
            }

            public ProductCollection products { get { return collection; } }
            public void InitiatePurchase(Product product) { Purchase(product, product?.definition.id); }

            private void Purchase(Product product, string id)
            {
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
                // Whether a purchase is paid depends only on the PayNextPurchase count; unlike a
                // real store, no user is asked and no payment step takes place.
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
                if (product.definition.type != ProductType.Consumable) owned.Add(product.definition.id);
                // The result of ProcessPurchase is ignored, so a Pending answer ends the purchase
                // just as Complete does; in Unity IAP a pending purchase stays open until
                // ConfirmPendingPurchase is called.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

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
