// Stand-in for Unity IAP's set-up and store (UnityEngine.Purchasing 1.x: UnityPurchasing,
// ConfigurationBuilder, StandardPurchasingModule, IStoreController, the extension and
// configuration interfaces IAPUtil uses). The store is unpaid: initialisation succeeds with the
// configured products (FakeStore-style metadata: title = product id, price "$0.01"), and every
// purchase ends in OnPurchaseFailed(UserCancelled) on a later frame, except the one purchase a
// test's own code has armed with StandardPurchasingModule.ArmNextPurchaseForTest(); that one
// succeeds through ProcessPurchase. Nothing else (no setting, variable or command) arms it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Setup here only follows Unity IAP's call flow: the modules given to
    /// ConfigurationBuilder.Instance, the type and store ids given to AddProduct,
    /// useFakeStoreUIMode and useMockBillingSystem are stored or dropped but never read, so none of
    /// them changes how this store behaves, where Unity uses them to choose and set up the store;
    /// FakeStoreUIMode also holds only StandardUser of Unity's values.
    /// </summary>
    public enum FakeStoreUIMode
    {
        StandardUser
    }

    public interface IPurchasingModule
    {
    }

    public interface IStoreExtension
    {
    }

    public interface IStoreConfiguration
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IMicrosoftConfiguration : IStoreConfiguration
    {
        bool useMockBillingSystem { get; set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;
        static bool armed;

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
            {
                instance = new StandardPurchasingModule();
            }
            return instance;
        }

        /// <summary>
        /// TEST ONLY: makes exactly the next purchase succeed (paid) instead of failing.
        /// </summary>
        public static void ArmNextPurchaseForTest()
        {
            armed = true;
        }

        internal static bool TakeArmedPurchase()
        {
            bool wasArmed = armed;
            armed = false;
            return wasArmed;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();
        readonly StoreConfiguration configuration = new StoreConfiguration();

        ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            return (T)(object)configuration;
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<ProductDefinition> definitions = new List<ProductDefinition>(builder.definitions);
            ServiceCallbacks.Later(() =>
            {
                if (definitions.Count == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                List<Product> products = new List<Product>();
                foreach (ProductDefinition definition in definitions)
                {
                    products.Add(new Product(definition, new ProductMetadata("$0.01", definition.id, string.Empty, "USD", 0.01m)));
                }
                Store store = new Store(listener, new ProductCollection(products.ToArray()));
                listener.OnInitialized(store, store);
            });
        }
    }

    class StoreConfiguration : IMicrosoftConfiguration
    {
        public bool useMockBillingSystem { get; set; }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        public Store(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RegisterPurchaseDeferredListener(Action<Product> callback)
        {
            // Purchases here are never deferred ("Ask to Buy"), so the listener is never called.
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                Debug.LogWarning("Unable to purchase unknown product: " + productId);
                return;
            }
            bool paid = StandardPurchasingModule.TakeArmedPurchase();
            ServiceCallbacks.Later(() =>
            {
                if (paid)
                {
                    product.transactionID = Guid.NewGuid().ToString("N");
                    product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + productId + "\"}";
                    listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                }
            });
        }
    }
}
