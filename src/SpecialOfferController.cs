/*
 * Holds one special offer at a time, persists it as JSON in PlayerPrefs, decides when the server
 * should be told to start it, and fills up to three on-screen presentations with prices, bundle
 * contents, countdowns and purchase handlers. Offer data arrives through SetSpecialOfferData,
 * which stores it in the static model and derives a show-time rule type and threshold.
 * CheckForShowSpecialOfferEvent later compares that rule with the starve count, level, match count
 * or session number, and sends a start command when it matches. Before anything is displayed,
 * InitRefrenceToUIElements must locate the tagged popup, main-scene box and shop item and hide
 * their bundle variants. SetSpecialPacksInUI then writes the texts, starts one countdown coroutine
 * per display and wires the buy buttons according to the current market. The model and show-time
 * fields are static, so they survive scene changes and are shared by every instance of the
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RTLTMPro;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Events;

/// <summary>
/// Component placed in a scene. Start must run before any timer starts, because it resolves the
/// store, payment, asset-bundle and sprite-download components by tag and allocates the timer
/// flags. Other code reads the shared offer through GetSpecialOfferModelDataInstance.
/// </summary>
public class SpecialOfferController : MonoBehaviour
{
    /// <summary>
    /// Compared with the show-time value by the two starve rules in CheckForShowSpecialOfferEvent;
    /// this class reads it but never changes it.
    /// </summary>
    public static int currentSessionStarveCount;
    /// <summary>
    /// Part of the offer's ShowTime before the first underscore, for example "level" from
    /// "level_5". Null means no rule is armed, and CheckForShowSpecialOfferEvent then returns false
    /// at once.
    /// </summary>
    public static string currentSpecialOfferShowTimeType;
    /// <summary>
    /// Number after the first underscore of ShowTime, 5 for "level_5". It is reset to 0 together
    /// with the type when an offer is removed.
    /// </summary>
    public static int currentSpecialOfferShowTimeValue;
    /// <summary>
    /// One flag per SpecialOfferAssetType value, indexed by the enum's integer value. A flag is set
    /// while that display's countdown coroutine runs, so a second start request for the same
    /// display is ignored; Start allocates four slots, one per enum member.
    /// </summary>
    bool[] timerIsRunningArray;

    /// <summary>
    /// The single current offer, shared across instances and scenes. SaveSpecialOfferDataJson
    /// writes it, LoadSpecialOfferDataJson reloads it from PlayerPrefs, and the drop, clear and
    /// remove methods set it to null.
    /// </summary>
    private static SpecialPackModel _specialPackModel;
    /// <summary>
    /// The store components below are resolved by tag in Start. Which one a buy button calls
    /// depends on WebSocketTest.CurrentMarketName at the moment SetSpecialPacksInUI wires the
    /// buttons.
    /// </summary>
    InAppStore inAppStore;
    PaymentGatewayIAP paymentGatewayIAP;
    /// <summary>
    /// Component fetched from the object tagged "AssetBundle". It receives present-offer analytics
    /// events, and HideAllSpecialOffers clears its SpecialOfferCoroutine reference.
    /// </summary>
    AssetBundle assetBundle;
    Purchaser purchaser;
    /// <summary>
    /// Loads avatar sprites into the bundle images, using the URL and version looked up for each
    /// avatar id.
    /// </summary>
    SpriteDownloadController spriteDownloadController;
    /// <summary>
    /// The three field groups below match the three places the offer can appear: the whole-game
    /// popup, the shop item and the main-scene box. InitRefrenceToUIElements fills each group by
    /// walking named children under a tagged object, and a group stays null when its tag is not
    /// found.
    /// </summary>
    [Header("Special Offer pop up In MainScene elements")]
    RTLTextMeshPro _popupDiscountPercentText;
    RTLTextMeshPro _popupTimerText;
    RTLTextMeshPro _popupCoinNumberText;
    RTLTextMeshPro _popupDicountedPriceText;
    RTLTextMeshPro _popupPriceBeforeDicountText;
    RTLTextMeshPro _popupBundleText;
    GameObject _popupStickerItemsGameObject;
    GameObject _popupStickerSingleItemGameObject;
    GameObject _popupStickerDoubleItemGameObject;
    RTLTextMeshPro _popupSingleStickerBundleText;
    RTLTextMeshPro _popupTwoStickerBundle1Text;
    RTLTextMeshPro _popupTwoStickerBundle2Text;
    GameObject _popupAvatarItemsGameObject;
    GameObject _popupAvatarSingleItemGameObject;
    GameObject _popupAvatarDoubleItemGameObject;
    Image _popupSingleAvatarBundleImage;
    Image _popupTwoAvatarBundle1Image;
    Image _popupTwoAvatarBundle2Image;
    GameObject _popupAreYouSurePopupGameObject;
    Button _popupCloseButton;
    Button _popupBuyButton;
    GameObject _popupGameObject;
    [Header("Special Offer item In Shop elements")]
    RTLTextMeshPro _shopItemDiscounPercentText;
    RTLTextMeshPro _shopItemTimerText;
    RTLTextMeshPro _shopItemCoinNumberText;
    RTLTextMeshPro _shopItemDicountedPriceText;
    RTLTextMeshPro _shopItemPriceBeforeDicountText;
    RTLTextMeshPro _shopItemBundleText;
    GameObject _shopItemStickerItemsGameObject;
    GameObject _shopItemStickerSingleItemGameObject;
    GameObject _shopItemStickerDoubleItemGameObject;
    RTLTextMeshPro _shopItemSingleStickerBundleText;
    RTLTextMeshPro _shopItemTwoStickerBundle1Text;
    RTLTextMeshPro _shopItemTwoStickerBundle2Text;
    GameObject _shopItemAvatarItemsGameObject;
    GameObject _shopItemAvatarSingleItemGameObject;
    GameObject _shopItemAvatarDoubleItemGameObject;
    Image _shopItemSingleAvatarBundleImage;
    Image _shopItemTwoAvatarBundle1Image;
    Image _shopItemTwoAvatarBundle2Image;
    Button _shopItemBuyButton;
    [Header("Special Offer Box elements")]
    RTLTextMeshPro _mainSceneBoxDiscounPercentText;
    RTLTextMeshPro _mainSceneBoxTimerText;
    RTLTextMeshPro _mainSceneBoxCoinNumberText;
    RTLTextMeshPro _mainSceneBoxDicountedPriceText;
    RTLTextMeshPro _mainSceneBoxPriceBeforeDicountText;
    RTLTextMeshPro _mainSceneBoxLabelTitleText;
    RTLTextMeshPro _mainSceneBoxLabelTimerText;
    RTLTextMeshPro _mainSceneBoxBundleText;
    GameObject _mainSceneBoxStickerItemsGameObject;
    GameObject _mainSceneBoxStickerSingleItemGameObject;
    GameObject _mainSceneBoxStickerDoubleItemGameObject;
    RTLTextMeshPro _mainSceneBoxSingleStickerBundleText;
    RTLTextMeshPro _mainSceneBoxTwoStickerBundle1Text;
    RTLTextMeshPro _mainSceneBoxTwoStickerBundle2Text;
    GameObject _mainSceneBoxAvatarItemsGameObject;
    GameObject _mainSceneBoxAvatarSingleItemGameObject;
    GameObject _mainSceneBoxAvatarDoubleItemGameObject;
    Image _mainSceneBoxSingleAvatarBundleImage;
    Image _mainSceneBoxTwoAvatarBundle1Image;
    Image _mainSceneBoxTwoAvatarBundle2Image;
    Button _mainSceneBoxBuyButton;
    Button _mainSceneBoxOpenPopupButton;
    Button _mainSceneBoxOpenPopupFromLabelButton;
    Button _mainSceneBoxClosePopupButton;
    Button _mainSceneBoxAreYouSurePopupYesButton;
    GameObject _mainSceneBoxAreYouSurePopupGameObject;
    GameObject _specialPackPopupGameObject;
    GameObject _mainSceneBoxSpecialPackPopupGameObject;
    Transform _specialPackInShopItemTransform;

    [HideInInspector] public bool rematchButtonOnClickTriggered = false;
    /// <summary>
    /// Last object tagged "Vitrin" seen by the hide and show methods. FindGameObjectWithTag only
    /// finds active objects, so once the object is hidden the show method can reach it only through
    /// this cached reference.
    /// </summary>
    GameObject anotherVitrinInSceneReference;
    /// <summary>
    /// All values arrive as strings and are stored as they are. Numeric values are parsed only
    /// where they are used, so a malformed ShowTime fails in the show-time parsing below and a
    /// malformed TimeRemained fails later in CheckForShowSpecialOfferEvent.
    /// </summary>
    public void SetSpecialOfferData(string offerId, string currentOffer, string productName, string showTime, string initPrice,
        string currentPrice, string discountPercent, string timeRemained, string offerType, string coinValue,
        string bundleText, string bundleType, string[] bundleIds, string sureToCloseOffer, string assetIndex, string notifEnabled, string boxLabelText)
    {
        // Because && binds tighter than ||, the stored model is replaced when there is none, when
        // it has no id, or when the incoming id differs and the stored offer has not started. The
        // same id, or a different id while the stored offer has started, leaves the stored model
        // untouched.
        if (_specialPackModel == null || _specialPackModel.OfferId == null || !_specialPackModel.OfferId.Equals(offerId) &&
            !_specialPackModel.Started)
        {
            // A null id is stored as "0", so the saved model carries an id for the comparison
            // above on the next call.
            if (offerId == null)
                offerId = "0";
            // Saving also assigns the static model, so the show-time fields below and any later
            // check see the new offer immediately.
            SaveSpecialOfferDataJson(new SpecialPackModel(offerId, currentOffer, productName, showTime, initPrice,
            currentPrice, discountPercent, timeRemained, offerType, coinValue, bundleText, bundleType, bundleIds, sureToCloseOffer, assetIndex, notifEnabled, boxLabelText));
            // Save Special Pack Conditions.
            currentSpecialOfferShowTimeType = GetSpecialOfferShowTimeType(showTime);
            // Example: showTime "match_10" gives type "match" and value 10. A ShowTime with no
            // underscore, or with a non-numeric part after it, throws here before the value is
            // assigned, and the model has already been saved.
            currentSpecialOfferShowTimeValue = GetSpecialOfferShowTimeValue(showTime);
        }
        else if(currentSpecialOfferShowTimeType == null)
        {
            // Reached when the stored model is kept but the static rule has not been set in this
            // run, as happens when Start restores a saved offer. The rule is rebuilt from the
            // stored ShowTime, not the incoming one.
            currentSpecialOfferShowTimeType = GetSpecialOfferShowTimeType(_specialPackModel.ShowTime);
            currentSpecialOfferShowTimeValue = GetSpecialOfferShowTimeValue(_specialPackModel.ShowTime);
        }
    }

    /// <summary>
    /// Returns true only after it has sent a start command for the current offer. When
    /// fromRematchButton is true, only the two starve rules are checked, because every level, match
    /// and session branch requires it to be false. The types with an extra trailing e ("starvee",
    /// "levele", "matche", "sessione") fire only when the counter equals the threshold; the plain
    /// types fire once the counter reaches or passes it.
    /// </summary>
    public bool CheckForShowSpecialOfferEvent(bool fromRematchButton = false)
    {
        // SetSpecialOfferData sets the type and the model together, so a non-null type is taken to
        // mean that the model read below is present.
        if (currentSpecialOfferShowTimeType != null)
        {
            // The literal "null" is sent when the offer has no bundle ids.
            string bundleArrays = "null";
            // adding id of every bundle to a string with this pattern :
            // id1_id2_...
            if(_specialPackModel.BundleIdsArray != null && _specialPackModel.BundleIdsArray.Length > 0)
            {
                // Only the first two ids are joined. For example, ids {"7", "12", "3"} become
                // "7_12", and a single id "7" stays "7".
                bundleArrays = _specialPackModel.BundleIdsArray[0];
                if (_specialPackModel.BundleIdsArray.Length > 1)
                    bundleArrays += "_" + _specialPackModel.BundleIdsArray[1];
            }
            DebugPrint.print("StartSpecialOffer bundleArrays " + bundleArrays);
            if (currentSpecialOfferShowTimeType.Equals("starvee"))
            {
                // Equality only: with value 3, the offer starts at a starve count of exactly 3,
                // and a check made at 4 does not start it.
                if (currentSessionStarveCount == currentSpecialOfferShowTimeValue)
                {                
                    // TimeRemained is sent twice, once as the stored string and once parsed to
                    // double. A non-numeric value throws during argument evaluation, before
                    // anything is sent.
                    SendWsCommand.StartSpecialOffer(_specialPackModel.OfferId, _specialPackModel.CurrentOfferName, _specialPackModel.ProductName, _specialPackModel.ShowTime, _specialPackModel.TimeRemained, double.Parse(_specialPackModel.TimeRemained), _specialPackModel.InitPrice,
                        _specialPackModel.CurrentPrice, _specialPackModel.DiscountPercent, _specialPackModel.OfferType, _specialPackModel.CoinValue,
                        _specialPackModel.BundleText, _specialPackModel.BundleType, bundleArrays, _specialPackModel.SureToCloseOffer, _specialPackModel.AssetIndex, _specialPackModel.NotifEnabled, _specialPackModel.BoxLabelText);
                    return true;
                }
            }
            else if (currentSpecialOfferShowTimeType.Equals("starve"))
            {
                // The >= comparison lets the offer start at any later check once the threshold is
                // passed. With value 3, counts of 3, 4, 5 and above all fire.
                if (currentSessionStarveCount >= currentSpecialOfferShowTimeValue)
                {
                    SendWsCommand.StartSpecialOffer(_specialPackModel.OfferId, _specialPackModel.CurrentOfferName, _specialPackModel.ProductName, _specialPackModel.ShowTime, _specialPackModel.TimeRemained, double.Parse(_specialPackModel.TimeRemained), _specialPackModel.InitPrice,
                        _specialPackModel.CurrentPrice, _specialPackModel.DiscountPercent, _specialPackModel.OfferType, _specialPackModel.CoinValue,
                        _specialPackModel.BundleText, _specialPackModel.BundleType, bundleArrays, _specialPackModel.SureToCloseOffer, _specialPackModel.AssetIndex, _specialPackModel.NotifEnabled, _specialPackModel.BoxLabelText);
                    return true;
                }
            }
            else if (currentSpecialOfferShowTimeType.Equals("levele")&&!fromRematchButton)
            {
                // The level comes from the profile dictionary filled by the receive side. A
                // missing key or a non-integer value throws instead of returning false.
                if (int.Parse(RecieveWsCommand.ClientProfileInfo["levelNumber"]) == currentSpecialOfferShowTimeValue)
                {
                    SendWsCommand.StartSpecialOffer(_specialPackModel.OfferId, _specialPackModel.CurrentOfferName, _specialPackModel.ProductName, _specialPackModel.ShowTime, _specialPackModel.TimeRemained, double.Parse(_specialPackModel.TimeRemained), _specialPackModel.InitPrice,
                        _specialPackModel.CurrentPrice, _specialPackModel.DiscountPercent, _specialPackModel.OfferType, _specialPackModel.CoinValue,
                        _specialPackModel.BundleText, _specialPackModel.BundleType, bundleArrays, _specialPackModel.SureToCloseOffer, _specialPackModel.AssetIndex, _specialPackModel.NotifEnabled, _specialPackModel.BoxLabelText);
                    return true;
                }
            }
            else if (currentSpecialOfferShowTimeType.Equals("level")&&!fromRematchButton)
            {
                // Fires for any level at or above the threshold, but only on calls not made from
                // the rematch button.
                if (int.Parse(RecieveWsCommand.ClientProfileInfo["levelNumber"]) >= currentSpecialOfferShowTimeValue)
                {
                    SendWsCommand.StartSpecialOffer(_specialPackModel.OfferId, _specialPackModel.CurrentOfferName, _specialPackModel.ProductName, _specialPackModel.ShowTime, _specialPackModel.TimeRemained, double.Parse(_specialPackModel.TimeRemained), _specialPackModel.InitPrice,
                        _specialPackModel.CurrentPrice, _specialPackModel.DiscountPercent, _specialPackModel.OfferType, _specialPackModel.CoinValue,
                        _specialPackModel.BundleText, _specialPackModel.BundleType, bundleArrays, _specialPackModel.SureToCloseOffer, _specialPackModel.AssetIndex, _specialPackModel.NotifEnabled, _specialPackModel.BoxLabelText);
                    return true;
                }
            }
            else if (currentSpecialOfferShowTimeType.Equals("matche") && !fromRematchButton)
            {
                // Same exact-match rule, applied to the profile's match count.
                if (int.Parse(RecieveWsCommand.ClientProfileInfo["matchCount"]) == currentSpecialOfferShowTimeValue)
                {
                    SendWsCommand.StartSpecialOffer(_specialPackModel.OfferId, _specialPackModel.CurrentOfferName, _specialPackModel.ProductName, _specialPackModel.ShowTime, _specialPackModel.TimeRemained, double.Parse(_specialPackModel.TimeRemained), _specialPackModel.InitPrice,
                        _specialPackModel.CurrentPrice, _specialPackModel.DiscountPercent, _specialPackModel.OfferType, _specialPackModel.CoinValue,
                        _specialPackModel.BundleText, _specialPackModel.BundleType, bundleArrays, _specialPackModel.SureToCloseOffer, _specialPackModel.AssetIndex, _specialPackModel.NotifEnabled, _specialPackModel.BoxLabelText);
                    return true;
                }
            }
            else if (currentSpecialOfferShowTimeType.Equals("match") && !fromRematchButton)
            {
                // Threshold form of the match rule: a match count of 10 or more fires when the
                // value is 10.
                if (int.Parse(RecieveWsCommand.ClientProfileInfo["matchCount"]) >= currentSpecialOfferShowTimeValue)
                {
                    SendWsCommand.StartSpecialOffer(_specialPackModel.OfferId, _specialPackModel.CurrentOfferName, _specialPackModel.ProductName, _specialPackModel.ShowTime, _specialPackModel.TimeRemained, double.Parse(_specialPackModel.TimeRemained), _specialPackModel.InitPrice,
                        _specialPackModel.CurrentPrice, _specialPackModel.DiscountPercent, _specialPackModel.OfferType, _specialPackModel.CoinValue,
                        _specialPackModel.BundleText, _specialPackModel.BundleType, bundleArrays, _specialPackModel.SureToCloseOffer, _specialPackModel.AssetIndex, _specialPackModel.NotifEnabled, _specialPackModel.BoxLabelText);
                    return true;
                }
            }
            else if (currentSpecialOfferShowTimeType.Equals("sessione") && !fromRematchButton)
            {
                // The session rules read the session number from the saved player data, not from
                // the server profile.
                var sessionNumber = GameData.GetPlayerDataInstance().SessionNumber;
                DebugPrint.print("session sessionNumber " + sessionNumber.ToString() + " " + currentSpecialOfferShowTimeValue.ToString());
                if (sessionNumber == currentSpecialOfferShowTimeValue)
                {
                    SendWsCommand.StartSpecialOffer(_specialPackModel.OfferId, _specialPackModel.CurrentOfferName, _specialPackModel.ProductName, _specialPackModel.ShowTime, _specialPackModel.TimeRemained, double.Parse(_specialPackModel.TimeRemained), _specialPackModel.InitPrice,
                        _specialPackModel.CurrentPrice, _specialPackModel.DiscountPercent, _specialPackModel.OfferType, _specialPackModel.CoinValue,
                        _specialPackModel.BundleText, _specialPackModel.BundleType, bundleArrays, _specialPackModel.SureToCloseOffer, _specialPackModel.AssetIndex, _specialPackModel.NotifEnabled, _specialPackModel.BoxLabelText);
                    return true;
                }
            }
            else if (currentSpecialOfferShowTimeType.Equals("session") && !fromRematchButton)
            {
                // Threshold form of the session rule; the debug line prints the current session
                // number and the threshold side by side.
                var sessionNumber = GameData.GetPlayerDataInstance().SessionNumber;
                DebugPrint.print("session sessionNumber " + sessionNumber.ToString() + " " + currentSpecialOfferShowTimeValue.ToString());
                if (sessionNumber >= currentSpecialOfferShowTimeValue)
                {
                    SendWsCommand.StartSpecialOffer(_specialPackModel.OfferId, _specialPackModel.CurrentOfferName, _specialPackModel.ProductName, _specialPackModel.ShowTime, _specialPackModel.TimeRemained, double.Parse(_specialPackModel.TimeRemained), _specialPackModel.InitPrice,
                        _specialPackModel.CurrentPrice, _specialPackModel.DiscountPercent, _specialPackModel.OfferType, _specialPackModel.CoinValue,
                        _specialPackModel.BundleText, _specialPackModel.BundleType, bundleArrays, _specialPackModel.SureToCloseOffer, _specialPackModel.AssetIndex, _specialPackModel.NotifEnabled, _specialPackModel.BoxLabelText);
                    return true;
                }
            }
        }
        // Reached when no rule is armed, the type is not one of the eight listed, the rematch flag
        // excludes the type, or the threshold is not met.
        return false;
    }

    /// <summary>
    /// Returns the text before the first underscore; a string without any underscore is returned
    /// whole.
    /// </summary>
    public string GetSpecialOfferShowTimeType(string showTime)
    {
        return showTime.Split('_')[0];
    }

    /// <summary>
    /// Parses only the second piece of the split, so "level_5_x" still yields 5, while "level"
    /// alone throws on the missing index.
    /// </summary>
    public int GetSpecialOfferShowTimeValue(string showTime)
    {
        return int.Parse(showTime.Split('_')[1]);
    }

    /// <summary>
    /// Disarms the show-time rule and wipes the model in memory and in PlayerPrefs, so the next
    /// SetSpecialOfferData call takes the first branch and stores the new offer.
    /// </summary>
    public void RemoveEndedSpecialOffer()
    {
        currentSpecialOfferShowTimeType = null;
        currentSpecialOfferShowTimeValue = 0;
        _specialPackModel = null;
        ClearSpecialOfferDataJson();
    }

    /// <summary>
    /// Reloads from PlayerPrefs on every call, which overwrites the in-memory model with the last
    /// saved version before returning it.
    /// </summary>
    public static SpecialPackModel GetSpecialOfferModelDataInstance()
    {
        LoadSpecialOfferDataJson();
        return _specialPackModel;
    }

    //Save Data
    public static void SaveSpecialOfferDataJson(SpecialPackModel specialPackModel)
    {
        // Memory and storage are updated together, and PlayerPrefs.Save writes the change to disk
        // at once instead of waiting for the application to quit.
        _specialPackModel = specialPackModel;
        string jsonString = JsonUtility.ToJson(specialPackModel);
        PlayerPrefs.SetString("SpecialOfferData", jsonString);
        PlayerPrefs.Save();
    }

    // erase all Specialpack data in local file.
    public static void DropSpecialOfferDataJson()
    {
        // Removes the key entirely, unlike ClearSpecialOfferDataJson, which keeps the key and
        // stores null in it.
        _specialPackModel = null;
        PlayerPrefs.DeleteKey("SpecialOfferData");
        PlayerPrefs.Save();
    }
    //to nullify a real data , save the data as null !
    public static void ClearSpecialOfferDataJson()
    {
        // The key stays present, holding null, and the in-memory model is dropped as well.
        _specialPackModel = null;
        PlayerPrefs.SetString("SpecialOfferData", null);
        PlayerPrefs.Save();
    }

    //Load Data -- if data exist convert to object to game object
    public static void LoadSpecialOfferDataJson()
    {
        SpecialPackModel specialPackModel;
        // JsonUtility builds a new SpecialPackModel from the saved string, and the result replaces
        // the static model whether it is null or not.
        specialPackModel = JsonUtility.FromJson<SpecialPackModel>(PlayerPrefs.GetString("SpecialOfferData"));
        if (specialPackModel != null)
            _specialPackModel = specialPackModel;
        else
            _specialPackModel = null;
    }

    /// <summary>
    /// Does nothing while the same display type already has a running countdown, so repeated
    /// SetSpecialPacksInUI calls do not stack coroutines in one slot. The flag array must already
    /// exist, so Start has to have run first.
    /// </summary>
    public void StartSpeicalOfferTimer(int remainedTime, RTLTextMeshPro timerText, SpecialOfferAssetType specialOfferAssetType)
    {
        if (!timerIsRunningArray[(int)specialOfferAssetType])
        {
            StartCoroutine(TimerCountDown(remainedTime, timerText, specialOfferAssetType));
        }
    }

    /// <summary>
    /// Counts down once a second from the given number of seconds and rewrites the text in a day,
    /// hour or minute format chosen by the remaining time. When the count ends, it requests the
    /// profile again and frees its slot.
    /// </summary>
    public IEnumerator TimerCountDown(int time, RTLTextMeshPro timerText, SpecialOfferAssetType specialOfferAssetType)
    {
        // to prevent from spot 0.10 minute 0.x second
        timerIsRunningArray[(int)specialOfferAssetType] = true;
        // Five seconds are added before any text is formatted.
        time = time + 5;
        LocalizationSystem.instance.SetLocalizedFont(timerText, null);
        LocalizationSystem.instance.SetLocalizedFontSize(timerText, 10);
        // Worked example for remainedTime 3661, so time 3666: day 3666 / 86400 = 0, hour 3666 /
        // 3600 = 1, minute 3666 / 60 - 60 = 61 - 60 = 1, second 3666 - 60 - 3600 = 6.
        int day = time / (60 * 60 * 24);
        int hour = ((time / (60 * 60)) - (day * 24));
        int minute = (time / 60) - (hour * 60) - (day * 24 * 60);
        int second = time - (minute * 60) - (hour * 60 * 60) - (day * 24 * 60 * 60);
        // In the first frame, the Box label shows hours and minutes only ("1 : 1" in the example),
        // with the day count left out. Other displays show day, hour and minute joined by
        // localized separators.
        if(specialOfferAssetType == SpecialOfferAssetType.Box)
        {
            timerText.text = hour + " : " + minute;
        }
        else
        {
            timerText.text = day + LocalizationSystem.instance.GetLocalizedText("special_offer_day_hour_minute_timer1") + hour + LocalizationSystem.instance.GetLocalizedText("special_offer_day_hour_minute_timer2") + minute + LocalizationSystem.instance.GetLocalizedText("special_offer_day_hour_minute_timer3");
        }
        // The post-decrement means the body runs with time from one less than the start value down
        // to 0. The last text shown is therefore zero, and the loop exits after roughly as many
        // seconds as the start value.
        while (time-- > 0)
        {
            // Waiting before recomputing means the first updated text appears one second after the
            // initial one.
            yield return new WaitForSeconds(1f);
            day = time / (60 * 60 * 24);
            hour = ((time / (60 * 60)) - (day * 24));
            minute = (time / 60) - (hour * 60) - (day * 24 * 60);
            second = time - (minute * 60) - (hour * 60 * 60) - (day * 24 * 60 * 60);
            if (specialOfferAssetType == SpecialOfferAssetType.Box)
            {
                // The Box label changes format with the remaining time: only the day count while a
                // day or more remains, then "h : m : s", then "m : s" once less than an hour is
                // left.
                if (day > 0)
                {
                    timerText.text = day + LocalizationSystem.instance.GetLocalizedText("special_offer_day_timer");
                }
                else if (hour > 0)
                {
                    timerText.text = hour + " : " + minute + " : " + second;
                }
                else
                {
                    timerText.text = minute + " : " + second;
                }
            }
            else
            {
                if (day > 0)
                {
                    // Non-box texts are written only while their object is active in the
                    // hierarchy. The countdown keeps running while the object is hidden, and the
                    // text catches up on the first tick after it is shown again.
                    if(timerText.gameObject.activeInHierarchy)
                        timerText.text = day + LocalizationSystem.instance.GetLocalizedText("special_offer_day_hour_minute_timer1") + hour + LocalizationSystem.instance.GetLocalizedText("special_offer_day_hour_minute_timer2") + minute + LocalizationSystem.instance.GetLocalizedText("special_offer_day_hour_minute_timer3");
                }
                else if (hour > 0)
                {
                    if (timerText.gameObject.activeInHierarchy)
                        timerText.text = hour + LocalizationSystem.instance.GetLocalizedText("special_offer_day_hour_minute_timer2") + minute + LocalizationSystem.instance.GetLocalizedText("special_offer_hour_minute_second_timer2")
                            + second + LocalizationSystem.instance.GetLocalizedText("special_offer_hour_minute_second_timer3");
                }
                else
                {
                    if (timerText.gameObject.activeInHierarchy)
                        timerText.text = minute + LocalizationSystem.instance.GetLocalizedText("special_offer_minute_second_timer1") + second
                            + LocalizationSystem.instance.GetLocalizedText("special_offer_minute_second_timer2"); ;
                }
            }
        }
        // Once the count reaches zero, the profile is requested again, passing the app version and
        // the bundle version code.
        SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
        // Clearing the flag lets a later call start a fresh countdown for this display type.
        timerIsRunningArray[(int)specialOfferAssetType] = false;
    }

    /// <summary>
    /// GameAnalytics always receives the event. Firebase receives it only in release builds where
    /// it is enabled, and Flurry in any release build.
    /// </summary>
    public void SendOfferPurchaseButtonAnalyticTag()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("offer_purchaseButton");
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            Firebase.Analytics.FirebaseAnalytics.LogEvent("offer_purchaseButton");
        if (WebSocketTest.IsRelease)
            FlurrySDK.Flurry.LogEvent("offer_purchaseButton");
    }

    /// <summary>
    /// Converts a one-based sticker pack index string into that pack's name: "1" gives PackNames[0]
    /// and "3" gives PackNames[2].
    /// </summary>
    public string GetStickerTextWithIndex(string stringIndex)
    {
        int index = 0;
        DebugPrint.print("specialOfferController GetStickerTextWithIndex " + ChatPopupController.PackNames.Length.ToString());
        if (int.TryParse(stringIndex, out index))
        {
            // Shifts the one-based id to a zero-based array index; "0" becomes -1 and falls into
            // the out-of-range branch.
            index = index - 1;
            if (ChatPopupController.PackNames.Length > index && index >= 0)
                return ChatPopupController.PackNames[index];
            else
            {
                // Errors are reported only in release builds, and every failed case falls through
                // to the first pack name below.
                if (WebSocketTest.IsRelease)
                {
                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "SpecialOfferController : GetStickerTextWithIndex _specialPackModel.BundleIdsArray[] index out of range 422 ");
                    FlurrySDK.Flurry.OnError("GetStickerTextWithIndex : ", "_specialPackModel.BundleIdsArray[] index out of range 422", "SpecialOfferController");
                }
            }
        }
        else
        {
            if (WebSocketTest.IsRelease)
            {
                GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "SpecialOfferController : GetStickerTextWithIndex _specialPackModel.BundleIdsArray[] is not integer 431 ");
                FlurrySDK.Flurry.OnError("GetStickerTextWithIndex : ", "_specialPackModel.BundleIdsArray[] is not integer 431 ", "SpecialOfferController");
            }
        }
        // Fallback for out-of-range or non-integer input, so a bad id shows the first pack's name
        // instead of an empty label.
        return ChatPopupController.PackNames[0];
    }

    /// <summary>
    /// Writes the current model into every display that InitRefrenceToUIElements found; that method
    /// must run first, with the same model. Each display gets its own countdown from remainedTime
    /// seconds.
    /// </summary>
    public void SetSpecialPacksInUI(int remainedTime)
    {
        // The box and the shop item exist only in the main scene, and both field groups must have
        // been found there, because nothing below checks them for null. "basic" offers put the
        // coin word on a second line, while other types keep the count and the word on one line.
        if (SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName))
        {
            // special offer pop up in main scene
            if (_specialPackModel.OfferType.Equals("basic"))
                _mainSceneBoxCoinNumberText.text = _specialPackModel.CoinValue + "\n " + LocalizationSystem.instance.GetLocalizedText("shop_coin") + " ";
            else
                _mainSceneBoxCoinNumberText.text = _specialPackModel.CoinValue + " " + LocalizationSystem.instance.GetLocalizedText("shop_coin") + " ";
            LocalizationSystem.instance.SetLocalizedFont(_mainSceneBoxCoinNumberText, null);
            // Discount and prices are shown exactly as stored, with only "%" or the shop's
            // currency unit appended, so the offer data must already hold formatted numbers.
            _mainSceneBoxDiscounPercentText.text = _specialPackModel.DiscountPercent + "%";
            LocalizationSystem.instance.SetLocalizedFont(_mainSceneBoxDiscounPercentText, null);
            _mainSceneBoxPriceBeforeDicountText.text = _specialPackModel.InitPrice + " " + PrepareCoinShop.CurrencyUnit + " ";
            LocalizationSystem.instance.SetLocalizedFont(_mainSceneBoxPriceBeforeDicountText, null);
            _mainSceneBoxDicountedPriceText.text = _specialPackModel.CurrentPrice + " " + PrepareCoinShop.CurrencyUnit + " ";
            LocalizationSystem.instance.SetLocalizedFont(_mainSceneBoxDicountedPriceText, null);

            // The ribbon title comes from BoxLabelText; the shop item and the popup have no
            // counterpart.
            _mainSceneBoxLabelTitleText.text = _specialPackModel.BoxLabelText;
            LocalizationSystem.instance.SetLocalizedFont(_mainSceneBoxLabelTitleText, null);
            // Bundle offers also show the bundle text and exactly one of the single or double item
            // objects. An ids array of any other length leaves all four variants hidden, as
            // InitRefrenceToUIElements left them.
            if (_specialPackModel.OfferType.Equals("bundle"))
            {
                _mainSceneBoxBundleText.text = _specialPackModel.BundleText;
                LocalizationSystem.instance.SetLocalizedFont(_mainSceneBoxBundleText, null);
                if (_specialPackModel.BundleType.Equals("avatar"))
                {
                    if (_specialPackModel.BundleIdsArray.Length == 1)
                    {
                        _mainSceneBoxAvatarSingleItemGameObject.SetActive(true);
                        // An avatar id missing from the URL dictionary leaves the item object
                        // visible with whatever image it already had.
                        if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(_specialPackModel.BundleIdsArray[0]))
                        {
                            // The same id must also be in AvatarImageVersions, because the version
                            // is looked up without a check.
                            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[_specialPackModel.BundleIdsArray[0]],
                                _mainSceneBoxSingleAvatarBundleImage, 0,
                                PrepareAvatarShop.AvatarImageVersions[_specialPackModel.BundleIdsArray[0]], true, true);
                        }
                    }
                    else if (_specialPackModel.BundleIdsArray.Length == 2)
                    {
                        _mainSceneBoxAvatarDoubleItemGameObject.SetActive(true);
                        if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(_specialPackModel.BundleIdsArray[0]))
                        {
                            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[_specialPackModel.BundleIdsArray[0]],
                                _mainSceneBoxTwoAvatarBundle1Image, 0,
                                PrepareAvatarShop.AvatarImageVersions[_specialPackModel.BundleIdsArray[0]], true, true);
                        }
                        if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(_specialPackModel.BundleIdsArray[1]))
                        {
                            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[_specialPackModel.BundleIdsArray[1]],
                                _mainSceneBoxTwoAvatarBundle2Image, 0,
                                PrepareAvatarShop.AvatarImageVersions[_specialPackModel.BundleIdsArray[1]], true, true);
                        }
                    }
                }
                else if (_specialPackModel.BundleType.Equals("sticker"))
                {
                    if (_specialPackModel.BundleIdsArray.Length == 1)
                    {
                        _mainSceneBoxStickerSingleItemGameObject.SetActive(true);
                        // Sticker bundle ids are one-based pack indices, resolved to names by
                        // GetStickerTextWithIndex.
                        _mainSceneBoxSingleStickerBundleText.text = GetStickerTextWithIndex(_specialPackModel.BundleIdsArray[0]);
                        LocalizationSystem.instance.SetLocalizedFont(_mainSceneBoxSingleStickerBundleText, null);
                    }
                    else if (_specialPackModel.BundleIdsArray.Length == 2)
                    {
                        _mainSceneBoxStickerDoubleItemGameObject.SetActive(true);
                        _mainSceneBoxTwoStickerBundle1Text.text = GetStickerTextWithIndex(_specialPackModel.BundleIdsArray[0]);
                        LocalizationSystem.instance.SetLocalizedFont(_mainSceneBoxTwoStickerBundle1Text, null);
                        _mainSceneBoxTwoStickerBundle2Text.text = GetStickerTextWithIndex(_specialPackModel.BundleIdsArray[1]);
                        LocalizationSystem.instance.SetLocalizedFont(_mainSceneBoxTwoStickerBundle2Text, null);
                    }
                }
            }

            // With "true", the close button opens the are-you-sure panel first; any other value
            // makes it close the box popup directly.
            if (_specialPackModel.SureToCloseOffer.Equals("true"))
            {
                _mainSceneBoxClosePopupButton.onClick.AddListener(() =>
                {
                    _mainSceneBoxAreYouSurePopupGameObject.SetActive(true);
                });
            }
            else
            {
                _mainSceneBoxClosePopupButton.onClick.AddListener(() =>
                {
                    _mainSceneBoxSpecialPackPopupGameObject.SetActive(false);
                });
            }
            // Two separate slots, BoxPopup and Box, let the popup timer and the ribbon label timer
            // run side by side from the same start value.
            StartSpeicalOfferTimer(remainedTime, _mainSceneBoxTimerText, SpecialOfferAssetType.BoxPopup);
            StartSpeicalOfferTimer(remainedTime, _mainSceneBoxLabelTimerText, SpecialOfferAssetType.Box);
            // Special Offer Item in shop scene
            if (_specialPackModel.OfferType.Equals("basic"))
                _shopItemCoinNumberText.text = _specialPackModel.CoinValue + "\n " + LocalizationSystem.instance.GetLocalizedText("shop_coin") + " ";
            else
                _shopItemCoinNumberText.text = _specialPackModel.CoinValue + " " + LocalizationSystem.instance.GetLocalizedText("shop_coin") + " ";
            // The shop item repeats the box layout with its own fields, using the same
            // basic-versus-other coin text rule.
            LocalizationSystem.instance.SetLocalizedFont(_shopItemCoinNumberText, null);
            _shopItemDiscounPercentText.text = _specialPackModel.DiscountPercent + "%";
            LocalizationSystem.instance.SetLocalizedFont(_shopItemDiscounPercentText, null);
            _shopItemPriceBeforeDicountText.text = _specialPackModel.InitPrice + " " + PrepareCoinShop.CurrencyUnit + " ";
            LocalizationSystem.instance.SetLocalizedFont(_shopItemPriceBeforeDicountText, null);
            _shopItemDicountedPriceText.text = _specialPackModel.CurrentPrice + " " + PrepareCoinShop.CurrencyUnit + " ";
            LocalizationSystem.instance.SetLocalizedFont(_shopItemDicountedPriceText, null);

            // Same bundle selection as for the box: the bundle type chooses avatar or sticker, and
            // the id count chooses the single or double variant.
            if (_specialPackModel.OfferType.Equals("bundle"))
            {
                _shopItemBundleText.text = _specialPackModel.BundleText;
                LocalizationSystem.instance.SetLocalizedFont(_shopItemBundleText, null);
                if (_specialPackModel.BundleType.Equals("avatar"))
                {
                    if (_specialPackModel.BundleIdsArray.Length == 1)
                    {
                        _shopItemAvatarSingleItemGameObject.SetActive(true);
                        if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(_specialPackModel.BundleIdsArray[0]))
                        {
                            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[_specialPackModel.BundleIdsArray[0]],
                                _shopItemSingleAvatarBundleImage, 0,
                                PrepareAvatarShop.AvatarImageVersions[_specialPackModel.BundleIdsArray[0]], true, true);
                        }
                    }
                    else if (_specialPackModel.BundleIdsArray.Length == 2)
                    {
                        _shopItemAvatarDoubleItemGameObject.SetActive(true);
                        if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(_specialPackModel.BundleIdsArray[0]))
                        {
                            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[_specialPackModel.BundleIdsArray[0]],
                                _shopItemTwoAvatarBundle1Image, 0,
                                PrepareAvatarShop.AvatarImageVersions[_specialPackModel.BundleIdsArray[0]], true, true);
                        }
                        if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(_specialPackModel.BundleIdsArray[1]))
                        {
                            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[_specialPackModel.BundleIdsArray[1]],
                                _shopItemTwoAvatarBundle2Image, 0,
                                PrepareAvatarShop.AvatarImageVersions[_specialPackModel.BundleIdsArray[1]], true, true);
                        }
                    }
                }
                else if (_specialPackModel.BundleType.Equals("sticker"))
                {
                    if (_specialPackModel.BundleIdsArray.Length == 1)
                    {
                        _shopItemStickerSingleItemGameObject.SetActive(true);
                        _shopItemSingleStickerBundleText.text = GetStickerTextWithIndex(_specialPackModel.BundleIdsArray[0]);
                        LocalizationSystem.instance.SetLocalizedFont(_shopItemSingleStickerBundleText, null);
                    }
                    else if (_specialPackModel.BundleIdsArray.Length == 2)
                    {
                        _shopItemStickerDoubleItemGameObject.SetActive(true);
                        _shopItemTwoStickerBundle1Text.text = GetStickerTextWithIndex(_specialPackModel.BundleIdsArray[0]);
                        LocalizationSystem.instance.SetLocalizedFont(_shopItemTwoStickerBundle1Text, null);
                        _shopItemTwoStickerBundle2Text.text = GetStickerTextWithIndex(_specialPackModel.BundleIdsArray[1]);
                        LocalizationSystem.instance.SetLocalizedFont(_shopItemTwoStickerBundle2Text, null);
                    }
                }
            }
            // The shop has its own slot, so its countdown runs independently of the two box
            // timers.
            StartSpeicalOfferTimer(remainedTime, _shopItemTimerText, SpecialOfferAssetType.Shop);
            // Listeners are cleared first, so the analytics handler is the first one invoked,
            // followed by the purchase handler added for the market.
            _mainSceneBoxBuyButton.onClick.RemoveAllListeners();
            _mainSceneBoxBuyButton.onClick.AddListener(() =>
            {
                SendOfferPurchaseButtonAnalyticTag();
            });
            _shopItemBuyButton.onClick.RemoveAllListeners();
            _shopItemBuyButton.onClick.AddListener(new UnityAction(() =>
            {
                SendOfferPurchaseButtonAnalyticTag();
            }));
            // The market name chooses the purchase path: an in-app store call, a web payment
            // gateway call, or a consumable purchase through Purchaser. An unmatched market leaves
            // only the analytics handler on the button.
            if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName) ||
                WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
            {
                _mainSceneBoxBuyButton.onClick.AddListener(() =>
                {
                    // The lambda reads the static model when it is clicked, so it buys whatever
                    // product is current at that moment.
                    inAppStore.purchaseProduct(_specialPackModel.ProductName);
                });

                _shopItemBuyButton.onClick.AddListener(new UnityAction(() =>
                {
                    inAppStore.purchaseProduct(_specialPackModel.ProductName);
                }));
            }
            else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName) ||
                WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName) ||
                WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName) ||
                WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName))
            {
                _mainSceneBoxBuyButton.onClick.AddListener(() =>
                {
                    // The gateway call receives the shop's payment URL together with the offer's
                    // product name, also read at click time.
                    paymentGatewayIAP.PaymantGatewayCall(PrepareCoinShop.PaymentGatewayURL, _specialPackModel.ProductName);
                });
                _shopItemBuyButton.onClick.AddListener(new UnityAction(() =>
                {
                    paymentGatewayIAP.PaymantGatewayCall(PrepareCoinShop.PaymentGatewayURL, _specialPackModel.ProductName);
                }));
            } else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
            {
                // The store product id is resolved now, at wiring time, from the offer's product
                // name. An unknown name throws here, and later clicks use the id captured at this
                // point.
                string productId = Purchaser.GooglePlayIAPProductIdsDictionary[_specialPackModel.ProductName];
                _mainSceneBoxBuyButton.onClick.AddListener(() =>
                {
                    purchaser.BuyConsumable(productId);
                });
                _shopItemBuyButton.onClick.AddListener(new UnityAction(() =>
                {
                    purchaser.BuyConsumable(productId);
                }));
            }
            // Opening the box popup, from the box itself or from its ribbon label, sends the
            // present event with place "box" and hides the vitrin object.
            _mainSceneBoxOpenPopupButton.onClick.AddListener(()=> {
                assetBundle.SendPresentOfferAnalyticEvent(_specialPackModel, "box");
            });
            _mainSceneBoxOpenPopupButton.onClick.AddListener(()=> {
                HideVitrinPrefabsForShowSpecialOfferPopup();
            });
            _mainSceneBoxOpenPopupFromLabelButton.onClick.AddListener(()=> {
                assetBundle.SendPresentOfferAnalyticEvent(_specialPackModel, "box");
            });
            _mainSceneBoxOpenPopupFromLabelButton.onClick.AddListener(()=> {
                HideVitrinPrefabsForShowSpecialOfferPopup();
            });
            // The vitrin comes back on the same path that closes the popup: the close button when
            // no confirmation is needed, otherwise the confirmation's yes button.
            if (_specialPackModel.SureToCloseOffer.Equals("false"))
            {
                _mainSceneBoxClosePopupButton.onClick.AddListener(()=> {
                    ShowVitrinPrefabsForShowSpecialOfferPopup();
                });
            }
            else
            {
                _mainSceneBoxAreYouSurePopupYesButton.onClick.AddListener(()=>
                {
                    ShowVitrinPrefabsForShowSpecialOfferPopup();
                });
            }
            
        }

        
        // special offer popup in whole game
        if (_popupCoinNumberText != null)
        {
            // Runs in any scene where InitRefrenceToUIElements found the tagged popup; the coin
            // text field serves as the sign that it was found.
            if (_specialPackModel.OfferType.Equals("basic"))
                _popupCoinNumberText.text = _specialPackModel.CoinValue + "\n " + LocalizationSystem.instance.GetLocalizedText("shop_coin") + " ";
            else
                _popupCoinNumberText.text = _specialPackModel.CoinValue + " " + LocalizationSystem.instance.GetLocalizedText("shop_coin") + " ";
            LocalizationSystem.instance.SetLocalizedFont(_popupCoinNumberText, null);
            _popupDiscountPercentText.text = _specialPackModel.DiscountPercent + "%";
            LocalizationSystem.instance.SetLocalizedFont(_popupDiscountPercentText, null);
            _popupPriceBeforeDicountText.text = _specialPackModel.InitPrice + " " + PrepareCoinShop.CurrencyUnit + " ";
            LocalizationSystem.instance.SetLocalizedFont(_popupPriceBeforeDicountText, null);
            _popupDicountedPriceText.text = _specialPackModel.CurrentPrice + " " + PrepareCoinShop.CurrencyUnit + " ";
            LocalizationSystem.instance.SetLocalizedFont(_popupDicountedPriceText, null);

            if (_specialPackModel.OfferType.Equals("bundle"))
            {
                _popupBundleText.text = _specialPackModel.BundleText;
                LocalizationSystem.instance.SetLocalizedFont(_popupBundleText, null);
                if (_specialPackModel.BundleType.Equals("avatar"))
                {
                    if (_specialPackModel.BundleIdsArray.Length == 1)
                    {
                        _popupAvatarSingleItemGameObject.SetActive(true);
                        if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(_specialPackModel.BundleIdsArray[0]))
                        {
                            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[_specialPackModel.BundleIdsArray[0]],
                                _popupSingleAvatarBundleImage, 0,
                                PrepareAvatarShop.AvatarImageVersions[_specialPackModel.BundleIdsArray[0]], true, true);
                        }
                    }
                    else if (_specialPackModel.BundleIdsArray.Length == 2)
                    {
                        _popupAvatarDoubleItemGameObject.SetActive(true);
                        if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(_specialPackModel.BundleIdsArray[0]))
                        {
                            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[_specialPackModel.BundleIdsArray[0]],
                                _popupTwoAvatarBundle1Image, 0,
                                PrepareAvatarShop.AvatarImageVersions[_specialPackModel.BundleIdsArray[0]], true, true);
                        }
                        if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(_specialPackModel.BundleIdsArray[1]))
                        {
                            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[_specialPackModel.BundleIdsArray[1]],
                                _popupTwoAvatarBundle2Image, 0,
                                PrepareAvatarShop.AvatarImageVersions[_specialPackModel.BundleIdsArray[1]], true, true);
                        }
                    }
                }
                else if (_specialPackModel.BundleType.Equals("sticker"))
                {
                    if (_specialPackModel.BundleIdsArray.Length == 1)
                    {
                        _popupStickerSingleItemGameObject.SetActive(true);
                        _popupSingleStickerBundleText.text = GetStickerTextWithIndex(_specialPackModel.BundleIdsArray[0]);
                        LocalizationSystem.instance.SetLocalizedFont(_popupSingleStickerBundleText, null);
                    }
                    else if (_specialPackModel.BundleIdsArray.Length == 2)
                    {
                        _popupStickerDoubleItemGameObject.SetActive(true);
                        _popupTwoStickerBundle1Text.text = GetStickerTextWithIndex(_specialPackModel.BundleIdsArray[0]);
                        LocalizationSystem.instance.SetLocalizedFont(_popupTwoStickerBundle1Text, null);
                        _popupTwoStickerBundle2Text.text = GetStickerTextWithIndex(_specialPackModel.BundleIdsArray[1]);
                        LocalizationSystem.instance.SetLocalizedFont(_popupTwoStickerBundle2Text, null);
                    }
                }
            }

            // Same confirmation rule as for the box, but closing hides the whole popup object.
            if (_specialPackModel.SureToCloseOffer.Equals("true"))
            {
                _popupCloseButton.onClick.AddListener(() =>
                {
                    _popupAreYouSurePopupGameObject.SetActive(true);
                });
            }
            else
            {
                _popupCloseButton.onClick.AddListener(() =>
                {
                    _specialPackPopupGameObject.SetActive(false);
                });
            }
            // The popup buy button gets the same analytics-then-purchase chain as the box and shop
            // buttons.
            _popupBuyButton.onClick.RemoveAllListeners();
            _popupBuyButton.onClick.AddListener(() =>
            {
                SendOfferPurchaseButtonAnalyticTag();
            });
            
            if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName) ||
                WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
            {
                _popupBuyButton.onClick.AddListener(() =>
                {
                    inAppStore.purchaseProduct(_specialPackModel.ProductName);
                });
            }
            else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName) ||
                WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName) ||
                WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName) ||
                WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName))
            {
                _popupBuyButton.onClick.AddListener(() =>
                {
                    paymentGatewayIAP.PaymantGatewayCall(PrepareCoinShop.PaymentGatewayURL, _specialPackModel.ProductName);
                });
            }
            else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
            {
                // As with the box, the product id is fixed when the button is wired, and an
                // unknown product name throws here.
                string productId = Purchaser.GooglePlayIAPProductIdsDictionary[_specialPackModel.ProductName];
                _popupBuyButton.onClick.AddListener(() =>
                {
                    purchaser.BuyConsumable(productId);
                });
            }
            // The popup uses its own slot, separate from the three main-scene slots.
            StartSpeicalOfferTimer(remainedTime, _popupTimerText, SpecialOfferAssetType.Popup);
        }
    }

    /// <summary>
    /// Hides the object tagged "Vitrin" while the special offer popup is open. An active object
    /// found by tag replaces the cached one, and the cached one is used when no active object is
    /// found.
    /// </summary>
    public void HideVitrinPrefabsForShowSpecialOfferPopup()
    {
        var newVitrinInScene = GameObject.FindGameObjectWithTag("Vitrin");
        if (newVitrinInScene != null)
        {
            anotherVitrinInSceneReference = newVitrinInScene;
        }
        if(anotherVitrinInSceneReference != null)
        {
            anotherVitrinInSceneReference.SetActive(false);
        }
    }

    /// <summary>
    /// Reverses the hide. The cached reference matters here because the hidden object can no longer
    /// be found by tag.
    /// </summary>
    public void ShowVitrinPrefabsForShowSpecialOfferPopup()
    {
        var newVitrinInScene = GameObject.FindGameObjectWithTag("Vitrin");
        if (newVitrinInScene != null)
        {
            anotherVitrinInSceneReference = newVitrinInScene;
        }
        if (anotherVitrinInSceneReference != null)
        {
            anotherVitrinInSceneReference.SetActive(true);
        }
    }

    /// <summary>
    /// Searches the tagged roots and then their children by name; a missing child throws, so the
    /// scene hierarchy must match the names used here. The model must be set whenever any root is
    /// found, because each group checks the offer type.
    /// </summary>
    public void InitRefrenceToUIElements()
    {
        // A tag that is absent, or present only on inactive objects, gives null, and that whole
        // group is skipped.
        _specialPackPopupGameObject = GameObject.FindGameObjectWithTag("SpecialOfferPopup");
        GameObject specialOfferMainSceneBoxWrapper = GameObject.FindGameObjectWithTag("MainSceneSpecialOfferBox");
        // The tag is looked up twice, and the transform is kept only if the first lookup found an
        // object.
        _specialPackInShopItemTransform = GameObject.FindGameObjectWithTag("ShopSpecialOffer") != null ?
            GameObject.FindGameObjectWithTag("ShopSpecialOffer").transform : null;
        if (_specialPackPopupGameObject != null)
        {
            // Kept separately so that ActivePopupGameObject can show the popup later.
            _popupGameObject = _specialPackPopupGameObject;
            Transform specialPackTransform = _specialPackPopupGameObject.transform.Find("SpecialPackPopupGameObject");

            _popupCoinNumberText = specialPackTransform.Find("CoinNumberText").GetComponent<RTLTextMeshPro>();
            _popupDiscountPercentText = specialPackTransform.Find("BadgeImage").Find("PercentText").GetComponent<RTLTextMeshPro>();
            _popupTimerText = specialPackTransform.Find("TimerBackgroundImage").Find("Text").GetComponent<RTLTextMeshPro>();
            _popupPriceBeforeDicountText = specialPackTransform.Find("PriceText").GetComponent<RTLTextMeshPro>();
            _popupDicountedPriceText = specialPackTransform.Find("DiscountedPriceText").GetComponent<RTLTextMeshPro>();
            _popupCloseButton = specialPackTransform.Find("ExitButton").GetComponent<Button>();
            _popupBuyButton = specialPackTransform.Find("PurchaseButton").GetComponent<Button>();

            _popupAreYouSurePopupGameObject = _specialPackPopupGameObject.transform.Find("AreYouSureGameObject").gameObject;
            // The confirmation panel starts hidden; the close button handler added in
            // SetSpecialPacksInUI shows it.
            _popupAreYouSurePopupGameObject.SetActive(false);

            // Bundle fields are resolved only for bundle offers. For other types they stay null,
            // and SetSpecialPacksInUI does not touch them.
            if (_specialPackModel.OfferType.Equals("bundle"))
            {
                _popupBundleText = specialPackTransform.Find("BundleText").GetComponent<RTLTextMeshPro>();

                _popupStickerItemsGameObject = specialPackTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject").gameObject;
                _popupStickerSingleItemGameObject = specialPackTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject").Find("SingleStickerImage").gameObject;
                _popupStickerDoubleItemGameObject = specialPackTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject").Find("DoubleStickerImage").gameObject;
                _popupSingleStickerBundleText = specialPackTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject").Find("SingleStickerImage").GetComponentInChildren<RTLTextMeshPro>();
                _popupTwoStickerBundle1Text = specialPackTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject")
                    .Find("DoubleStickerImage").Find("StickerPack1NameText").GetComponent<RTLTextMeshPro>();
                _popupTwoStickerBundle2Text = specialPackTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject")
                    .Find("DoubleStickerImage").Find("StickerPack2NameText").GetComponent<RTLTextMeshPro>();

                _popupAvatarItemsGameObject = specialPackTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject").gameObject;
                _popupAvatarSingleItemGameObject = specialPackTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject").Find("SingleAvatarItemGameObject").gameObject;
                _popupAvatarDoubleItemGameObject = specialPackTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject").Find("DoubleAvatarItemGameObject").gameObject;
                _popupSingleAvatarBundleImage = specialPackTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject").Find("SingleAvatarItemGameObject").Find("AvatarImage").GetComponent<Image>();
                _popupTwoAvatarBundle1Image = specialPackTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject")
                    .Find("DoubleAvatarItemGameObject").Find("Avatar1Image").GetComponent<Image>();
                _popupTwoAvatarBundle2Image = specialPackTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject")
                    .Find("DoubleAvatarItemGameObject").Find("Avatar2Image").GetComponent<Image>();

                // All four variants start hidden, so that SetSpecialPacksInUI can enable just the
                // one that fits the bundle type and id count.
                _popupStickerSingleItemGameObject.SetActive(false);
                _popupStickerDoubleItemGameObject.SetActive(false);
                _popupAvatarSingleItemGameObject.SetActive(false);
                _popupAvatarDoubleItemGameObject.SetActive(false);
            }
        }
        if (specialOfferMainSceneBoxWrapper != null)
        {
            Transform mainSceneBox = specialOfferMainSceneBoxWrapper.transform.Find("SpecialPackPopupInMainSceneGameObject");
            _mainSceneBoxSpecialPackPopupGameObject = mainSceneBox.gameObject;
            Transform specialPackTransform = mainSceneBox.Find("SpecialPackPopupGameObject");

            _mainSceneBoxCoinNumberText = specialPackTransform.Find("CoinNumberText").GetComponent<RTLTextMeshPro>();
            _mainSceneBoxDiscounPercentText = specialPackTransform.Find("BadgeImage").Find("PercentText").GetComponent<RTLTextMeshPro>();
            _mainSceneBoxTimerText = specialPackTransform.Find("TimerBackgroundImage").Find("Text").GetComponent<RTLTextMeshPro>();
            _mainSceneBoxPriceBeforeDicountText = specialPackTransform.Find("PriceText").GetComponent<RTLTextMeshPro>();
            _mainSceneBoxDicountedPriceText = specialPackTransform.Find("DiscountedPriceText").GetComponent<RTLTextMeshPro>();

            // The ribbon label texts sit on the wrapper itself, outside the box popup, which is
            // why they stay visible while the popup is closed.
            _mainSceneBoxLabelTitleText = specialOfferMainSceneBoxWrapper.transform.Find("RibbonImageMask").Find("RibbonImage")
                .Find("TitleText").GetComponent<RTLTextMeshPro>();
            _mainSceneBoxLabelTimerText = specialOfferMainSceneBoxWrapper.transform.Find("RibbonImageMask").Find("RibbonImage")
                .Find("TimerText").GetComponent<RTLTextMeshPro>();

            _mainSceneBoxBuyButton = specialPackTransform.Find("PurchaseButton").GetComponent<Button>();
            _mainSceneBoxClosePopupButton = specialPackTransform.Find("ExitButton").GetComponent<Button>();
            _mainSceneBoxAreYouSurePopupYesButton = mainSceneBox.transform.Find("AreYouSureGameObject").
                Find("AreYouSurePopupGameObject").Find("YesButton").GetComponent<Button>();

            _mainSceneBoxOpenPopupButton = specialOfferMainSceneBoxWrapper.transform.Find("BoxButton").GetComponent<Button>();
            // The ribbon's open button is the nearest Button on the title text or one of its
            // parents.
            _mainSceneBoxOpenPopupFromLabelButton = _mainSceneBoxLabelTitleText.GetComponentInParent<Button>();

            _mainSceneBoxAreYouSurePopupGameObject = mainSceneBox.transform.Find("AreYouSureGameObject").gameObject;
            _mainSceneBoxAreYouSurePopupGameObject.SetActive(false);

            if (_specialPackModel.OfferType.Equals("bundle"))
            {
                _mainSceneBoxBundleText = specialPackTransform.Find("BundleText").GetComponent<RTLTextMeshPro>();

                _mainSceneBoxStickerItemsGameObject = specialPackTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject").gameObject;
                _mainSceneBoxStickerSingleItemGameObject = specialPackTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject").Find("SingleStickerImage").gameObject;
                _mainSceneBoxStickerDoubleItemGameObject = specialPackTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject").Find("DoubleStickerImage").gameObject;
                _mainSceneBoxSingleStickerBundleText = specialPackTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject")
                    .Find("SingleStickerImage").GetComponentInChildren<RTLTextMeshPro>();
                _mainSceneBoxTwoStickerBundle1Text = specialPackTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject")
                    .Find("DoubleStickerImage").Find("StickerPack1NameText").GetComponent<RTLTextMeshPro>();
                _mainSceneBoxTwoStickerBundle2Text = specialPackTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject")
                    .Find("DoubleStickerImage").Find("StickerPack2NameText").GetComponent<RTLTextMeshPro>();

                _mainSceneBoxAvatarItemsGameObject = specialPackTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject").gameObject;
                _mainSceneBoxAvatarSingleItemGameObject = specialPackTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject")
                    .Find("SingleAvatarItemGameObject").gameObject;
                _mainSceneBoxAvatarDoubleItemGameObject = specialPackTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject")
                    .Find("DoubleAvatarItemGameObject").gameObject;
                _mainSceneBoxSingleAvatarBundleImage = specialPackTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject")
                    .Find("SingleAvatarItemGameObject").Find("AvatarImage").GetComponent<Image>();
                _mainSceneBoxTwoAvatarBundle1Image = specialPackTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject")
                    .Find("DoubleAvatarItemGameObject").Find("Avatar1Image").GetComponent<Image>();
                _mainSceneBoxTwoAvatarBundle2Image = specialPackTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject")
                    .Find("DoubleAvatarItemGameObject").Find("Avatar2Image").GetComponent<Image>();

                _mainSceneBoxStickerSingleItemGameObject.SetActive(false);
                _mainSceneBoxStickerDoubleItemGameObject.SetActive(false);
                _mainSceneBoxAvatarSingleItemGameObject.SetActive(false);
                _mainSceneBoxAvatarDoubleItemGameObject.SetActive(false);
            }
            // The box popup starts closed; the box button or the ribbon button opens it.
            mainSceneBox.gameObject.SetActive(false);
        }
        if (_specialPackInShopItemTransform != null)
        {
            _shopItemCoinNumberText = _specialPackInShopItemTransform.Find("CoinNumberText").GetComponent<RTLTextMeshPro>();
            _shopItemDiscounPercentText = _specialPackInShopItemTransform.Find("BadgeImage").Find("PercentText").GetComponent<RTLTextMeshPro>();
            _shopItemTimerText = _specialPackInShopItemTransform.Find("TimerBackgroundImage").Find("Text").GetComponent<RTLTextMeshPro>();
            _shopItemPriceBeforeDicountText = _specialPackInShopItemTransform.Find("PriceText").GetComponent<RTLTextMeshPro>();
            _shopItemDicountedPriceText = _specialPackInShopItemTransform.Find("DiscountedPriceText").GetComponent<RTLTextMeshPro>();

            _shopItemBuyButton = _specialPackInShopItemTransform.Find("PurchaseButton").GetComponent<Button>();
            // The shop item has no confirmation panel or close button, only a purchase button.
            if (_specialPackModel.OfferType.Equals("bundle"))
            {
                _shopItemBundleText = _specialPackInShopItemTransform.Find("BundleText").GetComponent<RTLTextMeshPro>();

                _shopItemStickerItemsGameObject = _specialPackInShopItemTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject").gameObject;
                _shopItemStickerSingleItemGameObject = _specialPackInShopItemTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject").Find("SingleStickerImage").gameObject;
                _shopItemStickerDoubleItemGameObject = _specialPackInShopItemTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject").Find("DoubleStickerImage").gameObject;
                _shopItemSingleStickerBundleText = _specialPackInShopItemTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject")
                    .Find("SingleStickerImage").GetComponentInChildren<RTLTextMeshPro>();
                _shopItemTwoStickerBundle1Text = _specialPackInShopItemTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject")
                    .Find("DoubleStickerImage").Find("StickerPack1NameText").GetComponent<RTLTextMeshPro>();
                _shopItemTwoStickerBundle2Text = _specialPackInShopItemTransform.Find("BundleItemsGameObject").Find("StickerItemsGameObject")
                    .Find("DoubleStickerImage").Find("StickerPack2NameText").GetComponent<RTLTextMeshPro>();

                _shopItemAvatarItemsGameObject = _specialPackInShopItemTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject").gameObject;
                _shopItemAvatarSingleItemGameObject = _specialPackInShopItemTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject")
                    .Find("SingleAvatarItemGameObject").gameObject;
                _shopItemAvatarDoubleItemGameObject = _specialPackInShopItemTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject")
                    .Find("DoubleAvatarItemGameObject").gameObject;
                _shopItemSingleAvatarBundleImage = _specialPackInShopItemTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject")
                    .Find("SingleAvatarItemGameObject").Find("AvatarImage").GetComponent<Image>();
                _shopItemTwoAvatarBundle1Image = _specialPackInShopItemTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject")
                    .Find("DoubleAvatarItemGameObject").Find("Avatar1Image").GetComponent<Image>();
                _shopItemTwoAvatarBundle2Image = _specialPackInShopItemTransform.Find("BundleItemsGameObject").Find("AvatarItemsGameObject")
                    .Find("DoubleAvatarItemGameObject").Find("Avatar2Image").GetComponent<Image>();

                _shopItemStickerSingleItemGameObject.SetActive(false);
                _shopItemStickerDoubleItemGameObject.SetActive(false);
                _shopItemAvatarSingleItemGameObject.SetActive(false);
                _shopItemAvatarDoubleItemGameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Shows the popup found by tag and sends the present event with place "agm" when an offer is
    /// loaded.
    /// </summary>
    public void ActivePopupGameObject()
    {
        if (_popupGameObject != null)
        {
            _popupGameObject.SetActive(true);
            if (_specialPackModel != null)
            {
                assetBundle.SendPresentOfferAnalyticEvent(_specialPackModel, "agm");
            }
        }
    }

    /// <summary>
    /// Reports where the purchase is being made, checking in a fixed order. An active shop item
    /// wins, then an open box popup, then the whole-game popup, reported as "main" in the main
    /// scene or "agm" elsewhere.
    /// </summary>
    public string GetActiveSpecialOfferPlaceForPurchase()
    {
        bool firstSceneIsMainMenu = SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName);
        if (_specialPackInShopItemTransform != null && _specialPackInShopItemTransform.gameObject.activeInHierarchy)
            return "shop";
        if (_mainSceneBoxSpecialPackPopupGameObject != null && _mainSceneBoxSpecialPackPopupGameObject.activeInHierarchy)
            return "box";
        if (_specialPackPopupGameObject != null && _specialPackPopupGameObject.activeInHierarchy && firstSceneIsMainMenu)
            return "main";
        if (_specialPackPopupGameObject != null && _specialPackPopupGameObject.activeInHierarchy && !firstSceneIsMainMenu)
            return "agm";
        return "unknown";
    }

    /// <summary>
    /// In the main scene, hides the box wrapper and the shop item and restores the vitrin. In any
    /// scene, it then hides the popup and clears the coroutine reference held by the asset-bundle
    /// component.
    /// </summary>
    public void HideAllSpecialOffers()
    {
        if (SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName))
        {
            // Searched again by tag, because the wrapper itself is not stored in a field.
            GameObject specialOfferMainSceneBoxWrapper = GameObject.FindGameObjectWithTag("MainSceneSpecialOfferBox");
            if (specialOfferMainSceneBoxWrapper != null)
            {
                specialOfferMainSceneBoxWrapper.SetActive(false);
            }
            if (_specialPackInShopItemTransform != null)
            {
                _specialPackInShopItemTransform.gameObject.SetActive(false);
            }
            ShowVitrinPrefabsForShowSpecialOfferPopup();
        }
        if (_specialPackPopupGameObject != null)
        {
            _specialPackPopupGameObject.SetActive(false);
        }
        assetBundle.SpecialOfferCoroutine = null;
    }

    /// <summary>
    /// Restores a saved offer on first use in a run, then resolves the helper components by tag.
    /// Each tag must be present, because GetComponent is called directly on the search result.
    /// </summary>
    void Start()
    {
        // The first call loads from PlayerPrefs into the static model, so when a saved offer
        // exists, the second call below returns the same data again.
        if (_specialPackModel == null && GetSpecialOfferModelDataInstance() != null)
        {
            _specialPackModel = GetSpecialOfferModelDataInstance();
            // With a matching non-null id, passing the model its own values takes the else branch
            // of SetSpecialOfferData: nothing is re-saved, and only a missing show-time rule is
            // rebuilt from ShowTime.
            SetSpecialOfferData(_specialPackModel.OfferId, _specialPackModel.CurrentOfferName, _specialPackModel.ProductName, _specialPackModel.ShowTime, _specialPackModel.InitPrice,
                _specialPackModel.CurrentPrice, _specialPackModel.DiscountPercent, _specialPackModel.TimeRemained, _specialPackModel.OfferType, _specialPackModel.CoinValue,
                _specialPackModel.BundleText, _specialPackModel.BundleType, _specialPackModel.BundleIdsArray, _specialPackModel.SureToCloseOffer, _specialPackModel.AssetIndex, _specialPackModel.NotifEnabled, _specialPackModel.BoxLabelText);
        }
        inAppStore = GameObject.FindGameObjectWithTag("IAP").GetComponent<InAppStore>();
        purchaser = GameObject.FindGameObjectWithTag("IAP").GetComponent<Purchaser>();
        paymentGatewayIAP = GameObject.FindGameObjectWithTag("PaymentGateway").GetComponent<PaymentGatewayIAP>();
        assetBundle = GameObject.FindGameObjectWithTag("AssetBundle").GetComponent<AssetBundle>();
        spriteDownloadController = GameObject.FindGameObjectWithTag("SpriteDownloadController").GetComponent<SpriteDownloadController>();
        // Four slots, one per SpecialOfferAssetType member.
        timerIsRunningArray = new bool[4];
    }

    /// <summary>
    /// The integer values 0 to 3 index timerIsRunningArray, so adding a member needs a larger array
    /// in Start.
    /// </summary>
    public enum SpecialOfferAssetType
    {
        Popup,
        Box,
        BoxPopup,
        Shop
    }
}
