// Stand-in for Cafe Bazaar's BazaarPlugin.IABEventManager: the plugin's event hub. Like the plugin's
// object that receives the store app's answers, it raises them from its Update on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BazaarPlugin
{
    public class IABEventManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<BazaarPurchase>, List<BazaarSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<List<BazaarSkuInfo>> querySkuDetailsSucceededEvent;
        public static event Action<string> querySkuDetailsFailedEvent;
        public static event Action<List<BazaarPurchase>> queryPurchasesSucceededEvent;
        public static event Action<string> queryPurchasesFailedEvent;
        public static event Action<BazaarPurchase> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        public static event Action<BazaarPurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        static readonly Queue<Action> pending = new Queue<Action>();
        static IABEventManager instance;

        internal static void Post(Action raise)
        {
            lock (pending) pending.Enqueue(raise);
            if (instance == null)
            {
                var go = new GameObject("BazaarIABEventManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<IABEventManager>();
            }
        }

        void Update()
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
        internal static void RaiseQueryInventorySucceeded(List<BazaarPurchase> p, List<BazaarSkuInfo> s) { queryInventorySucceededEvent?.Invoke(p, s); }
        internal static void RaisePurchaseSucceeded(BazaarPurchase p) { purchaseSucceededEvent?.Invoke(p); }
        internal static void RaisePurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
        internal static void RaiseConsumePurchaseSucceeded(BazaarPurchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
        internal static void RaiseConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
    }
}
