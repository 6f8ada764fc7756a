/*
 * Validates a store purchase with the game server and reports the result. CheckPurchaseFromServer
 * stores the purchase and callback in fields, saves a purchase token in the player data, and sends
 * a check command that depends on the market. The server's reply arrives later through
 * CheckPurchaseAnswer or CheckOnStartSpinnerPurchaseAnswer, and both read those same fields, so
 * starting a new check replaces what an earlier pending reply would see. On a valid reply whose
 * verified count is below two, the saved token is cleared and the purchase is reported to several
 * analytics services. The stored callback is then invoked, or, when there is none, the sibling
 * InAppStore dialogs are switched directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.SceneManagement;
/// <summary>
/// base on purchase sransaction do the correct call back and validate the
/// purchase with back end.
/// </summary>
public class CheckIABValidate : MonoBehaviour
{

    /// <summary>
    /// The purchase being checked. It is kept so the later server reply can read its product id for
    /// analytics, and only CheckPurchaseFromServer assigns it.
    /// </summary>
    private PurchaseIAP _currentPurchase;
    /// <summary>
    /// Receives (valid, message). When CheckPurchaseFromServer was given a null callback this is
    /// null, and the answer handlers then drive the InAppStore dialogs themselves instead of
    /// calling back.
    /// </summary>
    private Action<bool, string> _callback;

    /// <summary>
    /// Only sends the request and returns before any verdict exists. The verdict comes later
    /// through CheckPurchaseAnswer, which reads _currentPurchase and _callback as set here.
    /// </summary>
    public void CheckPurchaseFromServer(PurchaseIAP purchase, Action<bool, string> mCallback)
    {

        // On a null purchase the fields are left as they were, so a reply that is still pending
        // keeps referring to the previous purchase and callback.
        if (purchase == null)
        {
            if (mCallback != null)
            {
                mCallback(false, "purchase is null");
            }
            return;

        }
        // Both fields are set before anything is sent, so that the answer handlers, which run on a
        // later message, see this purchase and this callback.
        _currentPurchase = purchase;
        _callback = mCallback;


        try
        {
            Debug.Log("productId " + _currentPurchase.productId + " orderId " + _currentPurchase.orderId + "market " + WebSocketTest.CurrentMarketName);


            // The token identifies the purchase differently per market. Global Google Play pairs
            // the product id with the store's purchase token, and every other market pairs it with
            // the order id.
            PurchaseToken purchaseToken;
            if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
            {
                purchaseToken = new PurchaseToken(_currentPurchase.productId, _currentPurchase.purchaseToken);

            }
            else
            {
                purchaseToken = new PurchaseToken(_currentPurchase.productId, _currentPurchase.orderId);

            }
            // The coin balance before paying is logged only when the main scene is active and only
            // in release builds; the balance comes from the PrepareMainMenu on the object tagged
            // MainMenuInfo. The Firebase copy also needs CanUseFireBase.
            if (SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName))
            {
                if (PrepareMainMenu.CanUseFireBase)
                    if (WebSocketTest.IsRelease)
                    {
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("coinValueBeforePay", "value", GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>().getCurrentCoinNumberSegment());
                    }
                if (WebSocketTest.IsRelease)
                {
                    var flurryParameters = new Dictionary<string, string> { };
                    flurryParameters.Add("value", GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>().getCurrentCoinNumberSegment() + "");
                    FlurrySDK.Flurry.LogEvent("coinValueBeforePay", flurryParameters);

                }

            }

            // The token is written to the saved player data before the request is sent, so it
            // outlasts the app being closed before the reply arrives. CheckPurchaseAnswer clears
            // it after a valid reply that passes its checks.
            BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
            backgammonJsonData.LastPurchaseToken = purchaseToken;
            GameData.SaveJson(backgammonJsonData);
            // Each market gets its own command. Global Google Play sends the purchase token
            // through CheckInappPurchase, while the other three send the order id with a market
            // label. A market matching none of the four sends nothing, so no reply comes and the
            // callback is not invoked.
            if (WebSocketTest.CurrentMarketName == WebSocketTest.CafeBazaarMarketName)
            {
                SendWsCommand.CheckPurchase(_currentPurchase.productId, _currentPurchase.orderId, "cafebazaar");
            }
            else if (WebSocketTest.CurrentMarketName == WebSocketTest.GooglePlayMarketName)
            {

                SendWsCommand.CheckPurchase(_currentPurchase.productId, _currentPurchase.orderId, "google");
            }
            else if (WebSocketTest.CurrentMarketName == WebSocketTest.GlobalGooglePlayMarketName)
            {
                SendWsCommand.CheckInappPurchase(_currentPurchase.productId, _currentPurchase.purchaseToken, WebSocketTest.GlobalGooglePlayMarketName);
            }
            else if (WebSocketTest.CurrentMarketName == WebSocketTest.MyketMarketName)
            {

                SendWsCommand.CheckPurchase(_currentPurchase.productId, _currentPurchase.orderId, "myket");
            }


        }
        catch
        {
            // An exception anywhere in the block, such as a missing tagged object while logging,
            // reports failure through the stored callback. It uses the same message as the failure
            // case of CallBackCallForSpinner.
            _callback(false, "error requesting access code");
        }
    }

    /// <summary>
    /// Turns a plain success flag into the stored (valid, message) callback with fixed messages.
    /// When no callback is stored it only prints.
    /// </summary>
    public void CallBackCallForSpinner(bool success)
    {
        DebugPrint.print("CallBackCallForSpinner " + success.ToString());
        if (_callback != null)
        {
            if (success)
            {
                _callback(true, "purchase is valid");
            }
            else
            {
                _callback(false, "error requesting access code");
            }
        }
    }
    /// <summary>
    /// Handles the server's reply to a purchase check. "result" counts as valid only when its text,
    /// lowercased, is "true"; any other value takes the failure branch at the end.
    /// </summary>
    public void CheckPurchaseAnswer(JsonData jsonData)
    {
        if (jsonData["result"].ToString().ToLower() == "true")
        {
            int verifiedCount;
            // Text that does not parse leaves verifiedCount at 0, which is treated like a first
            // verification. A count of 2 or more skips the token clearing and all analytics, but
            // it still reaches the success handling below.
            int.TryParse(jsonData["verifiedCount"].ToString(),out verifiedCount);
            if (verifiedCount < 2)
            {
                // The token is cleared only inside the branch that excludes the two listed player
                // ids, so for those ids LastPurchaseToken stays saved.
                BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
                //if is test user then don't log source , spend,  purchase in analytics
                if (!backgammonJsonData.PlayerId.Equals("6139960726456424") && !backgammonJsonData.PlayerId.Equals("1548341168324310"))
                {

                    DebugPrint.print("CheckPurchaseAnswer specialoffer");
                    backgammonJsonData.LastPurchaseToken = null;
                    GameData.SaveJson(backgammonJsonData);
                    // coin must be integer text for int.Parse. price is kept as text and parsed
                    // later, once as a double and in the scene branches as an int.
                    int coin = int.Parse(jsonData["coin"].ToString());
                    string isSpecialOffer = jsonData["isSpecialOffer"].ToString().ToLower();
                    string offerSegment = jsonData["offerSegment"].ToString();
                    string price = jsonData["price"].ToString();
                    DebugPrint.print("CheckPurchaseAnswer coin" + coin);
                    // Every market except global Google Play is labelled USD and global Google
                    // Play is labelled EUR. The label is stored in PrepareCoinShop, where the code
                    // below reads it back.
                    if (!(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName)))
                    {

                        PrepareCoinShop.CurrencyCodeForAnalytics = "USD";

                    }
                    else
                    {
                        PrepareCoinShop.CurrencyCodeForAnalytics = "EUR";
                    }

                    // The resource event is sent to GameAnalytics in every build, while the
                    // Firebase, Flurry and Amplitude reports below are release-only.
                    GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, AnalyticEvents.GameCurrency, coin, "IAP", _currentPurchase.productId);

                    if (PrepareMainMenu.CanUseFireBase)
                        if (WebSocketTest.IsRelease)
                        {
                            
                            Firebase.Analytics.FirebaseAnalytics.LogEvent(
                            Firebase.Analytics.FirebaseAnalytics.EventEarnVirtualCurrency,
                            Firebase.Analytics.FirebaseAnalytics.ParameterVirtualCurrencyName, coin);
                            // For Firebase a USD label is sent as IRR, so on any non-global market
                            // Firebase receives IRR while Flurry, Amplitude and GameAnalytics
                            // receive USD; EUR is passed through unchanged. The product id is used
                            // as the transaction id.
                            Firebase.Analytics.Parameter[] purchaseParameters = {
                            new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterCurrency, PrepareCoinShop.CurrencyCodeForAnalytics.Equals("USD")?"IRR":
                            PrepareCoinShop.CurrencyCodeForAnalytics),
                            // Convert the string value to the double.
                            new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterValue, Double.Parse(price)),
                            new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterTransactionId, _currentPurchase.productId),
                            };
                            Firebase.Analytics.FirebaseAnalytics.LogEvent(
                            Firebase.Analytics.FirebaseAnalytics.EventEcommercePurchase,
                            purchaseParameters);

                        }
                    if (WebSocketTest.IsRelease)
                    {
                        var flurryParameters = new Dictionary<string, string> { };
                        flurryParameters.Add("value", coin + "");
                        flurryParameters.Add("currency", PrepareCoinShop.CurrencyCodeForAnalytics);
                        FlurrySDK.Flurry.LogEvent("SourceCoin", flurryParameters);
                        // eventProperties here is local to this release block; the scene branches
                        // below declare their own dictionaries.
                        Dictionary<string, object> eventProperties = new Dictionary<string, object>
            {
                { "coin", coin + "" }
            };

                        // The revenue is logged with quantity 1 and price parsed as a double. Its
                        // type name is "purchase" followed by the currency label, for example
                        // "purchaseUSD".
                        PrepareAmplitude.Amplitude.logRevenue(_currentPurchase.productId, 1, Double.Parse(price), null, null, "purchase" + PrepareCoinShop.CurrencyCodeForAnalytics, eventProperties);




                    }

                    // The business and payment events depend on the active scene: "Store" in the
                    // main scene, "InGameStore" in the game scene, and none at all in any other
                    // scene. Both branches parse price as an int, so here it must be whole-number
                    // text.
                    bool Is_MainScene = SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName);
                    bool Is_GameScene = SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName);
                    if (Is_MainScene)
                    {

                        GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(PrepareCoinShop.CurrencyCodeForAnalytics, int.Parse(price), "IAP", _currentPurchase.productId, "Store");
                        FlurrySDK.Flurry.LogPayment(_currentPurchase.productId, _currentPurchase.productId, coin, int.Parse(price), PrepareCoinShop.CurrencyCodeForAnalytics, null, null);
                        Dictionary<string, object> eventProperties = new Dictionary<string, object>();
                        eventProperties.Add("productId", _currentPurchase.productId);
                        eventProperties.Add("coin", coin + "");
                        eventProperties.Add("price", price);
                        eventProperties.Add("currency", PrepareCoinShop.CurrencyCodeForAnalytics);
                        AppMetrica.Instance.ReportEvent("IAP", eventProperties);
                    }
                    else if (Is_GameScene)
                    {
                        // In the game scene the purchase also counts as agmCoinPackBuySuccess,
                        // which pairs with the agmCoinPackBuy event logged by
                        // InAppStore.InGamePurchaseProductAction.
                        GameAnalyticsSDK.GameAnalytics.NewBusinessEvent(PrepareCoinShop.CurrencyCodeForAnalytics, int.Parse(price), "IAP", _currentPurchase.productId, "InGameStore");
                        FlurrySDK.Flurry.LogPayment(_currentPurchase.productId, _currentPurchase.productId, coin, int.Parse(price), PrepareCoinShop.CurrencyCodeForAnalytics, null, null);
                        Dictionary<string, object> eventProperties = new Dictionary<string, object>();
                        eventProperties.Add("productId", _currentPurchase.productId);
                        eventProperties.Add("coin", coin + "");
                        eventProperties.Add("price", price);
                        eventProperties.Add("currency", PrepareCoinShop.CurrencyCodeForAnalytics);
                        AppMetrica.Instance.ReportEvent("IAP", eventProperties);

                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("agmCoinPackBuySuccess");

                        if (PrepareMainMenu.CanUseFireBase)
                            if (WebSocketTest.IsRelease)
                            {
                                Firebase.Analytics.FirebaseAnalytics.LogEvent("agmCoinPackBuySuccess");
                            }

                        if (WebSocketTest.IsRelease)
                        {

                            FlurrySDK.Flurry.LogEvent("agmCoinPackBuySuccess");
                        }
                    }



                    // The per-pack counters cover only the six listed product ids, and any other
                    // id logs no counter. An isSpecialOffer value other than "true" or "false"
                    // logs neither the pack counters nor the offer events.
                    if (isSpecialOffer.Equals("false"))
                    {
                        switch (_currentPurchase.productId)
                        {

                            case "ShopCoinPack6":
                                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("coinshop_ShopCoinPack6PurchaseCount");
                                break;
                            case "ShopCoinPack5":
                                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("coinshop_ShopCoinPack5PurchaseCount");
                                break;
                            case "ShopCoinPack4":
                                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("coinshop_ShopCoinPack4PurchaseCount");
                                break;
                            case "ShopCoinPack3":
                                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("coinshop_ShopCoinPack3PurchaseCount");
                                break;
                            case "ShopCoinPack2":
                                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("coinshop_ShopCoinPack2PurchaseCount");
                                break;
                            case "ShopCoinPack1":
                                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("coinshop_ShopCoinPack1PurchaseCount");
                                break;

                        }


                    }
                    if (isSpecialOffer.Equals("true"))
                    {
                        // The offer event name is built from the segment text, so segment "3"
                        // gives "offer_segment3_purchased". The same name goes to GameAnalytics,
                        // Firebase and Flurry.
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("offer_segment" + offerSegment + "_purchased");
                        if (PrepareMainMenu.CanUseFireBase)
                            if (WebSocketTest.IsRelease)
                            {
                                Firebase.Analytics.Parameter[] purchaseParameters = {
    new Firebase.Analytics.Parameter("product_name", _currentPurchase.productId),
    new Firebase.Analytics.Parameter("coin_value", coin+""),
                            new Firebase.Analytics.Parameter("currentPrice", price),
                            };
                                Firebase.Analytics.FirebaseAnalytics.LogEvent("offer_segment" + offerSegment + "_purchased", purchaseParameters);

                            }
                        if (WebSocketTest.IsRelease)
                        {
                            var flurryParameters = new Dictionary<string, string> { };
                            flurryParameters.Add("product_name", _currentPurchase.productId);
                            flurryParameters.Add("coin_value", coin + "");
                            flurryParameters.Add("currentPrice", price);
                            FlurrySDK.Flurry.LogEvent("offer_segment" + offerSegment + "_purchased", flurryParameters);
                        }
                        // The place comes from the SpecialOfferController on the object tagged
                        // SpecialOfferController, and it is logged in both GameAnalytics
                        // "offer_PurchasedPlace:<place>" form and as an event parameter.
                        String place = GameObject.FindGameObjectWithTag("SpecialOfferController").GetComponent<SpecialOfferController>().GetActiveSpecialOfferPlaceForPurchase();
                        DebugPrint.print("specialoffer GetActiveSpecialOfferPlaceForPurchase " + place);

                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("offer_PurchasedPlace:" + place);
                        if (PrepareMainMenu.CanUseFireBase)
                            if (WebSocketTest.IsRelease)
                            {
                                Firebase.Analytics.FirebaseAnalytics.LogEvent("offer_PurchasedPlace", "place", place);

                            }
                        if (WebSocketTest.IsRelease)
                        {
                            var flurryParameters = new Dictionary<string, string> { };
                            flurryParameters.Add("place", place);
                            FlurrySDK.Flurry.LogEvent("offer_PurchasedPlace", flurryParameters);

                        }

                    }



                    // The purchase-count and time events go to GameAnalytics in every build, and
                    // their Firebase and Flurry copies go only in release builds.
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("allPacksPurchaseCount");

                    // The day is sent as the DayOfWeek number, Sunday 0 through Saturday 6, and
                    // the hour is 0 to 23 in local time. Flurry below receives the day's name
                    // instead, for example "Friday".
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("purchaseDay", (float)DateTime.Now.DayOfWeek);
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("purchaseHour", DateTime.Now.Hour);
                    if (PrepareMainMenu.CanUseFireBase)
                        if (WebSocketTest.IsRelease)
                        {
                            // Both values are logged under the same event name "purchaseDay", each
                            // with its own parameter name.
                            Firebase.Analytics.FirebaseAnalytics.LogEvent("purchaseDay", "DayOfWeek", (int)DateTime.Now.DayOfWeek);
                            Firebase.Analytics.FirebaseAnalytics.LogEvent("purchaseDay", "Hour", DateTime.Now.Hour);
                            Firebase.Analytics.FirebaseAnalytics.LogEvent("allPacksPurchaseCount");
                            if (isSpecialOffer.Equals("false"))
                            {
                                switch (_currentPurchase.productId)
                                {

                                    case "ShopCoinPack6":
                                        Firebase.Analytics.FirebaseAnalytics.LogEvent("coinshop_ShopCoinPack6PurchaseCount");
                                        break;
                                    case "ShopCoinPack5":
                                        Firebase.Analytics.FirebaseAnalytics.LogEvent("coinshop_ShopCoinPack5PurchaseCount");
                                        break;
                                    case "ShopCoinPack4":
                                        Firebase.Analytics.FirebaseAnalytics.LogEvent("coinshop_ShopCoinPack4PurchaseCount");
                                        break;
                                    case "ShopCoinPack3":
                                        Firebase.Analytics.FirebaseAnalytics.LogEvent("coinshop_ShopCoinPack3PurchaseCount");
                                        break;
                                    case "ShopCoinPack2":
                                        Firebase.Analytics.FirebaseAnalytics.LogEvent("coinshop_ShopCoinPack2PurchaseCount");
                                        break;
                                    case "ShopCoinPack1":
                                        Firebase.Analytics.FirebaseAnalytics.LogEvent("coinshop_ShopCoinPack1PurchaseCount");
                                        break;

                                }


                            }
                        }
                    if (WebSocketTest.IsRelease)
                    {
                        if (isSpecialOffer.Equals("false"))
                        {
                            switch (_currentPurchase.productId)
                            {

                                case "ShopCoinPack6":
                                    FlurrySDK.Flurry.LogEvent("coinshop_ShopCoinPack6PurchaseCount");
                                    break;
                                case "ShopCoinPack5":
                                    FlurrySDK.Flurry.LogEvent("coinshop_ShopCoinPack5PurchaseCount");
                                    break;
                                case "ShopCoinPack4":
                                    FlurrySDK.Flurry.LogEvent("coinshop_ShopCoinPack4PurchaseCount");
                                    break;
                                case "ShopCoinPack3":
                                    FlurrySDK.Flurry.LogEvent("coinshop_ShopCoinPack3PurchaseCount");
                                    break;
                                case "ShopCoinPack2":
                                    FlurrySDK.Flurry.LogEvent("coinshop_ShopCoinPack2PurchaseCount");
                                    break;
                                case "ShopCoinPack1":
                                    FlurrySDK.Flurry.LogEvent("coinshop_ShopCoinPack1PurchaseCount");
                                    break;

                            }


                        }
                        FlurrySDK.Flurry.LogEvent("allPacksPurchaseCount");
                        var flurryParameters = new Dictionary<string, string> { };
                        flurryParameters.Add("Day of week", DateTime.Now.DayOfWeek + "");
                        flurryParameters.Add("Hour", DateTime.Now.Hour + "");
                        FlurrySDK.Flurry.LogEvent("purchaseDay", flurryParameters);

                    }
                }


            }
            // Reached for every valid result, whatever the verified count. With a callback, the
            // caller decides what follows, for example InAppStore.onPurchaseValidated grants and
            // consumes the product. Without one, this method shows the same success dialog and
            // requests the profile itself, but does not consume the product.
            if (_callback != null)
            {
                DebugPrint.print("_callback is not null");
                _callback(true, "purchase is valid");
            }
            else
            {
                GetComponent<InAppStore>().SetSuccessPopUpStatusText(LocalizationSystem.instance.GetLocalizedText("purchase_popup_success"));
                GetComponent<InAppStore>().SuccessDialog.SetActive(true);
                GetComponent<InAppStore>().LoadingDialog.SetActive(false);
                SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
                DebugPrint.print("else for CheckPurchaseAnswer");
            }

        }
        else
        {

            // An invalid result either goes to the callback or, when there is none, shows the
            // error dialog and hides loading on the sibling InAppStore.
            if (_callback != null)
            {
                _callback(false, "purchase is not valid");
            }
            else
            {
                GetComponent<InAppStore>().ErrorDialog.SetActive(true);
                GetComponent<InAppStore>().LoadingDialog.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Handles the reply to a spinner purchase check. On success it clears LastSpinnerPurchaseToken
    /// rather than LastPurchaseToken, logs no analytics, and hides loading on the InAppStore found
    /// by tag "IAP" instead of on the sibling component.
    /// </summary>
    public void CheckOnStartSpinnerPurchaseAnswer(JsonData jsonData)
    {
        if (jsonData["result"].ToString().ToLower() == "true")
        {
            BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
            backgammonJsonData.LastSpinnerPurchaseToken = null;
            GameData.SaveJson(backgammonJsonData);
            GameObject.FindGameObjectWithTag("IAP").GetComponent<InAppStore>().LoadingDialog.SetActive(false);

            // With no stored callback a valid reply does nothing more than clear the token and
            // hide loading; no success dialog is shown.
            if (_callback != null)
            {
                _callback(true, "purchase is valid");
            }


        }
        else
        {
            if (_callback != null)
            {
                _callback(false, "purchase is not valid");
            }
            else
            {
                GetComponent<InAppStore>().ErrorDialog.SetActive(true);
                GetComponent<InAppStore>().LoadingDialog.SetActive(false);
            }

        }
    }
}
