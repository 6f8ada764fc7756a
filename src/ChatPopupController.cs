/*
 * Runs the in-game sticker chat popup. Tabs select sticker packs, sticker buttons send a chat
 * message over the websocket, and locked packs offer a coin purchase. Start sizes the per-tab
 * coroutine array and calls EnablePack(0), which through RefreshChatPopup hides every pack and
 * rewires its sticker buttons before showing pack 0. SetChatPopupUI then applies purchase state
 * from the static pack arrays, which other code fills and which must be set before Start runs.
 * Time-limited packs get a TimerCountDown coroutine that brings back the permanent buy button when
 * it ends.
 */
using System.Collections;
using System.Collections.Generic;
using FlurrySDK;
using GameAnalyticsSDK;
using LitJson;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChatPopupController : MonoBehaviour
{
    [SerializeField] private GameObject chatPopupGameObject;
    [SerializeField] private Button[] chatTabButtons;
    [SerializeField] private GameObject[] chatPackGameObjects;
    [SerializeField] private RTLTextMeshPro[] chatPackBuyButtonPriceTexts;
    [SerializeField] private RTLTextMeshPro[] chatPackBuyButtonPackNameTexts;
    [SerializeField] private RTLTextMeshPro[] chatPackRemainedTimeTexts;
    [SerializeField]  private Button[] chatPackBuyButtons;
    [SerializeField]  private Button[] chatPackPermenantBuyButtons;
    [SerializeField]  private Transform[] chatPackAlreadyBoughtTransforms;
    [SerializeField]  private Image[] chatPackLockImages;
    [SerializeField] [Header("Sticker Tab Sprites ")] Sprite _edgeTabSelected;
    [SerializeField] Sprite _edgeTabUnSelected;
    [SerializeField] Sprite _normalTabSelected;
    [SerializeField] Sprite _normalTabUnSelected;
    [SerializeField] [Header("Low Coin Popup ")] private GameObject lowCoinPopup;
    [SerializeField] [Header("In Game Setting Chat Toggle Button")] Image _chatToggleImage;
    [SerializeField] GameObject _chatButton;
    [SerializeField] Sprite _enableToggleSprite;
    [SerializeField] Sprite _disableToggleSprite;
    /// <summary>
    /// Set in this class only by ChangeIngameSettingChatToggleState; being static, it is shared by
    /// every instance.
    /// </summary>
    public static bool ChatIsEnable;
    /// <summary>
    /// Pack data arrays index the paid packs from 0, while the UI arrays use index 0 for the first
    /// tab, so tab i reads entry i - 1; tab 1, for example, reads PackNames[0].
    /// </summary>
    public static string[] PackNames;
    public static string[][] PackDays;
    /// <summary>
    /// Each entry is compared to "true" after lowercasing in SetChatPopupUI.
    /// </summary>
    public static string[] PackBoughts;
    public static string[][] PackPrices;
    public static string[] PackOneTimePrice;
    /// <summary>
    /// Seconds left on a timed purchase, as integer strings; a value above 0 starts a countdown,
    /// otherwise a bought pack shows the already-bought marker.
    /// </summary>
    public static string[] PackEndTime;
    /// <summary>
    /// Read as [pack - 1][sticker] for the sticker labels in RefreshChatPopup.
    /// </summary>
    public static JsonData StickersTextJsonData;
    /// <summary>
    /// Compared with the price before a purchase request is sent.
    /// </summary>
    public static int UserCurrentCoin = 0;
    /// <summary>
    /// One slot per tab holding its running countdown, so a later SetChatPopupUI call can stop the
    /// old one before starting another; allocated in Start.
    /// </summary>
    Coroutine[] coroutines;

    /// <summary>
    /// Handler for sticker buttons: sends the sticker code and the pack index, then closes the
    /// popup. RefreshChatPopup adds it before the analytics listener, so it runs first.
    /// </summary>
    public void SendChatAction(int stickerCode, int packId)
    {
        DebugPrint.print("SendChatAction " + stickerCode + " " + packId);
        SendWsCommand.ChatMessage(stickerCode, packId);
        chatPopupGameObject.SetActive(false);
    }

    public void ShowLowCoinPopup()
    {
        lowCoinPopup.SetActive(true);
    }

    /// <summary>
    /// Turns the Button component back on; SetChatPopupUI hides these buttons' GameObjects, and
    /// this does not show them again.
    /// </summary>
    public void EnableChatShopBuyButton(int id)
    {
        chatPackBuyButtons[id].enabled = true;
    }

    /// <summary>
    /// Days is 0 when called from the permanent buy button. With enough coins, the button's
    /// component is disabled so further taps do nothing, and the request is sent; otherwise the
    /// low-coin popup opens. Example: a price of 500 with 300 coins takes the low-coin branch.
    /// </summary>
    public void BuyStickerFromPopupAction(int id, int days, int price)
    {
        DebugPrint.print("BuyStickerFromPopupAction " + id + " " + price + " " + UserCurrentCoin);
        if (price <= UserCurrentCoin)
        {
            chatPackPermenantBuyButtons[id].enabled = false;
            SendWsCommand.BuySticker(id.ToString(), days);
            if (GameData.GetPlayerDataInstance().PlaySoundEffect)
            {
                gameObject.GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            ShowLowCoinPopup();
            GameAnalytics.NewDesignEvent("permChat:inGame:" + id + ":noCoinToPurchase");
            // Flurry events are sent only in release builds.
            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> eventDataDictionary = new Dictionary<string, string>();
                eventDataDictionary.Add("packId", id.ToString());
                Flurry.LogEvent("permChat:inGame:noCoinToPurchase", eventDataDictionary);
            }
        }
    }

    /// <summary>
    /// Applies purchase state to tabs 1 and up; tab 0 has no entry in the pack arrays. It indexes
    /// coroutines, so it needs the allocation done in Start.
    /// </summary>
    public void SetChatPopupUI()
    {
        DebugPrint.print("SetChatPopupUI");
        for (int i = 1; i < chatTabButtons.Length; i++)
        {
            RTLTextMeshPro packNameText = chatTabButtons[i].GetComponentInChildren<RTLTextMeshPro>();
            packNameText.text = PackNames[i - 1];
            LocalizationSystem.instance.SetLocalizedFont(packNameText);
            Button[] chatButtons = chatPackGameObjects[i].GetComponentsInChildren<Button>();
            // The shop buy button is hidden for every pack, bought or not.
            chatPackBuyButtons[i].gameObject.SetActive(false);
            if (PackBoughts[i - 1].ToLower().Equals("true"))
            {
                chatPackLockImages[i].gameObject.SetActive(false);
                chatPackRemainedTimeTexts[i].gameObject.SetActive(false);
                chatPackPermenantBuyButtons[i].gameObject.SetActive(false);
                chatPackAlreadyBoughtTransforms[i].gameObject.SetActive(true);
                EnableButtons(chatButtons);
                DebugPrint.print("SetChatPopupUI PackBoughts " + (i - 1));
                // int.Parse throws on a non-numeric end time, which ends the loop before the
                // remaining tabs are set.
                var endTime = int.Parse(PackEndTime[i - 1]);
                // A timed purchase: the remaining-time text takes the place of the already-bought
                // marker at y = -110, and the permanent buy button stays hidden with no listeners
                // until the countdown ends.
                if (endTime > 0)
                {
                    chatPackRemainedTimeTexts[i].gameObject.SetActive(true);
                    chatPackRemainedTimeTexts[i].GetComponent<RectTransform>().anchoredPosition =
                        new Vector2(chatPackRemainedTimeTexts[i].GetComponent<RectTransform>().anchoredPosition.x,-110);
                    chatPackPermenantBuyButtons[i].gameObject.SetActive(false);
                    chatPackPermenantBuyButtons[i].onClick.RemoveAllListeners();
                    chatPackAlreadyBoughtTransforms[i].gameObject.SetActive(false);
                    // Any countdown already running for this tab is stopped first, so two
                    // coroutines never write the same text.
                    if (coroutines[i] == null)
                    {
                        coroutines[i] = StartCoroutine(TimerCountDown(endTime, chatPackRemainedTimeTexts[i], i));
                    }
                    else
                    {
                        StopCoroutine(coroutines[i]);
                        coroutines[i] = StartCoroutine(TimerCountDown(endTime, chatPackRemainedTimeTexts[i], i));
                    }
                }
            }
            else
            {
                // The lambda captures these copies, so each button keeps its own pack index and
                // price.
                var tmpI = i;
                chatPackPermenantBuyButtons[i].gameObject.SetActive(true);
                chatPackPermenantBuyButtons[i].onClick.RemoveAllListeners();

                var packOneTimePrice = int.Parse(PackOneTimePrice[i - 1]);
                var stickerId = tmpI;
                chatPackPermenantBuyButtons[i].onClick.AddListener(() => { BuyStickerFromPopupAction(stickerId, 0, packOneTimePrice); });

                // Expects a child named CoinNumberText under the buy button.
                RTLTextMeshPro coinNumberText = chatPackPermenantBuyButtons[i].transform.Find("CoinNumberText").GetComponent<RTLTextMeshPro>();
                coinNumberText.text = PackOneTimePrice[i - 1];
                LocalizationSystem.instance.SetLocalizedFont(coinNumberText);
                chatPackRemainedTimeTexts[i].gameObject.SetActive(false);
                chatPackLockImages[i].gameObject.SetActive(true);
                // A locked pack has every sticker button disabled.
                DisableButtons(chatButtons);
            }
        }
    }

    public void UseStickerAnalyticEvent(int stickerCode, int packId)
    {
        GameAnalytics.NewDesignEvent("permChat:inGame:" + packId + ":use:" + stickerCode);
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> eventDataDictionary = new Dictionary<string, string>();
            eventDataDictionary.Add("packId", packId.ToString());
            eventDataDictionary.Add("id", stickerCode.ToString());
            Flurry.LogEvent("permChat:inGame:use", eventDataDictionary);
        }
    }

    /// <summary>
    /// Hides every pack, rewires the sticker buttons and resets every tab to its unselected sprite;
    /// EnablePack relies on this before it highlights one tab. RemoveAllListeners keeps repeated
    /// calls from stacking duplicate handlers.
    /// </summary>
    public void RefreshChatPopup()
    {
        for (int i = 0; i < chatPackGameObjects.Length; i++)
        {
            chatPackGameObjects[i].SetActive(false);
            // The pack was just hidden, so its buttons and texts are looked up with inactive ones included.
            Button[] chatButtons = chatPackGameObjects[i].GetComponentsInChildren<Button>(true);
            if (i == 0)
            {
                for (int j = 0; j < chatButtons.Length; j++)
                {
                    // Copies made per iteration: a C# for loop shares one variable across
                    // iterations, so capturing j or i directly would give every listener the final
                    // value.
                    var tmpJ = j;
                    var tmpI = i;

                    chatButtons[j].onClick.RemoveAllListeners();
                    chatButtons[j].onClick.AddListener(() => { SendChatAction(tmpJ, tmpI); });
                    chatButtons[j].onClick.AddListener(() => { UseStickerAnalyticEvent(tmpJ, tmpI); });
                }
            }
            else
            {
                // Paid packs wire exactly 12 buttons, so each such pack needs at least 12 Button
                // components and 12 labels in StickersTextJsonData[i - 1].
                int buttonsChildesCount = 12;
                for (int j = 0; j < buttonsChildesCount; j++)
                {
                    var tmpJ = j;
                    var tmpI = i;
                    chatButtons[j].onClick.RemoveAllListeners();
                    chatButtons[j].onClick.AddListener(() => { SendChatAction(tmpJ, tmpI); });
                    chatButtons[j].onClick.AddListener(() => { UseStickerAnalyticEvent(tmpJ, tmpI); });
                    RTLTextMeshPro stickerText = chatButtons[tmpJ].GetComponentInChildren<RTLTextMeshPro>(true);
                    stickerText.text = StickersTextJsonData[i - 1][j].ToString();
                    // Labels shrink to size 12 only on the global market.
                    if(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
                    {
                        stickerText.fontSize = 12;
                    }
                    LocalizationSystem.instance.SetLocalizedFont(stickerText,null,true,true);
                }
            }

            if (i == 0)
            {
                chatTabButtons[i].GetComponent<Image>().sprite = _edgeTabUnSelected;
            }
            else
            {
                chatTabButtons[i].GetComponent<Image>().sprite = _normalTabUnSelected;
            }
        }
    }

    public void EnableButtons(Button[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].enabled = true;
        }
    }

    public void DisableButtons(Button[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].enabled = false;
        }
    }

    /// <summary>
    /// Tab 0 uses the edge sprite pair and every other tab the normal pair, matching
    /// RefreshChatPopup.
    /// </summary>
    public void EnablePack(int id)
    {
        RefreshChatPopup();
        if (id == 0)
        {
            chatTabButtons[id].GetComponent<Image>().sprite = _edgeTabSelected;
        }
        else
        {
            chatTabButtons[id].GetComponent<Image>().sprite = _normalTabSelected;
        }

        chatPackGameObjects[id].SetActive(true);
    }

    /// <summary>
    /// Time is in seconds, and 5 is added before counting. Example: 90000 becomes 90005, giving
    /// days = 1, hours = 25 - 24 = 1 and minutes = 1500 - 60 - 1440 = 0. The first label shows days
    /// only; after each one-second wait the text is rebuilt, but only while the label is active in
    /// the hierarchy.
    /// </summary>
    public IEnumerator TimerCountDown(int time, RTLTextMeshPro timerText, int id)
    {
        time = time + 5;
        int days = time / 60 / 60 / 24;
        int hours = time / 60 / 60 - days * 24;
        int minutes = time / 60 - hours * 60 - days * 24 * 60;
        timerText.gameObject.SetActive(true);
        timerText.text = days + " روز باقی مانده ";
        while (time > 0)
        {
            time--;
            yield return new WaitForSeconds(1);
            days = time / 60 / 60 / 24;
            hours = time / 60 / 60 - days * 24;
            minutes = time / 60 - hours * 60 - days * 24 * 60;
            // Days and hours are both shown when both are positive, and days alone when hours is
            // 0. Under one day the label shows hours with minutes, hours alone, or only minutes,
            // which reads 0 during the last minute.
            if (days > 0)
            {
                if (hours > 0)
                {
                    if (timerText.gameObject.activeInHierarchy)
                    {
                        timerText.text = days + " روز و " + hours + " ساعت باقی مانده ";
                    }
                }
                else
                {
                    if (timerText.gameObject.activeInHierarchy)
                    {
                        timerText.text = days + " روز باقی مانده ";
                    }
                }
            }
            else
            {
                if (hours > 0)
                {
                    if (minutes > 0)
                    {
                        if (timerText.gameObject.activeInHierarchy)
                        {
                            timerText.text = hours + " ساعت و " + minutes + " دقیقه باقی مانده ";
                        }
                    }
                    else
                    {
                        if (timerText.gameObject.activeInHierarchy)
                        {
                            timerText.text = hours + " ساعت باقی مانده ";
                        }
                    }
                }
                else
                {
                    if (timerText.gameObject.activeInHierarchy)
                    {
                        timerText.text = minutes + " دقیقه باقی مانده ";
                    }
                }
            }
        }

        // When time runs out the label hides and the permanent buy button comes back enabled at y
        // = -110.
        timerText.gameObject.SetActive(false);
        chatPackPermenantBuyButtons[id].gameObject.SetActive(true);
        chatPackPermenantBuyButtons[id].enabled = true;
        chatPackPermenantBuyButtons[id].GetComponent<RectTransform>().anchoredPosition =
            new Vector2(chatPackPermenantBuyButtons[id].GetComponent<RectTransform>().anchoredPosition.x,-110);
    }

    /// <summary>
    /// The toggle's current sprite serves as the state. If it shows the enable sprite, chat is
    /// turned off and the chat button hidden; otherwise both are turned back on. Analytics fire
    /// only on disabling, and Firebase also requires CanUseFireBase.
    /// </summary>
    public void ChangeIngameSettingChatToggleState()
    {
        if (_chatToggleImage.sprite == _enableToggleSprite)
        {
          
            ChatIsEnable = false;
            _chatButton.SetActive (false);
            _chatToggleImage.sprite = _disableToggleSprite;
            /**Analytics Code**/
            GameAnalytics.NewDesignEvent("settingInGame:disableChat");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent("settingInGame_disableChat");
            }
            if (WebSocketTest.IsRelease)
            {
                Flurry.LogEvent("settingInGame:disableChat");
            }
        }
        else
        {
            
            ChatIsEnable = true;
            _chatButton.SetActive (true);
            _chatToggleImage.sprite = _enableToggleSprite;
        }
    }

    /// <summary>
    /// The allocation has to come before SetChatPopupUI, which indexes coroutines.
    /// </summary>
    void Start()
    {
        coroutines = new Coroutine[chatTabButtons.Length];
        EnablePack(0);
        SetChatPopupUI();
    }
}
