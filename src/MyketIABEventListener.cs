using System.Collections.Generic;
using MyketPlugin;
using UnityEngine;

/// <summary>
/// The Myket twin of BazaarIABEventListener, on the same GameObject as InAppStore. While the
/// market is Myket it sets canUseMyketIAB once the inventory query answers, and sends owned and
/// new purchases to the server for validation.
/// </summary>
public class MyketIABEventListener : MonoBehaviour {
    /// <summary>
    /// The same product catalogue as Bazaar's, sent to queryInventory.
    /// </summary>
    private string[] skus = new string[]
    {
        "ShopCoinPack1",
        "ShopCoinPack2",
        "ShopCoinPack3",
        "ShopCoinPack4",
        "Spinner",
        "pack1",
        "spinnerTest",
        "ShopCoinPack5",
        "starterpack1",
        "starterpack2",
        "ShopCoinPack1Off",
        "ShopCoinPack2Off",
        "ShopCoinPack3Off",
        "ShopCoinPack4Off",
        "ShopCoinPack5Off",
        "ShopCoinPack6",
        "ShopCoinPack6Off",
        "starterpack3",
        "starterpack4",
        "starterpack5",
        "starterpack6",
        "s01_1",
        "s01_2",
        "s01_3",
        "s01_4",
        "s01_5",
        "s02_1",
        "s02_2",
        "s02_3",
        "s02_4",
        "s02_5",
        "s03_1",
        "s03_2",
        "s03_3",
        "s03_4",
        "s03_5",
        "s04_1",
        "s04_2",
        "s04_3",
        "s04_4",
        "s04_5",
        "s11_1",
        "s11_2",
        "s11_3",
        "s11_4",
        "s11_5",
        "s12_1",
        "s12_2",
        "s12_3",
        "s12_4",
        "s12_5",
        "s13_1",
        "s13_2",
        "s13_3",
        "s13_4",
        "s13_5",
        "s14_1",
        "s14_2",
        "s14_3",
        "s14_4",
        "s14_5",
        "s21_1",
        "s21_2",
        "s21_3",
        "s21_4",
        "s21_5",
        "s22_1",
        "s22_2",
        "s22_3",
        "s22_4",
        "s22_5",
        "s23_1",
        "s23_2",
        "s23_3",
        "s23_4",
        "s23_5",
        "s24_1",
        "s24_2",
        "s24_3",
        "s24_4",
        "s24_5",
        "s31_1",
        "s31_2",
        "s31_3",
        "s31_4",
        "s31_5",
        "s32_1",
        "s32_2",
        "s32_3",
        "s32_4",
        "s32_5",
        "s33_1",
        "s33_2",
        "s33_3",
        "s33_4",
        "s33_5",
        "s34_1",
        "s34_2",
        "s34_3",
        "s34_4",
        "s34_5",
        "s41_1",
        "s41_2",
        "s41_3",
        "s41_4",
        "s41_5",
        "s42_1",
        "s42_2",
        "s42_3",
        "s42_4",
        "s42_5",
        "s43_1",
        "s43_2",
        "s43_3",
        "s43_4",
        "s43_5",
        "s44_1",
        "s44_2",
        "s44_3",
        "s44_4",
        "s44_5",
        "s01",
        "s02",
        "s03",
        "s04",
        "s11",
        "s12",
        "s13",
        "s14",
        "s21",
        "s22",
        "s23",
        "s24",
        "s31",
        "s32",
        "s33",
        "s34",
        "s41",
        "s42",
        "s43",
        "s44"
    };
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
        MyketIAB.queryInventory(skus);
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
        gameObject.GetComponent<InAppStore>()._currentPurchase = myPurchase;
        gameObject.GetComponent<CheckIABValidate>().CheckPurchaseFromServer(myPurchase, gameObject.GetComponent<InAppStore>().onPurchaseValidated);
    }
}
