/*
 * Plain data holders: one for a purchase record (order, token, state, time, raw JSON) and one for
 * a product's listing details, with price and type kept as strings.
 */
using UnityEngine;
using UnityEngine.Purchasing; //IAP


public class PurchaseIAP
{
    public string orderId;
    public string purchaseToken;
    public string payload;
    public string packageName;
    public int purchaseState;
    public string purchaseTime;
    public string productId;
    public string json;
}

public class ProductDetail
{
    public string productId;
    public string title;
    public string description;
    public string price;
    public string type;
}
