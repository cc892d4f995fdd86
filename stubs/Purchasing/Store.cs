// Stand-in for Unity IAP's store (plain billing service, in-process): UnityPurchasing.Initialize lists the products
// it is given, priced from StandardPurchasingModule.ProductPrices (else $0.99, USD); every purchase fails as unpaid
// (PaymentDeclined) unless a test has set StandardPurchasingModule.TestPaysPurchases; a paid purchase gets a Google
// Play style receipt that the store records as issued, which the PlayFab stand-in's receipt validation accepts.
// Answers come on the next frame of the engine loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using StandIns;

namespace UnityEngine.Purchasing
{
    public enum AppStore
    {
        NotSpecified,
        GooglePlay,
        AmazonAppStore,
        XiaomiMiPay,
        AppleAppStore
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
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public class StandardPurchasingModule
    {
        /// <summary>
        /// Settable by tests only: while true the store takes payment for every purchase. Off, every purchase
        /// fails with PurchaseFailureReason.PaymentDeclined, as an unpaid one does.
        /// </summary>
        public static bool TestPaysPurchases;

        /// <summary>Prices in USD by product id, for the host to set; a product not listed costs 0.99.</summary>
        public static readonly Dictionary<string, decimal> ProductPrices = new Dictionary<string, decimal>();

        private static StandardPurchasingModule _instance;
        private static readonly HashSet<string> _paidReceipts = new HashSet<string>();
        private static readonly HashSet<string> _paidTransactions = new HashSet<string>();

        public AppStore appStore
        {
            // This is fixed to Google Play, while Unity IAP's module reports the store of the
            // platform it runs on, so AddProduct with IDs always picks the GooglePlay entry here.
            get { return AppStore.GooglePlay; }
        }

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            if (_instance == null)
            {
                _instance = new StandardPurchasingModule();
            }

            return _instance;
        }

        internal static void RecordPaid(string json, string signature, string transactionId)
        {
            _paidReceipts.Add(json + "\n" + signature);
            _paidTransactions.Add(transactionId);
        }

        // For the PlayFab stand-in's receipt validation.
        internal static bool IssuedPaidReceipt(string json, string signature)
        {
            return _paidReceipts.Contains(json + "\n" + signature);
        }

        internal static bool IssuedPaidTransaction(string transactionId)
        {
            return transactionId != null && _paidTransactions.Contains(transactionId);
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly StandardPurchasingModule module;
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        private ConfigurationBuilder(StandardPurchasingModule module)
        {
            this.module = module;
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder(module);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            definitions.Add(new ProductDefinition(id, type));
            return this;
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string store = module.appStore.ToString();
            string storeSpecificId = storeIDs.Where(pair => pair.Key == store).Select(pair => pair.Value).FirstOrDefault() ?? id;
            definitions.Add(new ProductDefinition(id, storeSpecificId, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        private static FakeStore _store;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            FakeStore store = new FakeStore(listener, builder);
            _store = store;

            ServiceQueue.Post(() =>
            {
                if (store != _store)
                {
                    return;
                }

                if (store.products.all.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                }
                else
                {
                    listener.OnInitialized(store, store);
                }
            });
        }

        internal static void NewStart()
        {
            _store = null;
        }
    }

    internal class FakeStore : IStoreController, IExtensionProvider
    {
        private static readonly JsonSerializerOptions Relaxed = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private readonly IStoreListener _listener;
        private readonly List<Product> _pending = new List<Product>();
        private bool _purchasing;

        public ProductCollection products { get; private set; }

        public FakeStore(IStoreListener listener, ConfigurationBuilder builder)
        {
            _listener = listener;
            // Every configured product comes back available to purchase, while a real store marks
            // as unavailable the products it does not list.
            products = new ProductCollection(builder.definitions.Select(d => new Product(d, Metadata(d.id), true)).ToArray());
        }

        private static ProductMetadata Metadata(string id)
        {
            decimal price;

            if (!StandardPurchasingModule.ProductPrices.TryGetValue(id, out price))
            {
                price = 0.99m;
            }

            // The metadata is made up rather than fetched: the title is the product id, the
            // description is empty and the currency is always USD, where Unity IAP reports the
            // store's localized listing.
            return new ProductMetadata("$" + price.ToString("0.00", CultureInfo.InvariantCulture), id, string.Empty, "USD", price);
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            InitiatePurchase(product ?? new Product(new ProductDefinition(productId, ProductType.Consumable), Metadata(productId), false));
        }

        public void InitiatePurchase(Product product)
        {
            if (_purchasing)
            {
                ServiceQueue.Post(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending));
                return;
            }

            _purchasing = true;

            ServiceQueue.Post(() =>
            {
                _purchasing = false;

                if (!product.availableToPurchase)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                }
                else if (!StandardPurchasingModule.TestPaysPurchases)
                {
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else
                {
                    IssueReceipt(product);

                    if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                    {
                        _pending.Add(product);
                    }
                }
            });
        }

        /// <summary>
        /// Confirming only drops the product from this list. A purchase left pending is not
        /// delivered again to ProcessPurchase on a later Initialize, as Unity IAP does for
        /// unfinished purchases.
        /// </summary>
        public void ConfirmPendingPurchase(Product product)
        {
            _pending.Remove(product);
        }

        // A receipt as Unity IAP gives it for Google Play: {"Store", "TransactionID", "Payload": {"json", "signature"}}.
        private static void IssueReceipt(Product product)
        {
            string orderId = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 20);
            Dictionary<string, object> purchase = new Dictionary<string, object>
            {
                { "orderId", orderId },
                { "productId", product.definition.storeSpecificId },
                { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
                { "purchaseState", 0 },
                { "purchaseToken", Guid.NewGuid().ToString("N") }
            };
            string json = JsonSerializer.Serialize(purchase, Relaxed);
            // The signature is random bytes rather than one signed by Google Play. It is
            // recognised through RecordPaid, not by checking it against a key.
            string signature = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", json }, { "signature", signature } }, Relaxed);

            StandardPurchasingModule.RecordPaid(json, signature, orderId);
            product.transactionID = orderId;
            product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", "GooglePlay" }, { "TransactionID", orderId }, { "Payload", payload } }, Relaxed);
        }
    }
}
