// Stand-in for OnePF OpenIAB (in-app billing): a store that answers unpaid. Billing reports supported, the
// inventory has no prices and only the purchases bought here and not yet consumed, and purchaseProduct
// fails unless a test's own call (OpenIAB.SetTestPurchase) has set a purchase for that SKU. Events are
// raised at once, on the caller's thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
    public class Options
    {
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }

    public static class OpenIAB
    {
        static readonly Dictionary<string, Purchase> testPurchases = new Dictionary<string, Purchase>();
        static readonly List<Purchase> owned = new List<Purchase>();

        /// <summary>Only for tests: the next purchaseProduct of this purchase's SKU succeeds with it.</summary>
        public static void SetTestPurchase(Purchase purchase)
        {
            testPurchases[purchase.Sku] = purchase;
        }

        /// <summary>
        /// Ignores its arguments and keeps no mapping, unlike OpenIAB, which maps the SKU to the
        /// named store's SKU for later calls.
        /// </summary>
        public static void mapSku(string sku, string storeName, string storeSku)
        {
        }

        /// <summary>
        /// Ignores the options and store keys and always reports billing supported, so
        /// billingNotSupportedEvent is never raised, unlike OpenIAB, where setup can fail.
        /// </summary>
        public static void init(Options options)
        {
            OpenIABEventManager.BillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            var inventory = new Inventory(owned.FindAll(p => Array.IndexOf(skus, p.Sku) >= 0));
            OpenIABEventManager.QueryInventorySucceeded(inventory);
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            Purchase purchase;
            if (!testPurchases.TryGetValue(sku, out purchase))
            {
                OpenIABEventManager.PurchaseFailed(OpenIABEventManager.BillingUnavailable, "Billing is not available");
                return;
            }
            testPurchases.Remove(sku);
            purchase.DeveloperPayload = developerPayload;
            owned.Add(purchase);
            OpenIABEventManager.PurchaseSucceeded(purchase);
        }

        public static void consumeProduct(Purchase purchase)
        {
            if (owned.Remove(purchase))
                OpenIABEventManager.ConsumeSucceeded(purchase);
            else
                OpenIABEventManager.ConsumeFailed("Item not owned");
        }

        /// <summary>Announces again each purchase owned here (only a test's own purchases), then that the restore is done.</summary>
        public static void restoreTransactions()
        {
            foreach (var purchase in owned.ToArray())
                OpenIABEventManager.TransactionRestored(purchase.Sku);
            OpenIABEventManager.RestoreSucceeded();
        }

        public static void RefreshReceipt()
        {
        }
    }

    public class OpenIABEventManager : MonoBehaviour
    {
        internal const int BillingUnavailable = 3;
        const int UserCancelled = -1005;

        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<Purchase> purchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;
        public static event Action<Purchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;
        public static event Action<string> restoreFailedEvent;
        public static event Action<string> transactionRestoredEvent;
        public static event Action restoreSucceededEvent;

        public static bool IsPurchaseErrorCodeCancel(int errorCode)
        {
            return errorCode == UserCancelled;
        }

        internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }

        internal static void QueryInventorySucceeded(Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }

        internal static void PurchaseSucceeded(Purchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }

        internal static void PurchaseFailed(int errorCode, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(errorCode, message); }

        internal static void ConsumeSucceeded(Purchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }

        internal static void TransactionRestored(string sku) { if (transactionRestoredEvent != null) transactionRestoredEvent(sku); }

        internal static void RestoreSucceeded() { if (restoreSucceededEvent != null) restoreSucceededEvent(); }

        internal static void ConsumeFailed(string message) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(message); }
    }
}
