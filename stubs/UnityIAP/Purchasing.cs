// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid, unless a test sets it to approve or sets prices.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult
    {
        Complete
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

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(System.Action<bool> callback);
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
        }

        public ProductDefinition definition { get; }

        /// <summary>
        /// Always true here; in Unity IAP it comes from the store and is false for products the
        /// store does not offer.
        /// </summary>
        public bool availableToPurchase => true;

        // Read when asked, so a price a test sets shows at once; no price is an empty string.
        public ProductMetadata metadata
        {
            get
            {
                string price;
                StandardPurchasingModule.TestPrices.TryGetValue(definition.id, out price);
                return new ProductMetadata(price ?? string.Empty);
            }
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> _products;

        internal ProductCollection(List<Product> products)
        {
            _products = products;
        }

        public Product WithID(string id)
        {
            return _products.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule
    {
        // Test-only switches: a test sets them to have the store approve purchases or quote prices.
        // Nothing else sets them; both are cleared on Host.Resetting.
        public static bool TestApprovePurchases;
        public static readonly Dictionary<string, string> TestPrices = new Dictionary<string, string>();

        static StandardPurchasingModule()
        {
            Host.Resetting += () =>
            {
                TestApprovePurchases = false;
                TestPrices.Clear();
            };
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> Products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type is dropped here; Unity IAP keeps it in the product's definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new Product(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Calls the listener back before returning, unlike Unity IAP, which initializes
        /// asynchronously; with no products it fails with NoProductsAvailable at once.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Store store = new Store(listener, new ProductCollection(new List<Product>(builder.Products)));
            listener.OnInitialized(store, store);
        }
    }

    // The store's controller and extensions; a purchase is answered on the next frame.
    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener _listener;

        internal Store(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(Product product)
        {
            Debug.Log("UnityIAP: InitiatePurchase " + product.definition.id);
            Host.NextFrame(() =>
            {
                if (StandardPurchasingModule.TestApprovePurchases)
                {
                    Debug.Log("UnityIAP: purchase approved " + product.definition.id);
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Debug.Log("UnityIAP: purchase declined " + product.definition.id);
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            });
        }

        public T GetExtension<T>()
        {
            return this is T extension ? extension : default(T);
        }

        /// <summary>
        /// Reports success at once without handing any restored purchase to the listener; Unity
        /// IAP's restore delivers restored purchases through ProcessPurchase.
        /// </summary>
        public void RestoreTransactions(System.Action<bool> callback)
        {
            Debug.Log("UnityIAP: RestoreTransactions");
            callback(true);
        }
    }
}
