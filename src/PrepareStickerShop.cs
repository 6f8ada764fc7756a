/*
 * Fills the sticker shop's pack cards from server data and handles their drop-up menus and
 * purchases. SetStickerShopData writes each card's texts, fonts and price. It also picks which of
 * the permanent-buy button, already-bought image or countdown badge is shown, and wires the buy
 * button to BuyStickerPack. Cards and the parameter arrays are matched by index. TimerCountDown
 * runs one coroutine per card, stored in coroutines. It publishes the remaining seconds to
 * ChatPopupController.PackEndTime and hides the badge when time runs out. Start must run before
 * SetStickerShopData, because the coroutine slots are created there.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using System;
using GameAnalyticsSDK;
using DG.Tweening;
using RTLTMPro;


public class PrepareStickerShop : MonoBehaviour
{

    [SerializeField]
    private GameObject _shopCanvasGameObject;

    [SerializeField]
    private GameObject[] _stickerShopItems;

    [SerializeField]
    private GameObject[] _stickerTextPackGameObjects;

    [SerializeField]
    private GameObject[] blackBackgroundForStickerItems;

    [SerializeField]
    private GameObject[] stickerShopItemDropUpGameObject;

    private Transform[] alreadyBoughtTransform;

    private PrepareMainMenu prepareMainMenu;

    private ChangeCanvas changeCanvas;

    private Coroutine[] coroutines;

    /// <summary>
    /// Invokes the onClick of every active background except the one at index id. Whatever those
    /// buttons are wired to then runs, so opening one card's menu can close the others.
    /// </summary>
    public void CloseAllDropUpMenus(int id)
    {
        for (int i = 0; i < blackBackgroundForStickerItems.Length; i++)
        {
            if (i != id && blackBackgroundForStickerItems[i].gameObject.activeSelf)
            {
                blackBackgroundForStickerItems[i].GetComponent<Button>().onClick.Invoke();
            }
        }
    }

    /// <summary>
    /// blackBackgroundForStickerItems and stickerShopItemDropUpGameObject are parallel arrays
    /// indexed together, so they must be the same length. Rebind returns each open menu's Animator
    /// to its default state. Disabling it afterwards keeps it from playing again until something
    /// re-enables it.
    /// </summary>
    public void DisableAllDropUpMenus(bool isFromBackButton)
    {
        for (int i = 0; i < blackBackgroundForStickerItems.Length; i++)
        {
            if (blackBackgroundForStickerItems[i].gameObject.activeSelf)
            {
                blackBackgroundForStickerItems[i].SetActive(false);
                stickerShopItemDropUpGameObject[i].GetComponent<Animator>().Rebind();
                stickerShopItemDropUpGameObject[i].GetComponent<Animator>().enabled = false;
            }
        }

        if (isFromBackButton)
        {
            changeCanvas.SetActiveFalseWithTransition(_shopCanvasGameObject);
        }
    }

    /// <summary>
    /// Every array is indexed by card position i, up to _stickerShopItems.Length. So each parameter
    /// array and stickerTextJsonData needs at least that many entries, and prices[i] and days[i]
    /// need three each. bought matches only the text "true", ignoring case; any other value counts
    /// as not bought. oneTimePrice and endTimeStamp must parse as numbers, or Parse throws.
    /// </summary>
    public void SetStickerShopData(string[] ids, string[] names, string[][] prices, string[] oneTimePrice, string[][] days, string[] bought, string[] endTimeStamp , JsonData stickerTextJsonData)
    {
        // The lookup array is created only on the first call and reused afterwards, so later calls
        // overwrite its entries in place.
        if(alreadyBoughtTransform == null)
        {
            alreadyBoughtTransform = new Transform[ids.Length];
        }

        for(int i = 0; i < _stickerShopItems.Length; i++)
        {
            RTLTextMeshPro[] allTextGameObject = _stickerTextPackGameObjects[i].GetComponentsInChildren<RTLTextMeshPro>();

            Button buyButton = _stickerShopItems[i].transform.Find("BuyButton").GetComponent<Button>();

            Button buyButtonPermanent = _stickerShopItems[i].transform.Find("BuyPermenantButton").GetComponent<Button>();

            alreadyBoughtTransform[i] = _stickerShopItems[i].transform.Find("AlreadyBoughtImage");

            for (int j = 0; j < allTextGameObject.Length; j++)
            {
                // Text j of pack i comes from stickerTextJsonData[i][j], so the JSON needs at
                // least as many entries per pack as there are text components. Newlines become
                // spaces so each text stays on one line.
                allTextGameObject[j].text = stickerTextJsonData[i][j].ToString().Replace("\n", " ");

                LocalizationSystem.instance.SetLocalizedFont(allTextGameObject[j], null, isStickerText: true , skipForCapline:true);
            }

            RTLTextMeshPro packNameText = _stickerShopItems[i].transform.Find("PackNameText").GetComponent<RTLTextMeshPro>();
            packNameText.text = names[i];

            LocalizationSystem.instance.SetLocalizedFont(packNameText);


            // Copied into a local so each button's lambda captures this card's id rather than the
            // shared loop variable i.
            string stickerPackId = ids[i];

            string firstPart = prices[i][0];
            string firstPartDays = days[i][0];

            string secondPart = prices[i][1];
            string secondPartDays = days[i][1];

            string thirdPart = prices[i][2];
            string thirdPartDays = days[i][2];



            // The countdown badge starts hidden; only the timed-purchase branch below turns it
            // back on.
            _stickerShopItems[i].transform.Find("UseCountBackgroundImage").gameObject.SetActive(false);

            // On the global Google Play market only two states exist, owned or purchasable, and
            // end timestamps are not read.
            if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
            {
                buyButton.gameObject.SetActive(false);

                if (bought[i].ToLower().Equals("true"))
                {


                    buyButtonPermanent.gameObject.SetActive(false);

                    alreadyBoughtTransform[i].gameObject.SetActive(true);
                }
                else
                {
                    alreadyBoughtTransform[i].gameObject.SetActive(false);

                    // Clearing first keeps repeated calls from stacking listeners, which would
                    // fire several purchases per click. Passing -1 for days marks a permanent
                    // purchase in SendWsCommand.BuySticker.
                    buyButtonPermanent.onClick.RemoveAllListeners();

                    double oneTimePriceNumber = double.Parse(oneTimePrice[i]);

                    buyButtonPermanent.onClick.AddListener(() =>
                    {
                        BuyStickerPack(stickerPackId, -1, -1, oneTimePriceNumber, true);
                    });

                    RTLTextMeshPro buyButtonTextPermanet = buyButtonPermanent.transform.Find("BuyButtonPermenantText").GetComponent<RTLTextMeshPro>();
                    buyButtonTextPermanet.text = oneTimePrice[i];

                    LocalizationSystem.instance.SetLocalizedFont(buyButtonTextPermanet);
                }
            }
            else
            {
                buyButton.gameObject.SetActive(false);

                // Seconds left on a timed purchase. Zero or less, together with bought, is treated
                // below as permanently owned.
                int timeOutInSecond = int.Parse(endTimeStamp[i]);

                // Owned with time remaining: the permanent button is wired and labelled but then
                // hidden, and the countdown badge is shown instead.
                if (bought[i].ToLower().Equals("true") && timeOutInSecond > 0)
                {
                    alreadyBoughtTransform[i].gameObject.SetActive(false);

                    buyButtonPermanent.onClick.RemoveAllListeners();

                    double oneTimePriceNumber = double.Parse(oneTimePrice[i]);

                    buyButtonPermanent.onClick.AddListener(() =>
                    {
                        BuyStickerPack(stickerPackId, -1, -1, oneTimePriceNumber, true);
                    });


                    RTLTextMeshPro buyButtonTextPermanet = buyButtonPermanent.transform.Find("BuyButtonPermenantText").GetComponent<RTLTextMeshPro>();
                    buyButtonTextPermanet.text = oneTimePrice[i];

                    LocalizationSystem.instance.SetLocalizedFont(buyButtonTextPermanet);

                    _stickerShopItems[i].transform.Find("UseCountBackgroundImage").gameObject.SetActive(true);

                    buyButtonPermanent.gameObject.SetActive(false);

                    // A card already counting down from an earlier call has its coroutine stopped
                    // and restarted with the new time. This keeps two timers from writing the same
                    // text.
                    if (coroutines[i] == null)
                    {
                        coroutines[i] = StartCoroutine(TimerCountDown(timeOutInSecond,
                                    _stickerShopItems[i].transform.Find("UseCountBackgroundImage").Find("UseCountText").GetComponent<RTLTextMeshPro>(),
                                    _stickerShopItems[i].transform.Find("UseCountBackgroundImage").gameObject,
                                    i));
                    }
                    else
                    {
                        StopCoroutine(coroutines[i]);

                        coroutines[i] = StartCoroutine(TimerCountDown(timeOutInSecond,
                                    _stickerShopItems[i].transform.Find("UseCountBackgroundImage").Find("UseCountText").GetComponent<RTLTextMeshPro>(),
                                    _stickerShopItems[i].transform.Find("UseCountBackgroundImage").gameObject,
                                    i));
                    }
                }
                else if (bought[i].ToLower().Equals("true"))
                {

                    buyButtonPermanent.gameObject.SetActive(false);

                    alreadyBoughtTransform[i].gameObject.SetActive(true);
                }
                else
                {
                    alreadyBoughtTransform[i].gameObject.SetActive(false);

                    buyButtonPermanent.gameObject.SetActive(true);

                    buyButtonPermanent.onClick.RemoveAllListeners();

                    double oneTimePriceNumber = double.Parse(oneTimePrice[i]);

                    buyButtonPermanent.onClick.AddListener(() =>
                    {
                        BuyStickerPack(stickerPackId, -1, -1, oneTimePriceNumber, true);
                    });


                    RTLTextMeshPro buyButtonTextPermanet = buyButtonPermanent.transform.Find("BuyButtonPermenantText").GetComponent<RTLTextMeshPro>();
                    buyButtonTextPermanet.text = oneTimePrice[i];

                    LocalizationSystem.instance.SetLocalizedFont(buyButtonTextPermanet);
                }
            }
        }
    }


    /// <summary>
    /// stickerPackId is the card index and is used as the key into ChatPopupController.PackEndTime.
    /// The label shows at most two units, days and hours or hours and minutes. A zero second unit
    /// is dropped.
    /// </summary>
    public IEnumerator TimerCountDown(int time, RTLTextMeshPro timerText, GameObject timerGameObject, int stickerPackId)
    {
        // With 93780 seconds from the server, time becomes 93785. Then day = 93785/86400 = 1, hour
        // = 26 - 24 = 2, and minute = 1563 - 120 - 1440 = 3. That gives one day and two hours
        // remaining.
        time = time + 5; // with some delay for accuracy and get it from server in next package status


        LocalizationSystem.instance.SetLocalizedFont(timerText);


        int day = time / 60 / 60 / 24;
        int hour = (time / 60 / 60) - day * 24;
        int minute = (time / 60) - hour * 60 - day * 24 * 60;
        int second = time;


        if (day > 0)
        {
            if (hour > 0)
            {
                timerText.text = day + " روز" + " و " + hour + " ساعت" + " باقی مانده ";
            }
            else
            {
                timerText.text = day + " روز" + " باقی مانده ";
            }
        }
        else
        {
            if (hour > 0)
            {
                if (minute > 0)
                {
                    timerText.text = hour + " ساعت" + " و " + minute + " دقیقه" + " باقی مانده ";
                }
                else
                {
                    timerText.text = hour + " ساعت" + " باقی مانده ";
                }
            }
            else
            {
                timerText.text = minute + " دقیقه" + " باقی مانده ";

            }
        }

        // The check happens before the decrement, so a start value of n gives n one-second
        // iterations. PackEndTime gets n-1 down to 0, written before each wait. While the label is
        // inactive in the hierarchy the text is not updated, but the count keeps going.
        while (time-- > 0)
        {
            ChatPopupController.PackEndTime[stickerPackId] = time + "";
            yield return new WaitForSeconds(1);

            day = time / 60 / 60 / 24;
            hour = (time / 60 / 60) - day * 24;
            minute = (time / 60) - hour * 60 - day * 24 * 60;
            second = time;


            if (day > 0)
            {
                if (hour > 0)
                {
                    if (timerText.gameObject.activeInHierarchy)
                    {
                        timerText.text = day + " روز" + " و " + hour + " ساعت" + " باقی مانده ";
                    }
                }
                else
                {
                    if (timerText.gameObject.activeInHierarchy)
                    {
                        timerText.text = day + " روز" + " باقی مانده ";
                    }
                }
            }
            else
            {
                if (hour > 0)
                {
                    if (minute > 0)
                    {
                        if (timerText.gameObject.activeInHierarchy)
                        {
                            timerText.text = hour + " ساعت" + " و " + minute + " دقیقه" + " باقی مانده ";
                        }
                    }
                    else
                    {
                        if (timerText.gameObject.activeInHierarchy)
                        {
                            timerText.text = hour + " ساعت" + " باقی مانده ";
                        }
                    }
                }
                else
                {
                    if (timerText.gameObject.activeInHierarchy)
                    {
                        timerText.text = minute + " دقیقه" + " باقی مانده ";
                    }

                }
            }
        }
        // Runs only when the count reaches zero. A coroutine stopped early by SetStickerShopData
        // leaves the badge as it is.
        timerGameObject.SetActive(false);
    }

    /// <summary>
    /// The purchase is affordable when price is at most PrepareMainMenu.CurrentCoinNumber. In that
    /// case it sends the buy command with days and shows the loading view; the shop is expected to
    /// refresh later through a new SetStickerShopData call. Otherwise it opens the coin shop and
    /// logs a design event with the pack id.
    /// </summary>
    public void BuyStickerPack(string id, int daysIndex, int days, double price,
        bool isBuyPermenant = false)
    {
        double userCoinNumber = PrepareMainMenu.CurrentCoinNumber;

        DebugPrint.print("price " + price + " userCoinNumber " + userCoinNumber);

        if (price <= userCoinNumber)
        {
            SendWsCommand.BuySticker(id, days);
            prepareMainMenu.ShowLoading();

            if (GameData.GetPlayerDataInstance().PlaySoundEffect)
            {
                // Needs an AudioSource on this same GameObject; the sound plays only if the player
                // has sound effects on.
                gameObject.GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            GameObject.FindGameObjectWithTag("ShopController").GetComponent<ShopController>().OpenCoinShop();

            GameAnalytics.NewDesignEvent("permChat:chatShop:" + id + ":noCoinToPurchase");

            // The Flurry event is sent only in release builds; the GameAnalytics event above is
            // always sent.
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> articleParams = new Dictionary<string, string>();
                articleParams.Add("packId", id + "");

                FlurrySDK.Flurry.LogEvent("permChat:chatShop:noCoinToPurchase", articleParams);
            }

        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // These tag lookups need objects tagged MainMenuInfo and ChangeCanvas in the scene, or
        // GetComponent is called on null.
        prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();

        // One slot per card, null until a countdown starts. SetStickerShopData indexes this array,
        // so it must not be called before Start.
        coroutines = new Coroutine[_stickerShopItems.Length];

        changeCanvas = GameObject.FindGameObjectWithTag("ChangeCanvas").GetComponent<ChangeCanvas>();
    }

}
