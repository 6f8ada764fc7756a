// Stand-in for the project's copy of Myket's unity-iab sample StoreHandler / IBillingListener /
// BillingResponse (store billing service for subscriptions; no store app on this machine). It takes
// src's PurchaseIAP, ProductDetail and ProductIAP, so src/Backgammon.csproj compiles it.
// The service is set up on Start; every purchase is cancelled by the user unless a test sets
// TestPaysNextPurchase. Answers go synchronously to the IBillingListener on the same GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface IBillingListener
{
    void OnBillingServiceSetupFinished();
    void OnPurchasesUpdated(List<PurchaseIAP> purchases);
    void OnPurchasesAndDetailsUpdated(List<PurchaseIAP> purchases, List<ProductDetail> productDetails);
    void OnUserCancelPurchase(string errorMessage);
    void OnPurchaseFinished(PurchaseIAP purchase);
    void OnConsumeFinished(string productId, string purchaseToken);
    void OnError(int errorCode, string message);
}

public enum BillingResponse
{
    OK = 0,
    ERROR_USER_CANCELED = 1,
    ITEM_ALREADY_OWNED = 7
}

public class StoreHandler : MonoBehaviour
{
    /// <summary>Test hook only: the next BuyProduct is paid (then it resets).</summary>
    public static volatile bool TestPaysNextPurchase;

    static readonly List<PurchaseIAP> owned = new List<PurchaseIAP>();
    static int orders;

    IBillingListener Listener() { return GetComponent<IBillingListener>(); }

    void Start()
    {
        Listener()?.OnBillingServiceSetupFinished();
    }

    public void UpdatePurchasesAndDetails(ProductIAP[] products)
    {
        var purchases = new List<PurchaseIAP>();
        foreach (var p in products ?? new ProductIAP[0])
            purchases.AddRange(owned.FindAll(o => o.productId == p.productId));
        Listener()?.OnPurchasesAndDetailsUpdated(purchases, new List<ProductDetail>());
    }

    public void BuyProduct(string sku, string type)
    {
        var listener = Listener();
        if (listener == null) return;
        if (owned.Exists(o => o.productId == sku))
        {
            listener.OnError((int)BillingResponse.ITEM_ALREADY_OWNED, "Item already owned: " + sku);
            return;
        }
        if (!TestPaysNextPurchase)
        {
            listener.OnError((int)BillingResponse.ERROR_USER_CANCELED, "User canceled");
            return;
        }
        TestPaysNextPurchase = false;
        orders++;
        var purchase = new PurchaseIAP
        {
            orderId = "SH.TEST." + orders, purchaseToken = "store-token-" + orders, productId = sku,
            packageName = Application.identifier, purchaseState = 0,
            purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(), payload = type
        };
        owned.Add(purchase);
        listener.OnPurchaseFinished(purchase);
    }
}
