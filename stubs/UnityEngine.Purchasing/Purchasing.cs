// Stand-in for Unity Purchasing (in-app billing): the store knows the products it is given but
// has no price for them, and answers every purchase unpaid. Only a test may set TestStore.AnswerPaid
// to make the store answer paid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata = new ProductMetadata();
        public bool availableToPurchase;

        public override string ToString()
        {
            return definition.id;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        public PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> m_products = new List<Product>();

        public Product WithID(string id)
        {
            return m_products.Find(p => p.definition.id == id);
        }
    }

    public interface IExtensionProvider
    {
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
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return s_instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_products.Add(new ProductDefinition { id = id, type = type });
            return this;
        }
    }

    /// <summary>Set only by tests: the store then answers the next purchases paid.</summary>
    public static class TestStore
    {
        public static bool AnswerPaid;
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Calls OnInitialized before returning, where Unity Purchasing answers later, once the
        /// store has replied; every product here keeps availableToPurchase false.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var controller = new StoreController(listener);
            foreach (ProductDefinition definition in builder.m_products)
                controller.products.m_products.Add(new Product { definition = definition });
            listener.OnInitialized(controller, new ExtensionProvider());
        }

        sealed class ExtensionProvider : IExtensionProvider
        {
        }

        sealed class StoreController : IStoreController
        {
            readonly IStoreListener m_listener;

            public StoreController(IStoreListener listener)
            {
                m_listener = listener;
            }

            public ProductCollection products { get; } = new ProductCollection();

            /// <summary>
            /// Answers before InitiatePurchase returns and never checks the product, where the real
            /// store answers later, after the platform's purchase flow.
            /// </summary>
            public void InitiatePurchase(Product product)
            {
                if (TestStore.AnswerPaid)
                    m_listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
            }
        }
    }
}
