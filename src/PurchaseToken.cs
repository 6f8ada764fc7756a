using UnityEngine;
using UnityEngine.Purchasing;
using System;
#if UNITY_EDITOR
#elif UNITY_IOS
#endif

[System.Serializable]
public class PurchaseToken
{
    public string ProductId = "";
    public string OrderId = "";

    public PurchaseToken(string productId, string orderId)
    {
        ProductId = productId;
        OrderId = orderId;
    }
}
