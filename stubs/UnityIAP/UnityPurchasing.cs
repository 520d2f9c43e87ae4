// Stands in for the billing service's entry point (Unity IAP, namespace UnityEngine.Purchasing):
// UnityPurchasing, ConfigurationBuilder, StandardPurchasingModule and the store behind them. It is
// a plain stand-in, not a rebuild, with only what the game's PurchaseManager calls.
//
// The store answers UNPAID: Initialize initializes it at once (listener.OnInitialized) with the
// products it was given, none with a receipt and none with a price; every purchase fails with
// PurchaseFailureReason.PaymentDeclined; restoring answers with what the store has
// (callback(true)), which is no receipts.
//
// TEST ONLY: UnityPurchasing.TestPays, UnityPurchasing.TestGiveReceipt and UnityPurchasing.TestReset
// exist for tests alone. Nothing in src/ or example/ may call them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>
        /// TEST ONLY (nothing in src/ or example/ may set it). When true a purchase is paid: the
        /// product gets a receipt and the listener's ProcessPurchase is called.
        /// </summary>
        public static bool TestPays;

        // The receipts the store holds, by product id. They belong to the buyer, not to one store
        // initialization, so they outlive a new Initialize.
        private static readonly HashSet<string> receipts = new HashSet<string>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store(listener, builder.Products);
            listener.OnInitialized(store, store);
        }

        /// <summary>TEST ONLY (nothing in src/ or example/ may call it): the store holds a receipt for this product.</summary>
        public static void TestGiveReceipt(string productId)
        {
            receipts.Add(productId);
        }

        /// <summary>TEST ONLY (nothing in src/ or example/ may call it): unpaid again, no receipts.</summary>
        public static void TestReset()
        {
            TestPays = false;
            receipts.Clear();
        }

        internal static bool HasReceipt(string productId)
        {
            return receipts.Contains(productId);
        }
    }

    /// <summary>Stands in for the store's module; it only selects the (one) store.</summary>
    public class StandardPurchasingModule
    {
        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    /// <summary>Stands in for the list of products a store is set up with.</summary>
    public class ConfigurationBuilder
    {
        internal readonly List<Product> Products = new List<Product>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(new Product(new ProductDefinition(id, type)));
            return this;
        }
    }

    /// <summary>The initialized store: controller, extension provider and restore extension in one.</summary>
    internal class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        public Store(IStoreListener listener, List<Product> given)
        {
            this.listener = listener;
            products = new ProductCollection(given.ToArray());
        }

        public void InitiatePurchase(Product product)
        {
            if (!UnityPurchasing.TestPays)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            UnityPurchasing.TestGiveReceipt(product.definition.id);
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return this is T extension ? extension : default(T);
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // What the store has is already on the products (hasReceipt); restoring succeeds.
            callback(true);
        }
    }
}
