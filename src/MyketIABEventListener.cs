using System.Collections.Generic;
using MyketPlugin;
using UnityEngine;

/// <summary>
/// The Myket twin of BazaarIABEventListener, on the same GameObject as InAppStore. While the
/// market is Myket it queries Bazaar's product catalogue, sets canUseMyketIAB once the inventory
/// query answers, and sends owned and new purchases to the server for validation.
/// </summary>
public class MyketIABEventListener : MonoBehaviour {
    /// <summary>
    /// Static like CanUseBazaarIAB. Both inventory outcomes set it, after which InAppStore buys
    /// through MyketIAB instead of the payment gateway.
    /// </summary>
    public static bool canUseMyketIAB;

    private void OnEnable() {
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName)) {
            if(!canUseMyketIAB) {
                IABEventManager.billingSupportedEvent += billingSupportedEvent;
                IABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
            }
            IABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            IABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            IABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
            IABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        }
    }

    private void OnDisable() {
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName)) {
            IABEventManager.billingSupportedEvent -= billingSupportedEvent;
            IABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
            IABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            IABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
            IABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
            IABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        }
    }

    private void billingSupportedEvent() {
        DebugPrint.print("iapMyket billingSupportedEvent");
        MyketIAB.queryInventory(BazaarIABEventListener.skus);
    }

    private void billingNotSupportedEvent( string error ) {
        DebugPrint.print("iapMyket billingNotSupportedEvent: " + error);
    }

    void queryInventorySucceededEvent(List<MyketPurchase> purchases, List<MyketSkuInfo> skus) {
        DebugPrint.print(string.Format( "iapMyket queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ));
        canUseMyketIAB = true;
        // As on Bazaar, only the first owned purchase is sent to the server.
        if (purchases != null && purchases.Count > 0) {
            CheckPurchase(purchases[0]);
        }
    }

    void queryInventoryFailedEvent( string error ) {
        DebugPrint.print("iapMyket queryInventoryFailedEvent: " + error);
        canUseMyketIAB = true;
    }

    void purchaseSucceededEvent( MyketPurchase purchase ) {
        DebugPrint.print("iapMyket purchaseSucceededEvent: " + purchase);
        CheckPurchase(purchase);
    }

    void purchaseFailedEvent( string error ) {
        DebugPrint.print("iapMyket purchaseFailedEvent: " + error);
        gameObject.GetComponent<InAppStore>().DisableLoading();
    }

    private void CheckPurchase(MyketPurchase purchase) {
        PurchaseIAP myPurchase = new PurchaseIAP();
        myPurchase.productId = purchase.ProductId;
        myPurchase.orderId = purchase.OrderId;
        gameObject.GetComponent<InAppStore>().OnPurchaseFinished(myPurchase);
    }
}
