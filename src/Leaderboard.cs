/*
 * Drives the leaderboard screen. It decides whether the taskbar button opens the board or one of
 * two popups, builds one row per LeaderboardItem under the weekly, monthly or all-time parent, and
 * shows the player's own rank and XP. FillClientInfoInLeaderboard caches rank and XP for all three
 * periods in string fields, and the SetWeekly/Monthly/AllTimeClientData methods later copy one
 * period's pair into the shared ClientRank and ClientExperience labels. Start must run before rows
 * or the client avatar are filled, since both use the SpriteDownloadController it looks up.
 */
using System;
using System.Collections.Generic;
using LitJson;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;


public class Leaderboard : MonoBehaviour
{

    ChangeCanvas changeCanvas;
    SpriteDownloadController spriteDownloadController;

    [Header("Leaderboard Canvas")]
    [SerializeField]
    private GameObject _leaderboardGameObject;

    [Header("Leaderboard Popups")]
    [SerializeField]
    private GameObject _leaderboardAskForNamePopupGameObject;
    [SerializeField]
    private GameObject _leaderboardNotAvailablePopupGameObject;

    [Header("Leaderboard Item prefabs")]
    [SerializeField]
    private GameObject LeaderboardItemPrefab;

    [Header("Client info")]
    [SerializeField]
    private RTLTextMeshPro ClientRank;
    [SerializeField]
    private RTLTextMeshPro ClientUsername;
    [SerializeField]
    private Image ClientAvatar;
    [SerializeField]
    private RTLTextMeshPro ClientLevel;
    [SerializeField]
    private RTLTextMeshPro ClientExperience;

    [Header("Leaderboard Item parents")]
    [SerializeField]
    private Transform weeklyListParentTransform;
    [SerializeField]
    private Transform monthlyListParentTransform;
    [SerializeField]
    private Transform allTimeListParentTransform;

    [Header("Badge Icons sprite resources")]
    [SerializeField]
    private Sprite goldBadgeSprite;
    [SerializeField]
    private Sprite silverBadgeSprite;
    [SerializeField]
    private Sprite bronzeBadgeSprite;

    [Header("New Taskbar Leaderboard Button")]
    [SerializeField]
    private Button LeaderboardButton;


    /// <summary>
    /// Per-period values cached by FillClientInfoInLeaderboard; null means that period had no data,
    /// and the labels then show a dash.
    /// </summary>
    private string clientRankInWeekly;
    private string clientRankInMonthly;
    private string clientRankInAllTime;
    private string clientXpInWeekly;
    private string clientXpInMonthly;
    private string clientXpInAllTime;

    /// <summary>
    /// Static, so it is shared by every instance; when true, the button action runs its unlock
    /// checks whatever the current market is.
    /// </summary>
    public static bool LeaderboardSwitchedToDeprecatedOne;

    /// <summary>
    /// Every row made by CreateListItem across all three lists, so ClearLeaderboard can destroy
    /// them in one pass.
    /// </summary>
    List<GameObject> LeaderboardsItemsList = new List<GameObject>();
    PrepareAvatarShop prepareAvatarShop;

    public void LeaderboardButtonAction()
    {
        // The checks below run only on the global Google Play market, when
        // LeaderboardSwitchedToDeprecatedOne is set, or while the leaderboard is still locked; in
        // any other case the click does nothing here.
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName) || LeaderboardSwitchedToDeprecatedOne || !GameData.GetPlayerDataInstance().LeaderboardUnlocked)
        {
            // Unlocked players reach the board only after changing their name, and otherwise get
            // the ask-for-name popup; locked players get the not-available popup.
            if (GameData.GetPlayerDataInstance().LeaderboardUnlocked)
            {
                if (GameData.GetPlayerDataInstance().ChangedNameForEnterLeaderboard)
                {
                    changeCanvas.SetActiveTrueWithTransition(_leaderboardGameObject);
                }
                else
                {
                    _leaderboardAskForNamePopupGameObject.SetActive(true);
                }
            }
            else
            {
                _leaderboardNotAvailablePopupGameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Resolves the canvas switcher and the sprite downloader by tag; rows and the client avatar
    /// both download through the latter, so this must run before they are filled.
    /// </summary>
    private void Start()
    {
        changeCanvas = GameObject.FindGameObjectWithTag("ChangeCanvas").GetComponent<ChangeCanvas>();
        spriteDownloadController = GameObject.FindGameObjectWithTag("SpriteDownloadController").GetComponent<SpriteDownloadController>();
    }

    public void RemoveAllLeaderboardButtonListeners()
    {
        LeaderboardButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Builds the message from two localized halves around the number; for example, unlockLevel 5
    /// gives part one, then "5", then part two, written into the popup's first RTLTextMeshPro.
    /// </summary>
    public void SetLeaderboardNotAvailablePopupText(int unlockLevel)
    {
        RTLTextMeshPro textMeshPro = _leaderboardNotAvailablePopupGameObject.GetComponentInChildren<RTLTextMeshPro>();
        textMeshPro.text = LocalizationSystem.instance.GetLocalizedText("leaderboard_unlock_level1") + unlockLevel.ToString() + LocalizationSystem.instance.GetLocalizedText("leaderboard_unlock_level2");
        LocalizationSystem.instance.SetLocalizedFont(textMeshPro, null, false, false);
    }

    public void SetLeaderboardNotAvailablePopupText(string unlockText)
    {
        RTLTextMeshPro textMeshPro = _leaderboardNotAvailablePopupGameObject.GetComponentInChildren<RTLTextMeshPro>();
        textMeshPro.text = unlockText;
        LocalizationSystem.instance.SetLocalizedFont(textMeshPro, null, false, false);
    }

    /// <summary>
    /// Adds one row per item under the weekly parent; rows are appended to whatever the parent
    /// already holds, so a rebuild needs ClearLeaderboard first, and an empty list adds nothing.
    /// </summary>
    public void SetLeaderboardWeeklyData(List<LeaderboardItem> weeklyLeaderboardArray)
    {
        prepareAvatarShop = GameObject.FindGameObjectWithTag("ShopController").GetComponent<PrepareAvatarShop>();

        foreach (LeaderboardItem lItem in weeklyLeaderboardArray)
        {
            CreateListItem(lItem.Rank, lItem.Username, lItem.AvatarId, lItem.Experience, lItem.Level, weeklyListParentTransform);
        }
    }

    public void SetLeaderboardMonthlyData(List<LeaderboardItem> monthlyLeaderboardArray)
    {
        foreach (LeaderboardItem lItem in monthlyLeaderboardArray)
        {
            CreateListItem(lItem.Rank, lItem.Username, lItem.AvatarId, lItem.Experience, lItem.Level, monthlyListParentTransform);
        }
    }

    public void SetLeaderboardAlltimeData(List<LeaderboardItem> allTimeLeaderboardArray)
    {
        foreach (LeaderboardItem lItem in allTimeLeaderboardArray)
        {
            CreateListItem(lItem.Rank, lItem.Username, lItem.AvatarId, lItem.Experience, lItem.Level, allTimeListParentTransform);
        }
    }

    /// <summary>
    /// DestroyImmediate removes each tracked row at once rather than at the end of the frame.
    /// </summary>
    public void ClearLeaderboard()
    {
        for (int i = 0; i < LeaderboardsItemsList.Count; i++)
        {
            DestroyImmediate(LeaderboardsItemsList[i]);
        }
    }

    /// <summary>
    /// Each period's JsonData must carry "rank" and "xp" keys, whose ToString values are cached as
    /// they are; a null period caches nulls, which the Set*ClientData methods show as a dash.
    /// </summary>
    public void FillClientInfoInLeaderboard(string userName, int avatarId, string level, JsonData weekly, JsonData monthly, JsonData alltime)
    {
        ClientUsername.text = userName;
        LocalizationSystem.instance.SetLocalizedFont(ClientUsername);

        ClientLevel.text = level;
        LocalizationSystem.instance.SetLocalizedFont(ClientLevel, null, false, false);

        if (weekly != null)
        {
            clientRankInWeekly = weekly["rank"].ToString();
            clientXpInWeekly = weekly["xp"].ToString();
        }
        else
        {
            clientRankInWeekly = null;
            clientXpInWeekly = null;
        }

        if (monthly != null)
        {
            clientRankInMonthly = monthly["rank"].ToString();
            clientXpInMonthly = monthly["xp"].ToString();
        }
        else
        {
            clientRankInMonthly = null;
            clientXpInMonthly = null;
        }

        if (alltime != null)
        {
            clientRankInAllTime = alltime["rank"].ToString();
            clientXpInAllTime = alltime["xp"].ToString();
        }
        else
        {
            clientRankInAllTime = null;
            clientXpInAllTime = null;
        }

        // An avatarId of 0, or one with no known URL, leaves ClientAvatar as it was;
        // AvatarImageVersions is read with the same key, so it is expected to hold every key
        // AvatarImageURLs holds.
        if (avatarId != 0)
        {
            if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()))
            {
                spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()], ClientAvatar, 0, PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()]);
            }
        }

        // Weekly figures are shown by default; SetMonthlyClientData or SetAllTimeClientData switch
        // to another cached period without new data.
        SetWeeklyClientData();
    }

    /// <summary>
    /// With xp "1200" the experience label reads "1200 ", then the localized XP word, then a
    /// trailing space; a null value puts " - " in place of the number.
    /// </summary>
    public void SetWeeklyClientData()
    {
        if (clientRankInWeekly != null)
        {
            ClientRank.text = clientRankInWeekly;
        }
        else
        {
            ClientRank.text = "-";
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientRank);

        if (clientXpInWeekly != null)
        {
            ClientExperience.text = clientXpInWeekly + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        }
        else
        {
            ClientExperience.text = " - " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientExperience);
    }


    /// <summary>
    /// Monthly counterpart, overwriting the same two labels the weekly method writes.
    /// </summary>
    public void SetMonthlyClientData()
    {
        if (clientRankInMonthly != null)
        {
            ClientRank.text = clientRankInMonthly;
        }
        else
        {
            ClientRank.text = "-";
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientRank);

        if (clientXpInMonthly != null)
        {
            ClientExperience.text = clientXpInMonthly + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        }
        else
        {
            ClientExperience.text = " - " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientExperience);
    }


    public void SetAllTimeClientData()
    {
        if (clientRankInAllTime != null)
        {
            ClientRank.text = clientRankInAllTime;
        }
        else
        {
            ClientRank.text = "-";
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientRank);

        if (clientXpInAllTime != null)
        {
            ClientExperience.text = clientXpInAllTime + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        }
        else
        {
            ClientExperience.text = " - " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientExperience);
    }

    /// <summary>
    /// Fills a fresh prefab instance. Text children are matched by GameObject name, so a child not
    /// named RankText, UsernameText, ExperienceText or LevelText keeps its prefab text.
    /// </summary>
    public void CreateListItem(long rank, string username, int avatarId, string experience, string level, Transform parent)
    {
        GameObject newListItem = Instantiate(LeaderboardItemPrefab);

        foreach (RTLTextMeshPro text in newListItem.GetComponentsInChildren<RTLTextMeshPro>())
        {

            if (text.name == "RankText")
            {
                text.text = rank.ToString();
                LocalizationSystem.instance.SetLocalizedFont(text);
            }
            else if (text.name == "UsernameText")
            {
                text.text = username;
                LocalizationSystem.instance.SetLocalizedFont(text);
            }
            else if (text.name == "ExperienceText")
            {
                text.text = experience + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
                LocalizationSystem.instance.SetLocalizedFont(text);
            }
            else if (text.name == "LevelText")
            {
                text.text = level;
                LocalizationSystem.instance.SetLocalizedFont(text, null, false, false);
            }
        }

        // The avatar target is the Image at index 4 in the prefab's GetComponentsInChildren order,
        // so reordering the prefab's images changes which one gets the avatar; with no id or no
        // known URL, that image's GameObject is hidden.
        if (avatarId != 0)
        {
            if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()))
            {
                spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()], newListItem.GetComponentsInChildren<Image>()[4].GetComponentInChildren<Image>(), 0, PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()]);
            }
            else
            {
                newListItem.GetComponentsInChildren<Image>()[4].GetComponentInChildren<Image>().gameObject.SetActive(false);
            }
        }
        else
        {
            newListItem.GetComponentsInChildren<Image>()[4].GetComponentInChildren<Image>().gameObject.SetActive(false);
        }

        // Only ranks 1, 2 and 3 get a badge sprite and have its CanvasGroup alpha raised to 1; any
        // other rank keeps the prefab's badge settings.
        if (rank == 1)
        {
            newListItem.transform.Find("BadgeIconImage").GetComponent<Image>().sprite = goldBadgeSprite;
            newListItem.transform.Find("BadgeIconImage").GetComponent<CanvasGroup>().alpha = 1;
        }
        else if (rank == 2)
        {
            newListItem.transform.Find("BadgeIconImage").GetComponent<Image>().sprite = silverBadgeSprite;
            newListItem.transform.Find("BadgeIconImage").GetComponent<CanvasGroup>().alpha = 1;
        }
        else if (rank == 3)
        {
            newListItem.transform.Find("BadgeIconImage").GetComponent<Image>().sprite = bronzeBadgeSprite;
            newListItem.transform.Find("BadgeIconImage").GetComponent<CanvasGroup>().alpha = 1;
        }

        // Passing false keeps the prefab's local layout values under the new parent instead of
        // preserving its world position.
        newListItem.transform.SetParent(parent, false);

        LeaderboardsItemsList.Add(newListItem);

    }

}

/// <summary>
/// Holds the data for one row; Rank is an int that widens to long when passed to CreateListItem,
/// and Experience and Level are displayed as given.
/// </summary>
public class LeaderboardItem
{
    public string Username { get; set; }
    public int AvatarId { get; set; }
    public int Rank { get; set; }
    public string Experience { get; set; }
    public string Level { get; set; }


    public LeaderboardItem(string username, int avatarId, int rank, string experience, string level)
	{
        Username = username;
        AvatarId = avatarId;
        Rank = rank;
        Experience = experience;
        Level = level;
    }
}
