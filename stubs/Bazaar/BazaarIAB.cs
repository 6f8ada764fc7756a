// Stand-in for Cafe Bazaar's Unity IAB plugin (BazaarPlugin.BazaarIAB; the Bazaar app is not on this machine).
// Billing is supported, the inventory holds only purchases a test paid for, and every purchase is
// cancelled by the user unless a test sets TestPaysNextPurchase. Results arrive on a later frame.
using System.Collections.Generic;

namespace BazaarPlugin
{
    public static class BazaarIAB
    {
        /// <summary>Test hook only: the next purchaseProduct succeeds (then it resets).</summary>
        public static volatile bool TestPaysNextPurchase;

        static bool initialized;
        static int orders;
        static readonly List<BazaarPurchase> owned = new List<BazaarPurchase>();

        public static void init(string publicKey)
        {
            initialized = true;
            IABEventManager.Post(() => IABEventManager.RaiseBillingSupported());
        }

        public static void enableLogging(bool shouldEnable) { }

        public static void queryInventory(string[] skus)
        {
            var skuSet = new HashSet<string>(skus ?? new string[0]);
            var found = owned.FindAll(p => skuSet.Contains(p.ProductId));
            IABEventManager.Post(() => IABEventManager.RaiseQueryInventorySucceeded(found, new List<BazaarSkuInfo>()));
        }

        public static void purchaseProduct(string sku)
        {
            if (!initialized || !TestPaysNextPurchase)
            {
                string why = initialized ? "User canceled." : "Billing is not initialized.";
                IABEventManager.Post(() => IABEventManager.RaisePurchaseFailed(why));
                return;
            }
            TestPaysNextPurchase = false;
            orders++;
            var purchase = new BazaarPurchase { ProductId = sku, OrderId = "BZ.TEST." + orders, PurchaseToken = "bazaar-token-" + orders };
            owned.Add(purchase);
            IABEventManager.Post(() => IABEventManager.RaisePurchaseSucceeded(purchase));
        }

        public static void consumeProduct(string sku)
        {
            var purchase = owned.Find(p => p.ProductId == sku);
            if (purchase == null)
            {
                IABEventManager.Post(() => IABEventManager.RaiseConsumePurchaseFailed("Item not owned: " + sku));
                return;
            }
            owned.Remove(purchase);
            IABEventManager.Post(() => IABEventManager.RaiseConsumePurchaseSucceeded(purchase));
        }
    }

    public class BazaarPurchase
    {
        public string ProductId { get; set; }
        public string OrderId { get; set; }
        public string PurchaseToken { get; set; }
        public override string ToString() { return "<BazaarPurchase> productId: " + ProductId + ", orderId: " + OrderId; }
    }

    public class BazaarSkuInfo
    {
        public string ProductId { get; set; }
        public string Title { get; set; }
        public string Price { get; set; }
        public override string ToString() { return "<BazaarSkuInfo> productId: " + ProductId + ", title: " + Title + ", price: " + Price; }
    }
}
