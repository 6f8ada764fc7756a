/*
 * Fills the free-coin popup with reward amounts and claimed flags passed in as strings, and sets
 * up what its buttons do. SetFreeCoinPopupUI shows each amount as "+N" and keeps the Telegram and
 * Instagram amounts as ints for the two getters. It also rebuilds the Google sign-in buttons'
 * click handlers: each click shows an already-registered popup or starts Play Games
 * authentication, and also sends analytics tap events. Start finds the Play Games controller and
 * main-menu component by tag, so the popup setter must not run before Start. A claim is sent as a
 * websocket command, and the claimed-reward popup appears two seconds after it is requested.
 */
using TMPro;
using RTLTMPro;
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;
using Firebase.Analytics;
using GameAnalyticsSDK;

public class PrepareFreeCoin : MonoBehaviour
{
    private PlayGamesController playGamesController;
    private PrepareMainMenu prepareMainMenu;
    /// <summary>
    /// Filled by SetFreeCoinPopupUI; both stay 0 until that method has run.
    /// </summary>
    private int instagramRewardNumber;
    private int telegramRewardNumber;

    private ChangeCanvas changeCanvas;

    [Header("Register canvas")]
    [SerializeField] private GameObject registerCanvasGameObject;

    [Header("Free Coin Buttons")]
    [SerializeField] private Button googleSignInIconButton;
    [SerializeField] private Button googleSignInButton;
    [SerializeField] private Button telegramIconButton;
    [SerializeField] private Button telegramButton;
    [SerializeField] private Button instagramIconButton;
    [SerializeField] private Button instagramButton;
    [Header("Free Coin Texts")]
    [SerializeField] private RTLTextMeshPro videoAdCoinNumberText;
    [SerializeField] private RTLTextMeshPro registerEmailCoinNumberText;
    [SerializeField] private RTLTextMeshPro telegramCoinNumberText;
    [SerializeField] private RTLTextMeshPro instagramCoinNumberText;
    [Header("Free Coin Popups")]
    [SerializeField] private GameObject noVideoAdLeftPopupGameObject;
    [SerializeField] private GameObject alreadyRegisteredPopupGameObject;
    [SerializeField] GameObject freeCoinCanvasGameObject;
    [SerializeField] GameObject claimedRewardPopupGameObject;
    [Header("Shop Canvas")]
    [SerializeField]private GameObject shopCanvas;

    /// <summary>
    /// Only the interactable flag changes; SetFreeCoinPopupUI replaces these buttons' listeners but
    /// never turns interactable back on.
    /// </summary>
    public void DisableRegisterEmailButton() {
        googleSignInIconButton.interactable = false;
        googleSignInButton.interactable = false;
    }

    /// <summary>
    /// Adds a listener and does not replace the existing ones, so calling this twice on one button
    /// runs the same popup handler twice per click.
    /// </summary>
    public void AddNoVideoAdPopupToFreeCoinVideoAdButton(Button videoAdButton) {
        videoAdButton.onClick.AddListener(() =>
        {
            noVideoAdLeftPopupGameObject.SetActive(true);
        });
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, and the coroutine belongs to this component, so
    /// deactivating its GameObject before the two seconds pass stops the popup from appearing.
    /// </summary>
    private System.Collections.IEnumerator ShowClaimedRewardTimer() {
        yield return new WaitForSeconds(2f);
        claimedRewardPopupGameObject.SetActive(true);
    }
    public void ShowClaimedRewardPopup()
    {
        StartCoroutine(ShowClaimedRewardTimer());
    }

    public int GetInstagramRewardNumber() {
        return instagramRewardNumber;
    }
    public int GetTelegramRewardNumber()
    {
        return telegramRewardNumber;
    }
    /// <summary>
    /// Claimed flags are matched exactly against lowercase "true", so "True" counts as unclaimed.
    /// The Telegram and Instagram amounts go through Int32.Parse and throw a FormatException if
    /// they are not integers, while the email and video amounts are only displayed.
    /// </summary>
    public void SetFreeCoinPopupUI(string registerEmailCoinNumber,string registerEmailClaimed,
    string telegramCoinNumber,string telegramClaimed,string instagramCoinNumber,string instagramClaimed,
    string videoAdCoinNumber) {
        registerEmailCoinNumberText.text = "+" + registerEmailCoinNumber;
        LocalizationSystem.instance.SetLocalizedFont(registerEmailCoinNumberText,null,false,true);

        telegramCoinNumberText.text = "+" + telegramCoinNumber;
        telegramRewardNumber = Int32.Parse(telegramCoinNumber);
        LocalizationSystem.instance.SetLocalizedFont(telegramCoinNumberText,null,false,true);

        instagramCoinNumberText.text = "+" + instagramCoinNumber;
        instagramRewardNumber = Int32.Parse(instagramCoinNumber);
        LocalizationSystem.instance.SetLocalizedFont(instagramCoinNumberText,null,false,true);

        videoAdCoinNumberText.text = "+" + videoAdCoinNumber;
        LocalizationSystem.instance.SetLocalizedFont(videoAdCoinNumberText,null,false,true);

        // Only the two Google buttons are cleared. Clearing them first means each call leaves
        // exactly one action handler and one analytics handler on each button.
        googleSignInButton.onClick.RemoveAllListeners();
        googleSignInIconButton.onClick.RemoveAllListeners();

        prepareMainMenu.SetGoogleSignInRewardInAccountInfo( registerEmailCoinNumber);

        // Example: "true" makes both buttons open the already-registered popup, and "false" or any
        // other value makes them call Authenticate.
        if(registerEmailClaimed.Equals("true")) {
            googleSignInButton.onClick.AddListener(() =>{
                alreadyRegisteredPopupGameObject.SetActive(true);
            });
            googleSignInIconButton.onClick.AddListener(() =>
            {
                alreadyRegisteredPopupGameObject.SetActive(true);
            });
        }
        else {
            googleSignInButton.onClick.AddListener(() => {
                playGamesController.Authenticate();
            });
            googleSignInIconButton.onClick.AddListener(() =>
            {
                playGamesController.Authenticate();
            });
        }


        // Added after the action handler, so every tap runs both the action and this GameAnalytics
        // event, whichever branch was chosen above.
        googleSignInButton.onClick.AddListener(() =>
        {
            GameAnalytics.NewDesignEvent("GPGInFreeCoinTapCount");
        });
        googleSignInIconButton.onClick.AddListener(() =>
        {
            GameAnalytics.NewDesignEvent("GPGInFreeCoinTapCount");
        });

        // The Firebase event is added only when both static flags are set when this method runs.
        // The GameAnalytics event above is added in every case.
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            googleSignInButton.onClick.AddListener(() =>
            {
                FirebaseAnalytics.LogEvent("GPGInFreeCoinTapCount");
            });
            googleSignInIconButton.onClick.AddListener(() =>
            {
                FirebaseAnalytics.LogEvent("GPGInFreeCoinTapCount");
            });
        }

        // A value other than "true" does not re-enable the buttons, so buttons disabled by an
        // earlier call stay disabled.
        if (telegramClaimed.Equals("true"))
        {
            telegramIconButton.interactable = false;
            telegramButton.interactable = false;
        }

        if (instagramClaimed.Equals("true"))
        {
            instagramIconButton.interactable = false;
            instagramButton.interactable = false;
        }
    }

    /// <summary>
    /// The offer string is forwarded unchanged to the server command.
    /// </summary>
    public void ClaimFreeCoin(string offer) {
        SendWsCommand.ClaimFreeOffer(offer);
    }
    /// <summary>
    /// Each lookup expects an active object with that tag. If none is found, FindGameObjectWithTag
    /// returns null and GetComponent throws.
    /// </summary>
    void Start()
    {
        changeCanvas = GameObject.FindGameObjectWithTag("ChangeCanvas").GetComponent<ChangeCanvas>();
        playGamesController = GameObject.FindGameObjectWithTag("PlayGamesController").GetComponent<PlayGamesController>();
        prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
    }

}
