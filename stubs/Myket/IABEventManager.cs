// Stand-in for Myket's MyketPlugin.IABEventManager (same events as the Bazaar plugin's): the plugin's event hub. Like the plugin's
// object that receives the store app's answers, it raises them from its Update on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MyketPlugin
{
    public class IABEventManager : MonoBehaviour
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<MyketPurchase>, List<MyketSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<List<MyketSkuInfo>> querySkuDetailsSucceededEvent;
        public static event Action<string> querySkuDetailsFailedEvent;
        public static event Action<List<MyketPurchase>> queryPurchasesSucceededEvent;
        public static event Action<string> queryPurchasesFailedEvent;
        public static event Action<MyketPurchase> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;
        public static event Action<MyketPurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        static readonly Queue<Action> pending = new Queue<Action>();
        static IABEventManager instance;

        internal static void Post(Action raise)
        {
            lock (pending) pending.Enqueue(raise);
            if (instance == null)
            {
                var go = new GameObject("MyketIABEventManager");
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
        internal static void RaiseQueryInventorySucceeded(List<MyketPurchase> p, List<MyketSkuInfo> s) { queryInventorySucceededEvent?.Invoke(p, s); }
        internal static void RaisePurchaseSucceeded(MyketPurchase p) { purchaseSucceededEvent?.Invoke(p); }
        internal static void RaisePurchaseFailed(string error) { purchaseFailedEvent?.Invoke(error); }
        internal static void RaiseConsumePurchaseSucceeded(MyketPurchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
        internal static void RaiseConsumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }
    }
}
