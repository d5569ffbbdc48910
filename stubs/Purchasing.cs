// Stand-in for Unity's in-app purchasing (store) service: only what the game's IAP calls. A purchase
// is answered as failed (unpaid) unless a test has marked the product paid with TestStore.MarkPaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public class ProductDefinition
    {
        public string id { get; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }

        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product(new ProductDefinition(id)));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            TestStore store = new TestStore(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }

    // The store's controller and its extensions in one.
    public class TestStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static readonly HashSet<string> paid = new HashSet<string>();

        private readonly IStoreListener listener;
        private readonly List<Product> products;

        internal TestStore(IStoreListener listener, List<Product> products)
        {
            this.listener = listener;
            this.products = products;
        }

        public static void MarkPaid(string productId)
        {
            paid.Add(productId);
        }

        public static void Reset()
        {
            paid.Clear();
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.Find(p => p.definition.id == productId);
            if (product == null)
                Debug.Log("Store: unknown product " + productId);
            else if (paid.Contains(productId))
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            else
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(IStoreExtension)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            foreach (Product product in products)
            {
                if (paid.Contains(product.definition.id))
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            callback(true);
        }
    }
}
