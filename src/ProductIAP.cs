/*
 * Serializable store product entry: its ID and whether it is a one-time purchase or a
 * subscription.
 */
using System;


[Serializable]
public class ProductIAP
{
    public string productId;
    public ProductType type;


    public enum ProductType
    {
        InApp,
        Subscription
    }
}
