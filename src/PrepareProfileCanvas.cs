/*
 * Fills a Unity profile screen from server JSON and sends name-change and profile requests through
 * SendWsCommand. SetProfileSceneData reads every value under the "player" object, writes labelled,
 * localized text into the serialized fields, loads the avatar by id and can collapse the layout
 * into a single-column form. SetNewLeaderboardStatus and SetStateStatus fill the league counters
 * and rebuild the state-selection buttons from whatever server data the caller passes in. Start
 * must run before SetProfileSceneData, because the avatar download goes through the
 * SpriteDownloadController that Start looks up.
 */
using System;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Every UI reference is assigned in the inspector, and the methods assume none of them is null.
/// </summary>
public class PrepareProfileCanvas : MonoBehaviour
{
    
    [Header("User's Main data")]
    [SerializeField] private RTLTMPro.RTLTextMeshPro usernameText;
    [SerializeField] private RTLTMPro.RTLTextMeshPro coinNumberText;
    [SerializeField] private RTLTMPro.RTLTextMeshPro levelNumberText;
    [SerializeField] private RTLTMPro.RTLTextMeshPro xpNumberText;
    [SerializeField] private Image avatarImage;
    [Header("Other User's data")]
    [SerializeField] private RTLTMPro.RTLTextMeshPro winCountText;
    [SerializeField] private RTLTMPro.RTLTextMeshPro winPercentText;
    [SerializeField] private RTLTMPro.RTLTextMeshPro bestStreakText;
    [SerializeField] private RTLTMPro.RTLTextMeshPro marchCountText;
    [SerializeField] private RTLTMPro.RTLTextMeshPro matchCountText;
    [SerializeField] private RTLTMPro.RTLTextMeshPro installDurationText;
    [Header("Change name canvas")]
    [SerializeField] private GameObject changeNameGameObject;
    [SerializeField] private RTLTMPro.RTLTextMeshPro changeNameStatusText;
    [SerializeField] private TMP_InputField changeNameInputField;
    [Header("Register Coin Number")]
    [SerializeField] private RTLTMPro.RTLTextMeshPro registerButtonCoinNumberText;
    [Header("New Leaderboard Leagues Info")]
    [SerializeField] private RTLTMPro.RTLTextMeshPro MedalsTitleText;
    /// <summary>
    /// SarasariCounterTexts, OstaniCounterTexts and LeagueTripleCounterTexts are indexed 0 to 2
    /// directly, so each needs at least three entries.
    /// </summary>
    [SerializeField] private RTLTMPro.RTLTextMeshPro[] SarasariCounterTexts;
    [SerializeField] private RTLTMPro.RTLTextMeshPro[] OstaniCounterTexts;
    [SerializeField] private RTLTMPro.RTLTextMeshPro LeagueCounterTexts;
    [SerializeField] private RTLTMPro.RTLTextMeshPro[] LeagueTripleCounterTexts;
    [SerializeField] private GameObject SingleLeagueStatusGameObject;
    [SerializeField] private GameObject TripleLeagueStatusGameObject;
    [Header("New Leaderboard Account Info")]
    [SerializeField] private GameObject ChooseOstanGameObject;
    [SerializeField] private GameObject ChooseOstanLockIconGameObject;
    [SerializeField] private GameObject ShowOstanGameObject;
    [SerializeField] private GameObject EditOstanAlertGameObject;
    [SerializeField] private RTLTMPro.RTLTextMeshPro EditOstanAlertDescriptionText;
    [SerializeField] private GameObject EditOstanGameObject;
    [SerializeField] private GameObject ChooseOstanAlertGameObject;
    [SerializeField] private RTLTMPro.RTLTextMeshPro OstanNameText;
    [Header("English Version")]
    [SerializeField] private RectTransform LeftUserDetailRectTransform;
    [SerializeField] private RectTransform LoginAnotherAccountRectTransform;
    [SerializeField] private GameObject RightUserDetailGameObject;
    /// <summary>
    /// Filled by Start through tag lookups, not through the inspector.
    /// </summary>
    private PrepareAvatarShop prepareAvatarShop;
    private SpriteDownloadController spriteDownloadController;

    public void ChangeName(TMP_InputField editText)
    {
        // Only sends the command and does not wait for a reply; the outcome is shown later through
        // UpdateSceneAfterChangeName or UpdateChangeNameStatusText.
        SendWsCommand.ChangeUserName(editText.text);
    }

    public void UpdateSceneAfterChangeName()
    {
        // Closes the name dialog, then asks the server for the profile again so that
        // SetProfileSceneData can redraw the new name.
        changeNameGameObject.SetActive(false);
        SendWsCommand.GetProfile(Application.version,BundleVersionController.BundleVersionCode);
    }

    public void UpdateChangeNameStatusText(string statusFromServer)
    {
        // The status color is always set to red, whatever text the server sends.
        changeNameStatusText.color = Color.red;
        changeNameStatusText.text = statusFromServer;
        LocalizationSystem.instance.SetLocalizedFont(changeNameStatusText, null, false,false);
    }

    public void SetProfileSceneData(JsonData jsonData)
    {
        // All values are read before any label is touched, so a non-integer winCount, winPercent
        // or avatar makes int.Parse throw and leaves the whole screen unchanged.
        string username = jsonData["player"]["name"].ToString();
        string levelNumber = jsonData["player"]["levelNumber"].ToString();
        string coinNumber = jsonData["player"]["coin"].ToString();
        string xpNumber = jsonData["player"]["xp"].ToString();
        int winCountNumber = int.Parse(jsonData["player"]["winCount"].ToString());
        int winPercentNumber = int.Parse(jsonData["player"]["winPercent"].ToString());
        string winStreakNumber = jsonData["player"]["bestStreak"].ToString();
        string leagueChampionNumber = jsonData["player"]["leagueChampion"].ToString();
        string marchCountNumber = jsonData["player"]["marchCount"].ToString();
        string matchCountNumber = jsonData["player"]["matchCount"].ToString();
        string installDurationNumber = jsonData["player"]["installTime"].ToString();
        int avatarId = int.Parse(jsonData["player"]["avatar"].ToString());
        
        usernameText.text = username;
        LocalizationSystem.instance.SetLocalizedFont(usernameText, null, false,true);
        coinNumberText.text = coinNumber;
        LocalizationSystem.instance.SetLocalizedFont(coinNumberText, null, false,true);
        levelNumberText.text = levelNumber;
        LocalizationSystem.instance.SetLocalizedFont(levelNumberText, null, false,false);
        // The XP number is followed by a localized unit and a trailing space.
        xpNumberText.text = xpNumber + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        LocalizationSystem.instance.SetLocalizedFont(xpNumberText, null, false,true);
        
        // Each statistic line follows the pattern "localized label : value", and some add a
        // localized unit; for example, winPercent 62 gives label + " : 62 " + the percent word.
        winCountText.text = LocalizationSystem.instance.GetLocalizedText("profile_win_count") + " : " + winCountNumber;
        LocalizationSystem.instance.SetLocalizedFont(winCountText, null, false,false);
        winPercentText.text = LocalizationSystem.instance.GetLocalizedText("profile_win_percent") + " : " + winPercentNumber +" "+ LocalizationSystem.instance.GetLocalizedText("profile_percent");
        LocalizationSystem.instance.SetLocalizedFont(winPercentText, null, false,false);
        bestStreakText.text = LocalizationSystem.instance.GetLocalizedText("profile_win_streak") + " : " + winStreakNumber + " " + LocalizationSystem.instance.GetLocalizedText("profile_win_count_unit");
        LocalizationSystem.instance.SetLocalizedFont(bestStreakText, null, false,false);
        marchCountText.text = LocalizationSystem.instance.GetLocalizedText("profile_gammon_count") + " : " + marchCountNumber;
        LocalizationSystem.instance.SetLocalizedFont(marchCountText, null, false,false);
        matchCountText.text = LocalizationSystem.instance.GetLocalizedText("profile_match_count") + " : " + matchCountNumber;
        LocalizationSystem.instance.SetLocalizedFont(matchCountText, null, false,false);
        installDurationText.text = LocalizationSystem.instance.GetLocalizedText("profile_install_days") + " : " + installDurationNumber + " " + LocalizationSystem.instance.GetLocalizedText("special_offer_day_timer");
        LocalizationSystem.instance.SetLocalizedFont(installDurationText, null, false,false);
        // emailCoins is read from the root object, not from "player", and its JsonData string form
        // is prefixed with "+".
        registerButtonCoinNumberText.text = "+" + jsonData["emailCoins"];
        LocalizationSystem.instance.SetLocalizedFont(registerButtonCoinNumberText,null,false,false);

        // An avatar id of 0 means there is no avatar, and the image is hidden.
        if (avatarId!=0)
        {
            // Avatars are looked up by the id as a string, so id 7 uses key "7" in both
            // AvatarImageURLs and AvatarImageVersions.
            if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId + ""))
            {
                avatarImage.gameObject.SetActive(true);
                // The URL, target image and version for that key are passed to the download
                // controller, which loads the sprite into avatarImage.
                spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId + ""],avatarImage,0,PrepareAvatarShop.AvatarImageVersions[avatarId+""],true,true);
            }else
                avatarImage.gameObject.SetActive(false);
        }
        else
            avatarImage.gameObject.SetActive(false);
        
        
        // The compact layout is used when the current market name equals
        // GlobalGooglePlayMarketName or when the leaderboard has been switched to the deprecated
        // one. There is no else branch, so objects hidden or moved here stay that way until
        // something else restores them.
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName)||Leaderboard.LeaderboardSwitchedToDeprecatedOne)
        {
            RightUserDetailGameObject.SetActive(false);
            // The left detail panel is moved to (175, 0) and the login button to (0, -86) to fill
            // the space left by the hidden right panel.
            LeftUserDetailRectTransform.localPosition = new Vector2(175f, 0f);
            ChooseOstanGameObject.SetActive(false);
            ShowOstanGameObject.SetActive(false);
            LoginAnotherAccountRectTransform.localPosition = new Vector2(0f, -86f);
        }
    }
    
    public void SetMedalsTitleText(string titleText)
    {
        // Sets the title text without calling SetLocalizedFont, unlike the other labels.
        MedalsTitleText.text = titleText;
    }
    
    public void SetNewLeaderboardStatus(JsonData jsonData,string userleague)
    {
        // Each counter shows its JSON value followed by the same fixed suffix string; general1 to
        // general3 fill the first array and state1 to state3 fill the second.
        SarasariCounterTexts[0].text = jsonData["general1"] + " بار ";
        LocalizationSystem.instance.SetLocalizedFont(SarasariCounterTexts[0], null, false,true);
        SarasariCounterTexts[1].text = jsonData["general2"] + " بار ";
        LocalizationSystem.instance.SetLocalizedFont(SarasariCounterTexts[1], null, false,true);
        SarasariCounterTexts[2].text = jsonData["general3"] + " بار ";
        LocalizationSystem.instance.SetLocalizedFont(SarasariCounterTexts[2], null, false,true);
        OstaniCounterTexts[0].text = jsonData["state1"] + " بار ";
        LocalizationSystem.instance.SetLocalizedFont(OstaniCounterTexts[0], null, false,true);
        OstaniCounterTexts[1].text = jsonData["state2"] + " بار ";
        LocalizationSystem.instance.SetLocalizedFont(OstaniCounterTexts[1], null, false,true);
        OstaniCounterTexts[2].text = jsonData["state3"] + " بار ";
        LocalizationSystem.instance.SetLocalizedFont(OstaniCounterTexts[2], null, false,true);
        
        // The values are compared as strings. When league2 and league3 are both "0", only the
        // single counter is shown with league1; for example, league1=4, league2=0 and league3=0
        // show "4" plus the suffix in one text. Any other value, such as league2=1, switches to
        // the three-counter view.
        if (jsonData["league2"].ToString().Equals("0") && jsonData["league3"].ToString().Equals("0"))
        {
            SingleLeagueStatusGameObject.SetActive(true);
            TripleLeagueStatusGameObject.SetActive(false);
            
            LeagueCounterTexts.text = jsonData["league1"] + " بار ";
            LocalizationSystem.instance.SetLocalizedFont(LeagueCounterTexts, null, false,true);
        }else{
            SingleLeagueStatusGameObject.SetActive(false);
            TripleLeagueStatusGameObject.SetActive(true);
            
            LeagueTripleCounterTexts[0].text = jsonData["league1"] + " بار ";
            LocalizationSystem.instance.SetLocalizedFont(LeagueTripleCounterTexts[0], null, false,true);
            LeagueTripleCounterTexts[1].text = jsonData["league2"] + " بار ";
            LocalizationSystem.instance.SetLocalizedFont(LeagueTripleCounterTexts[1], null, false,true);
            LeagueTripleCounterTexts[2].text = jsonData["league3"] + " بار ";
            LocalizationSystem.instance.SetLocalizedFont(LeagueTripleCounterTexts[2], null, false,true);
        }
    }
    
    public void SetStateStatus(string stateName, bool canChangeState,bool ostaniLeaderboardLocked,string editOstanAlertDescriptionText = null)
    {
        // The controller is found by tag on every call and captured by the click delegates added
        // below.
        NewLeaderboardController newLeaderboardController = GameObject.FindGameObjectWithTag("NewLeaderboard")
            .GetComponent<NewLeaderboardController>();
        // The literal "none" means no state has been chosen yet, so the choose button is shown
        // instead of the state name.
        if (stateName.Equals("none"))
        {
            ChooseOstanGameObject.SetActive(true);
            ShowOstanGameObject.SetActive(false);
            // RemoveAllListeners clears the listeners added by earlier calls, so calling this
            // method again does not stack duplicate handlers. Listeners set in the inspector are
            // not removed by it.
            ChooseOstanGameObject.GetComponent<Button>().onClick.RemoveAllListeners();
            if (ostaniLeaderboardLocked)
            {
                ChooseOstanLockIconGameObject.SetActive(true);
                ChooseOstanGameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                // While the state leaderboard is locked, clicking the button only opens the alert
                // and does not start a selection.
                ChooseOstanGameObject.GetComponent<Button>().onClick.AddListener(delegate {
                    ChooseOstanAlertGameObject.SetActive(true);
                });
            }else
            {
                ChooseOstanLockIconGameObject.SetActive(false);
                
                
                ChooseOstanGameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                // UnityEvent runs its listeners in the order they were added, so
                // ChangeStateFromProfileAction runs before SelectOstanFromProfileEvent.
                ChooseOstanGameObject.GetComponent<Button>().onClick.AddListener(delegate {
                    newLeaderboardController.ChangeStateFromProfileAction();
                });
                ChooseOstanGameObject.GetComponent<Button>().onClick.AddListener(delegate {
                    newLeaderboardController.SelectOstanFromProfileEvent();
                });
            }
        }
        else
        {
            ChooseOstanGameObject.SetActive(false);
            ShowOstanGameObject.SetActive(true);
            // The state name passed in is shown exactly as given, with no localization.
            OstanNameText.text = stateName;
            
            if (canChangeState)
            {
                EditOstanGameObject.SetActive(true);
                EditOstanGameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                // The same order applies here: ChangeStateFromProfileAction runs first, then
                // EditOstanFromProfileEvent.
                EditOstanGameObject.GetComponent<Button>().onClick.AddListener(delegate {
                    newLeaderboardController.ChangeStateFromProfileAction();
                });
                EditOstanGameObject.GetComponent<Button>().onClick.AddListener(delegate {
                    newLeaderboardController.EditOstanFromProfileEvent();
                });
                EditOstanAlertGameObject.SetActive(false);
            }
            else
            {
                EditOstanGameObject.SetActive(false);
                // The alert text comes from the optional parameter, so when the caller omits it,
                // the text is set to null.
                EditOstanAlertDescriptionText.text = editOstanAlertDescriptionText;
                EditOstanAlertGameObject.SetActive(true);
                EditOstanAlertGameObject.GetComponent<Button>().onClick.RemoveAllListeners();
                // Clicking the alert calls only EditOstanFromProfileEvent and skips
                // ChangeStateFromProfileAction.
                EditOstanAlertGameObject.GetComponent<Button>().onClick.AddListener(delegate {
                    newLeaderboardController.EditOstanFromProfileEvent();
                });
            }
        }
    }

    private void Start()
    {
        // Each lookup throws if no object has the tag, or returns null if the tagged object lacks
        // the component; SetProfileSceneData relies on spriteDownloadController being set here.
        prepareAvatarShop = GameObject.FindGameObjectWithTag("ShopController").GetComponent<PrepareAvatarShop>();
        spriteDownloadController = GameObject.FindGameObjectWithTag("SpriteDownloadController").GetComponent<SpriteDownloadController>();
        // Applies the localized font to the name input field once, at startup.
        LocalizationSystem.instance.SetLocalizedFontForInputField(changeNameInputField);
    }
}
