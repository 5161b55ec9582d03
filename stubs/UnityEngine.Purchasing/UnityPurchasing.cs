// Stand-in for the Unity IAP plug-in: products as a store shows them; every purchase answers unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
            {
                instance = new StandardPurchasingModule();
            }
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }

        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }
    }

    public class ProductMetadata
    {
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }

        public ProductMetadata(string currencyCode, decimal price)
        {
            isoCurrencyCode = currencyCode;
            localizedPrice = price;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> list = new List<Product>();

        internal void Add(Product product)
        {
            list.Add(product);
        }

        public Product WithID(string id)
        {
            return list.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public static class UnityPurchasing
    {
        // Test-side switch: the next purchase is paid (goes to ProcessPurchase), then it clears itself.
        public static bool TestPayNextPurchase;

        static UnityPurchasing()
        {
            Engine.OnReset += () => TestPayNextPurchase = false;
        }

        /// <summary>
        /// Calls OnInitialized before returning, with every product available and priced from the
        /// fixed list; the real Unity IAP initializes asynchronously against the store, fetches
        /// prices there and can call OnInitializeFailed.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener);
            foreach (ProductDefinition definition in builder.products)
            {
                store.products.Add(new Product(definition, PriceOf(definition)));
            }
            listener.OnInitialized(store, store);
        }

        // A store's price list: one price per product type, in US dollars.
        private static ProductMetadata PriceOf(ProductDefinition definition)
        {
            decimal price = definition.type == ProductType.NonConsumable ? 2.99m
                : definition.type == ProductType.Subscription ? 4.99m : 0.99m;
            return new ProductMetadata("USD", price);
        }

        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public Store(IStoreListener listener)
            {
                this.listener = listener;
                products = new ProductCollection();
            }

            /// <summary>
            /// Answers before returning and, unless TestPayNextPurchase is set, always fails with
            /// PaymentDeclined; the real store shows its own payment flow and reports the outcome
            /// later.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (TestPayNextPurchase)
                {
                    TestPayNextPurchase = false;
                    Console.WriteLine("Store: purchase of " + product.definition.id + " paid");
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                    return;
                }
                Console.WriteLine("Store: purchase of " + product.definition.id + " declined (unpaid)");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T ? (T)(object)this : default(T);
            }

            /// <summary>
            /// Always reports success at once and restores nothing, so ProcessPurchase is not
            /// called; on iOS the real call replays each earlier non-consumable purchase through
            /// ProcessPurchase.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback)
            {
                callback(true);
            }
        }
    }
}
