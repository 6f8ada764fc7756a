/*
 * Listens to the static events of the Bazaar in-app billing plugin and turns reported purchases
 * into server validation requests. Handlers are attached in OnEnable and detached in OnDisable,
 * but only when the current market name equals the CafeBazaar market name. When billing is
 * supported, the code queries inventory for every product id. Inventory results, purchase-query
 * results and successful purchases each become a PurchaseIAP. That PurchaseIAP is stored on the
 * InAppStore component and sent to CheckIABValidate with InAppStore.onPurchaseValidated as the
 * callback. Both components must sit on the same GameObject as this listener.
 */
using System.Collections.Generic;
using BazaarPlugin;
using UnityEngine;

public class BazaarIABEventListener : MonoBehaviour {
    /// <summary>
    /// Product ids passed unchanged to BazaarIAB.queryInventory when billing is reported as
    /// supported, so a product missing from this array is not part of that query.
    /// </summary>
    internal static string[] skus = new string[]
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
    /// Static, so it is shared by all instances and keeps its value across disable and enable
    /// cycles. It starts false and becomes true once an inventory query reports back, whether it
    /// succeeded or failed.
    /// </summary>
    public static bool CanUseBazaarIAB;

    private void OnEnable() {
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName)) {
            // Once the flag is true, the billing-support handlers are not added again, so a later
            // enable does not trigger another inventory query through billingSupportedEvent.
            if(!CanUseBazaarIAB) {
                // Subscribe to billing events
                IABEventManager.billingSupportedEvent += billingSupportedEvent;
                IABEventManager.billingNotSupportedEvent += billingNotSupportedEvent; 
            }

            // Subscribe to query events
            IABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            IABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent; 
            IABEventManager.querySkuDetailsSucceededEvent += querySkuDetailsSucceededEvent; 
            IABEventManager.querySkuDetailsFailedEvent += querySkuDetailsFailedEvent; 
            IABEventManager.queryPurchasesSucceededEvent += queryPurchasesSucceededEvent; 
            IABEventManager.queryPurchasesFailedEvent += queryPurchasesFailedEvent; 
            
            // Subscribe to purchase events
            IABEventManager.purchaseSucceededEvent += purchaseSucceededEvent; 
            IABEventManager.purchaseFailedEvent += purchaseFailedEvent; 
            
            // Subscribe to consume events
            IABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent; 
            IABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent; 
        }
    }
 
    // We also stop listening in the OnDisable() callback
    private void OnDisable() {
        // Removal sits behind the same market check as OnEnable, so handlers are removed only if
        // the market name still matches when the component is disabled. Removing a billing-support
        // handler that was never added has no effect on a C# event.
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName)) {
            IABEventManager.billingSupportedEvent -= billingSupportedEvent;
            IABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent; 
            IABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
            IABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent; 
            IABEventManager.querySkuDetailsSucceededEvent -= querySkuDetailsSucceededEvent; 
            IABEventManager.querySkuDetailsFailedEvent -= querySkuDetailsFailedEvent; 
            IABEventManager.queryPurchasesSucceededEvent -= queryPurchasesSucceededEvent; 
            IABEventManager.queryPurchasesFailedEvent -= queryPurchasesFailedEvent; 
            IABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent; 
            IABEventManager.purchaseFailedEvent -= purchaseFailedEvent; 
            IABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent; 
            IABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent; 
        }
    }

    /// <summary>
    /// Results of this query arrive later through queryInventorySucceededEvent or
    /// queryInventoryFailedEvent.
    /// </summary>
    private void billingSupportedEvent() {
        DebugPrint.print("pulaki billingSupportedEvent");
        BazaarIAB.queryInventory(skus);
    }

    private void billingNotSupportedEvent( string error ) {
        DebugPrint.print("pulaki billingNotSupportedEvent: " + error);
    }

    /// <summary>
    /// Only the first purchase in the list is handled per call. With three unconsumed purchases,
    /// only purchases[0] is validated here.
    /// </summary>
    void queryInventorySucceededEvent(List<BazaarPurchase> purchases, List<BazaarSkuInfo> skus) {
        DebugPrint.print(string.Format( "pulaki queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ));
        // Set before the purchase is handled, which marks the inventory step as done for later
        // enables.
        CanUseBazaarIAB = true;
        
        if (purchases != null && purchases.Count > 0) {
            PurchaseIAP myPurchase = new PurchaseIAP();
            myPurchase.productId = purchases[0].ProductId;
            myPurchase.orderId = purchases[0].OrderId;
            // The purchase is stored on InAppStore before validation starts, so it is already in
            // place when the validation callback is handed over.
            gameObject.GetComponent<InAppStore>()._currentPurchase = myPurchase;
            gameObject.GetComponent<CheckIABValidate>().CheckPurchaseFromServer(myPurchase, gameObject.GetComponent<InAppStore>().onPurchaseValidated);
        }
    }

    void queryInventoryFailedEvent( string error ) {
        DebugPrint.print("pulaki queryInventoryFailedEvent: " + error);
        // A failed query also sets the flag, so later enables skip the billing-support handlers
        // even though no inventory was read.
        CanUseBazaarIAB = true;
    }

    void querySkuDetailsSucceededEvent(List<BazaarSkuInfo> skus) {
        DebugPrint.print(string.Format( "pulaki querySkuDetailsSucceededEvent. total skus: {0}", skus.Count ));
        // Each sku detail is only logged; nothing is stored or passed on.
        for( int i = 0; i < skus.Count; ++i )
		{
            Debug.Log(skus[i].ToString() );
		}
    }

    void querySkuDetailsFailedEvent( string error ) {
        DebugPrint.print("pulaki querySkuDetailsFailedEvent: " + error);
    }

    /// <summary>
    /// Handled the same way as a successful inventory query, first purchase only, but
    /// CanUseBazaarIAB is left unchanged.
    /// </summary>
    void queryPurchasesSucceededEvent(List<BazaarPurchase> purchases) {
        DebugPrint.print(string.Format( "pulaki queryPurchasesSucceededEvent. total purchases: {0}", purchases.Count ));
        
        if (purchases != null && purchases.Count > 0) {
            PurchaseIAP myPurchase = new PurchaseIAP();
            myPurchase.productId = purchases[0].ProductId;
            myPurchase.orderId = purchases[0].OrderId;
            gameObject.GetComponent<InAppStore>()._currentPurchase = myPurchase;
            gameObject.GetComponent<CheckIABValidate>().CheckPurchaseFromServer(myPurchase, gameObject.GetComponent<InAppStore>().onPurchaseValidated);
        }
    }

    void queryPurchasesFailedEvent( string error ) {
        DebugPrint.print("pulaki queryPurchasesFailedEvent: " + error);
    }

    /// <summary>
    /// Every successful purchase is validated on the server through the same path as the query
    /// results, replacing InAppStore's current purchase.
    /// </summary>
    void purchaseSucceededEvent( BazaarPurchase purchase ) {
        DebugPrint.print("pulaki purchaseSucceededEvent: " + purchase);
        PurchaseIAP myPurchase = new PurchaseIAP();
        myPurchase.productId = purchase.ProductId;
        myPurchase.orderId = purchase.OrderId;
        gameObject.GetComponent<InAppStore>()._currentPurchase = myPurchase;
        gameObject.GetComponent<CheckIABValidate>().CheckPurchaseFromServer(myPurchase, gameObject.GetComponent<InAppStore>().onPurchaseValidated);
    }

    void purchaseFailedEvent( string error ) {
        DebugPrint.print("pulaki purchaseFailedEvent: " + error);
        // A failed purchase only calls DisableLoading; the current purchase stored on InAppStore
        // is left as it was.
        gameObject.GetComponent<InAppStore>().DisableLoading();
    }

    /// <summary>
    /// Consume results are only logged; this listener never starts a consume itself.
    /// </summary>
    void consumePurchaseSucceededEvent( BazaarPurchase purchase ) {
        DebugPrint.print("pulaki consumePurchaseSucceededEvent: " + purchase);
    }

    void consumePurchaseFailedEvent( string error ) {
        DebugPrint.print("pulaki consumePurchaseFailedEvent: " + error);
    }
}
