/*
 * Drives an on-screen competition panel from a server JSON message. GetVitrinAsset reads the first
 * entry, caches its state, and routes to one of three setup methods for the announcement,
 * competition or results phase. Each setup method first looks up and hides the icon, rules popup
 * and leaderboard panels under the object tagged Vitrin. It then fills the texts, applies
 * localized fonts, and rewires the icon button to open either the rules popup or the leaderboard.
 * Finally it either starts countdown coroutines or shows the end stamp. Leaderboard rows are built
 * one at a time by CreateListItem, which reads the cached state and the sprite downloader found in
 * Start. When a countdown ends it sends a profile request, and the timerIsRunning flag keeps the
 * announcement and competition setups from starting new countdowns meanwhile.
 */
using UnityEngine;
using TMPro;
using RTLTMPro;
using LitJson;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using System;

public class VitrinController : MonoBehaviour
{

    /// <summary>
    /// These text, stamp and button references are not serialized; InitRefrenceToUIElements looks
    /// each one up by fixed child path on every setup call, so renaming those children in the scene
    /// breaks the lookups.
    /// </summary>
    [Header("Vitrin Icon elements")]
    RTLTextMeshPro vitrinLineOneText;
    RTLTextMeshPro vitrinLineTwoText;
    RTLTextMeshPro vitrinLineThreeText;
    RTLTextMeshPro vitrinLineFourText;
    RTLTextMeshPro vitrinIconButtonText;
    RTLTextMeshPro vitrinTimerText;
    GameObject vitrinCompetitionEndStampGameObject;
    Button vitrinButton;
    /// <summary>
    /// Resolved the same way from PopupBackgroundImage under VitrinGhavaninGameObject; they show
    /// the rulesText block of the message.
    /// </summary>
    [Header("Vitrin Ghavanin elements")]
    RTLTextMeshPro ghavaninTitle1Text;
    RTLTextMeshPro ghavaninTitle2Text;
    RTLTextMeshPro ghavaninDescriptionText;
    RTLTextMeshPro ghavaninButtonText;

    [Header("Leaderboard")]
    [SerializeField] private GameObject LeaderboardItemPrefab;
    [SerializeField] private Transform LeaderboardParentTransform;
    [SerializeField] RTLTextMeshPro LeaderboardTitleText;

    /// <summary>
    /// Second countdown target, started only in the competition phase and hidden in the results
    /// phase.
    /// </summary>
    [SerializeField] RTLTextMeshPro LeaderboardTimerText;

    /// <summary>
    /// Filled from buttonText entry 0 in the competition and results phases, the same entry the
    /// announcement phase puts on the icon button.
    /// </summary>
    [SerializeField] RTLTextMeshPro leaderboardGhavaninButtonText;
  

    /// <summary>
    /// The local player's own row, filled by FillClientInfoInVitrinLeaderboard rather than by
    /// CreateListItem.
    /// </summary>
    [Header("Leaderboard Client info")]
    [SerializeField] RTLTextMeshPro ClientRank;
    [SerializeField] RTLTextMeshPro ClientUsername;
    [SerializeField] Image ClientAvatar;
    [SerializeField] RTLTextMeshPro ClientLevel;
    [SerializeField] RTLTextMeshPro ClientExperience;
    [SerializeField] Image ClientWinBackgroundImage;
    [SerializeField] RTLTextMeshPro ClientWinCount;

    [Header("Badge Icons sprite resources")]
    [SerializeField] Sprite goldBadgeSprite;
    [SerializeField] Sprite silverBadgeSprite;
    [SerializeField] Sprite bronzeBadgeSprite;

    /// <summary>
    /// Every instantiated row in creation order; ClearLeaderboard walks this list to destroy rows.
    /// </summary>
    List<GameObject> LeaderboardsItemsList = new List<GameObject>();

    GameObject vitrinGameObject;
    GameObject vitrinIconGameObject;
    GameObject ghavaninGameObject;
    GameObject leaderboardGameObject;

    string competitionType;
    /// <summary>
    /// Phase cached by GetVitrinAsset; CreateListItem calls Equals on it, so it must be set before
    /// any row is built.
    /// </summary>
    string competitionState;
    /// <summary>
    /// True while a countdown coroutine runs; the announcement and competition setups skip starting
    /// timers while it is set, so a repeated message does not stack countdowns on the same text.
    /// </summary>
    bool timerIsRunning = false;

    PrepareAvatarShop prepareAvatarShop;
    /// <summary>
    /// Found in Start and used for every avatar download, in rows and in the client row.
    /// </summary>
    SpriteDownloadController spriteDownloadController;

    /// <summary>
    /// Although named as a duration, secondsTillCompetitionStart receives the start timestamp in
    /// Unix seconds from GetVitrinAsset, and the remaining time is derived from it below. In this
    /// phase the icon button opens the rules popup and logs a tap event.
    /// </summary>
    public void SetVitrinAnnouncementUI(string vitrinLine1, string vitrinLine2, string vitrinLine3, string vitrinLine4, string vitrinButtonText, string ghavaninTitle1, string ghavaninTitle2, string ghavaninDescription, string ghavaninButton, int secondsTillCompetitionStart)
    {
        // Re-resolves the references and hides all three panels, so after the next line only the
        // icon is visible.
        InitRefrenceToUIElements();

        vitrinIconGameObject.SetActive(true);

        vitrinLineOneText.text = vitrinLine1;
        LocalizationSystem.instance.SetLocalizedFont(vitrinLineOneText);
        vitrinLineTwoText.text = vitrinLine2;
        LocalizationSystem.instance.SetLocalizedFont(vitrinLineTwoText);
        vitrinLineThreeText.text = vitrinLine3;
        LocalizationSystem.instance.SetLocalizedFont(vitrinLineThreeText);
        vitrinLineFourText.text = vitrinLine4;
        LocalizationSystem.instance.SetLocalizedFont(vitrinLineFourText);
        vitrinIconButtonText.text = vitrinButtonText;
        LocalizationSystem.instance.SetLocalizedFont(vitrinIconButtonText);


        ghavaninTitle1Text.text = ghavaninTitle1;
        LocalizationSystem.instance.SetLocalizedFont(ghavaninTitle1Text);
        ghavaninTitle2Text.text = ghavaninTitle2;
        LocalizationSystem.instance.SetLocalizedFont(ghavaninTitle2Text);
        ghavaninDescriptionText.text = ghavaninDescription;
        LocalizationSystem.instance.SetLocalizedFont(ghavaninDescriptionText);
        ghavaninButtonText.text = ghavaninButton;
        LocalizationSystem.instance.SetLocalizedFont(ghavaninButtonText);

        // The same button is rewired by every setup call, so old listeners are cleared first;
        // otherwise a phase change would keep opening the previous phase's panel too.
        vitrinButton.onClick.RemoveAllListeners();
        vitrinButton.onClick.AddListener(() => { ghavaninGameObject.SetActive(true);  });
        vitrinButton.onClick.AddListener(() => VitrinAnnouncementButtonTapCountGAEvent());
       


        vitrinCompetitionEndStampGameObject.SetActive(false);

        if (!timerIsRunning)
        {
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0);
            // Subtracting the Unix epoch from the current UTC time gives epoch seconds, truncated
            // by the int cast; for example a timestamp 3600 seconds ahead of now yields 3600.
            int serverTime = secondsTillCompetitionStart - (int)(DateTime.UtcNow - epochStart).TotalSeconds;

            StartCoroutine(TimerCountDown(serverTime, vitrinTimerText, "vitrinTimer", "announcement"));
        }
    }

    /// <summary>
    /// Competition phase: the icon button opens the leaderboard, the leaderboard rules button text
    /// is set, and the remaining time to the end timestamp is counted down on both the icon and the
    /// leaderboard header.
    /// </summary>
    public void SetVitrinCompetitionUI(string vitrinLine1, string vitrinLine2, string vitrinLine3, string vitrinLine4, string vitrinButtonText,
    string competitionType, int secondsTillCompetitionEnd, string ghavaninTitle1, string ghavaninTitle2, string ghavaninDescription, string ghavaninButton, string leaderboardGhavaninButton)
    {
        InitRefrenceToUIElements();

        vitrinIconGameObject.SetActive(true);

        vitrinLineOneText.text = vitrinLine1;
        LocalizationSystem.instance.SetLocalizedFont(vitrinLineOneText);
        vitrinLineTwoText.text = vitrinLine2;
        LocalizationSystem.instance.SetLocalizedFont(vitrinLineTwoText);
        vitrinLineThreeText.text = vitrinLine3;
        LocalizationSystem.instance.SetLocalizedFont(vitrinLineThreeText);
        vitrinLineFourText.text = vitrinLine4;
        LocalizationSystem.instance.SetLocalizedFont(vitrinLineFourText);     

        ghavaninTitle1Text.text = ghavaninTitle1;
        LocalizationSystem.instance.SetLocalizedFont(ghavaninTitle1Text);
        ghavaninTitle2Text.text = ghavaninTitle2;
        LocalizationSystem.instance.SetLocalizedFont(ghavaninTitle2Text);
        ghavaninDescriptionText.text = ghavaninDescription;
        LocalizationSystem.instance.SetLocalizedFont(ghavaninDescriptionText);
        ghavaninButtonText.text = ghavaninButton;
        LocalizationSystem.instance.SetLocalizedFont(ghavaninButtonText);

        leaderboardGhavaninButtonText.text = leaderboardGhavaninButton;
        LocalizationSystem.instance.SetLocalizedFont(leaderboardGhavaninButtonText);

        vitrinIconButtonText.text = vitrinButtonText;
        LocalizationSystem.instance.SetLocalizedFont(vitrinIconButtonText);

        vitrinButton.onClick.RemoveAllListeners();
        vitrinButton.onClick.AddListener(() => { leaderboardGameObject.SetActive(true); });
        vitrinButton.onClick.AddListener(() => VitrinCompetitionButtonTapCountGAEvent());
        

        vitrinCompetitionEndStampGameObject.SetActive(false);

        this.competitionType = competitionType;

        if (!timerIsRunning)
        {
            DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0);
            int serverTime = secondsTillCompetitionEnd - (int)(DateTime.UtcNow - epochStart).TotalSeconds;
            // Both coroutines start from the same remaining time; each sends a profile request
            // when it finishes, and the first to finish clears timerIsRunning.
            StartCoroutine(TimerCountDown(serverTime, vitrinTimerText, "vitrinTimer", "competition"));
            StartCoroutine(TimerCountDown(serverTime, LeaderboardTimerText, "leaderboardTimer", "competition"));
        }
    }

    /// <summary>
    /// Results phase: no countdown starts; the end stamp is shown and both timer texts are hidden.
    /// A countdown still running from an earlier phase stops changing these texts, because it only
    /// writes to a text that is active in the hierarchy.
    /// </summary>
    public void SetVitrinEndUI(string vitrinLine1, string vitrinLine2, string vitrinLine3, string vitrinLine4, string vitrinButtonText,
    string competitionType, string ghavaninTitle1, string ghavaninTitle2, string ghavaninDescription, string ghavaninButton, string leaderboardGhavaninButton)
    {
        InitRefrenceToUIElements();

        vitrinIconGameObject.SetActive(true);

        vitrinLineOneText.text = vitrinLine1;
        LocalizationSystem.instance.SetLocalizedFont(vitrinLineOneText);
        vitrinLineTwoText.text = vitrinLine2;
        LocalizationSystem.instance.SetLocalizedFont(vitrinLineTwoText);
        vitrinLineThreeText.text = vitrinLine3;
        LocalizationSystem.instance.SetLocalizedFont(vitrinLineThreeText);
        vitrinLineFourText.text = vitrinLine4;
        LocalizationSystem.instance.SetLocalizedFont(vitrinLineFourText);


        ghavaninTitle1Text.text = ghavaninTitle1;
        LocalizationSystem.instance.SetLocalizedFont(ghavaninTitle1Text);
        ghavaninTitle2Text.text = ghavaninTitle2;
        LocalizationSystem.instance.SetLocalizedFont(ghavaninTitle2Text);
        ghavaninDescriptionText.text = ghavaninDescription;
        LocalizationSystem.instance.SetLocalizedFont(ghavaninDescriptionText);
        ghavaninButtonText.text = ghavaninButton;
        LocalizationSystem.instance.SetLocalizedFont(ghavaninButtonText);

        leaderboardGhavaninButtonText.text = leaderboardGhavaninButton;
        LocalizationSystem.instance.SetLocalizedFont(leaderboardGhavaninButtonText);

        vitrinIconButtonText.text = vitrinButtonText;
        LocalizationSystem.instance.SetLocalizedFont(vitrinIconButtonText);

        vitrinButton.onClick.RemoveAllListeners();
        vitrinButton.onClick.AddListener(() => { leaderboardGameObject.SetActive(true); });
        vitrinButton.onClick.AddListener(() => VitrinResultButtonTapCountGAEvent());
       

        vitrinCompetitionEndStampGameObject.SetActive(true);

        vitrinTimerText.gameObject.SetActive(false);

        LeaderboardTimerText.gameObject.SetActive(false);

        this.competitionType = competitionType;
    }

    /// <summary>
    /// Appends one row per entry in list order without removing existing rows, so ClearLeaderboard
    /// has to run first when a list is being replaced.
    /// </summary>
    public void SetLeaderboardData(List<LeaderboardItem> LeaderboardArray, string scoreText)
    {
        prepareAvatarShop = GameObject.FindGameObjectWithTag("ShopController").GetComponent<PrepareAvatarShop>();
        foreach (LeaderboardItem row in LeaderboardArray)
        {
            CreateListItem(row.Rank, row.Username, row.AvatarId, row.Experience, row.Level, LeaderboardParentTransform, scoreText);
        }
    }
    /// <summary>
    /// DestroyImmediate removes the rows within the same frame, so they are gone before any new
    /// rows are added in that frame.
    /// </summary>
    public void ClearLeaderboard()
    {
        for (int i = 0; i < LeaderboardsItemsList.Count; i++)
        {
            DestroyImmediate(LeaderboardsItemsList[i]);
        }
    }

    public void CreateListItem(long rank, string username, int avatarId, string experience, string level, Transform parent, string scoreText)
    {
        GameObject Item = Instantiate(LeaderboardItemPrefab);
        // Every RTL text in the prefab gets the localized font and is then matched by object name;
        // texts with other names keep their prefab content.
        RTLTextMeshPro[] itemAssets = Item.GetComponentsInChildren<RTLTextMeshPro>();

        // change Rank and username texts
        foreach (RTLTextMeshPro asset in itemAssets)
        {
            LocalizationSystem.instance.SetLocalizedFont(asset);

            if (asset.name == "RankText")
            {
                asset.text = rank.ToString();
            }
            else if (asset.name == "UsernameText")
            {
                asset.text = username;
            }
            else if (asset.name == "ExperienceText")
            {
                // The experience value is shown in the WinText badge with the score label
                // appended, for example experience 120 and label wins gives "120 wins", while the
                // plain ExperienceText is hidden.
                GameObject winBackgroundGameObject = Item.transform.Find("WinBackgroundImage").gameObject;
                winBackgroundGameObject.SetActive(true);

                RTLTextMeshPro winText = winBackgroundGameObject.transform.Find("WinText").GetComponent<RTLTextMeshPro>();

                winText.text = experience + " " +scoreText;
                LocalizationSystem.instance.SetLocalizedFont(winText);
                asset.gameObject.SetActive(false);
            }
            else if (asset.name == "LevelText")
            {
                asset.text = level;
            }
        }

        // Takes the third Image in the row in hierarchy order, then the first Image in that
        // object's own subtree, which is the same Image; the name checks below act only when that
        // object is AvatarImage.
        Image badgeImage = Item.GetComponentsInChildren<Image>()[2].GetComponentInChildren<Image>();
        // Downloads only for a non-zero id with a known URL, passing the version stored under the
        // same key; an id of 0 or an unknown id hides the avatar image instead.
        if(avatarId != 0 &&PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()) && badgeImage.name.Equals("AvatarImage"))
        {
            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()], badgeImage, 0, PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()]);

        }
        else if(badgeImage.name.Equals("AvatarImage"))
        {
            badgeImage.gameObject.SetActive(false);
        }

        // Badges are set only in the results phase; for other phases or ranks above 3 the prefab's
        // BadgeIconImage keeps its sprite and alpha.
        if (competitionState.Equals("results"))
        {
            if (rank == 1)
            {
                Item.transform.Find("BadgeIconImage").GetComponent<Image>().sprite = goldBadgeSprite;
                Item.transform.Find("BadgeIconImage").GetComponent<CanvasGroup>().alpha = 1;
            }
            else if (rank == 2)
            {
                Item.transform.Find("BadgeIconImage").GetComponent<Image>().sprite = silverBadgeSprite;
                Item.transform.Find("BadgeIconImage").GetComponent<CanvasGroup>().alpha = 1;
            }
            else if (rank == 3)
            {
                Item.transform.Find("BadgeIconImage").GetComponent<Image>().sprite = bronzeBadgeSprite;
                Item.transform.Find("BadgeIconImage").GetComponent<CanvasGroup>().alpha = 1;
            }
        }

        // set the parent of the instance
        Item.transform.SetParent(parent, false);

        // add the instance to our list
        LeaderboardsItemsList.Add(Item);
    }

    public void SetLeaderboardTitleText(string leaderboardTitle)
    {
        LeaderboardTitleText.text = leaderboardTitle;
        LocalizationSystem.instance.SetLocalizedFont(LeaderboardTitleText);
    }

    /// <summary>
    /// Fills the local player's row; a null jsonData means the player has no rank entry.
    /// </summary>
    public void FillClientInfoInVitrinLeaderboard(string userName, int avatarId, string level, JsonData jsonData, string scoreText)
    {
        ClientUsername.text = userName;
        ClientLevel.text = level;

        LocalizationSystem.instance.SetLocalizedFont(ClientUsername);
        LocalizationSystem.instance.SetLocalizedFont(ClientLevel);
        LocalizationSystem.instance.SetLocalizedFont(ClientRank);
        LocalizationSystem.instance.SetLocalizedFont(ClientWinCount);
        LocalizationSystem.instance.SetLocalizedFont(ClientExperience);

        // Without a non-zero known id the client avatar keeps whatever sprite it already had.
        if (avatarId != 0 && PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()) && ClientAvatar != null)
        {
            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()], ClientAvatar, 0, PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()]);
        }

        // With data, the rank and xp keys fill the rank and the count; without data, the rank
        // shows "-" and the count shows " - " plus the label. In both cases the win background is
        // shown and ClientExperience is hidden, matching the row layout built by CreateListItem.
        if (jsonData != null)
        {
            ClientRank.text = jsonData["rank"].ToString();
        }
        else
        {
            ClientRank.text = "-";
        }

        if (jsonData != null)
        {
            ClientWinBackgroundImage.gameObject.SetActive(true);
            ClientWinCount.text = jsonData["xp"].ToString() + " " +scoreText;
            ClientExperience.gameObject.SetActive(false);
        }
        else
        {
            ClientWinBackgroundImage.gameObject.SetActive(true);
            ClientWinCount.text = " - " + scoreText;
            ClientExperience.gameObject.SetActive(false);
        }

    }



    /// <summary>
    /// Looks everything up again on each call, by the Vitrin tag and fixed child paths, and hides
    /// all three panels, so callers must re-activate the icon afterwards.
    /// </summary>
    public void InitRefrenceToUIElements()
    {
        vitrinGameObject = GameObject.FindGameObjectWithTag("Vitrin").gameObject;

        if (vitrinGameObject != null)
        {
            vitrinIconGameObject = vitrinGameObject.transform.Find("VitrinIconGameObject").gameObject;
            ghavaninGameObject = vitrinGameObject.transform.Find("VitrinGhavaninGameObject").gameObject;
            leaderboardGameObject = vitrinGameObject.transform.Find("VitrinLeaderboardGameObject").gameObject;

            vitrinIconGameObject.SetActive(false);
            ghavaninGameObject.SetActive(false);
            leaderboardGameObject.SetActive(false);

            vitrinLineOneText = vitrinGameObject.transform.Find("VitrinIconGameObject").
            Find("BackgroundImage").Find("Text1").GetComponent<RTLTextMeshPro>();
            vitrinLineTwoText = vitrinGameObject.transform.Find("VitrinIconGameObject").
            Find("BackgroundImage").Find("Text2").GetComponent<RTLTextMeshPro>();
            vitrinLineThreeText = vitrinGameObject.transform.Find("VitrinIconGameObject").
            Find("BackgroundImage").Find("Text3").GetComponent<RTLTextMeshPro>();
            vitrinLineFourText = vitrinGameObject.transform.Find("VitrinIconGameObject").
            Find("BackgroundImage").Find("Text4").GetComponent<RTLTextMeshPro>();

            vitrinButton = vitrinGameObject.transform.Find("VitrinIconGameObject").
            Find("BackgroundImage").Find("Button").GetComponent<Button>();

            vitrinIconButtonText = vitrinButton.transform.Find("Text").GetComponent<RTLTextMeshPro>();

            vitrinTimerText = vitrinGameObject.transform.Find("VitrinIconGameObject").
            Find("BackgroundImage").Find("TimerText").GetComponent<RTLTextMeshPro>();

            vitrinCompetitionEndStampGameObject = vitrinGameObject.transform.Find("VitrinIconGameObject").
            Find("BackgroundImage").Find("CompetitionEndStampImage").gameObject;

            ghavaninTitle1Text = vitrinGameObject.transform.Find("VitrinGhavaninGameObject").
            Find("PopupBackgroundImage").Find("Title1Text").GetComponent<RTLTextMeshPro>();

            ghavaninTitle2Text = vitrinGameObject.transform.Find("VitrinGhavaninGameObject").
            Find("PopupBackgroundImage").Find("Title2Text").GetComponent<RTLTextMeshPro>();

            ghavaninDescriptionText = vitrinGameObject.transform.Find("VitrinGhavaninGameObject").
            Find("PopupBackgroundImage").Find("DescriptionText").GetComponent<RTLTextMeshPro>();

            ghavaninButtonText = vitrinGameObject.transform.Find("VitrinGhavaninGameObject").
            Find("PopupBackgroundImage").Find("Button").Find("Text").GetComponent<RTLTextMeshPro>();
        }
    }

    /// <summary>
    /// Counts down from the given seconds plus five, splitting the total into days, hours, minutes
    /// and seconds. The text changes once per second and only while the target is active in the
    /// hierarchy. At zero it sends a profile request and clears timerIsRunning.
    /// </summary>
    public IEnumerator TimerCountDown(int time, RTLTextMeshPro timerText, string timerType, string competitionState)
    {
        timerIsRunning = true;

        time = time + 5;
        LocalizationSystem.instance.SetLocalizedFont(timerText);

        // Example: 90061 seconds gives days 1, hour 25-24 = 1, min 1501-60-1440 = 1 and sec
        // 90061-60-3600-86400 = 1.
        int days = time / 60 / 60 / 24;
        int hour = (time / 60 / 60) - (days * 24);
        int min = (time / 60) - (hour * 60) - (days * 24 * 60);
        int sec = time - (min * 60) - (hour * 60 * 60) - (days * 24 * 60 * 60);

        // The first display always uses the day-hour-minute format with no phase suffix, even when
        // days is 0.
        timerText.text = days.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer1") + hour.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer2") + min.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer3");

        string timerString = null;


        while (time > 0)
        {

            // Decrementing before the wait means each update after a one-second pause already
            // shows the elapsed second; the loop ends after the pass in which time reaches 0.
            time--;
            yield return new WaitForSeconds(1);
            days = time / 60 / 60 / 24;
            hour = (time / 60 / 60) - (days * 24);
            min = (time / 60) - (hour * 60) - (days * 24 * 60);
            sec = time - (min * 60) - (hour * 60 * 60) - (days * 24 * 60 * 60);

            timerString = null;

            // Format choice: with days the text shows days, hours and minutes; without days but
            // with hours it shows hours, minutes and seconds; otherwise minutes and seconds. For
            // example 3725 seconds gives hour 1, min 2, sec 5 in the second format.
            if (days > 0)
            {
                if (timerText.gameObject.activeInHierarchy)
                {
                    timerString = days.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer1") + hour.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer2") + min.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer3");
                }


            }
            else if (hour > 0)
            {
                if (timerText.gameObject.activeInHierarchy)
                {
                    timerString = hour.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer1") + min.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer2") + sec.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer3");
                }

            }
            else
            {
                if (timerText.gameObject.activeInHierarchy)
                {
                    timerString = min.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer2") + sec.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer3");
                }

            }

            // The suffix depends on phase and target: announcement adds the till-start text, and
            // competition adds the till-end text, using the newline variant on the icon timer. Any
            // other phase string leaves the text unchanged.
            if (competitionState.Equals("announcement"))
            {
                if (timerText.gameObject.activeInHierarchy)
                {
                    timerText.text = timerString + LocalizationSystem.instance.GetLocalizedText("vitrin_leaderboard_till_start");
                }
            }
            else if (competitionState.Equals("competition"))
            {
                if (timerType.Equals("vitrinTimer"))
                {
                    if (timerText.gameObject.activeInHierarchy)
                    {
                        timerText.text = timerString + LocalizationSystem.instance.GetLocalizedText("vitrin_leaderboard_till_end_newline");
                    }
                }
                else if (timerType.Equals("leaderboardTimer"))
                {
                    if (timerText.gameObject.activeInHierarchy)
                    {
                        timerText.text = timerString + LocalizationSystem.instance.GetLocalizedText("vitrin_leaderboard_till_end");
                    }
                }

            }

        }

        // Sends the app version and bundle version code with the profile request, then clears the
        // flag so a later setup call may start new timers.
        SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
        timerIsRunning = false;

    }

    /// <summary>
    /// Only the first array entry is read, and nothing happens unless its itemType is competition.
    /// Both timestamps are parsed as int Unix seconds. Entries 0, 1 and 2 of buttonText label the
    /// icon button for announcement, competition and results, and entry 0 is also used for the
    /// leaderboard rules button in the two later phases.
    /// </summary>
    public void GetVitrinAsset(JsonData jsonData)
    {
        if (jsonData[0]["itemType"].ToString().Equals("competition"))
        {
            string vitrinLine1 = jsonData[0]["texts"]["text1"].ToString();
            string vitrinLine2 = jsonData[0]["texts"]["text2"].ToString();
            string vitrinLine3 = jsonData[0]["texts"]["text3"].ToString();
            string vitrinLine4 = jsonData[0]["texts"]["text4"].ToString();
            string ghavaninTitle1 = jsonData[0]["rulesText"]["text1"].ToString();
            string ghavaninTitle2 = jsonData[0]["rulesText"]["text2"].ToString();
            string ghavaninDescription = jsonData[0]["rulesText"]["text3"].ToString();
            string ghavaninButton = jsonData[0]["rulesText"]["button"].ToString();
            string competitionType = jsonData[0]["competitionType"].ToString();
            int competitionStartTimestamp = int.Parse(jsonData[0]["competitionStartTimestamp"].ToString());
            int competitionEndTimestamp = int.Parse(jsonData[0]["competitionEndTimestamp"].ToString());
            string state = jsonData[0]["state"].ToString();

            // cache it
            competitionState = state;

            string vitrinButtonText;
            switch (state)
            {
                case "announcement":
                    vitrinButtonText = jsonData[0]["buttonText"][0].ToString();
                    SetVitrinAnnouncementUI(vitrinLine1, vitrinLine2, vitrinLine3, vitrinLine4, vitrinButtonText, ghavaninTitle1, ghavaninTitle2, ghavaninDescription, ghavaninButton, competitionStartTimestamp);
                    break;
                case "competition":
                    vitrinButtonText = jsonData[0]["buttonText"][1].ToString();
                    SetVitrinCompetitionUI(vitrinLine1, vitrinLine2, vitrinLine3, vitrinLine4, vitrinButtonText,
                            competitionType, competitionEndTimestamp, ghavaninTitle1, ghavaninTitle2, ghavaninDescription, ghavaninButton, jsonData[0]["buttonText"][0].ToString());
                    SetLeaderboardTitleText(jsonData[0]["leaderBoardText"].ToString());
                    // Requests the leaderboard from the server after the panel and title are set
                    // up.
                    SendWsCommand.GetCompetitionLeaderBoard();

                    GameObject.FindGameObjectWithTag("StepByStepVideoAd").GetComponent<TamashaeeVideoAdController>().DisableSecondSpinnerReminderIcon();
                    break;
                case "results":
                    vitrinButtonText = jsonData[0]["buttonText"][2].ToString();
                    SetVitrinEndUI(vitrinLine1, vitrinLine2, vitrinLine3, vitrinLine4, vitrinButtonText,
                            competitionType, ghavaninTitle1, ghavaninTitle2, ghavaninDescription, ghavaninButton, jsonData[0]["buttonText"][0].ToString());
                    SetLeaderboardTitleText(jsonData[0]["leaderBoardText"].ToString());
                    SendWsCommand.GetCompetitionLeaderBoard();
                    break;
                // Any other state string throws, after competitionState has already been cached.
                default:
                    throw new IndexOutOfRangeException();
            }

        }
    }

    /// <summary>
    /// Each tap logs the same event name to GameAnalytics every time, to Firebase only in release
    /// builds where Firebase may be used, and to Flurry in release builds.
    /// </summary>
    public void VitrinAnnouncementButtonTapCountGAEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("vitrinAnnouncementButton");
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("vitrinAnnouncementButton");
        }
        if (WebSocketTest.IsRelease)
        {
            FlurrySDK.Flurry.LogEvent("vitrinAnnouncementButton");
        }
    }

    /// <summary>
    /// Same logging pattern for the competition phase's icon button.
    /// </summary>
    public void VitrinCompetitionButtonTapCountGAEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("vitrinCompetitionButton");
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("vitrinCompetitionButton");
        }
        if (WebSocketTest.IsRelease)
        {
            FlurrySDK.Flurry.LogEvent("vitrinCompetitionButton");
        }
    }

    /// <summary>
    /// Same logging pattern for the results phase's icon button.
    /// </summary>
    public void VitrinResultButtonTapCountGAEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("vitrinResultButton");
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("vitrinResultButton");
        }
        if (WebSocketTest.IsRelease)
        {
            FlurrySDK.Flurry.LogEvent("vitrinResultButton");
        }
    }

    /// <summary>
    /// CreateListItem and FillClientInfoInVitrinLeaderboard use this controller for avatar
    /// downloads, so they rely on Start having run first.
    /// </summary>
    private void Start()
    {
        spriteDownloadController = GameObject.FindGameObjectWithTag("SpriteDownloadController").GetComponent<SpriteDownloadController>();
    }
}
