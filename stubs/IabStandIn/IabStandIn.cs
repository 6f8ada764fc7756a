// Stand-in for the store apps' in-app billing plugins, the shared body of the Cafe Bazaar and Myket
// stand-ins (BazaarPlugin and MyketPlugin have the same shape; the store apps are not on this machine).
// Billing is supported, the inventory holds only purchases a test paid for, and every purchase is
// cancelled by the user unless a test sets TestPaysNextPurchase. Like the plugin's object that receives
// the store app's answers, the event hub raises them from its Update on the main thread, a frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IabStandIn
{
    public class Purchase
    {
        public string ProductId { get; set; }
        public string OrderId { get; set; }
        public string PurchaseToken { get; set; }
        public override string ToString() { return "<" + GetType().Name + "> productId: " + ProductId + ", orderId: " + OrderId; }
    }

    public class SkuInfo
    {
        public string ProductId { get; set; }
        public string Title { get; set; }
        public string Price { get; set; }
        public override string ToString() { return "<" + GetType().Name + "> productId: " + ProductId + ", title: " + Title + ", price: " + Price; }
    }

    public class EventHub<TPurchase, TSku, THub> : MonoBehaviour where THub : EventHub<TPurchase, TSku, THub>
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<TPurchase>, List<TSku>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<List<TSku>> querySkuDetailsSucceededEvent;
        public static event Action<string> querySkuDetailsFailedEvent;
        public static event Action<List<TPurchase>> queryPurchasesSucceededEvent;
        public static event Action<string> queryPurchasesFailedEvent;
        public static event Action<TPurchase> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        public static event Action<TPurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        static readonly Queue<Action> pending = new Queue<Action>();
        static THub instance;

        internal static void Post(Action raise)
        {
            lock (pending) pending.Enqueue(raise);
            if (instance == null)
            {
                var go = new GameObject(typeof(TPurchase).Name.Replace("Purchase", "") + "IABEventManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<THub>();
            }
        }

        protected void Update()
        {
            while (true)
            {
                Action next;
                lock (pending)
                {
                    if (pending.Count == 0) return;
                    next = pending.Dequeue();
                }
                next();
            }
        }

        internal static void RaiseBillingSupported() { billingSupportedEvent?.Invoke(); }
        internal static void RaiseQueryInventorySucceeded(List<TPurchase> p, List<TSku> s) { queryInventorySucceededEvent?.Invoke(p, s); }
        internal static void RaisePurchaseSucceeded(TPurchase p) { purchaseSucceededEvent?.Invoke(p); }
        internal static void RaisePurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
        internal static void RaiseConsumePurchaseSucceeded(TPurchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
        internal static void RaiseConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
    }

    public class Store<TPurchase, TSku, THub> where TPurchase : Purchase, new() where THub : EventHub<TPurchase, TSku, THub>
    {
        /// <summary>Test hook only: the next purchaseProduct succeeds (then it resets).</summary>
        public static volatile bool TestPaysNextPurchase;

        static bool initialized;
        static int orders;
        static readonly List<TPurchase> owned = new List<TPurchase>();

        /// <summary>
        /// The publicKey argument is ignored here and no store app is contacted; the real plugin
        /// passes the key to its native billing library.
        /// </summary>
        public static void init(string publicKey)
        {
            initialized = true;
            EventHub<TPurchase, TSku, THub>.Post(() => EventHub<TPurchase, TSku, THub>.RaiseBillingSupported());
        }

        public static void enableLogging(bool shouldEnable) { }

        public static void queryInventory(string[] skus)
        {
            var skuSet = new HashSet<string>(skus ?? new string[0]);
            var found = owned.FindAll(p => skuSet.Contains(p.ProductId));
            // The SKU details list is always empty here, unlike the real plugin, which returns
            // details for the queried products alongside the purchases.
            EventHub<TPurchase, TSku, THub>.Post(() => EventHub<TPurchase, TSku, THub>.RaiseQueryInventorySucceeded(found, new List<TSku>()));
        }

        public static void purchaseProduct(string sku)
        {
            if (!initialized || !TestPaysNextPurchase)
            {
                string why = initialized ? "User canceled." : "Billing is not initialized.";
                EventHub<TPurchase, TSku, THub>.Post(() => EventHub<TPurchase, TSku, THub>.RaisePurchaseFailed(why));
                return;
            }
            TestPaysNextPurchase = false;
            orders++;
            string store = typeof(TPurchase).Name.Replace("Purchase", "");
            var purchase = new TPurchase { ProductId = sku, OrderId = store.ToUpperInvariant() + ".TEST." + orders, PurchaseToken = store.ToLowerInvariant() + "-token-" + orders };
            owned.Add(purchase);
            EventHub<TPurchase, TSku, THub>.Post(() => EventHub<TPurchase, TSku, THub>.RaisePurchaseSucceeded(purchase));
        }

        public static void consumeProduct(string sku)
        {
            var purchase = owned.Find(p => p.ProductId == sku);
            if (purchase == null)
            {
                EventHub<TPurchase, TSku, THub>.Post(() => EventHub<TPurchase, TSku, THub>.RaiseConsumePurchaseFailed("Item not owned: " + sku));
                return;
            }
            owned.Remove(purchase);
            EventHub<TPurchase, TSku, THub>.Post(() => EventHub<TPurchase, TSku, THub>.RaiseConsumePurchaseSucceeded(purchase));
        }
    }
}
