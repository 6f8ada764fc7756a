/*
 * Fills a fixed set of coin-pack tiles with prices, badges and Buy handlers, and runs a per-tile
 * countdown for discounted offers. A caller passes parallel arrays to
 * SetBrandNewCoinShopItemsInfo. It shows one tile per package and takes prices from the store's
 * price table when that table has entries, or else from the passed strings. It wires each Buy
 * button to the purchase path chosen by WebSocketTest.CurrentMarketName, plus a tap-count
 * analytics call. Discounted tiles start at most one BrandNewShopDiscountCountDown per slot,
 * tracked in timerIsRunning. When a countdown reaches zero it rewires that tile's button. Start
 * must run first, because it resolves the purchase components and allocates timerIsRunning.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;
using UnityEngine.Purchasing;
using TMPro;
using GameAnalyticsSDK;
using System;
using Firebase.Analytics;

public class PrepareCoinShop : MonoBehaviour
{
    [SerializeField] GameObject upTipGameObject;
    [SerializeField] RTLTextMeshPro upTipText;
    /// <summary>
    /// Tile slots in display order; slot i receives element i of every array passed to
    /// SetBrandNewCoinShopItemsInfo, and each slot must have children named BuyButton,
    /// BeforeDiscountPriceText, TimerBackgroundImage, RedLineImage, CoinCountText,
    /// MostPopularImage, BestValueImage, ValueBadgeImage and NoAdStampImage for the Find calls to
    /// succeed.
    /// </summary>
    [SerializeField] GameObject[] brandNewShopItems;
    [SerializeField] GridLayoutGroup brandNewShopGridLayoutGroup;
    [SerializeField] GameObject oldCoinShopGameObject;
    [SerializeField] GameObject brandNewCoinShopGameObject;

    /// <summary>
    /// Static, so it is shared by every instance and outlives scene reloads; keyed by package name,
    /// and only the first model added for a name is kept.
    /// </summary>
    public static Dictionary<string, CoinPackageModel> coinPackages = new Dictionary<string, CoinPackageModel>();
    /// <summary>
    /// Appended after every price shown on a Buy button or before-discount label.
    /// </summary>
    public static string CurrencyUnit = "تومان";
    public static string CurrencyCodeForAnalytics = "USD";
    /// <summary>
    /// Passed to each gateway purchase call made from the Buy buttons.
    /// </summary>
    public static string PaymentGatewayURL = "http://shop.example/createOrder/";
    InAppStore inAppStore;
    PaymentGatewayIAP paymentGatewayIAP;
    Purchaser purchaser;
    /// <summary>
    /// One flag per tile slot, set while that slot's countdown coroutine is alive so that a
    /// repeated SetBrandNewCoinShopItemsInfo call does not start a second one; sized to six in
    /// Start.
    /// </summary>
    bool[] timerIsRunning;
    /// <summary>
    /// Counts time (in seconds) down to zero, one decrement per WaitForSeconds(1). It then clears
    /// the slot's running flag and rebuilds the Buy button listeners for discountedPackageName.
    /// index is the zero-based tile slot.
    /// </summary>
    public IEnumerator BrandNewShopDiscountCountDown (ulong time, RTLTextMeshPro timerText, int index, string discountedPackageName)
    {
        //hours
        ulong tempHours = time / 60 / 60;

        //minutes
        ulong tempMin = (time / 60) - (tempHours * 60);

        //seconds
        ulong tempSec = time - (tempMin * 60) - (tempHours * 60 * 60);

        LocalizationSystem.instance.SetLocalizedFont(timerText, null);
        // Before the first tick the label shows only minutes and seconds, for example "2 : 5" for
        // 3725; from the first tick on, hours are included. No part is zero-padded.
        timerText.text = tempMin.ToString() + " : " + tempSec.ToString();
        while(time > 0)
        {
            // The decrement comes before the wait, so the value shown after each one-second wait
            // is already the remaining time.
            time--;
            yield return new WaitForSeconds(1);
            //hours
            tempHours = time / 60 / 60;

            //minutes
            tempMin = (time / 60) - (tempHours * 60);

            //seconds
            tempSec = time - (tempMin * 60) - (tempHours * 60 * 60);

            // Only the label update is skipped while the tile is hidden; the count itself keeps
            // running, so the time is still right when the tile is shown again.
            if(timerText.gameObject.activeInHierarchy)
            {
                timerText.text = tempHours.ToString() + " : " + tempMin.ToString() + " : " + tempSec.ToString();

            }
        }
        // Frees the slot so that the next SetBrandNewCoinShopItemsInfo call can start a fresh
        // countdown for it.
        timerIsRunning[index] = false;
        // RemoveAllListeners drops only listeners added at runtime, so handlers set up in the
        // inspector stay. The branches below mirror the discounted branch of
        // SetBrandNewCoinShopItemsInfo. The tap count reports index + 1 to match the packId used
        // there.
        brandNewShopItems[index].transform.Find("BuyButton").GetComponent<Button>().onClick.RemoveAllListeners();

        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName) ||
            WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
        {
            brandNewShopItems[index].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => inAppStore.purchaseProduct(discountedPackageName));
            brandNewShopItems[index].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => coinshopCoinPackTapCount(index + 1));


        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            // Unlike the setup method, the Google Play purchase listener is added only when the
            // product id table has entries; the id is built from the slot, so slot 0 maps to
            // "ShopCoinPack6" and slot 5 to "ShopCoinPack1".
            if (Purchaser.GooglePlayIAPProductIdsDictionary.Count > 0)
            {
                brandNewShopItems[index].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => purchaser.BuyConsumable(Purchaser.GooglePlayIAPProductIdsDictionary["ShopCoinPack" + (6 - index).ToString()]));

            }
            brandNewShopItems[index].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => coinshopCoinPackTapCount(index + 1));


        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName) ||
                 WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName) ||
                 WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName))
        {
            brandNewShopItems[index].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => paymentGatewayIAP.PaymantGatewayCall(PaymentGatewayURL, discountedPackageName));
            brandNewShopItems[index].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => coinshopCoinPackTapCount(index + 1));

        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName))
        {
            brandNewShopItems[index].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => paymentGatewayIAP.PaymantGatewayCall(PaymentGatewayURL, discountedPackageName));
            brandNewShopItems[index].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => coinshopCoinPackTapCount(index + 1));

        }
    }
    /// <summary>
    /// Formats a price string for display. Global Google Play prices are returned unchanged. Every
    /// other market parses the string as an int and adds digit grouping for the current culture, so
    /// "25000" becomes "25,000" under an English culture. int.Parse throws FormatException on a
    /// non-integer string.
    /// </summary>
    public string currencySplitter(string number)
    {
        if(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            return number;
        }
        return string.Format("{0:n0}", int.Parse(number));
    }
    /// <summary>
    /// All arrays are parallel and indexed by tile slot; packageNames.Length sets how many tiles
    /// are shown. It must not exceed brandNewShopItems.Length, and every other array must be at
    /// least that long, or an IndexOutOfRangeException is thrown. upTip must be non-null, because
    /// Equals is called on it.
    /// </summary>
    public void SetBrandNewCoinShopItemsInfo(
        string[] prices,
        string[] titles,
        string[] coinNumbers,
        string[] packageNames,
        string[] discountPackageNames,
        string[] priceBeforeDiscount,
        bool[] isPopular,
        bool[] isBestValue,
        bool[] isDiscounted,
        bool[] hasBadgeValue,
        string[] badgeValue,
        string[] discountEndInSeconds,
        bool[] noAds,
        string upTip)
    {


        // Hides every slot first, so slots beyond packageNames.Length stay hidden after a call
        // with fewer packages.
        for (int i = 0; i < brandNewShopItems.Length; i++)
        {
            brandNewShopItems[i].SetActive(false);

        }
        // The grid's top padding is reduced when there is no tip text, and enlarged when the tip
        // banner is shown.
        if (upTip.Equals(string.Empty))
        {
            upTipGameObject.SetActive(false);
            brandNewShopGridLayoutGroup.padding.top = 5;

        }
        else
        {
            upTipGameObject.SetActive(true);
            upTipText.text = upTip;
            LocalizationSystem.instance.SetLocalizedFont(upTipText, null);
            brandNewShopGridLayoutGroup.padding.top = 22;

        }



        for (int i = 0; i < packageNames.Length; i++)
        {
            // Existing keys are left as they are, so repeated calls do not throw on Add; the model
            // is built from the first data seen for that name.
            if (!coinPackages.ContainsKey(packageNames[i]))
            {
                coinPackages.Add(packageNames[i], new CoinPackageModel(i, packageNames[i], coinNumbers[i], titles[i], prices[i], discountPackageNames[i]));
            }
            brandNewShopItems[i].SetActive(true);
            // Moving each tile to the end in loop order makes the grid lay the tiles out in the
            // order of the passed arrays.
            brandNewShopItems[i].transform.SetAsLastSibling();

            // Clears the handlers from an earlier call, so opening the shop again does not stack
            // purchase and analytics calls.
            brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.RemoveAllListeners();

            if (!isDiscounted[i])
            {
                // When the store's price table has entries, the displayed price comes from it via
                // the slot's product id (slot i maps to "ShopCoinPack" + (6 - i)). Otherwise the
                // price string from the arguments is used.
                if (Purchaser.GooglePlayIAPProductPricesDictionary.Count > 0)
                {
                    brandNewShopItems[i].transform.Find("BuyButton").Find("BuyButtonText").GetComponent<RTLTextMeshPro>().text =
                        currencySplitter(Purchaser.GooglePlayIAPProductPricesDictionary[Purchaser.GooglePlayIAPProductIdsDictionary["ShopCoinPack" + (6 - i).ToString()]]) + " " + CurrencyUnit;
                }
                else
                {
                    brandNewShopItems[i].transform.Find("BuyButton").Find("BuyButtonText").GetComponent<RTLTextMeshPro>().text =
                        currencySplitter(prices[i]) + " " + CurrencyUnit;

                }
                LocalizationSystem.instance.SetLocalizedFont(brandNewShopItems[i].transform.Find("BuyButton").Find("BuyButtonText").GetComponent<RTLTextMeshPro>(), null);
                // A non-discounted tile clears the before-discount text and hides the timer and
                // strike-through images that a previous discounted setup may have left on.
                brandNewShopItems[i].transform.Find("BeforeDiscountPriceText").GetComponent<RTLTextMeshPro>().text = "";
                LocalizationSystem.instance.SetLocalizedFont(brandNewShopItems[i].transform.Find("BeforeDiscountPriceText").GetComponent<RTLTextMeshPro>(), null);
                brandNewShopItems[i].transform.Find("TimerBackgroundImage").gameObject.SetActive(false);
                brandNewShopItems[i].transform.Find("RedLineImage").gameObject.SetActive(false);
                brandNewShopItems[i].transform.Find("CoinCountText").GetComponent<RTLTextMeshPro>().text = coinNumbers[i] + " " + LocalizationSystem.instance.GetLocalizedText("shop_coin");
                LocalizationSystem.instance.SetLocalizedFont(brandNewShopItems[i].transform.Find("CoinCountText").GetComponent<RTLTextMeshPro>(), null);
                if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName) ||
                    WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
                {
                    // The loop variable i is one variable shared by every closure, so
                    // per-iteration copies are taken. Without them every button would see the
                    // value i has after the loop ends.
                    string packageName = packageNames[i];
                    int index = i + 1;
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => inAppStore.purchaseProduct(packageName));
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => coinshopCoinPackTapCount(index));

                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
                {
                    int index = i + 1;
                    // 7 - index equals 6 - i, so this matches the price lookup above. The product
                    // id is looked up when the button is clicked, not during setup.
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => purchaser.BuyConsumable(Purchaser.GooglePlayIAPProductIdsDictionary["ShopCoinPack" + (7 - index).ToString()]));
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => coinshopCoinPackTapCount(index));
                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName) || 
                         WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName) ||
                         WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName))
                {
                    string packageName = packageNames[i];
                    int index = i + 1;
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => paymentGatewayIAP.PaymantGatewayCall(PaymentGatewayURL, packageName));
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => coinshopCoinPackTapCount(index));

                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName))
                {
                    string packageName = packageNames[i];
                    int index = i + 1;
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => paymentGatewayIAP.PaymantGatewayCall(PaymentGatewayURL, packageName));
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => coinshopCoinPackTapCount(index));
                }
            }
            else
            {
                // For a discounted tile the current price uses the "Off" product id, and the
                // before-discount label below uses the plain id. For example, slot 1 reads
                // "ShopCoinPack5Off" and "ShopCoinPack5".
                if (Purchaser.GooglePlayIAPProductPricesDictionary.Count > 0)
                {
                    brandNewShopItems[i].transform.Find("BuyButton").Find("BuyButtonText").GetComponent<RTLTextMeshPro>().text =
                        currencySplitter(Purchaser.GooglePlayIAPProductPricesDictionary[Purchaser.GooglePlayIAPProductIdsDictionary["ShopCoinPack" + (6 - i).ToString() + "Off"]]) + " " + CurrencyUnit;

                }
                else
                {
                    brandNewShopItems[i].transform.Find("BuyButton").Find("BuyButtonText").GetComponent<RTLTextMeshPro>().text =
                        currencySplitter(prices[i]) + " " + CurrencyUnit;
                }
                LocalizationSystem.instance.SetLocalizedFont(brandNewShopItems[i].transform.Find("BuyButton").Find("BuyButtonText").GetComponent<RTLTextMeshPro>(), null);
                if (Purchaser.GooglePlayIAPProductPricesDictionary.Count > 0)
                {
                    brandNewShopItems[i].transform.Find("BeforeDiscountPriceText").GetComponent<RTLTextMeshPro>().text =
                        currencySplitter(Purchaser.GooglePlayIAPProductPricesDictionary[Purchaser.GooglePlayIAPProductIdsDictionary["ShopCoinPack" + (6 - i).ToString()]]) + " " + CurrencyUnit;

                }
                else
                {
                    brandNewShopItems[i].transform.Find("BeforeDiscountPriceText").GetComponent<RTLTextMeshPro>().text =
                        currencySplitter(priceBeforeDiscount[i]) + " " + CurrencyUnit;
                }
                LocalizationSystem.instance.SetLocalizedFont(brandNewShopItems[i].transform.Find("BeforeDiscountPriceText").GetComponent<RTLTextMeshPro>(), null);
                brandNewShopItems[i].transform.Find("TimerBackgroundImage").gameObject.SetActive(true);
                brandNewShopItems[i].transform.Find("RedLineImage").gameObject.SetActive(true);
                brandNewShopItems[i].transform.Find("CoinCountText").GetComponent<RTLTextMeshPro>().text = coinNumbers[i] + " " + LocalizationSystem.instance.GetLocalizedText("shop_coin");
                LocalizationSystem.instance.SetLocalizedFont(brandNewShopItems[i].transform.Find("CoinCountText").GetComponent<RTLTextMeshPro>(), null);

                if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName) ||
                    WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
                {
                    // The discounted tile sells discountPackageNames[i] instead of packageNames[i]
                    // in the Bazaar/Myket and gateway branches.
                    string discountedPackageName = discountPackageNames[i];
                    int index = i + 1;
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => inAppStore.purchaseProduct(discountedPackageName));
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => coinshopCoinPackTapCount(index));

                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
                {
                    int index = i + 1;
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => purchaser.BuyConsumable(Purchaser.GooglePlayIAPProductIdsDictionary["ShopCoinPack" + (7 - index).ToString() + "Off"]));
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => coinshopCoinPackTapCount(index));
                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName) || 
                         WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName) ||
                         WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName))
                {
                    string discountedPackageName = discountPackageNames[i];
                    int index = i + 1;
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => paymentGatewayIAP.PaymantGatewayCall(PaymentGatewayURL, discountedPackageName));
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => coinshopCoinPackTapCount(index));

                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName))
                {
                    string discountedPackageName = discountPackageNames[i];
                    int index = i + 1;
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => paymentGatewayIAP.PaymantGatewayCall(PaymentGatewayURL, discountedPackageName));
                    brandNewShopItems[i].transform.Find("BuyButton").GetComponent<Button>().onClick.AddListener(() => coinshopCoinPackTapCount(index));
                }
                // A countdown already running for this slot keeps its own remaining time, so a new
                // discountEndInSeconds is ignored until it finishes. Slots 6 and above would
                // throw, because the flag array has six entries.
                if (!timerIsRunning[i])
                {
                    timerIsRunning[i] = true;
                    // ulong.Parse throws on negative, fractional or non-numeric strings.
                    ulong time = ulong.Parse(discountEndInSeconds[i]);

                    StartCoroutine(BrandNewShopDiscountCountDown(time, brandNewShopItems[i].transform.Find("TimerBackgroundImage").Find("TimerText").GetComponent<RTLTextMeshPro>(), i, discountPackageNames[i]));
                }

            }
            // The badge and stamp images are set on every call, both on and off, so values from a
            // previous call never carry over.
            if (isPopular[i])
            {
                brandNewShopItems[i].transform.Find("MostPopularImage").gameObject.SetActive(true);
            }
            else
            {
                brandNewShopItems[i].transform.Find("MostPopularImage").gameObject.SetActive(false);
            }

            if (isBestValue[i])
            {
                brandNewShopItems[i].transform.Find("BestValueImage").gameObject.SetActive(true);
            }
            else
            {
                brandNewShopItems[i].transform.Find("BestValueImage").gameObject.SetActive(false);
            }

            if (hasBadgeValue[i])
            {
                brandNewShopItems[i].transform.Find("ValueBadgeImage").gameObject.SetActive(true);
                // The badge text is the passed value followed by a percent sign, so "20" is shown
                // as "20%".
                brandNewShopItems[i].transform.Find("ValueBadgeImage").Find("ValueText").GetComponent<RTLTextMeshPro>().text = badgeValue[i] + "%";
                LocalizationSystem.instance.SetLocalizedFont(brandNewShopItems[i].transform.Find("ValueBadgeImage").Find("ValueText").GetComponent<RTLTextMeshPro>(), null);
            }
            else
            {
                brandNewShopItems[i].transform.Find("ValueBadgeImage").gameObject.SetActive(false);

            }

            if (noAds[i])
            {
                brandNewShopItems[i].transform.Find("NoAdStampImage").gameObject.SetActive(true);
            }
            else
            {
                brandNewShopItems[i].transform.Find("NoAdStampImage").gameObject.SetActive(false);

            }

        }

    }
    /// <summary>
    /// Sends one design event named from packId; for example 3 gives "coinshop_coinPack3TapCount".
    /// GameAnalytics always receives it, Flurry only in release builds, and Firebase only in
    /// release builds where PrepareMainMenu.CanUseFireBase is set.
    /// </summary>
    public void coinshopCoinPackTapCount(int packId)
    {
        GameAnalytics.NewDesignEvent("coinshop_coinPack" + packId.ToString() + "TapCount");
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            FirebaseAnalytics.LogEvent("coinshop_coinPack" + packId.ToString() + "TapCount");

        }
        if (WebSocketTest.IsRelease)
        {
            FlurrySDK.Flurry.LogEvent("coinshop_coinPack" + packId.ToString() + "TapCount");

        }
    }

    /// <summary>
    /// Only the new coin shop object is activated; oldCoinShopGameObject is not touched here.
    /// </summary>
    public void OpenProperShop()
    {

       
            brandNewCoinShopGameObject.SetActive(true);

        
    }

    // Start is called before the first frame update
    void Start()
    {
        // InAppStore and Purchaser are both taken from the object tagged "IAP". The Buy lambdas
        // read these fields when clicked, so the lookups must succeed before any purchase button
        // is used.
        inAppStore = GameObject.FindGameObjectWithTag("IAP").GetComponent<InAppStore>();
        paymentGatewayIAP = GameObject.FindGameObjectWithTag("PaymentGateway").GetComponent<PaymentGatewayIAP>();
        purchaser = GameObject.FindGameObjectWithTag("IAP").GetComponent<Purchaser>();
        // Must be allocated before SetBrandNewCoinShopItemsInfo reaches a discounted tile, because
        // the running-flag check indexes this array.
        timerIsRunning = new bool[6];
    }

}
