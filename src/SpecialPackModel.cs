/*
 * Holds one special offer as a serializable record. Its values are almost all strings, including
 * the prices, the discount and the remaining time, and the constructor fills them once. Two
 * progress flags are not taken from the caller and always start false.
 */
using UnityEngine;

/// <summary>
/// Marked serializable so Unity can serialize the public fields; Unity's serializer ignores the
/// constructor.
/// </summary>
[System.Serializable]
public class SpecialPackModel
{
    public string OfferId;
    public string CurrentOfferName;
    public string ProductName;
    public string ShowTime;
    public string InitPrice;
    public string CurrentPrice;
    public string DiscountPercent;
    public string TimeRemained;
    public string OfferType;
    public string CoinValue;
    public string BundleText;
    public string BundleType;
    /// <summary>
    /// The caller's array reference is kept as is, so later changes to that array show up here.
    /// </summary>
    public string[] BundleIdsArray;
    public bool ShowedMainScenePopup;
    public bool Started;
    public string SureToCloseOffer;
    public string AssetIndex;
    public string NotifEnabled;
    public string BoxLabelText;
    
    public SpecialPackModel(string offerId, string currentOfferName, string productName, string showTime,
        string initPrice, string currentPrice, string discountPercent, string timeRemained, string offerType,
        string coinValue, string bundleText, string bundleType, string[] bundleIdsArray, string sureToCloseOffer,
        string assetIndex, string notifEnabled, string boxLabelText)
    {
        OfferId = offerId;
        CurrentOfferName = currentOfferName;
        ProductName = productName;
        ShowTime = showTime;
        InitPrice = initPrice;
        CurrentPrice = currentPrice;
        DiscountPercent = discountPercent;
        TimeRemained = timeRemained;
        OfferType = offerType;
        CoinValue = coinValue;
        BundleText = bundleText;
        BundleType = bundleType;
        BundleIdsArray = bundleIdsArray;
        SureToCloseOffer = sureToCloseOffer;
        AssetIndex = assetIndex;
        NotifEnabled = notifEnabled;
        BoxLabelText = boxLabelText;
        // Every new offer starts as not yet shown in the main scene popup and not started.
        ShowedMainScenePopup = false;
        Started = false;
    }
}
