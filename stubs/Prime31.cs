// Stand-in for the Prime31 Google Play billing plug-in, as an app store that answers unpaid: init
// reports billing supported, an inventory query answers with the purchases owned and no product
// details, and a purchase fails as not paid. Only a test's own call to TakeNextPurchaseAsPaid makes
// the next purchase go through; the product then stays owned until it is consumed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Prime31
{
    public class GooglePurchase
    {
        public string productId;
        public string originalJson;
        public string signature;

        public override string ToString()
        {
            return "GooglePurchase " + productId;
        }
    }

    public class GoogleSkuInfo
    {
        public string productId;
        public string price;
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent = delegate { };
        public static event Action<string> billingNotSupportedEvent = delegate { };
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent = delegate { };
        public static event Action<string> queryInventoryFailedEvent = delegate { };
        public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent = delegate { };
        public static event Action<GooglePurchase> purchaseSucceededEvent = delegate { };
        public static event Action<string, int> purchaseFailedEvent = delegate { };
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent = delegate { };
        public static event Action<string> consumePurchaseFailedEvent = delegate { };

        internal static void BillingSupported() { billingSupportedEvent(); }
        internal static void InventoryQueried(List<GooglePurchase> purchases) { queryInventorySucceededEvent(purchases, new List<GoogleSkuInfo>()); }
        internal static void PurchaseAwaitingVerification(GooglePurchase p) { purchaseCompleteAwaitingVerificationEvent(p.originalJson, p.signature); }
        internal static void PurchaseFailed(string error, int code) { purchaseFailedEvent(error, code); }
        internal static void Consumed(GooglePurchase p) { consumePurchaseSucceededEvent(p); }
        internal static void ConsumeFailed(string error) { consumePurchaseFailedEvent(error); }
    }

    public static class GoogleIAB
    {
        static readonly Dictionary<string, GooglePurchase> owned = new Dictionary<string, GooglePurchase>();
        static bool nextPurchasePaid;

        /// <summary>For tests only: the next purchase is taken as paid.</summary>
        public static void TakeNextPurchaseAsPaid()
        {
            nextPurchasePaid = true;
        }

        public static void init(string publicKey)
        {
            // The public key is ignored, and billing is always reported as supported; the real
            // plug-in checks purchase signatures against that key.
            GoogleIABManager.BillingSupported();
        }

        public static void queryInventory(string[] skus)
        {
            Debug.Log("GoogleIAB: inventory queried");
            GoogleIABManager.InventoryQueried(owned.Values.Where(p => skus.Contains(p.productId)).ToList());
        }

        public static void purchaseProduct(string sku)
        {
            if (owned.ContainsKey(sku))
            {
                GoogleIABManager.PurchaseFailed("Unable to buy item (response: 7:Item Already Owned)", 7);
                return;
            }
            if (!nextPurchasePaid)
            {
                GoogleIABManager.PurchaseFailed("Purchase of " + sku + " not paid (response: 1:User Canceled)", 1);
                return;
            }
            nextPurchasePaid = false;
            string json = JsonSerializer.Serialize(new Dictionary<string, string> { { "productId", sku }, { "purchaseToken", Guid.NewGuid().ToString("N") } });
            GooglePurchase purchase = new GooglePurchase { productId = sku, originalJson = json, signature = Convert.ToBase64String(Guid.NewGuid().ToByteArray()) };
            owned[sku] = purchase;
            // Only the awaiting-verification event fires. purchaseSucceededEvent, which the real
            // plug-in raises for a completed purchase, never fires here.
            GoogleIABManager.PurchaseAwaitingVerification(purchase);
        }

        public static void consumeProduct(string sku)
        {
            GooglePurchase purchase;
            if (owned.Remove(sku, out purchase))
            {
                GoogleIABManager.Consumed(purchase);
            }
            else
            {
                GoogleIABManager.ConsumeFailed(sku + " is not owned");
            }
        }
    }

    public static class Utils
    {
        public static void logObject(object obj)
        {
            Debug.Log(JsonSerializer.Serialize(obj, new JsonSerializerOptions { IncludeFields = true }));
        }
    }
}
