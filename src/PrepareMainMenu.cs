/*
 * Fills the main menu from data other components push in: profile, coins, level, rooms, daily
 * coin, spinner, update, maintenance and notification widgets. It also wires button listeners and
 * reports analytics events to several SDKs. Start runs after Awake on each scene load: it resolves
 * helper components by tag, picks market-specific logos, starts Firebase initialisation and
 * decides whether the splash, the welcome canvas or the rooms animator shows. Static fields such
 * as CurrentCoinNumber, IsSessionStart, CanUseFireBase and the room arrays outlive the scene and
 * can be read by other classes. Firebase work runs in task continuations: InitFirebase can invoke
 * SendPropertiesToFirebaseAction and start a Remote Config fetch, whose completion forwards server
 * keys and builds special offer data. A room tap goes through CheckEnterCoinForUser, which
 * compares a cached entry fee with CurrentCoinNumber and either loads the game scene or opens the
 * coin shop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LitJson;
using RTLTMPro;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WebSocketSharp;
using Google.Play.Review;
using Firebase;

using Firebase.Crashlytics;
using Firebase.Analytics;
using GoogleMobileAds.Api;

using Firebase.Messaging;
using GameAnalyticsSDK;
using Dispatcher;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Firebase.RemoteConfig;
using Firebase.InstanceId;

/// <summary>
/// The scene must also contain objects tagged ShopController, SpecialOfferController,
/// LocalizationSystem, SpriteDownloadController, IAP and WebSocket. Start and several handlers find
/// these by tag and call GetComponent on the result without a null check.
/// </summary>
public class PrepareMainMenu : MonoBehaviour
{
    [Header("User Profile Info")]
    [SerializeField] private RTLTextMeshPro userNameText;
    [SerializeField] private RTLTextMeshPro LevelNumberText;
    [SerializeField] private RTLTextMeshPro coinNumberText;
    [SerializeField] private RTLTextMeshPro levelProgressPercentText;
    [SerializeField] private RTLTextMeshPro inCoinShopCoinNumberText;
    [SerializeField] private RTLTextMeshPro inInviteFriendCoinNumberText;

    [SerializeField] private RTLTextMeshPro emailText;

    // AvatarImage
    [SerializeField] private Image avatarImage;

    [Header("AccountInfo")]
    [SerializeField] private GameObject AddEmailGameObject;

    [SerializeField] private GameObject EmailGameObject;

    [SerializeField] private GameObject GoogleSignInGameObject;

    [SerializeField] private RTLTextMeshPro googleSignInRewardText;

    [Header("Register Popup")]
    [SerializeField] private GameObject registerPopup;

    [SerializeField] private RTLTextMeshPro registerPopupGoogleSignInRewardText;

    [SerializeField] private Button registerPopupAddEmailButton;

    [SerializeField] private Button registerPopupGoogleSignInButton;

    [Header("MainMenu Logo")]
    [SerializeField] private GameObject persianLogoGameObject;
    [SerializeField] private GameObject englishLogoGameObject;

    /// <summary>
    /// Room ids in the order last passed to SetRoomsDataInMainMenu. Indices here line up with
    /// _roomName, _prize, _entryFee and _isRoomAssetBundle. CheckEnterCoinForUser reads this array
    /// through SnapScrolling's suggested index.
    /// </summary>
    public static int[] _roomId;
    public static string[] _roomName;
    private static string[] _prize;
    private static string[] _entryFee;
    public static bool[] _isRoomAssetBundle;
    /// <summary>
    /// Maps a room id to its English name. SetRoomsDataInMainMenu rebuilds it from scratch on every
    /// call, so ids missing from the latest list drop out.
    /// </summary>
    public static Dictionary<int, string> EnglishName;
    /// <summary>
    /// Per-slot widget arrays that SetRoomsUIReferences fills, one entry per child of
    /// roomsScrollPanelTransform. They can be shorter than the room arrays when some rooms are
    /// asset-bundle rooms; SetRoomsDataInMainMenu handles this by shifting its slot index.
    /// </summary>
    private Button[] roomButton;
    [Header("Rooms Info")]
    [SerializeField] private GameObject roomNameGameObject;
    [SerializeField] private Transform roomsScrollPanelTransform;
    private RTLTextMeshPro[] maxPrizeText;
    private RTLTextMeshPro[] entryFeeText;
    private Image[] lockImage;
    private RTLTextMeshPro[] lockLevelText;
    /// <summary>
    /// Indexed by room id, not by slot. Every local (non asset-bundle) room id must therefore be a
    /// valid index into this array.
    /// </summary>
    [SerializeField] private Sprite[] localRoomsSprites;

    [Header("level process bars")]
    [SerializeField] private Slider mainSceneLevelSlider;
    [SerializeField] private Slider profileCanvasLevelSlider;

    [Header("Loading button")]
    [SerializeField] private GameObject LoadingButtonImage;

    [Header("Enter Room coin Error")]
    [SerializeField] private GameObject CoinShopGameObject;

    [Header("Spinner Game Object")]
    [SerializeField] private GameObject SpinnerGameObject;
    [SerializeField] private GameObject spinnerPopupGameObject;
    /// <summary>
    /// Spinner slice labels, filled in order by SetSpinnerCoinNumbers.
    /// </summary>
    [SerializeField] private RTLTextMeshPro[] SpinnerCoinNumbersText;

    [Header("Canvas for ratio")]
    [SerializeField] Canvas[] Canvases;

    [Header("Daily Coin button")]
    [SerializeField] private Button DailyCoinButton;
    [SerializeField] private Button GreenDailyCoinButton;

    [SerializeField] private GameObject DailyCoinAnimation;
    [SerializeField] private GameObject DailyCoinLightAnimation;

    [SerializeField] private GameObject GreenDailyCoinAnimation;

    [SerializeField] private GameObject DailyCoinClaimAnimation;
    [SerializeField] private GameObject GreenDailyCoinClaimAnimation;

    [SerializeField] private RTLTextMeshPro DailyCoinNumberTextForAnimation;
    [SerializeField] private GameObject DailyCoinNumberAnimation;
    [SerializeField] private GameObject DailyCoin2XPopupGameObject;

    [SerializeField] private GameObject GreenDailyCoinPopupGameObject;

    [SerializeField] private Sprite EnableDailyCoinButtonSprite;
    [SerializeField] private Sprite DisableDailyCoinButtonSprite;

    [SerializeField] private Sprite EnableGreenDailyCoinButtonSprite;
    [SerializeField] private Sprite DisableGreenDailyCoinButtonSprite;

    [SerializeField] private RTLTextMeshPro DailyCoinText;

    [SerializeField] private Material DisabledDailyCoinMaterial;
    [SerializeField] private Material EnabledDailyCoinMaterial;

    [SerializeField] private GameObject DailyCoinDisabledIcon;
    [SerializeField] private GameObject GreenDailyCoinDisabledIcon;

    [Header("Video Ad button")]
    [SerializeField] private Button FreeCoinVideoAdIconButton;
    [SerializeField] private Button FreeCoinVideoAdButton;
    [SerializeField] private Button AnotherVideoButton;

    [Header("Video Ad Popup")]
    [SerializeField] private GameObject VideoAdPopUpCanvas;
    [SerializeField] private RTLTextMeshPro VideoAdPopupTitleText;

    [Header("Welcome canvas")]
    [SerializeField] private GameObject WelcomeCanvas;
    [SerializeField] private Button StartButton;
    [SerializeField] private RTLTextMeshPro LegacyLoginButtonText;
    [SerializeField] private RTLTextMeshPro LegacyLoginButtonUnderlineText;

    [Header("Comment In Bazaar Popup")]
    [SerializeField] private GameObject CommentInBazaarCanvas;
    [SerializeField] private Button SupportInCommentInBazaarButton;

    [Header("Google Feedback Popup")]
    [SerializeField] private GameObject GoogleFeedbackPopupGameObject;

    [Header("Main Music Audio Source")]
    [SerializeField] private AudioSource _mainMusicAudioSource;

    [Header("Rooms Scroll Panel Animator")]
    [SerializeField] private Animator _roomsScrollPanelAnimator;

    [Header("Maintenance popup")]
    [SerializeField] private GameObject _MaintenanceCanvasGameObject;
    [SerializeField] private RTLTextMeshPro _MaintenaceTitleText;
    [SerializeField] private RTLTextMeshPro _MaintenanceDescriptionText;
    [SerializeField] private RTLTextMeshPro _MaintenaceRemainingTimeText;


    [Header("Update popup")]
    [SerializeField] private GameObject _updatePopupGameObject;
    [SerializeField] private GameObject _updatePopupCloseButtonGameObject;
    [SerializeField] private RTLTextMeshPro _updatePopupDescriptionText;
    [SerializeField] private RTLTextMeshPro _updatePopupBazaarText;
    [SerializeField] private Button _updatePopupButton;

    [Header("Splash Canvas")]
    [SerializeField] private GameObject _splashCanvasGameObject;
    [SerializeField] private Image splashScreenImage;
    [SerializeField] private GameObject splashEnglishLogoGameObject;
    [SerializeField] private GameObject splashPersianLogoGameObject;

    [Header("SnapScrolling controller")]
    [SerializeField] private SnapScrolling _snapScrolling;

    [Header("Setting Popup")]
    [SerializeField] private Button supportInSettingButton;
    [SerializeField] private Button updateWithCoinInSettingButton;
    [SerializeField] private RTLTextMeshPro updateCoinInSettingText;
    [SerializeField] private Button updateInSettingButton;
    [SerializeField] private RTLTextMeshPro updateInSettingText;
    [SerializeField] private Image VersionIsUpdateIcon;
    [SerializeField] private Image VersionIsNotUpdateIcon;
    [SerializeField] private Button InstagramButton;
    [SerializeField] private Button TelegramButton;
    [SerializeField] private Image UpdateNotificationIcon;

    [Header("Notification Popup")]
    [SerializeField] private GameObject NotificationPopupGameObject;
    [SerializeField] private RTLTextMeshPro NotificationPopupTitleText;
    [SerializeField] private RTLTextMeshPro NotificationPopupDescriptionText;
    [SerializeField] private RTLTextMeshPro NotificationPopupButtonText;
    [SerializeField] private Button NotificationPopupActionButton;
    [SerializeField] private GameObject NotificationRewardClaimedPopupGameObject;

    [Header("Claim Register Reward Pop up")]
    [SerializeField] private GameObject ClaimRegisterRewardPopupGameObject;
    [SerializeField] private RTLTextMeshPro RewardDescriptionText;
    [SerializeField] private Button ConfirmRewardButton;

    [Header("Avatar Shop elements")]
    [SerializeField] private GameObject AvatarButtonInProfileGameObject;

    [Header("Avatar notif icon")]
    [SerializeField] private GameObject AvatarNotifOnProfileButtonGameObject;
    [SerializeField] private GameObject AvatarNotifOnChangeAvatarButtonGameObject;

    /// <summary>
    /// Helper components resolved by tag in Start. Methods that use these fields instead of a
    /// static instance must not run before Start.
    /// </summary>
    PrepareAvatarShop prepareAvatarShop;
    SpecialOfferController specialOfferController;
    LocalizationSystem localizationSystem;
    SpriteDownloadController spriteDownloadController;

    /// <summary>
    /// Deferred call set from outside. InitFirebase invokes it once Firebase dependencies are
    /// available, and SendPropertiesToFirebase clears it on entry.
    /// </summary>
    public Action SendPropertiesToFirebaseAction = null;

    /// <summary>
    /// Entry fee per room id, used by CheckEnterCoinForUser. Entries are added only when missing,
    /// so this component keeps the first fee seen for an id even if a later room list carries a
    /// different fee.
    /// </summary>
    Dictionary<int, double> roomsEntryFeeDictionary = new Dictionary<int, double>();

    /// <summary>
    /// Read when an update button is clicked, not when the listener is bound, so assigning it after
    /// SetUpdateInSetting still takes effect.
    /// </summary>
    public static string UpdateLink = null;
    /// <summary>
    /// -1 means unset. SetRoomsDataInMainMenu stores the id of the first local room it meets.
    /// Because the field is static, the value survives scene reloads and later calls leave it
    /// unchanged.
    /// </summary>
    public static int tutorialRoomId = -1;
    /// <summary>
    /// Set by TutorialInSettingAction just before the game scene loads. Being static, it survives
    /// the scene change, and nothing in this class clears it.
    /// </summary>
    public static bool AreWeInTutorialInSetting = false;

    public static string VsOpponentFoundMessage;

    /// <summary>
    /// Gate for Firebase calls. Awake resets it to false on the first session; the InitFirebase
    /// continuation sets it true once dependencies are available.
    /// </summary>
    public static bool CanUseFireBase = false;
    /// <summary>
    /// Starts true and is cleared by the first Start. While it is false, Awake no longer resets
    /// CanUseFireBase, and Start requests the profile itself on each scene load.
    /// </summary>
    public static bool IsSessionStart = true;

    /// <summary>
    /// The coin total that room entry checks compare against. ChangeUserCoin sets it, and
    /// getCurrentCoinNumberSegment buckets it for analytics.
    /// </summary>
    public static double CurrentCoinNumber = 0;

    /// <summary>
    /// Writes the same progress to both sliders. maxValue is set before value because a Unity
    /// Slider clamps value to its current range; in the other order a value that only fits the new
    /// maximum would be clipped.
    /// </summary>
    public void SetLevelProcessInfo(float levelParameter, float maxLevelParameter)
    {
        mainSceneLevelSlider.maxValue = maxLevelParameter;
        mainSceneLevelSlider.value = levelParameter;

        profileCanvasLevelSlider.maxValue = maxLevelParameter;
        profileCanvasLevelSlider.value = levelParameter;
    }

    public void SetUserNameInMainMenu(string username)
    {
        userNameText.text = username;
        LocalizationSystem.instance.SetLocalizedFont(userNameText, null, false, true);
    }

    public void SetLevelNumberInMainMenu(string levelNumber)
    {
        LevelNumberText.text = levelNumber;
        LocalizationSystem.instance.SetLocalizedFont(LevelNumberText, null);
    }

    /// <summary>
    /// Moves the coin display to a new total. If the shown number differs, a coroutine counts up
    /// from zero (coin is 0) to the new total, for example 50, 100 … 1000 for a total of 1000.
    /// </summary>
    public void ChangeUserCoin(double newUserCoinNumber)
    {
        double coin = 0;
        LocalizationSystem.instance.SetLocalizedFont(coinNumberText, null);
        // The displayed coin text must hold a plain number, or double.Parse throws.
        double value = double.Parse(coinNumberText.text);
        DebugPrint.print("ChangeUserCoin " + newUserCoinNumber + " " + value);
        // An unchanged total starts no animation, so refreshing with the same value leaves the
        // label still.
        if (value != newUserCoinNumber)
        {
            StartCoroutine(
                AnimateIncrementCoinNumber(
                    coin, newUserCoinNumber - coin));
        }

        // Updated at once, before the coroutine finishes, so a room tap during the one-second
        // count is checked against the new total.
        CurrentCoinNumber = newUserCoinNumber;
    }

    /// <summary>
    /// Applies a full profile snapshot. The coin string goes through ChangeUserCoin, so the counter
    /// animation and CurrentCoinNumber stay in step with other coin updates.
    /// </summary>
    public void SetProfileInfoInMainMenu(string username, string levelNumber, string coinNumber,
        float levelParameter, float maxLevelParameter, int avatarId)
    {
        userNameText.text = username;
        LocalizationSystem.instance.SetLocalizedFont(userNameText, null, false, true);
        LevelNumberText.text = levelNumber;
        LocalizationSystem.instance.SetLocalizedFont(LevelNumberText, null);
        // coinNumber must be numeric text; double.Parse throws otherwise.
        double coin = double.Parse(coinNumber);

        ChangeUserCoin(coin);

        // Integer percentage, truncated toward zero. Level 30 of 120 gives 3000 / 120 = 25%, and
        // 119 of 120 gives 99.16, shown as 99%.
        int progressPercent = (int)((levelParameter * 100) / maxLevelParameter);
        levelProgressPercentText.text = progressPercent + "%";
        LocalizationSystem.instance.SetLocalizedFont(levelProgressPercentText, null);

        SetLevelProcessInfo(levelParameter, maxLevelParameter);

        // Avatar id 0 hides the image. Any other id shows it only if PrepareAvatarShop has a URL
        // under the id's string form (7 becomes "7"). The version lookup uses the same key, so
        // AvatarImageVersions needs an entry for each URL key that is used.
        if (avatarId != 0)
        {
            if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId + ""))
            {
                avatarImage.gameObject.SetActive(true);
                spriteDownloadController.GetImageWithUrl(
                    PrepareAvatarShop.AvatarImageURLs[avatarId + ""],
                    avatarImage, 0, PrepareAvatarShop.AvatarImageVersions[avatarId + ""], true, true);
            }
            else
            {
                avatarImage.gameObject.SetActive(false);
            }
        }
        else
        {
            avatarImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Caches the widgets of each room slot under the scroll panel. It must run before
    /// SetRoomsDataInMainMenu, which indexes these arrays; Start calls it. Each child needs
    /// RoomButton, RewardCoinImage/Text, EnterCoinImage/Text, LockImage and LockImage/UnlockText.
    /// Transform.Find returns null for a missing name, and the GetComponent call on that null then
    /// throws.
    /// </summary>
    public void SetRoomsUIReferences()
    {
        int roomLength = roomsScrollPanelTransform.childCount;
        roomButton = new Button[roomLength];
        maxPrizeText = new RTLTextMeshPro[roomLength];
        entryFeeText = new RTLTextMeshPro[roomLength];
        lockImage = new Image[roomLength];
        lockLevelText = new RTLTextMeshPro[roomLength];

        for (int i = 0; i < roomLength; i++)
        {
            Transform child = roomsScrollPanelTransform.GetChild(i);
            roomButton[i] = child.Find("RoomButton").GetComponent<Button>();
            maxPrizeText[i] = child.Find("RewardCoinImage").Find("Text").GetComponent<RTLTextMeshPro>();
            entryFeeText[i] = child.Find("EnterCoinImage").Find("Text").GetComponent<RTLTextMeshPro>();
            lockImage[i] = child.Find("LockImage").GetComponent<Image>();
            lockLevelText[i] = child.Find("LockImage").Find("UnlockText").GetComponent<RTLTextMeshPro>();
        }
    }

    /// <summary>
    /// Takes parallel arrays with one element per room, all indexed by the same i. Local rooms are
    /// drawn into the prebuilt slots. Enabled asset-bundle rooms are handed to the AssetBundle
    /// component with all their fields. Afterwards the dearest room the player can afford is
    /// chosen, and the scroll snaps to it.
    /// </summary>
    public void SetRoomsDataInMainMenu(int[] id, string[] roomName,
        string[] prize, string[] entryFee, string[] locked, string[] unlockLevel,
        string[] englishName, int[] remainedTime, bool[] isTemporary,
        bool[] isEnabled, bool[] isAssetBundle, JsonData[] assetBundleData, int coinNumber)
    {

        DebugPrint.print("SetRoomsDataInMainMenu");
        _roomId = new int[id.Length];
        _roomName = new string[id.Length];
        _prize = new string[id.Length];
        _entryFee = new string[id.Length];
        _isRoomAssetBundle = new bool[id.Length];
        EnglishName = new Dictionary<int, string>();
        // The arrays allocated just above are replaced by the caller's arrays. These statics
        // therefore refer to the caller's array objects rather than fresh ones.
        _roomId = id;
        _roomName = roomName;
        _prize = prize;
        _entryFee = entryFee;    
        _isRoomAssetBundle = isAssetBundle;    

        // If an id appears twice, its last English name wins, because the indexer overwrites where
        // Add would throw.
        for(int i=0;i< _roomId.Length;i++)
        {
            EnglishName[id[i]] = englishName[i];
        }    

        // Counts the enabled asset-bundle rooms seen so far. Later local rooms use this count to
        // find their slot.
        int numberOfAssetbundles = 0;
        for (int i = 0; i < _prize.Length; i++)
        {
            DebugPrint.print("SetRoomsDataInMainMenu isAssetBundle " + i + "  id " + id[i] + " " + isAssetBundle[i]);
            // bool.ToString gives "True" or "False", so after ToLower this test is the same as
            // !isAssetBundle[i].
            if (isAssetBundle[i].ToString().ToLower().Equals("false"))
            {
                int j = i;
                if (tutorialRoomId == -1)
                {
                    tutorialRoomId = id[i];
                }
                // With fewer slots than rooms, local room i goes into slot i minus the bundle
                // rooms counted before it. Example: rooms [local, bundle, local] with 2 slots. i=0
                // uses slot 0, the bundle raises the count to 1, and i=2 uses slot 1. With enough
                // slots the index is left as i.
                if (maxPrizeText.Length < prize.Length)
                {
                    j -= numberOfAssetbundles;
                }

                maxPrizeText[j].text = LocalizationSystem.instance.GetLocalizedText("main_reward") + " : " + prize[i];
                LocalizationSystem.instance.SetLocalizedFont(maxPrizeText[j], null);
                // On the global Google Play market, the prize and fee labels are shrunk to font
                // size 12.
                if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
                    maxPrizeText[j].fontSize = 12;
                entryFeeText[j].text = LocalizationSystem.instance.GetLocalizedText("main_fee") + " : " + entryFee[i];
                LocalizationSystem.instance.SetLocalizedFont(entryFeeText[j], null);
                if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
                    entryFeeText[j].fontSize = 12;

                roomButton[j].image.sprite = localRoomsSprites[id[i]];
                // Cleared first because this method can run again with fresh data. Otherwise each
                // refresh would add another CheckEnterCoinForUser call to the same button.
                roomButton[j].onClick.RemoveAllListeners();
                // The id is copied into a local declared inside the loop. The lambda then captures
                // this room's id rather than reading id[i] through the loop variable i, which is
                // shared across iterations.
                int _id = id[i];
                roomButton[j].onClick.AddListener(() =>
                {
                    CheckEnterCoinForUser(_id);
                });

                // A locked room disables the Button component, so taps do nothing, and shows the
                // lock with the unlock level. An unlocked room hides the lock and clears that
                // text. Only "true" in any letter case counts as locked.
                if (locked[i].ToLower().Equals("true"))
                {
                    roomButton[j].enabled = false;
                    lockImage[j].gameObject.SetActive(true);
                    lockLevelText[j].text = unlockLevel[i];
                }
                else
                {
                    roomButton[j].enabled = true;
                    lockImage[j].gameObject.SetActive(false);
                    lockLevelText[j].text = "";
                }
                LocalizationSystem.instance.SetLocalizedFont(lockLevelText[j], null);
            }
            else if (isEnabled[i] && GPlayEnglishController.GplayRestrictionMode.Equals("null"))
            {
                numberOfAssetbundles += 1;
                DebugPrint.print("SetRoomsDataInMainMenu isEnabled = true before  GetRoomAssetBundle " + i);
                AssetBundle assetBundleComponent = GameObject.FindGameObjectWithTag("AssetBundle").GetComponent<AssetBundle>();
                // Registers the room's bundle file and version once per id, with a null coroutine
                // placeholder. A later list with a new version skips this Add, though
                // GetRoomAssetBundle below still receives the new version.
                if (!AssetBundle.DynamicRoomsData.ContainsKey(id[i]))
                {
                    AssetBundle.DynamicRoomsData.Add(id[i], new DynamicRoomDataModel(assetBundleData[i]["file"].ToString(),
                        uint.Parse(assetBundleData[i]["version"].ToString())));
                    assetBundleComponent.DynamicRoomsCoroutines.Add(id[i], null);
                }
                // Passes the room's position i, not a slot index. The "version" field is parsed as
                // uint and throws unless it is a non-negative integer.
                assetBundleComponent.GetRoomAssetBundle(i, id[i], roomName[i],
                    prize[i], entryFee[i], locked[i], unlockLevel[i],
                    englishName[i], remainedTime[i], isTemporary[i],
                    assetBundleData[i]["file"].ToString(), true,
                    uint.Parse(assetBundleData[i]["version"].ToString()));
            }
            // Recorded for each room, local or bundle, enabled or not, so CheckEnterCoinForUser
            // can price any listed id. double.Parse throws on a non-numeric fee.
            if (!roomsEntryFeeDictionary.ContainsKey(id[i]))
                roomsEntryFeeDictionary.Add(id[i], double.Parse(entryFee[i]));
        }


        // Picks the room index with the highest entry fee that the coinNumber argument covers,
        // among rooms that are unlocked and enabled. Scanning from the end with a strict < keeps
        // the later index on ties. Example: fees [100, 500, 500, 2000] and 600 coins. i=3 is too
        // dear, i=2 is taken, i=1 only equals 500 so index 2 stays, and i=0 is cheaper. Here the
        // fee text must parse as an int.
        int roomSuggestion = -1;

        for (int i = _entryFee.Length - 1; i >= 0; i--)
        {
            if (int.Parse(_entryFee[i]) <= coinNumber && locked[i].ToLower().Equals("false") && isEnabled[i])
            {
                if (roomSuggestion == -1 || int.Parse(_entryFee[roomSuggestion]) < int.Parse(_entryFee[i]))
                {
                    roomSuggestion = i;
                }
            }
        }

        // -1 means no room qualifies, and the scroll position is left alone. Otherwise
        // SnapScrolling receives the array index, not the room id.
        if (roomSuggestion != -1)
        {
            _snapScrolling.SetMenuToProperRoomPosition(roomSuggestion);
        }
    }

    /// <summary>
    /// Rewrites the slot labels with the raw prize and fee strings, without the localized prefixes
    /// or fonts the full overload applies. Slots are indexed by room position, so the slot arrays
    /// must be at least as long as _prize.
    /// </summary>
    public void SetRoomsDataInMainMenu()
    {
        for (int i = 0; i < _prize.Length; i++)
        {
            maxPrizeText[i].text = _prize[i];
            entryFeeText[i].text = _entryFee[i];
        }
    }

    /// <summary>
    /// Returns the smallest bucket ceiling that is not below CurrentCoinNumber; the property
    /// senders report it as a user property. Examples: 50 gives 50, 51 gives 100, 750 gives 1000,
    /// 12000 gives 15000, and anything above 200000 gives 200001. Zero and negative totals fall
    /// into the 50 bucket.
    /// </summary>
    public double getCurrentCoinNumberSegment()
    {
        if (CurrentCoinNumber <= 50)
        {
            return 50;
        }
        else if (CurrentCoinNumber <= 100)
        {
            return 100;
        }
        else if (CurrentCoinNumber <= 500)
        {
            return 500;
        }
        else if (CurrentCoinNumber <= 1000)
        {
            return 1000;
        }
        else if (CurrentCoinNumber <= 2000)
        {
            return 2000;
        }
        else if (CurrentCoinNumber <= 3000)
        {
            return 3000;
        }
        else if (CurrentCoinNumber <= 4000)
        {
            return 4000;
        }
        else if (CurrentCoinNumber <= 5000)
        {
            return 5000;
        }
        else if (CurrentCoinNumber <= 6000)
        {
            return 6000;
        }
        else if (CurrentCoinNumber <= 7000)
        {
            return 7000;
        }
        else if (CurrentCoinNumber <= 8000)
        {
            return 8000;
        }
        else if (CurrentCoinNumber <= 9000)
        {
            return 9000;
        }
        else if (CurrentCoinNumber <= 10000)
        {
            return 10000;
        }
        else if (CurrentCoinNumber <= 15000)
        {
            return 15000;
        }
        else if (CurrentCoinNumber <= 20000)
        {
            return 20000;
        }
        else if (CurrentCoinNumber <= 30000)
        {
            return 30000;
        }
        else if (CurrentCoinNumber <= 40000)
        {
            return 40000;
        }
        else if (CurrentCoinNumber <= 50000)
        {
            return 50000;
        }
        else if (CurrentCoinNumber <= 60000)
        {
            return 60000;
        }
        else if (CurrentCoinNumber <= 70000)
        {
            return 70000;
        }
        else if (CurrentCoinNumber <= 80000)
        {
            return 80000;
        }
        else if (CurrentCoinNumber <= 90000)
        {
            return 90000;
        }
        else if (CurrentCoinNumber <= 100000)
        {
            return 100000;
        }
        else if (CurrentCoinNumber <= 150000)
        {
            return 150000;
        }
        else if (CurrentCoinNumber <= 200000)
        {
            return 200000;
        }
        else
        {
            return 200001;
        }
    }

    /// <summary>
    /// Starts a match from the settings screen. As in the other handlers here, GameAnalytics gets
    /// the event unconditionally, Firebase only once it is initialised in a release build, and
    /// Flurry only in release builds.
    /// </summary>
    public void TutorialInSettingAction()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("matchStart_setting");
        if (CanUseFireBase && WebSocketTest.IsRelease)
            FirebaseAnalytics.LogEvent("matchStart_setting");

        if (WebSocketTest.IsRelease)
            FlurrySDK.Flurry.LogEvent("matchStart_setting");

        // The static flag is set before the scene load begins, so it is already in place when the
        // loading starts.
        AreWeInTutorialInSetting = true;
        GameObject.FindGameObjectWithTag("ChangeScene").GetComponent<ChangeScene>().StartSceneLoading("GameScene");
    }

    /// <summary>
    /// Decides whether a room tap starts a match. The fee comes from roomsEntryFeeDictionary and is
    /// compared with the static CurrentCoinNumber. Equal amounts are enough, so 500 coins enter a
    /// room with a 500 fee.
    /// </summary>
    public void CheckEnterCoinForUser(int roomId)
    {
        try
        {
            double entryFee = roomsEntryFeeDictionary[roomId];
            if (entryFee <= CurrentCoinNumber)
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("matchstart");
                if (CanUseFireBase && WebSocketTest.IsRelease)
                    FirebaseAnalytics.LogEvent("matchstart");
                if (WebSocketTest.IsRelease)
                    FlurrySDK.Flurry.LogEvent("matchstart");

                // Logs whether the tapped room is the one SnapScrolling currently suggests. The
                // suggested index is looked up in _roomId, so it must be in range for the latest
                // room list.
                if (roomId == _roomId[_snapScrolling.SuggestedRoomToUserIndex])
                {
                    DebugPrint.print("roomId == _snapScrolling.SuggestedRoomToUserId " + roomId);
                    // Event names embed a room id, for example NewEnterSuggestedRoom3. The "Not"
                    // variant below names the suggested room's id, not the tapped one.
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NewEnterSuggestedRoom" + roomId);
                    if (CanUseFireBase && WebSocketTest.IsRelease)
                        FirebaseAnalytics.LogEvent("NewEnterSuggestedRoom" + roomId);
                    if (WebSocketTest.IsRelease)
                        FlurrySDK.Flurry.LogEvent("NewEnterSuggestedRoom" + roomId);
                }
                else
                {
                    DebugPrint.print("roomId != _snapScrolling.SuggestedRoomToUserId " + roomId + " " + _snapScrolling.SuggestedRoomToUserIndex + " " + _roomId[_snapScrolling.SuggestedRoomToUserIndex]);
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("NewNotEnterSuggestedRoom" + _roomId[_snapScrolling.SuggestedRoomToUserIndex]);
                    if (CanUseFireBase && WebSocketTest.IsRelease)
                        FirebaseAnalytics.LogEvent("NewNotEnterSuggestedRoom" + _roomId[_snapScrolling.SuggestedRoomToUserIndex]);
                    if (WebSocketTest.IsRelease)
                        FlurrySDK.Flurry.LogEvent("NewNotEnterSuggestedRoom" + _roomId[_snapScrolling.SuggestedRoomToUserIndex]);
                }

                // PlayRandom.RoomId is set before the scene load starts.
                SetGameRoomId(roomId);
                GameObject.FindGameObjectWithTag("ChangeScene").GetComponent<ChangeScene>().StartSceneLoading("GameScene");
            }
            else if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
            {
                // Not enough coins. On the iTunes market nothing further happens. On other
                // markets, if offer data exists, the starve counter grows and the offer check
                // runs; then the coin shop opens.
                DebugPrint.print("show popup " + entryFee + " " + CurrentCoinNumber);
                if (SpecialOfferController.GetSpecialOfferModelDataInstance() != null)
                {
                    SpecialOfferController.currentSessionStarveCount++;
                    specialOfferController.CheckForShowSpecialOfferEvent();
                }

                GameObject.FindGameObjectWithTag("ShopController").GetComponent<ShopController>().OpenCoinShop(true);

                // Each room gets its own event name, for example beforeShopScene_MainRoom3 for
                // room 3.
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("beforeShopScene_MainRoom" + roomId);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("enterCoinShopCount");
                if (CanUseFireBase && WebSocketTest.IsRelease)
                {
                    FirebaseAnalytics.LogEvent("beforeShopScene_MainRoom" + roomId);
                    FirebaseAnalytics.LogEvent("enterCoinShopCount");
                }
                if (WebSocketTest.IsRelease)
                {
                    FlurrySDK.Flurry.LogEvent("beforeShopScene_MainRoom" + roomId);
                    FlurrySDK.Flurry.LogEvent("enterCoinShopCount");
                }
            }
        }
        catch (System.ArgumentOutOfRangeException e)
        {
            // Only ArgumentOutOfRangeException is caught and logged. Other exceptions, such as a
            // KeyNotFoundException for a room id missing from the fee dictionary, leave this
            // method.
            DebugPrint.print(e.Message);
        }

    }

    /// <summary>
    /// Copies coin labels onto the spinner slices by position. The loop runs over the UI array, so
    /// spinnerCoinNumbers needs at least as many entries.
    /// </summary>
    public void SetSpinnerCoinNumbers(string[] spinnerCoinNumbers)
    {
        for (int i = 0; i < SpinnerCoinNumbersText.Length; i++)
        {
            SpinnerCoinNumbersText[i].text = spinnerCoinNumbers[i];
            LocalizationSystem.instance.SetLocalizedFont(SpinnerCoinNumbersText[i], null);
        }
    }

    /// <summary>
    /// Reopens the spinner and passes the second roll's slice number and coin text to
    /// SpinnerController.
    /// </summary>
    public void ShowSpinnerForSecondRoll(int secondSpinnerNumber, string secondSpinnerCoin)
    {
        // The spinner is activated before the tag search. FindGameObjectWithTag returns only
        // active objects, so this order matters if the tagged controller sits under this object.
        SpinnerGameObject.SetActive(true);
        GameObject.FindGameObjectWithTag("SpinnerController").GetComponent<SpinnerController>()
            .SetSecondSpinnerConfig(secondSpinnerNumber, secondSpinnerCoin);
    }

    /// <summary>
    /// Activates the wheel, then passes both slice numbers, followed by both coin strings, to
    /// SpinnerController.
    /// </summary>
    public void ShowSpinner(int spinnerNumber, int secondSpinnerNumber, string spinnerCoin, string secondSpinnerCoin)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("spinner:opened");
        if (CanUseFireBase && WebSocketTest.IsRelease)
            FirebaseAnalytics.LogEvent("spinner_opened");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> events = new Dictionary<string, string>();
            events.Add("step", "opened");
            FlurrySDK.Flurry.LogEvent("spinner", events);
        }

        SpinnerGameObject.SetActive(true);
        GameObject.FindGameObjectWithTag("SpinnerController").GetComponent<SpinnerController>()
            .SetSpinnerAnswerFromServer(spinnerNumber, secondSpinnerNumber);
        GameObject.FindGameObjectWithTag("SpinnerController").GetComponent<SpinnerController>()
            .SetSpinnerCoinFromServer(spinnerCoin, secondSpinnerCoin);
    }

    public void HideSpinner()
    {
        SpinnerGameObject.SetActive(false);
    }

    public void EnableSpinnerPopup()
    {
        spinnerPopupGameObject.SetActive(true);
    }

    public bool SpinnerIsEnable()
    {
        return SpinnerGameObject.activeSelf;
    }

    /// <summary>
    /// Asks over the web socket for a fresh profile, sending the app version and bundle version
    /// code.
    /// </summary>
    public void SpinnerOnCloseGetProfile()
    {
        SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
    }

    public void ShowLoading()
    {
        LoadingButtonImage.SetActive(true);
    }

    public void HideLoading()
    {
        LoadingButtonImage.SetActive(false);
    }

    public void SetGameRoomId(int roomId)
    {
        PlayRandom.RoomId = roomId;
    }

    /// <summary>
    /// Puts the classic and green daily coin buttons into the claimable state together: enabled
    /// sprites, claim label and font style, animations on, disabled icons off.
    /// DisableDailyCoinButton sets the same objects to the opposite state, so a change to one
    /// method usually needs the matching change in the other.
    /// </summary>
    public void EnableDailyCoinButton()
    {
        DailyCoinButton.image.sprite = EnableDailyCoinButtonSprite;
        GreenDailyCoinButton.image.sprite = EnableGreenDailyCoinButtonSprite;

        // Uses the localizationSystem field assigned in Start, not LocalizationSystem.instance, so
        // this method must not run before Start.
        DailyCoinText.text = localizationSystem.GetLocalizedText("main_claim_daily_coin");
        localizationSystem.SetLocalizedFont(DailyCoinText, "dailycoin active button font style");

        DailyCoinButton.enabled = true;
        DailyCoinAnimation.SetActive(true);
        DailyCoinLightAnimation.SetActive(true);
        DailyCoinDisabledIcon.SetActive(false);

        GreenDailyCoinButton.enabled = true;
        GreenDailyCoinAnimation.SetActive(true);
        GreenDailyCoinDisabledIcon.SetActive(false);
    }

    public void DisableDailyCoinButton()
    {
        DailyCoinButton.image.sprite = DisableDailyCoinButtonSprite;
        GreenDailyCoinButton.image.sprite = DisableGreenDailyCoinButtonSprite;

        DailyCoinText.text = localizationSystem.GetLocalizedText("main_daily_coin_claimed");
        localizationSystem.SetLocalizedFont(DailyCoinText, "dailycoin deactive button font style");

        // Only the Button component is disabled. The sprite and label stay visible while taps are
        // ignored.
        DailyCoinButton.enabled = false;
        DailyCoinAnimation.SetActive(false);
        DailyCoinLightAnimation.SetActive(false);
        DailyCoinDisabledIcon.SetActive(true);

        GreenDailyCoinAnimation.SetActive(false);
        GreenDailyCoinButton.enabled = false;
        GreenDailyCoinDisabledIcon.SetActive(true);
    }

    public void ClaimDailyCoin()
    {
        SendWsCommand.ClaimReward("dailyCoin");
    }

    /// <summary>
    /// The number popup appears only with the old task bar. When IsNewTaskBarEnabled is set, this
    /// method shows nothing.
    /// </summary>
    public void ShowDailyCoinNumberAnimation(string number)
    {
        if (!(GameData.GetPlayerDataInstance()).IsNewTaskBarEnabled)
        {
            DailyCoinNumberTextForAnimation.text = "+" + number;
            LocalizationSystem.instance.SetLocalizedFont(DailyCoinNumberTextForAnimation, null);
            DailyCoinNumberAnimation.SetActive(true);
        }
    }

    /// <summary>
    /// Chooses the claim animation from the same IsNewTaskBarEnabled flag that controls the number
    /// popup.
    /// </summary>
    public void ShowDailyCoinAnimation()
    {
        if (!GameData.GetPlayerDataInstance().IsNewTaskBarEnabled)
        {
            DailyCoinClaimAnimation.SetActive(true);
        }
        else
        {
            GreenDailyCoinClaimAnimation.SetActive(true);
        }
    }

    public void HideDailyCoin2xPopup()
    {
        DailyCoin2XPopupGameObject.SetActive(false);
        GreenDailyCoinPopupGameObject.SetActive(false);
    }

    /// <summary>
    /// Swaps both free-coin buttons to a PrepareFreeCoin handler that shows a no-video popup, and
    /// greys out the extra video button. RemoveAllListeners clears only listeners added in code,
    /// not those set in the Inspector.
    /// </summary>
    public void DisableVideoAdButtons()
    {
        PrepareFreeCoin freeCoinScript = GameObject.FindGameObjectWithTag("FreeCoin").GetComponent<PrepareFreeCoin>();

        FreeCoinVideoAdButton.onClick.RemoveAllListeners();
        FreeCoinVideoAdIconButton.onClick.RemoveAllListeners();

        freeCoinScript.AddNoVideoAdPopupToFreeCoinVideoAdButton(FreeCoinVideoAdButton);
        freeCoinScript.AddNoVideoAdPopupToFreeCoinVideoAdButton(FreeCoinVideoAdIconButton);

        AnotherVideoButton.interactable = false;
    }

    /// <summary>
    /// Undoes DisableVideoAdButtons: both buttons now ask the ad component to show the "freeCoin"
    /// placement. The component is found once, and both lambdas capture it.
    /// </summary>
    public void EnableVideoAdButtons()
    {
        PrepareTapsell tapsell = GameObject.FindGameObjectWithTag("Tapsell").GetComponent<PrepareTapsell>();

        FreeCoinVideoAdButton.onClick.RemoveAllListeners();
        FreeCoinVideoAdIconButton.onClick.RemoveAllListeners();

        FreeCoinVideoAdButton.onClick.AddListener(() =>
        {
            tapsell.Show("freeCoin");
        });

        FreeCoinVideoAdIconButton.onClick.AddListener(() =>
        {
            tapsell.Show("freeCoin");
        });

        AnotherVideoButton.interactable = true;
    }

    public void EnableVideoAdPopup()
    {
        VideoAdPopUpCanvas.SetActive(true);
    }

    /// <summary>
    /// The reward amount is placed directly before the localized text, with no separator.
    /// </summary>
    public void SetVideoAdPopupInfo(string videoAdReward)
    {
        VideoAdPopupTitleText.text = videoAdReward + LocalizationSystem.instance.GetLocalizedText("free_coin_video_popup_rewarded");
        LocalizationSystem.instance.SetLocalizedFont(VideoAdPopupTitleText, null);
    }

    /// <summary>
    /// Opens a store page for the market in WebSocketTest.CurrentMarketName. For
    /// CafeBazaarMarketName and MyketMarketName it builds an Android Intent through JNI: it sets an
    /// action, a store-specific URI for a fixed package id and the store app's package, then starts
    /// it from Unity's current activity. This branch needs an Android device. The Google Play
    /// family opens a market URL with Application.identifier. Any other market does nothing.
    /// </summary>
    public void ShowBazaarRateWindow()
    {
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName))
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject(
                "android.content.Intent", new object[]{});
            intentObject.Call<AndroidJavaObject>(
                "setAction",
                intentClass.GetStatic<string>("ACTION_EDIT")
            );
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>(
                "parse", "bazaar://details?id=" + "com.galveno.backgammon"
            );
            intentObject.Call<AndroidJavaObject>("setData", uriObject);
            // setPackage limits the intent to the store app's own package, so Android delivers it
            // only to that app.
            intentObject.Call<AndroidJavaObject>("setPackage", "com.farsitel.bazaar");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject(
                "android.content.Intent", new object[] { });
            intentObject.Call<AndroidJavaObject>(
                "setAction",
                intentClass.GetStatic<string>("ACTION_VIEW")
            );
            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>(
                "parse", "myket://comment?id=" + "com.galveno.backgammon"
            );
            intentObject.Call<AndroidJavaObject>("setData", uriObject);
            intentObject.Call<AndroidJavaObject>("setPackage", "ir.mservices.market");
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName) ||
            WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName) ||
            WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName) ||
            WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName))
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
    }

    /// <summary>
    /// Fills the version row in settings. When an update exists, the outdated icon, the social
    /// buttons and the notification dot appear at fixed local positions. A coinNumber above zero
    /// picks the button that shows a coin reward; otherwise the plain update button shows. When the
    /// version is current, both update buttons and the dot are hidden.
    /// </summary>
    public void SetUpdateInSetting(string updateText, bool updateAvailable, double coinNumber)
    {
        updateInSettingText.text = " " + LocalizationSystem.instance.GetLocalizedText("setting_version") + " " + Application.version + " - " + updateText;
        LocalizationSystem.instance.SetLocalizedFont(updateInSettingText, null);

        if (updateAvailable)
        {
            DebugPrint.print("updateinsetting  need update");
            VersionIsNotUpdateIcon.gameObject.SetActive(true);
            VersionIsUpdateIcon.gameObject.SetActive(false);

            updateInSettingText.gameObject.SetActive(true);
            // Hard-coded local positions that match the settings panel's current layout.
            updateInSettingText.gameObject.transform.localPosition = new Vector3(-10f, -130f, 0f);
            InstagramButton.gameObject.SetActive(true);
            InstagramButton.gameObject.transform.localPosition = new Vector3(-25.4f, -53f, 0f);
            TelegramButton.gameObject.SetActive(true);
            TelegramButton.gameObject.transform.localPosition = new Vector3(24.6f, -53f, 0f);
            UpdateNotificationIcon.gameObject.SetActive(true);

            if (coinNumber > 0)
            {
                updateWithCoinInSettingButton.gameObject.SetActive(true);
                updateInSettingButton.gameObject.SetActive(false);
                updateCoinInSettingText.text = "+" + coinNumber;
                LocalizationSystem.instance.SetLocalizedFont(updateCoinInSettingText, null);
                // Clearing before adding keeps one OpenUpdateLink handler per button across
                // repeated calls.
                updateWithCoinInSettingButton.onClick.RemoveAllListeners();
                updateWithCoinInSettingButton.onClick.AddListener(() =>
                {
                    OpenUpdateLink();
                });
            }
            else
            {
                updateInSettingButton.gameObject.SetActive(true);
                updateWithCoinInSettingButton.gameObject.SetActive(false);
                updateInSettingButton.onClick.RemoveAllListeners();
                updateInSettingButton.onClick.AddListener(() =>
                {
                    OpenUpdateLink();
                });
            }
        }
        else
        {
            DebugPrint.print("updateinsetting user is up to date");
            VersionIsNotUpdateIcon.gameObject.SetActive(false);
            VersionIsUpdateIcon.gameObject.SetActive(true);

            updateInSettingButton.gameObject.SetActive(false);
            updateWithCoinInSettingButton.gameObject.SetActive(false);
            UpdateNotificationIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Points both support buttons, in settings and in the rating popup, at the same action. Task
    /// "email" opens the prefilled mail, and "link" opens the given link, which the lambdas
    /// capture. Any other task leaves the existing listeners in place.
    /// </summary>
    public void SetSupportInSettingFunctionality(string task, string link)
    {
        if (task.Equals("email"))
        {
            supportInSettingButton.onClick.RemoveAllListeners();
            supportInSettingButton.onClick.AddListener(() =>
            {
                EmailUs();

            });

            SupportInCommentInBazaarButton.onClick.RemoveAllListeners();
            SupportInCommentInBazaarButton.onClick.AddListener(() =>
            {
                EmailUs();

            });
        }
        else if (task.Equals("link"))
        {
            supportInSettingButton.onClick.RemoveAllListeners();
            supportInSettingButton.onClick.AddListener(() =>
            {
                OpenCustomLink(link);

            });

            SupportInCommentInBazaarButton.onClick.RemoveAllListeners();
            SupportInCommentInBazaarButton.onClick.AddListener(() =>
            {
                OpenCustomLink(link);

            });
        }
    }

    /// <summary>
    /// Marked Obsolete like MyEscapeURL, which it calls. One obsolete member can call another
    /// without a compiler warning.
    /// </summary>
    [System.Obsolete]
    public void EmailUs()
    {
        // Builds a mailto link with a URL-escaped subject and body. The body holds the localized
        // prompt, a divider, then device model, OS, player id, app version and market label.
        string email = LocalizationSystem.instance.GetLocalizedText("support_email");

        string subject = MyEscapeURL("Need Support");
        // A market with no branch below, such as plain iTunes, leaves the label as "Market Name: "
        // with nothing after it.
        string marketName = "Market Name: ";
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName))
        {
            marketName += "Cafe Bazaar";
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
        {
            marketName += "Myket";
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName))
        {
            marketName += "Google Play";
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName))
        {
            marketName += "iTunes Fa";
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName))
        {
            marketName += "noBazaar";
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName))
        {
            marketName += "NoBazaarGoogle";
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            marketName += "GlobalGooglePlay";
        }

        string body = MyEscapeURL(LocalizationSystem.instance.GetLocalizedText("email_write_here") +
            "\n\n\n\n________\n\n" +
            LocalizationSystem.instance.GetLocalizedText("email_dont_delete") +
            "\n\n" +
            "Model: " + SystemInfo.deviceModel +
            "\n\n" +
            "OS: " + SystemInfo.operatingSystem +
            "\n\n" +
            "Player Id: " + GameData.GetPlayerDataInstance().PlayerId +
            "\n\n" +
            "Game Version: " + Application.version +
            "\n\n" +
            marketName +
            "\n\n" +
            "________");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    public void OpenUpdateLink()
    {
        Application.OpenURL(UpdateLink);
    }

    public void OpenInstagramLink()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("instagramInSetting");
        if (CanUseFireBase && WebSocketTest.IsRelease)
            FirebaseAnalytics.LogEvent("instagramInSetting");
        if (WebSocketTest.IsRelease)
            FlurrySDK.Flurry.LogEvent("instagramInSetting");
        Application.OpenURL(LocalizationSystem.instance.GetLocalizedText("instagram_url"));
    }

    /// <summary>
    /// The URL comes from the localized telegram_url entry on every market. On the global Google
    /// Play market the click is logged to GameAnalytics only, under a facebook event name. On other
    /// markets it goes to all three sinks as a telegram event.
    /// </summary>
    public void OpenTelegramLink()
    {
        if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("telegramInSetting");
            if (CanUseFireBase && WebSocketTest.IsRelease)
                FirebaseAnalytics.LogEvent("telegramInSetting");
            if (WebSocketTest.IsRelease)
                FlurrySDK.Flurry.LogEvent("telegramInSetting");
        }
        else
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("facebookInSetting");
        }
        Application.OpenURL(LocalizationSystem.instance.GetLocalizedText("telegram_url"));
    }

    public void OpenCustomLink(string link)
    {
        Application.OpenURL(link);
    }

    /// <summary>
    /// Shows the update prompt. For a blacklisted version the close button is not turned on, but it
    /// is not turned off either, so its current state decides.
    /// </summary>
    public void ShowUpdatePopup(string message, bool isBlackList)
    {
        _updatePopupGameObject.SetActive(true);
        if (!isBlackList)
        {
            _updatePopupCloseButtonGameObject.SetActive(true);
        }
        _updatePopupDescriptionText.text = message;
        LocalizationSystem.instance.SetLocalizedFont(_updatePopupDescriptionText, null);
        // On these markets the store text is hidden and the button moves to x 0, y -90.
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName)
            || WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName)
            || WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName)
            || WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName))
        {
            _updatePopupBazaarText.gameObject.SetActive(false);
            _updatePopupButton.GetComponent<RectTransform>().localPosition = new Vector2(0, -90);
        }
    }

    /// <summary>
    /// Shows the maintenance notice and turns timeStamp, a whole number of seconds, into localized
    /// text. 125 gives minute_1, 2, hour_minute, 5, minute_2. 120 gives minute_1, 2, hour_2. 45
    /// gives minute_1, 45, minute_2. 0 gives maintenance_second alone. int.Parse throws on text
    /// that is not an integer.
    /// </summary>
    public void ShowMaintenancePopup(string title, string description, string timeStamp)
    {
        _MaintenanceCanvasGameObject.SetActive(true);
        _MaintenaceTitleText.text = title;
        LocalizationSystem.instance.SetLocalizedFont(_MaintenaceTitleText, null);
        _MaintenanceDescriptionText.text = description;
        LocalizationSystem.instance.SetLocalizedFont(_MaintenanceDescriptionText, null);
        string limitedTimeStr = LocalizationSystem.instance.GetLocalizedText("maintenance_second");
        int remainSeconds = int.Parse(timeStamp);
        if (remainSeconds == 0)
        {
            _MaintenaceRemainingTimeText.text = limitedTimeStr;
        }
        else
        {
            int minutes = remainSeconds / 60;
            remainSeconds = remainSeconds - (minutes * 60);
            if (minutes > 0)
            {
                if (remainSeconds > 0)
                {
                    _MaintenaceRemainingTimeText.text =
                    LocalizationSystem.instance.GetLocalizedText("maintenance_minute_1") + minutes +
                    LocalizationSystem.instance.GetLocalizedText("maintenance_hour_minute") + remainSeconds +
                    LocalizationSystem.instance.GetLocalizedText("maintenance_minute_2");
                }
                else
                {
                    _MaintenaceRemainingTimeText.text =
                    LocalizationSystem.instance.GetLocalizedText("maintenance_minute_1") + minutes +
                    LocalizationSystem.instance.GetLocalizedText("maintenance_hour_2");
                }

            }
            else
            {
                _MaintenaceRemainingTimeText.text = LocalizationSystem.instance.GetLocalizedText("maintenance_minute_1") + remainSeconds +
                    LocalizationSystem.instance.GetLocalizedText("maintenance_minute_2");
            }
        }
        LocalizationSystem.instance.SetLocalizedFont(_MaintenaceRemainingTimeText, null);
    }

    [System.Obsolete]
    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    public void ShowCommentInBazaarPopup()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Rating:Open");
        if (CanUseFireBase && WebSocketTest.IsRelease)
            FirebaseAnalytics.LogEvent("Rating_Open");
        if (WebSocketTest.IsRelease)
            FlurrySDK.Flurry.LogEvent("Rating:Open");

        CommentInBazaarCanvas.SetActive(true);
    }

    /// <summary>
    /// Opens the register popup and counts the showing in each analytics sink under the same rules
    /// as the other events.
    /// </summary>
    public void ShowRegisterPopup()
    {
        registerPopup.SetActive(true);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("SaveGamePopup");

        if (CanUseFireBase && WebSocketTest.IsRelease)
            FirebaseAnalytics.LogEvent("SaveGamePopup");
        if (WebSocketTest.IsRelease)
            FlurrySDK.Flurry.LogEvent("SaveGamePopup");
    }

    public void ShowGoogleFeedbackPopup()
    {
        GoogleFeedbackPopupGameObject.SetActive(true);
    }

    /// <summary>
    /// Counts the coin label up in 20 steps of value/20, one every 0.05 s of real time. The run
    /// lasts about a second and continues while Time.timeScale is zero. The coin shop and invite
    /// friend labels copy each step. With coin 0 and value 1000 the steps are 50, 100 … 1000.
    /// </summary>
    public IEnumerator AnimateIncrementCoinNumber(double coin, double value)
    {
        float part = (float)value / (float)20;

        LocalizationSystem.instance.SetLocalizedFont(coinNumberText, null);
        LocalizationSystem.instance.SetLocalizedFont(inCoinShopCoinNumberText, null);
        LocalizationSystem.instance.SetLocalizedFont(inInviteFriendCoinNumberText, null);

        for (int i = 0; i < 20; i++)
        {
            // Each step is truncated to int. A value that does not split evenly, or float rounding
            // on the last step, can leave the final step short of value; the check after the loop
            // handles that.
            int currentValue = (int)((i + 1) * part);
            string animateValue = (coin + currentValue) + "";

            coinNumberText.text = animateValue;
            inCoinShopCoinNumberText.text = coinNumberText.text;
            inInviteFriendCoinNumberText.text = coinNumberText.text;

            yield return new WaitForSecondsRealtime(0.05f);
        }

        // The final text is value, not coin + value. ChangeUserCoin passes coin = 0, where the two
        // agree. int.Parse also requires the label to hold a whole number within int range.
        if (int.Parse(coinNumberText.text) != value)
        {
            string animateValue = value + "";

            coinNumberText.text = animateValue;
            inCoinShopCoinNumberText.text = coinNumberText.text;
            inInviteFriendCoinNumberText.text = coinNumberText.text;
        }
    }

    /// <summary>
    /// Both reward labels get the same "+"-prefixed text.
    /// </summary>
    public void SetGoogleSignInRewardInAccountInfo(string reward)
    {
        googleSignInRewardText.text = "+" + reward;
        registerPopupGoogleSignInRewardText.text = "+" + reward;

        LocalizationSystem.instance.SetLocalizedFont(googleSignInRewardText, null);
        LocalizationSystem.instance.SetLocalizedFont(registerPopupGoogleSignInRewardText, null);
    }

    /// <summary>
    /// Shows the linked email. With Google sign-in, the email label moves right, the add-email
    /// button appears disabled with gray sprites, and the Google sign-in button hides. Without it,
    /// the label moves left, the profile add-email button hides, and the register popup's add-email
    /// button is disabled and greyed.
    /// </summary>
    public void ShowEmailInProfile(string email, bool googleAuthenticated)
    {
        EmailGameObject.SetActive(true);
        EmailGameObject.GetComponentInChildren<RTLTextMeshPro>().text = email;
        LocalizationSystem.instance.SetLocalizedFont(EmailGameObject.GetComponentInChildren<RTLTextMeshPro>(), null);
        if (googleAuthenticated)
        {
            DebugPrint.print("ShowEmailInProfile googleAuthenticated ");
            EmailGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(129.58f, -23f);
            AddEmailGameObject.SetActive(true);
            AddEmailGameObject.GetComponent<Button>().enabled = false;
            // Resources.Load returns null for a missing path, and the as Sprite cast then gives
            // null, leaving the button without a sprite.
            AddEmailGameObject.GetComponent<Button>().image.sprite = Resources.Load("Sprites/General Buttons/gray button 305x46", typeof(Sprite)) as Sprite;
            AddEmailGameObject.transform.Find("EmailRegisterText").Find("GoogleSignInIconImage").GetComponent<Image>().
                sprite = Resources.Load("Sprites/ProfileScene/AccountInformationPopup/email icon disable", typeof(Sprite)) as Sprite;

            GoogleSignInGameObject.SetActive(false);
        }
        else
        {
            DebugPrint.print("ShowEmailInProfile !googleAuthenticated ");
            EmailGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-133f, -23f);
            AddEmailGameObject.SetActive(false);
            registerPopupAddEmailButton.enabled = false;
            registerPopupAddEmailButton.image.sprite = Resources.Load("Sprites/General Buttons/gray button 238x48", typeof(Sprite)) as Sprite;
            registerPopupAddEmailButton.transform.Find("EmailRegisterText").Find("GoogleSignInIconImage").GetComponent<Image>().
                sprite = Resources.Load("Sprites/ProfileScene/AccountInformationPopup/email icon disable", typeof(Sprite)) as Sprite;
        }
    }

    /// <summary>
    /// Buckets the match count into GameAnalytics custom dimension 02. For example, 7 falls in
    /// 6_10, 129 in 129_150, and 501 in Above500. Zero or negative counts match no branch and set
    /// nothing.
    /// </summary>
    public void SetMatchCountCustomDimension(int matchCount)
    {
        if (matchCount == 1)
        {
            GameAnalytics.SetCustomDimension02("matchCount1");
        }
        else if (matchCount >= 2 && matchCount <= 5)
        {
            GameAnalytics.SetCustomDimension02("matchCount2_5");
        }
        else if (matchCount >= 6 && matchCount <= 10)
        {
            GameAnalytics.SetCustomDimension02("matchCount6_10");
        }
        else if (matchCount >= 11 && matchCount <= 16)
        {
            GameAnalytics.SetCustomDimension02("matchCount11_16");
        }
        else if (matchCount >= 17 && matchCount <= 22)
        {
            GameAnalytics.SetCustomDimension02("matchCount17_22");
        }
        else if (matchCount >= 23 && matchCount <= 33)
        {
            GameAnalytics.SetCustomDimension02("matchCount23_33");
        }
        else if (matchCount >= 34 && matchCount <= 44)
        {
            GameAnalytics.SetCustomDimension02("matchCount34_44");
        }
        else if (matchCount >= 45 && matchCount <= 65)
        {
            GameAnalytics.SetCustomDimension02("matchCount45_65");
        }
        else if (matchCount >= 66 && matchCount <= 86)
        {
            GameAnalytics.SetCustomDimension02("matchCount66_86");
        }
        else if (matchCount >= 87 && matchCount <= 107)
        {
            GameAnalytics.SetCustomDimension02("matchCount87_107");
        }
        else if (matchCount >= 108 && matchCount <= 128)
        {
            GameAnalytics.SetCustomDimension02("matchCount108_128");
        }
        else if (matchCount >= 129 && matchCount <= 150)
        {
            GameAnalytics.SetCustomDimension02("matchCount129_150");
        }
        else if (matchCount >= 151 && matchCount <= 180)
        {
            GameAnalytics.SetCustomDimension02("matchCount151_180");
        }
        else if (matchCount >= 181 && matchCount <= 211)
        {
            GameAnalytics.SetCustomDimension02("matchCount181_211");
        }
        else if (matchCount >= 212 && matchCount <= 252)
        {
            GameAnalytics.SetCustomDimension02("matchCount212_252");
        }
        else if (matchCount >= 253 && matchCount <= 300)
        {
            GameAnalytics.SetCustomDimension02("matchCount253_300");
        }
        else if (matchCount >= 301 && matchCount <= 350)
        {
            GameAnalytics.SetCustomDimension02("matchCount301_350");
        }
        else if (matchCount >= 351 && matchCount <= 400)
        {
            GameAnalytics.SetCustomDimension02("matchCount351_400");
        }
        else if (matchCount >= 401 && matchCount <= 500)
        {
            GameAnalytics.SetCustomDimension02("matchCount401_500");
        }
        else if (matchCount > 500)
        {
            GameAnalytics.SetCustomDimension02("matchCountAbove500");
        }
    }

    /// <summary>
    /// Starts a Remote Config fetch with zero cache expiration, so this request does not reuse
    /// cached values. FetchComplete runs as a task continuation and so may run off Unity's main
    /// thread.
    /// </summary>
    public void RemoteConfigFetchData()
    {
        Debug.Log("Fetching data...");
        FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero).ContinueWith(FetchComplete);
    }

    /// <summary>
    /// Logs the task outcome, then acts on Remote Config's LastFetchStatus rather than the task
    /// state. On success it activates the fetched values, so GetValue returns them, and calls
    /// GetRemoteConfigs. Failure and pending only log.
    /// </summary>
    void FetchComplete(Task fetchTask)
    {
        if (fetchTask.IsCanceled)
        {
            Debug.Log("remote config Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.Log("remote config Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            Debug.Log("remote config Fetch completed successfully!");
        }

        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                FirebaseRemoteConfig.ActivateFetched();
                Debug.Log(String.Format("remote config Remote data loaded and ready (last fetch time {0}).",
                    info.FetchTime));

                GetRemoteConfigs();


                break;
            case LastFetchStatus.Failure:
                // Error and Throttled failures log a message, Throttled with the end of the
                // window. Any other reason logs nothing here.
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        Debug.Log("remote config Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        Debug.Log("remote config Fetch throttled until " + info.ThrottledEndTime);

                        break;
                }

                break;
            case LastFetchStatus.Pending:
                Debug.Log("remote config Latest Fetch call still pending.");
                break;
        }
    }

    /// <summary>
    /// In release builds, sends Flurry the level, the coin bucket from getCurrentCoinNumberSegment
    /// and, when the offer JSON has result "true", entries from its properties array. Each entry is
    /// read as [name, value, target]; target "flurry" or "all" is sent. So ["vip","1","all"] goes
    /// here and to Firebase, while ["vip","1","firebase"] is skipped. An error inside the loop is
    /// reported to three sinks and ends the loop.
    /// </summary>
    public void SendPropertiesToFlurry(string levelNumber, JsonData specialOfferJsonData)
    {
        DebugPrint.print("Flurry properties SendPropertiesToFlurry");
        if (WebSocketTest.IsRelease)
        {
            FlurrySDK.Flurry.UserProperties.Set("userLevel", levelNumber);
            FlurrySDK.Flurry.UserProperties.Set("coin_group", getCurrentCoinNumberSegment() + "");
            DebugPrint.print("Flurry properties : userLevel :" + levelNumber);
            DebugPrint.print("Flurry properties : coin_group :" + getCurrentCoinNumberSegment());
            if (specialOfferJsonData["result"].ToString().ToLower().Equals("true"))
            {
                try
                {
                    JsonData properties = specialOfferJsonData["properties"];
                    for (int i = 0; i < properties.Count; i++)
                    {
                        DebugPrint.print("Flurry properties : " + properties[i][0] + " - " + properties[i][1] + " - " + properties[i][2]);
                        if (properties[i][2].ToString().ToLower().Equals("flurry") || properties[i][2].ToString().ToLower().Equals("all"))
                        {
                            FlurrySDK.Flurry.UserProperties.Set(properties[i][0].ToString(), properties[i][1].ToString());
                        }

                    }
                }
                catch (Exception e)
                {
                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "SendPropertiesToFlurry : " + e + " line  1377 ");
                    FlurrySDK.Flurry.OnError("SendPropertiesToFlurry : ", e + " line 1377 ", "PrepareMainMenu");

                    var appMetrica = AppMetrica.Instance;
                    appMetrica.ReportError("SendPropertiesToFlurry", e + " line 1377 ");
                }
            }
        }
    }

    /// <summary>
    /// Firebase and Amplitude version of SendPropertiesToFlurry, selecting entries with target
    /// "firebase" or "all". SendPropertiesToFirebaseAction is cleared on entry, even outside
    /// release builds, so a later InitFirebase has nothing stored to invoke.
    /// </summary>
    public void SendPropertiesToFirebase(string levelNumber, JsonData specialOfferJsonData)
    {
        DebugPrint.print("firebase properties SendPropertiesToFirebase");
        SendPropertiesToFirebaseAction = null;
        if (WebSocketTest.IsRelease)
        {
            FirebaseAnalytics.SetUserProperty("userLevel", levelNumber);
            PrepareAmplitude.Amplitude.setUserProperty("userLevel", levelNumber);
            FirebaseAnalytics.SetUserProperty("userCoin", getCurrentCoinNumberSegment() + "");
            PrepareAmplitude.Amplitude.setUserProperty("userCoin", getCurrentCoinNumberSegment() + "");
            DebugPrint.print("firebase properties : userLevel :" + levelNumber);
            DebugPrint.print("firebase properties : userCoin :" + getCurrentCoinNumberSegment());
            if (specialOfferJsonData["result"].ToString().ToLower().Equals("true"))
            {
                try
                {
                    JsonData properties = specialOfferJsonData["properties"];
                    for (int i = 0; i < properties.Count; i++)
                    {
                        DebugPrint.print("firebase properties : " + properties[i][0] + " - " + properties[i][1] + " - " + properties[i][2]);
                        if (properties[i][2].ToString().ToLower().Equals("firebase") || properties[i][2].ToString().ToLower().Equals("all"))
                        {
                            FirebaseAnalytics.SetUserProperty(properties[i][0].ToString(), properties[i][1].ToString());
                            PrepareAmplitude.Amplitude.setUserProperty(properties[i][0].ToString(), properties[i][1].ToString());
                        }

                    }
                }
                catch (Exception e)
                {
                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "SendPropertiesToFirebase : " + e + " line  1414 ");
                    FlurrySDK.Flurry.OnError("SendPropertiesToFirebase : ", e + " line 1414 ", "PrepareMainMenu");
                    var appMetrica = AppMetrica.Instance;
                    appMetrica.ReportError("SendPropertiesToFirebase", e + " line 1414 ");
                }
            }
        }
    }

    /// <summary>
    /// Only logs the messaging registration token. InitFirebase subscribes this handler.
    /// </summary>
    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        Debug.Log("Received Registration Token: " + token.Token);
    }

    /// <summary>
    /// Handles a push message whose data has showPopup = "true". The message is saved through
    /// GameData.SaveFirebaseMessageDataJson instead of opening a popup here.
    /// </summary>
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Received a new message from: " + e.Message.From);
        Debug.Log("Received Data.Count: " + e.Message.Data.Count);
        Debug.Log("Received RawData: " + e.Message.RawData);
        Debug.Log("Received MessageType: " + e.Message.MessageType);
        Debug.Log("Received NotificationOpened: " + e.Message.NotificationOpened);

        if (e.Message.Data.ContainsKey("showPopup") && e.Message.Data["showPopup"].Equals("true"))
        {
            // description is optional. link is passed only for task openLink, and rewardType only
            // for claimReward. The title, buttonText and task keys are required, because indexing
            // a missing key in the data dictionary throws KeyNotFoundException.
            if (e.Message.Data.ContainsKey("description"))
            {
                if (e.Message.Data["task"].Equals("openLink"))
                    GameData.SaveFirebaseMessageDataJson(new FirebaseMessageData(e.Message.Data["title"],
                        e.Message.Data["buttonText"],
                        e.Message.Data["task"], e.Message.Data["link"],
                        e.Message.Data["description"], null));
                else if (e.Message.Data["task"].Equals("claimReward"))
                    GameData.SaveFirebaseMessageDataJson(new FirebaseMessageData(e.Message.Data["title"],
                        e.Message.Data["buttonText"],
                        e.Message.Data["task"], null,
                        e.Message.Data["description"], e.Message.Data["rewardType"]));
                else
                    GameData.SaveFirebaseMessageDataJson(new FirebaseMessageData(e.Message.Data["title"],
                        e.Message.Data["buttonText"],
                        e.Message.Data["task"], null, e.Message.Data["description"], null));
            }
            else
            {
                if (e.Message.Data["task"].Equals("openLink"))
                    GameData.SaveFirebaseMessageDataJson(new FirebaseMessageData(e.Message.Data["title"],
                        e.Message.Data["buttonText"],
                        e.Message.Data["task"], e.Message.Data["link"],
                        null, null));
                else if (e.Message.Data["task"].Equals("claimReward"))
                    GameData.SaveFirebaseMessageDataJson(new FirebaseMessageData(e.Message.Data["title"],
                        e.Message.Data["buttonText"],
                        e.Message.Data["task"], null, null,
                        e.Message.Data["rewardType"]));
                else
                    GameData.SaveFirebaseMessageDataJson(new FirebaseMessageData(e.Message.Data["title"],
                        e.Message.Data["buttonText"],
                        e.Message.Data["task"], null, null, null));
            }
        }
    }

    /// <summary>
    /// Builds the notification popup, and does nothing when Unity's null check finds the popup
    /// object missing or destroyed. A null description keeps the previous text. Each known task
    /// clears the action button, then adds listeners that close the popup and act. claimReward
    /// instead sends the claim and shows the loader without closing the popup;
    /// ShowNotificationRewardClaimedPopup hides the loader later. An unknown task keeps the earlier
    /// listeners.
    /// </summary>
    public void SetNotificationPopupUI(string title, string buttonText,
        string task, string link = null, string description = null, string rewardType = null)
    {
        if (NotificationPopupGameObject != null)
        {
            NotificationPopupGameObject.SetActive(true);

            NotificationPopupTitleText.text = title;
            LocalizationSystem.instance.SetLocalizedFont(NotificationPopupTitleText, null);

            if (description != null)
            {
                NotificationPopupDescriptionText.text = description;
                LocalizationSystem.instance.SetLocalizedFont(NotificationPopupDescriptionText, null);
            }


            NotificationPopupButtonText.text = buttonText;
            LocalizationSystem.instance.SetLocalizedFont(NotificationPopupButtonText, null);

            DebugPrint.print("Received TASK " + task);
            if (task.Equals("openLink"))
            {
                DebugPrint.print("Received TASK + openLink");
                // Clearing first stops a reused popup from stacking actions from earlier
                // notifications. Runtime listeners run in the order they were added, so the popup
                // closes before the link opens.
                NotificationPopupActionButton.onClick.RemoveAllListeners();
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    NotificationPopupGameObject.SetActive(false);
                });
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    OpenCustomLink(link);
                });
            }
            else if (task.Equals("openShop"))
            {
                DebugPrint.print("Received TASK + openShop");
                NotificationPopupActionButton.onClick.RemoveAllListeners();
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    NotificationPopupGameObject.SetActive(false);
                });
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    GameObject.FindGameObjectWithTag("ShopController").GetComponent<ShopController>().OpenCoinShop(false);
                });
            }
            else if (task.Equals("openShare"))
            {
                DebugPrint.print("Received TASK + openShare");
                NotificationPopupActionButton.onClick.RemoveAllListeners();
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    NotificationPopupGameObject.SetActive(false);
                });
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    new NativeShare().SetText(" بیا تو تخته باز مسابقه بده ببینیم کی تخته باز حرفه ای تریه! دانلود بازي از https://link.example/nt-share").Share();
                });
            }
            else if (task.Equals("openInviteFriend"))
            {
                DebugPrint.print("Received TASK + openInviteFriend");
                NotificationPopupActionButton.onClick.RemoveAllListeners();
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    NotificationPopupGameObject.SetActive(false);
                });
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    GameObject.FindGameObjectWithTag("InviteFriend").GetComponent<PrepareInviteFriend>().OpenInviteFriendCanvasAction();
                });
            }
            else if (task.Equals("openAvatarShop"))
            {
                DebugPrint.print("Received TASK + openAvatarShop");
                NotificationPopupActionButton.onClick.RemoveAllListeners();
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    NotificationPopupGameObject.SetActive(false);
                });
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    GameObject.FindGameObjectWithTag("ShopController").GetComponent<ShopController>().OpenAvatarShop(false);
                });
            }
            else if (task.Equals("openStickerShop"))
            {
                DebugPrint.print("Received TASK + openStickerShop");
                NotificationPopupActionButton.onClick.RemoveAllListeners();
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    NotificationPopupGameObject.SetActive(false);
                });
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    GameObject.FindGameObjectWithTag("ShopController").GetComponent<ShopController>().OpenStickerShop();
                });
            }
            else if (task.Equals("claimReward"))
            {
                DebugPrint.print("Received TASK + claimReward");
                NotificationPopupActionButton.onClick.RemoveAllListeners();
                // rewardType is captured from this call's arguments, so the claim sent matches the
                // notification that built the popup.
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    SendWsCommand.ClaimNotification(rewardType);
                });
                NotificationPopupActionButton.onClick.AddListener(() =>
                {
                    ShowLoading();
                });
            }
        }
    }

    /// <summary>
    /// Ends the claimReward flow: it shows the confirmation and hides the loader that the action
    /// button turned on.
    /// </summary>
    public void ShowNotificationRewardClaimedPopup()
    {
        NotificationRewardClaimedPopupGameObject.SetActive(true);
        HideLoading();
    }

    /// <summary>
    /// Appends a market-specific invite link: one for CafeBazaarMarketName and NoBazaarMarketName,
    /// another for GooglePlayMarketName and NoBazaarGoogleMarketName. Any other market shares the
    /// description unchanged.
    /// </summary>
    public void ShareGame(string description)
    {

        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName) || WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName))
        {
            description += " https://link.example/lbInvite ";
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName) || WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName))
        {
            description += " https://link.example/gp-lb ";
        }
        new NativeShare().SetText(description).Share();
    }

    /// <summary>
    /// Requests the instance ID token only once Firebase is initialised, and only logs it.
    /// </summary>
    public void getInstanceId()
    {
        if (CanUseFireBase)
            FirebaseInstanceId.DefaultInstance.GetTokenAsync().ContinueWith(task =>
            {
                if (!task.IsCanceled && !task.IsFaulted && task.IsCompleted)
                {
                    Debug.Log(String.Format("Instance ID Token {0}", task.Result));
                }
            });
    }
    /// <summary>
    /// The first block logs realUser_enabled and starts a fetch. Because the fetch completes later,
    /// the second block reads the value already active, which is the "true" default from
    /// InitFirebase until a fetched value is activated.
    /// </summary>
    public void GetRealUserEnabled()
    {
        try
        {
            UnityEngine.Debug.Log("GetRealUserEnabled FirebaseRemoteConfig : " + FirebaseRemoteConfig.GetValue("realUser_enabled").StringValue);
            RemoteConfigFetchData();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("GetRealUserEnabled error + " + e.Message);
        }

        try
        {
            DebugPrint.print("real realUser_enabled " + FirebaseRemoteConfig.GetValue("realUser_enabled").StringValue);
            // Any value other than exactly "false", including an empty one, sends "true" to the
            // server.
            if (FirebaseRemoteConfig.GetValue("realUser_enabled").StringValue.Equals("false"))
            {
                SendWsCommand.SetABTestGroup("false");

            }
            else
            {
                SendWsCommand.SetABTestGroup("true");
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("OpenProperShop error + " + e.Message);
        }
    }

    /// <summary>
    /// Runs from FetchComplete after activation. First, every Remote Config key starting with
    /// serverConfig_ is sent with its value through SendWsCommand.SendRemote. Then the special
    /// offer is assembled inside a Dispatcher.Invoke call and handed to SpecialOfferController.
    /// </summary>
    public void GetRemoteConfigs()
    {
        try
        {
            List<string> serverConfKeys = FirebaseRemoteConfig.GetKeysByPrefix("serverConfig_").ToList();
            for (int i = 0; i < serverConfKeys.Count; i++)
            {
                string value = FirebaseRemoteConfig.GetValue(serverConfKeys[i]).StringValue;
                DebugPrint.print("GetRemoteConfigs serverConfig_ " + serverConfKeys[i] + " " + value);
                SendWsCommand.SendRemote(serverConfKeys[i], value);
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("serverConfig_ error + " + e.Message);
            if (WebSocketTest.IsRelease)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "GetRemoteConfigs : serverConfig_ error 1596 " + e);
                FlurrySDK.Flurry.OnError("GetRemoteConfigs : ", "serverConfig_ error 1597 " + e, "PrepareMainMenu");
            }
        }

        try
        {
            Dispatcher.Dispatcher.Instance.Invoke(() =>
            {
                // abtest_array is a JSON object that can override single keys. Each field reads
                // abtest[key]; if that equals "undefined" in any case, the Remote Config key of
                // the same name is used instead. For example, abtest offer_enabled "undefined"
                // with Remote Config offer_enabled "true" yields "true". A key missing from abtest
                // throws KeyNotFoundException.
                JsonData abtest = RecieveWsCommand.StringToJson(FirebaseRemoteConfig.GetValue("abtest_array").StringValue);
                string isEnabled =
                    abtest["offer_enabled"].ToString().ToLower().Equals("undefined") ?
                    FirebaseRemoteConfig.GetValue("offer_enabled").StringValue : abtest["offer_enabled"].ToString();
                DebugPrint.print("GetRemoteConfigs isEnabled " + isEnabled);
                if (isEnabled.ToLower().Equals("true"))
                {
                    // The string "null" means no current offer. If current_offer is missing from
                    // abtest, the inner catch reports it, currentOffer stays "null" and no offer
                    // is set.
                    string currentOffer = "null";
                    try
                    {
                        currentOffer = abtest["current_offer"].ToString().ToLower().Equals("undefined") ?
                    FirebaseRemoteConfig.GetValue("current_offer").StringValue
                    : abtest["current_offer"].ToString();
                    }
                    catch (System.Collections.Generic.KeyNotFoundException e)
                    {
                         if (WebSocketTest.IsRelease)
                        {
                            GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "GetRemoteConfigs : current_offer does not exist in abtest_array 1239 " + e);
                            FlurrySDK.Flurry.OnError("GetRemoteConfigs : ", "current_offer does not exist in abtest_array 1239 " + e, "PrepareMainMenu");
                        }
                    }
                    DebugPrint.print("GetRemoteConfigs currentOffer " + currentOffer);
                    if (!currentOffer.Equals("null"))
                    {
                        string offerId =
                            abtest["offer_id"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue("offer_id").StringValue
                            : abtest["offer_id"].ToString();
                        string offerType =
                            abtest["offer_type"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue("offer_type").StringValue
                            : abtest["offer_type"].ToString();
                            
                        string surePopupEnabled =
                            abtest["surePopup_enabled"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue("surePopup_enabled").StringValue
                            : abtest["surePopup_enabled"].ToString();
                        // Per-offer keys are built from the offer name. currentOffer "offerA"
                        // reads offerA_showTime, offerA_initPrice and so on, with the same
                        // abtest-or-Remote-Config fallback.
                        string showTime =
                        
                            abtest[currentOffer + "_showTime"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue(currentOffer + "_showTime").StringValue
                            :
                            abtest[currentOffer + "_showTime"].ToString();
                        string initPrice =
                            abtest[currentOffer + "_initPrice"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue(currentOffer + "_initPrice").StringValue :
                            abtest[currentOffer + "_initPrice"].ToString();
                        string currentPrice =
                            abtest[currentOffer + "_currentPrice"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue(currentOffer + "_currentPrice").StringValue :
                            abtest[currentOffer + "_currentPrice"].ToString();
                        string discountPercent =
                            abtest[currentOffer + "_discountPercent"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue(currentOffer + "_discountPercent").StringValue :
                            abtest[currentOffer + "_discountPercent"].ToString();
                        string timeRemained =
                            abtest[currentOffer + "_timeRemained"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue(currentOffer + "_timeRemained").StringValue :
                            abtest[currentOffer + "_timeRemained"].ToString();
                        string productName =
                            abtest[currentOffer + "_productName"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue(currentOffer + "_productName").StringValue :
                            abtest[currentOffer + "_productName"].ToString();
                        string coinValue =
                            abtest[currentOffer + "_coinValue"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue(currentOffer + "_coinValue").StringValue :
                            abtest[currentOffer + "_coinValue"].ToString();


                        //notification
                        
                        string assetIndex =
                            abtest["assetIndex"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue("assetIndex").StringValue
                           :
                              abtest["assetIndex"].ToString();

                        string notifEnabled =
                            abtest["notif_enabled"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue("notif_enabled").StringValue :
                            abtest["notif_enabled"].ToString();

                        string boxLabelText =
                            abtest["offerBox_text"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue("offerBox_text").StringValue
                            : abtest["offerBox_text"].ToString();

                        //bundle
                        string bundleText = null;
                        string bundleType = null;
                        string[] bundleIds = null;
                        // Bundle fields are read only when offerType is "bundle"; otherwise they
                        // stay null. bundle_ids is split on underscores, so "10_20_30" gives three
                        // ids.
                        if (offerType.Equals("bundle"))
                        {
                            bundleText =
                            abtest["bundle_text"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue("bundle_text").StringValue
                            : abtest["bundle_text"].ToString();
                            bundleType =
                            abtest["bundle_type"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue("bundle_type").StringValue
                            : abtest["bundle_type"].ToString();
                            string bundleIdsStr =
                            abtest["bundle_ids"].ToString().ToLower().Equals("undefined") ?
                            FirebaseRemoteConfig.GetValue("bundle_ids").StringValue
                            : abtest["bundle_ids"].ToString();

                            if (bundleIdsStr != null)
                            {
                                bundleIds = bundleIdsStr.Split('_');
                            }
                        }
                        DebugPrint.print("GetRemoteConfigs offerId " + offerId);
                        DebugPrint.print("GetRemoteConfigs offerType " + offerType);
                        DebugPrint.print("GetRemoteConfigs showTime " + showTime);
                        DebugPrint.print("GetRemoteConfigs initPrice " + initPrice);
                        DebugPrint.print("GetRemoteConfigs currentPrice " + currentPrice);
                        DebugPrint.print("GetRemoteConfigs discountPercent " + discountPercent);
                        DebugPrint.print("GetRemoteConfigs timeRemained " + timeRemained);
                        DebugPrint.print("GetRemoteConfigs productName " + productName);
                        DebugPrint.print("GetRemoteConfigs coinValue " + coinValue);
                        DebugPrint.print("GetRemoteConfigs bundleText " + bundleText);
                        DebugPrint.print("GetRemoteConfigs bundleType " + bundleType);
                        DebugPrint.print("GetRemoteConfigs bundleIds " + bundleIds);
                        DebugPrint.print("GetRemoteConfigs sure " + surePopupEnabled);
                        DebugPrint.print("GetRemoteConfigs assetIndex " + assetIndex);
                        DebugPrint.print("GetRemoteConfigs notif_enabled " + notifEnabled);
                        DebugPrint.print("GetRemoteConfigs boxLabelText " + boxLabelText);
                        // Every value reaches SetSpecialOfferData as the raw string read above.
                        specialOfferController.SetSpecialOfferData(offerId, currentOffer, productName,
                            showTime, initPrice, currentPrice, discountPercent, timeRemained,
                            offerType, coinValue, bundleText, bundleType, bundleIds, surePopupEnabled, 
                            assetIndex, notifEnabled, boxLabelText);
                    }
                }
            });
        }
        catch (System.Collections.Generic.KeyNotFoundException e)
        {
            // KeyNotFoundException is handled apart from other failures, so its report names a
            // missing abtest key.
            if (WebSocketTest.IsRelease)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "GetRemoteConfigs : key does not exist in abtest_array 1312 " + e);
                FlurrySDK.Flurry.OnError("GetRemoteConfigs : ", "key does not exist in abtest_array 1312 " + e, "PrepareMainMenu");
            }
            UnityEngine.Debug.Log("GetRemoteConfigs key does not exist in abtest_array 1312 + " + e);
        }
        catch (Exception e)
        {
            if (WebSocketTest.IsRelease)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "GetRemoteConfigs : special offer remote config error 1321 " + e);
                FlurrySDK.Flurry.OnError("GetRemoteConfigs : ", "special offer remote config error 1321 " + e, "PrepareMainMenu");
            }
            UnityEngine.Debug.Log("special offer remote config error 1321 + " + e);
        }
    }

    /// <summary>
    /// Load, modify, save: SkippedTutorial is set on the player data object, and SaveJson writes it
    /// back.
    /// </summary>
    public void SkipTutorial()
    {
        BackgammonJsonData updatedGameData = GameData.GetPlayerDataInstance();
        updatedGameData.SkippedTutorial = true;
        GameData.SaveJson(updatedGameData);
    }

    /// <summary>
    /// Opens the register reward popup. The RegisterLoginController is found once, here, and
    /// captured, so its tagged object must exist when the popup is set up. The confirm button then
    /// runs three steps in order: hide this popup, hide the register canvas, request a fresh
    /// profile.
    /// </summary>
    public void SetClaimRegisterRewardPopupUI()
    {
        RegisterLoginController registerController = GameObject.FindGameObjectWithTag("RegisterLogin").
            GetComponent<RegisterLoginController>();

        ClaimRegisterRewardPopupGameObject.SetActive(true);
        RewardDescriptionText.text = LocalizationSystem.instance.GetLocalizedText("register_legacy_success");
        LocalizationSystem.instance.SetLocalizedFont(RewardDescriptionText, null);

        ConfirmRewardButton.onClick.RemoveAllListeners();
        ConfirmRewardButton.onClick.AddListener(() =>
        {
            ClaimRegisterRewardPopupGameObject.SetActive(false);
        });
        ConfirmRewardButton.onClick.AddListener(() =>
        {
            registerController.HideRegisterCanvas();
        });
        ConfirmRewardButton.onClick.AddListener(() =>
        {
            SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
        });
    }

    public void HideWelcomeCanvas()
    {
        WelcomeCanvas.SetActive(false);
    }

    public void ShowAvatarButtonInProfile()
    {
        AvatarButtonInProfileGameObject.SetActive(true);
    }

    public void HideAvatarButtonInProfile()
    {
        AvatarButtonInProfileGameObject.SetActive(false);
    }

    public void ShowAvatarNotificationIcons()
    {
        AvatarNotifOnChangeAvatarButtonGameObject.SetActive(true);
        AvatarNotifOnProfileButtonGameObject.SetActive(true);
    }

    /// <summary>
    /// Firebase versions of the start events in Start, sent only when Firebase is initialised in a
    /// release build. NoBazaarGoogle is reported under the Google Play market name. The install
    /// hour uses the device's local clock.
    /// </summary>
    public void SendStartTagsToFireBase()
    {
        if (CanUseFireBase && WebSocketTest.IsRelease)
        {
            FirebaseAnalytics.LogEvent("mainscreen_opened");

            if (!GameData.GetPlayerDataInstance().FinishedTutorial)
            {
                FirebaseAnalytics.LogEvent("beginGameCount");
                FirebaseAnalytics.LogEvent("installTime", "Hour", DateTime.Now.Hour);
            }

            if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName))
            {
                FirebaseAnalytics.LogEvent("marketName_" + WebSocketTest.CurrentMarketName);
            }
            else
            {
                FirebaseAnalytics.LogEvent("marketName_" + WebSocketTest.GooglePlayMarketName);
            }
        }
    }

    /// <summary>
    /// Does nothing when CanUseFireBase is already true. Otherwise it starts the asynchronous
    /// dependency check. On success the continuation sets Remote Config defaults and requests the
    /// instance token. It then runs any pending property upload with a fetch, sets the flag, sends
    /// start tags and subscribes the messaging handlers. On failure the flag stays false.
    /// </summary>
    public void InitFirebase()
    {
        if (!CanUseFireBase)
        {
            try
            {
                FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
                {
                    var dependencyStatus = task.Result;
                    if (dependencyStatus == DependencyStatus.Available)
                    {
                        DebugPrint.print("InitFirebase Success Available");
                        UnityEngine.Debug.Log("remote 1");
                        // These defaults give brandnew_coin_shop and realUser_enabled the value
                        // "true" until a fetched value is activated.
                        Dictionary<string, object> defaults = new Dictionary<string, object>
                        {
                            { "brandnew_coin_shop", "true" },
                            { "realUser_enabled", "true" }

                        };
                        FirebaseRemoteConfig.SetDefaults(defaults);

                        getInstanceId();

                        // The fetch starts only when a property upload is pending; otherwise no
                        // fetch is started here.
                        if (SendPropertiesToFirebaseAction != null)
                        {
                            SendPropertiesToFirebaseAction.Invoke();
                            RemoteConfigFetchData();
                        }

                        DebugPrint.print("CanUseFireBase remote 00");
                        // Set before SendStartTagsToFireBase, which checks this flag and would
                        // send nothing if it were still false.
                        CanUseFireBase = true;
                        SendStartTagsToFireBase();
                        Firebase.Messaging.FirebaseMessaging.MessageReceived += OnMessageReceived;
                        Firebase.Messaging.FirebaseMessaging.TokenReceived += OnTokenReceived;
                    }
                    else
                    {
                        DebugPrint.print("InitFirebase Success NOT Available");
                        UnityEngine.Debug.LogError(System.String.Format(
                          "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                        CanUseFireBase = false;
                    }
                });
            }
            catch (Exception e)
            {
                // This catch sees only exceptions thrown while starting the check, not failures
                // inside the continuation. It retries by calling InitFirebase again.
                UnityEngine.Debug.Log("InitFirebase Failed : " + e.Message);

                InitFirebase();
            }
        }
    }

    /// <summary>
    /// Downloads the image at url into the splash Image. It needs spriteDownloadController, which
    /// Start assigns just before calling this.
    /// </summary>
    public void GetSplashScreen(string url)
    {
        DebugPrint.print("GetSplashScreen " + url);
        spriteDownloadController.GetImageWithUrl(url, splashScreenImage, 0);
    }

    /// <summary>
    /// Scene entry point, run after Awake. Order matters here. The tag lookups fill the helper
    /// fields before the splash download and room setup use them. The market may be switched before
    /// InitFirebase and the analytics that report it. Player data is recreated for an unfinished
    /// tutorial before later checks read FinishedTutorial and MainSceneTutorial.
    /// </summary>
    void Start()
    {
        _splashCanvasGameObject.SetActive(true);
        // The global Google Play build shows the English logos and hides the room name object.
        // Other markets show the Persian logos.
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            splashEnglishLogoGameObject.SetActive(true);
            englishLogoGameObject.SetActive(true);
            roomNameGameObject.SetActive(false);
        }
        else
        {
            splashPersianLogoGameObject.SetActive(true);
            persianLogoGameObject.SetActive(true);
        }

        prepareAvatarShop = GameObject.FindGameObjectWithTag("ShopController").GetComponent<PrepareAvatarShop>();
        specialOfferController = GameObject.FindGameObjectWithTag("SpecialOfferController").GetComponent<SpecialOfferController>();
        localizationSystem = GameObject.FindGameObjectWithTag("LocalizationSystem").GetComponent<LocalizationSystem>();
        spriteDownloadController = GameObject.FindGameObjectWithTag("SpriteDownloadController").GetComponent<SpriteDownloadController>();

        if (GameData.GetPlayerDataInstance() != null && !GameData.GetPlayerDataInstance().SplashURL.IsNullOrEmpty())
        {
            GetSplashScreen(GameData.GetPlayerDataInstance().SplashURL);
        }

        SetRoomsUIReferences();
        //this is to prevent my phone from sleeping
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("mainscreen:opened");
        if (CanUseFireBase && WebSocketTest.IsRelease)
            FirebaseAnalytics.LogEvent("mainscreen_opened");
        if (WebSocketTest.IsRelease)
            FlurrySDK.Flurry.LogEvent("mainscreen:opened");

        InAppStore inAppStore = GameObject.FindGameObjectWithTag("IAP").GetComponent<InAppStore>();
        // Outside the editor, a build set to CafeBazaarMarketName or MyketMarketName whose store
        // app is not installed falls back to NoBazaarMarketName. It then records NoBazaarUser in
        // the saved player data, if that data exists.
        if (!Application.isEditor && !inAppStore.CheckAppInstallation("com.farsitel.bazaar") &&
            WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName))
        {
            WebSocketTest.CurrentMarketName = WebSocketTest.NoBazaarMarketName;
            BackgammonJsonData updateUser = GameData.GetPlayerDataInstance();
            if (updateUser != null)
            {
                updateUser.NoBazaarUser = true;
                GameData.SaveJson(updateUser);
            }
        }
        else if (!Application.isEditor && !inAppStore.CheckAppInstallation("ir.mservices.market") &&
            WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
        {
            WebSocketTest.CurrentMarketName = WebSocketTest.NoBazaarMarketName;
            BackgammonJsonData updateUser = GameData.GetPlayerDataInstance();
            if (updateUser != null)
            {
                updateUser.NoBazaarUser = true;
                GameData.SaveJson(updateUser);
            }
        }

        InitFirebase();
        DebugPrint.print("PrepareMainMenu Start");
        // With a live socket, the reconnect helper re-enables scene loading. On later scene loads,
        // when IsSessionStart is already false, the profile is requested again.
        if (WebSocketTest.GetWebSocketInstance() != null)
        {
            GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>().EnableCurrentScenesLoading();

            if (!IsSessionStart)
            {
                SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
            }
        }
        // On wide screens, adjusts how the canvases match width or height. Example: 2340 x 1080
        // gives 2.1667, rounded to 2.17, so each canvas gets 2.1667 * 0.408 / 2.17 ≈ 0.407. A
        // ratio of exactly 2.17 gives 0.408, and wider screens lean further toward height. Ratios
        // below 2.00 after rounding keep the scene's settings.
        double ratio = (double)Screen.width / Screen.height;
        DebugPrint.print("decimal.Round(Screen.width/Screen.height, 2) " + System.Math.Round(ratio, 2));
        DebugPrint.print("Screen.width Screen.height ) " + Screen.width + " " + Screen.height);
        if (System.Math.Round(ratio, 2) >= 2f)
        {
            DebugPrint.print("Math.Round(ratio, 2) >= 2f");
            for (int i = 0; i < Canvases.Length; i++)
            {
                Canvases[i].GetComponent<CanvasScaler>().matchWidthOrHeight = (float)ratio * 0.408f / 2.17f;
            }
        }
        // Missing data, or data with an unfinished tutorial, is replaced by a fresh
        // BackgammonJsonData before CheckUser runs. The checks below read player data again after
        // this save.
        if (GameData.GetPlayerDataInstance() == null || !GameData.GetPlayerDataInstance().FinishedTutorial)
        {
            GameData.SaveJson(new BackgammonJsonData(null, null));
            GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().CheckUser();
        }

        // The iTunes market marks every tutorial flag listed here as finished, which also skips
        // the welcome canvas branch below.
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
        {
            BackgammonJsonData updateGameData = GameData.GetPlayerDataInstance();
            updateGameData.FinishedDragTutorial = true;
            updateGameData.FinishedEndGameExactPlaceTutorial = true;
            updateGameData.FinishedEndGameGreaterPlaceTutorial = true;
            updateGameData.FinishedEndGameLessPlaceTutorial = true;
            updateGameData.FinishedHitByOpponentTutorial = true;
            updateGameData.FinishedHitOpponentMohrehTutorial = true;
            updateGameData.FinishedNewDragTutorial = true;
            updateGameData.FinishedTurnTimerTutorial = true;
            updateGameData.FinishedTutorial = true;
            updateGameData.FinishedUndoButtonTutorial = true;
            updateGameData.IncomingMohrehBlockedByOpponent = true;
            updateGameData.MainSceneTutorial = true;
            updateGameData.FinishedDragForSmallDiceTutorial = true;
            GameData.SaveJson(updateGameData);
        }

        // First-run path: hide the splash, show the welcome canvas and underline the legacy login
        // link. Most markets use a separate underline object; global Google Play uses the font
        // style instead. Install events are logged with the local hour.
        if (!GameData.GetPlayerDataInstance().FinishedTutorial)
        {
            _splashCanvasGameObject.SetActive(false);
            WelcomeCanvas.SetActive(true);
            if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
            {
                LegacyLoginButtonUnderlineText.gameObject.SetActive(true);
            }
            else
            {
                LegacyLoginButtonText.fontStyle = FontStyles.Underline;
            }

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("beginGameCount");
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("installTime", DateTime.Now.Hour);
            if (WebSocketTest.IsRelease)
            {
                FlurrySDK.Flurry.LogEvent("beginGameCount");
                IDictionary<string, string> AppVersion = new Dictionary<string, string>();
                AppVersion.Add("Value", Application.version);
                FlurrySDK.Flurry.LogEvent("AppVersion", AppVersion);

                IDictionary<string, string> installTime = new Dictionary<string, string>();
                installTime.Add("Hour", DateTime.Now.Hour + "");
                FlurrySDK.Flurry.LogEvent("installTime", installTime);
            }
        }

        // The splash stays up only on the first session of a player who has finished the main
        // scene tutorial, and only if the first-run branch above did not already hide it.
        if (!GameData.GetPlayerDataInstance().MainSceneTutorial || !IsSessionStart)
        {
            _splashCanvasGameObject.SetActive(false);
        }
        // IsSessionStart is cleared here and never set back in this class. Later loads of this
        // scene skip these market and version events, and Awake stops resetting CanUseFireBase.
        if (IsSessionStart)
        {
            DebugPrint.print("IsSessionStart == true");
            IsSessionStart = false;
            // NoBazaarGoogle sessions are reported under the Google Play market name in each sink.
            if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName))
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("marketName_" + WebSocketTest.CurrentMarketName);
                if (WebSocketTest.IsRelease)
                {
                    FlurrySDK.Flurry.LogEvent("marketName_" + WebSocketTest.CurrentMarketName);

                    IDictionary<string, string> AppVersion = new Dictionary<string, string>();
                    AppVersion.Add("Value", Application.version);
                    FlurrySDK.Flurry.LogEvent("AppVersion", AppVersion);

                    IDictionary<string, string> marketName = new Dictionary<string, string>();
                    marketName.Add("Value", WebSocketTest.CurrentMarketName);
                    FlurrySDK.Flurry.LogEvent("MarketName", marketName);

                    var appMetrica = AppMetrica.Instance;
                    appMetrica.ReportEvent("marketName_" + WebSocketTest.CurrentMarketName);
                }
            }
            else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("marketName_" + WebSocketTest.GooglePlayMarketName);
                if (WebSocketTest.IsRelease)
                {
                    FlurrySDK.Flurry.LogEvent("marketName_" + WebSocketTest.GooglePlayMarketName);

                    IDictionary<string, string> AppVersion = new Dictionary<string, string>();
                    AppVersion.Add("Value", Application.version);
                    FlurrySDK.Flurry.LogEvent("AppVersion", AppVersion);

                    IDictionary<string, string> marketName = new Dictionary<string, string>();
                    marketName.Add("Value", WebSocketTest.GooglePlayMarketName);
                    FlurrySDK.Flurry.LogEvent("MarketName", marketName);

                    var appMetrica = AppMetrica.Instance;
                    appMetrica.ReportEvent("marketName_" + WebSocketTest.GooglePlayMarketName);

                }
            }
        }

        if (!GameData.GetPlayerDataInstance().PlayMusic)
        {
            _mainMusicAudioSource.Stop();
        }

        // A player who finished the tutorial but not the main scene tutorial gets the rooms panel
        // animator, and the SnapScrolling component on that panel is disabled.
        if ((GameData.GetPlayerDataInstance().FinishedTutorial && !GameData.GetPlayerDataInstance().MainSceneTutorial) )
        {
            _roomsScrollPanelAnimator.enabled = true;
            _roomsScrollPanelAnimator.gameObject.GetComponent<SnapScrolling>().enabled = false;
        }
    }

    /// <summary>
    /// Awake runs before Start. On the first session it forces CanUseFireBase to false, so
    /// InitFirebase in Start does the setup. On later scene loads the flag, and the initialisation
    /// behind it, are kept.
    /// </summary>
    public void Awake()
    {
        if (IsSessionStart)
        {
            DebugPrint.print("Awake PrepareMainMenu");

            CanUseFireBase = false;

            DebugPrint.print("Awake CanUseFireBase " + CanUseFireBase);
        }
    }
}
