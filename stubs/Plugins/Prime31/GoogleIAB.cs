// Stand-in for the Prime31 Google in-app billing plugin (namespace Prime31): GoogleIAB (calls), GoogleIABManager
// (result events), GooglePurchase, GoogleSkuInfo. There is no store here and nobody pays: billing reports itself
// supported, the inventory has no owned purchases and no product details, and a purchase fails (response 3,
// billing unavailable). Only a test may make a purchase go through, by calling GoogleIAB.QueueTestPurchase first;
// the program never calls it. Results are raised at once, inside the call.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public class GooglePurchase
    {
        public string productId;
        public string orderId;
        public string developerPayload;
        public string originalJson;
        public string signature;
    }

    public class GoogleSkuInfo
    {
        public string productId;
        public string title;
        public string description;
        public string price;
        public long priceAmountMicros;
        public string priceCurrencyCode;
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }

        internal static void InventoryQueried(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus);
        }

        internal static void Purchased(GooglePurchase p)
        {
            if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(p.originalJson, p.signature);
            if (purchaseSucceededEvent != null) purchaseSucceededEvent(p);
        }

        internal static void PurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }

        internal static void Consumed(GooglePurchase p) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(p); }

        internal static void ConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
    }

    public static class GoogleIAB
    {
        private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
        private static readonly List<GooglePurchase> queued = new List<GooglePurchase>();

        // For tests only: the next purchaseProduct of this purchase's productId succeeds with it (its
        // developerPayload is set from that call) and the product is then owned until consumed.
        public static void QueueTestPurchase(GooglePurchase purchase) { queued.Add(purchase); }

        public static void init(string publicKey) { GoogleIABManager.BillingSupported(); }

        public static void setAutoVerifySignatures(bool shouldVerify) { }

        public static void unbindService() { }

        public static void queryInventory(string[] skus)
        {
            GoogleIABManager.InventoryQueried(new List<GooglePurchase>(owned), new List<GoogleSkuInfo>());
        }

        public static void purchaseProduct(string sku, string developerPayload)
        {
            GooglePurchase p = queued.Find(q => q.productId == sku);
            if (p == null)
            {
                GoogleIABManager.PurchaseFailed("Billing unavailable", 3);
                return;
            }
            queued.Remove(p);
            p.developerPayload = developerPayload;
            owned.Add(p);
            GoogleIABManager.Purchased(p);
        }

        public static void consumeProduct(string sku)
        {
            GooglePurchase p = owned.Find(q => q.productId == sku);
            if (p == null)
            {
                GoogleIABManager.ConsumeFailed("Item not owned: " + sku);
                return;
            }
            owned.Remove(p);
            GoogleIABManager.Consumed(p);
        }
    }
}
