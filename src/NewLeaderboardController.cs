/*
 * Builds and runs the multi-tab leaderboard screen from server JSON. InitNewLeaderboardUI reads
 * the tab locks and fills the reward tables, last-week and best-player lists, rules text, queued
 * popups and tooltips, and the countdown. SetLeaderboardsData and the SetLeaderboard*Data methods
 * supply the ranked rows that CreateListItem turns into prefab instances, each linked back to its
 * JSON by rank. The Enable*Tab methods choose which of the three lists is visible through
 * CanvasGroup flags, and that interactable flag is later read back to decide whose rank and XP to
 * show. Popups and tooltips go through shared order controllers found in Start, and claiming a
 * reward ends with a pooled DOTween coin animation.
 */
using System;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Firebase.Analytics;
using LitJson;
using RTLTMPro;
using UnityEngine;

/// <summary>
/// Holds the inspector references and the cached server data for the screen. Row detail data stored
/// by SetLeaderboardsData must be in place before the matching list rows are created, because each
/// row looks up its JSON by rank when it is built.
/// </summary>
public class NewLeaderboardController : MonoBehaviour
{
    /// <summary>
    /// Picks the prefab, parent and detail array for a row. Only Sarasari, Ostani and League are
    /// passed to CreateListItem and CreateRewardListItem in this class. In CreateRewardListItem any
    /// type other than Sarasari or Ostani falls through to the League prefab.
    /// </summary>
    public enum LeaderboardType
    {
        Sarasari,
        Ostani,
        League,
        BestPlayers,
    };

    /// <summary>
    /// Channels are written as 0–255 values divided by 255 because Unity's Color takes 0–1 floats;
    /// for example 201/255 is about 0.788. Each tab has a brighter frame color for borders and tab
    /// buttons and a darker background color for inner panels.
    /// </summary>
    public static Color SarasariFrameColor = new Color(201f / 255f, 60f / 255f, 60f / 255f);
    public static Color SarasariBackgroundColor = new Color(125f / 255f, 39f / 255f, 39f / 255f);
    public static Color OstaniFrameColor = new Color(42f / 255f, 175f / 255f, 98f / 255f);
    public static Color OstaniBackgroundColor = new Color(28f / 255f, 97f / 255f, 55f / 255f);
    public static Color LeagueFrameColor = new Color(40f / 255f, 139f / 255f, 197f / 255f);
    public static Color LeagueBackgroundColor = new Color(0f / 255f, 66f / 255f, 104f / 255f);

    /// <summary>
    /// Row tints chosen by ChangeRowColor from the color id in the prize JSON (0, 1 or 2). They use
    /// the same values as the three tab frame colors.
    /// </summary>
    public static Color RewardsRowSarasariColor = new Color(201f / 255f, 60f / 255f, 60f / 255f);
    public static Color RewardsRowOstaniColor = new Color(42f / 255f, 175f / 255f, 98f / 255f);
    public static Color RewardsRowLeagueColor = new Color(40f / 255f, 139f / 255f, 197f / 255f);

    /// <summary>
    /// Circle tints for the tier-up popup, picked by league id in pairs: ids 0–1, 2–3, 4–5 and 6–7.
    /// </summary>
    public static Color TierUpCircleColor1 = new Color(26f / 255f, 228f / 255f, 207f / 255f);
    public static Color TierUpCircleColor2 = new Color(91f / 255f, 240f / 255f, 168f / 255f);
    public static Color TierUpCircleColor3 = new Color(208f / 255f, 166f / 255f, 1f);
    public static Color TierUpCircleColor4 = new Color(101f / 255f, 210f / 255f, 1f);
    
    /// <summary>
    /// Text color of the inactive tab in the Ghavanin popup; the active tab's text is set to white.
    /// </summary>
    public static Color GhavaninDisableTabColor = new Color(1f, 210f / 255f, 174f / 255f);

    /// <summary>
    /// Scene services resolved by tag in Start. Any method that changes canvas, queues a popup or
    /// tooltip, or downloads an avatar needs Start to have run first.
    /// </summary>
    private ChangeCanvas changeCanvas;
    private PopupsOrderController popupsOrderController;
    private TooltipsOrderController tooltipsOrderController;
    private SpriteDownloadController spriteDownloadController;

    /// <summary>
    /// Root of the leaderboard screen, opened through ChangeCanvas. While it is active,
    /// CanShowLeaderboardPopups also returns false.
    /// </summary>
    [SerializeField] private GameObject leaderboardGameObject;
    [SerializeField] private RTLTextMeshPro leaderboardTitleText;

    /// <summary>
    /// Shown while a server request is pending (choosing an Ostan, claiming a reward) and hidden
    /// again only through HideLoading.
    /// </summary>
    [Header("Loading")][SerializeField] private GameObject LoadingGameObject;

    /// <summary>
    /// Recolored with the active tab's frame or background color every time a tab is enabled.
    /// </summary>
    [Header("Leaderboard Coloring Items")][SerializeField] private Image[] leaderboardBackgroundNonColorImages;
    [SerializeField] private Image[] leaderboardInnerBackgroundNonColorImages;

    /// <summary>
    /// Row prefabs are searched after instantiation by child names such as RankText, UsernameText,
    /// ExperienceText, LevelText and BadgeIconImage, and the avatar by its position among the child
    /// Images. Renaming or reordering those children stops the filling code from finding them.
    /// </summary>
    [Header("Leaderboard Item prefabs")]
    [SerializeField] private GameObject LeaderboardItemPrefab;

    /// <summary>
    /// Ranks 1 to 3 always use these podium prefabs, whatever the board. Later ranks use the
    /// board-specific prefab listed after them.
    /// </summary>
    [SerializeField] private GameObject FirstRewardItemPrefab;
    [SerializeField] private GameObject SecondRewardItemPrefab;
    [SerializeField] private GameObject ThirdRewardItemPrefab;
    [SerializeField] private GameObject SarasariRewardItemPrefab;
    [SerializeField] private GameObject OstaniRewardItemPrefab;
    [SerializeField] private GameObject LeagueRewardItemPrefab;

    /// <summary>
    /// Strip showing the local player's rank and XP for whichever tab is active. It is hidden while
    /// the Ostan chooser is shown.
    /// </summary>
    [Header("Client info")]
    [SerializeField]
    private GameObject UserInfoGameObject;
    [SerializeField] private RTLTextMeshPro ClientRank;
    [SerializeField] private RTLTextMeshPro ClientUsername;
    [SerializeField] private Image ClientAvatar;
    [SerializeField] private RTLTextMeshPro ClientLevel;
    [SerializeField] private RTLTextMeshPro ClientExperience;

    /// <summary>
    /// Each ListParent carries the CanvasGroup that shows or hides a tab. The matching
    /// ScrollViewContent receives the instantiated rows.
    /// </summary>
    [Header("Leaderboard Item parents")]
    [SerializeField] private Transform SarasariListParentTransform;
    [SerializeField] private Transform OstaniListParentTransform;
    [SerializeField] private Transform LeagueListParentTransform;
    [SerializeField] private Transform SarasariScrollViewContentTransform;
    [SerializeField] private Transform OstaniScrollViewContentTransform;
    [SerializeField] private Transform LeagueScrollViewContentTransform;

    [Header("Leaderboard Reward Item parents")]
    [SerializeField] private Transform SarasariRewardListParentTransform;
    [SerializeField] private Transform OstaniRewardListParentTransform;
    [SerializeField] private Transform LeagueRewardListParentTransform;
    [SerializeField] private Transform SarasariRewardScrollViewContentTransform;
    [SerializeField] private Transform OstaniRewardScrollViewContentTransform;
    [SerializeField] private Transform LeagueRewardScrollViewContentTransform;

    /// <summary>
    /// Assigned only to ranks 1, 2 and 3; other rows keep the badge state their prefab has.
    /// </summary>
    [Header("Badge Icons sprite resources")]
    [SerializeField] private Sprite goldBadgeSprite;
    [SerializeField] private Sprite silverBadgeSprite;
    [SerializeField] private Sprite bronzeBadgeSprite;
    
    /// <summary>
    /// Cup shown for the active tab, loaded from Resources on every tab switch.
    /// </summary>
    [Header("Leaderboard Tab Badge")]
    [SerializeField] private Image leaderboardTabBadge;

    /// <summary>
    /// A tab button whose board is locked keeps the alert listener set in InitNewLeaderboardUI,
    /// because the Enable*Tab methods skip rewiring it while its lock flag is set.
    /// </summary>
    [Header("Leaderboard Main Tabs")]
    [SerializeField] private Button SarasariTabButton;
    [SerializeField] private Button OstaniTabButton;
    [SerializeField] private Button LeagueTabButton;
    [SerializeField] private RTLTextMeshPro SarasariTabText;
    [SerializeField] private RTLTextMeshPro OstaniTabText;
    [SerializeField] private RTLTextMeshPro LeagueTabText;
    [SerializeField] private GameObject SarasariTabLockGameObject;
    [SerializeField] private GameObject OstaniTabLockGameObject;
    [SerializeField] private GameObject LeagueTabLockGameObject;
    [SerializeField] private GameObject SarasariTabLockAlertGameObject;
    [SerializeField] private RTLTextMeshPro SarasariTabLockAlertText;
    [SerializeField] private GameObject OstaniTabLockAlertGameObject;
    [SerializeField] private RTLTextMeshPro OstaniTabLockAlertText;

    [Header("Leaderboard Tabs Sprites")] [SerializeField] private Sprite LeagueActiveTabSprite;
    [SerializeField] private Sprite LeagueDeActiveTabSprite;
    [SerializeField] private Sprite OstaniActiveTabSprite;
    [SerializeField] private Sprite OstaniDeActiveTabSprite;
    [SerializeField] private Sprite SarasariActiveTabSprite;
    [SerializeField] private Sprite SarasariDeActiveTabSprite;

    /// <summary>
    /// The not-available popup is wired to the leaderboard button when every board is locked. The
    /// ask-for-name popup is shown by ShowNewLeaderboard when the saved name flag is missing.
    /// </summary>
    [Header("Leaderboard Popups")]
    [SerializeField] private GameObject _leaderboardNotAvailablePopupGameObject;
    [SerializeField] private GameObject _leaderboardAskForNamePopupGameObject;

    /// <summary>
    /// The last-week button opens either the results popup or the not-available popup, depending on
    /// the server's lastWeekPopup enable flag.
    /// </summary>
    [Header("Lastweek Leaderboard")]
    [SerializeField] private Button lastWeekButton;
    [SerializeField] private RTLTextMeshPro lastWeekButtonText;
    [SerializeField] private GameObject lastWeekPopupGameObject;
    [SerializeField] private GameObject lastWeekNotAvailablePopupGameObject;
    [SerializeField] private RTLTextMeshPro lastWeekNotAvailablePopupDescriptionText;
    [SerializeField] private RTLTextMeshPro lastWeekLeaderboardTitleText;
    [SerializeField] private GameObject LastWeekLeaderboardItemPrefab;

    [SerializeField] private Transform LastWeekSarasariScrollViewContentTransform;
    [SerializeField] private Transform LastWeekOstaniScrollViewContentTransform;
    [SerializeField] private Transform LastWeekLeagueScrollViewContentTransform;
    [SerializeField] private RTLTextMeshPro LastWeekSarasariTitle;
    [SerializeField] private RTLTextMeshPro LastWeekOstaniTitle;
    [SerializeField] private RTLTextMeshPro LastWeekLeagueTitle;
    /// <summary>
    /// The LastWeekClient arrays are indexed by board: 0 is League, 1 is Ostani and 2 is Sarasari,
    /// as filled in InitNewLeaderboardUI.
    /// </summary>
    [SerializeField] private RTLTextMeshPro[] LastWeekClientRank;
    [SerializeField] private RTLTextMeshPro[] LastWeekClientUsername;
    [SerializeField] private Image[] LastWeekClientAvatar;
    [SerializeField] private RTLTextMeshPro[] LastWeekClientExperience;
    [SerializeField] private RTLTextMeshPro LastWeekOstanDescriptionText;
    [SerializeField] private GameObject LastWeekOstanUserDetailGameObject;
    [SerializeField] private GameObject LastWeekOstanLockGameObject;
    [SerializeField] private GameObject LastWeekOstanLevelGameObject;
    [SerializeField] private RTLTextMeshPro LastWeekOstanLevelText;
    [SerializeField] private RTLTextMeshPro LastWeekSarasariDescriptionText;
    [SerializeField] private GameObject LastWeekSarasariUserDetailGameObject;
    [SerializeField] private GameObject LastWeekSarasariLockGameObject;
    [SerializeField] private GameObject LastWeekSarasariLevelGameObject;
    [SerializeField] private RTLTextMeshPro LastWeekSarasariLevelText;

    /// <summary>
    /// The best-players list is built from the server's allTime array in InitNewLeaderboardUI, and
    /// the button only opens its popup.
    /// </summary>
    [Header("BestPlayers Leaderboard")]
    [SerializeField] private Button BestPlayersButton;
    [SerializeField] private RTLTextMeshPro BestPlayersButtonText;
    [SerializeField] private GameObject BestPlayersPopupGameObject;
    [SerializeField] private RTLTextMeshPro BestPlayersTitleText;
    [SerializeField] private RTLTextMeshPro BestPlayersDescriptionText;
    [SerializeField] private GameObject BestPlayersLeaderboardItemPrefab;
    [SerializeField] private Transform BestPlayersScrollViewContentTransform;

    [Header("Ghavanin Popup")]
    [SerializeField] private GameObject GhavaninPopupGameObject;
    [SerializeField] private Button GhavaninLeagueTabButton;
    [SerializeField] private Button GhavaninAllTabButton;
    [SerializeField] private RTLTextMeshPro GhavaninLeagueTabText;
    [SerializeField] private RTLTextMeshPro GhavaninAllTabText;
    [SerializeField] private RTLTextMeshPro GhavaninLeagueTitleText;
    [SerializeField] private GameObject GhavaninLeagueContentGameObject;
    [SerializeField] private GameObject GhavaninAllContentGameObject;
    /// <summary>
    /// Parallel per-league arrays, indexed like the server's leagues array, so each needs at least
    /// as many entries as that array has.
    /// </summary>
    [SerializeField] private RTLTextMeshPro[] GhavaninLeagueNames;
    [SerializeField] private RTLTextMeshPro[] GhavaninLeagueLevels;
    [SerializeField] private RTLTextMeshPro[] GhavaninLeagueRewards;
    [SerializeField] private GameObject[] GhavaninLeagueCupLights;
    [SerializeField] private GameObject[] GhavaninLeaguePassed;

    [SerializeField] private RTLTextMeshPro GhavaninLeagueDescriptionText;
    [SerializeField] private RTLTextMeshPro GhavaninAllDescriptionText;

    [Header("Ghavanin Tabs Sprites")] [SerializeField] private Sprite GhavaninLeagueActiveTabSprite;
    [SerializeField] private Sprite GhavaninLeagueDeActiveTabSprite;
    [SerializeField] private Sprite GhavaninAllActiveTabSprite;
    [SerializeField] private Sprite GhavaninAllDeActiveTabSprite;

    /// <summary>
    /// The Ostan chooser is shown in place of the Ostani list while no state is chosen, or when the
    /// choice is reopened from the profile.
    /// </summary>
    [Header("Ostani Leaderboard")]
    [SerializeField] private GameObject ChooseOstanListGameObject;
    [SerializeField] private GameObject ChooseOstanConfirmPopupGameObject;
    [SerializeField] private RTLTextMeshPro ChooseOstanConfirmDescriptionText;
    [SerializeField] private GameObject ChooseOstanLeaderboardItemPrefab;
    [SerializeField] private Transform ChooseOstanScrollViewContentTransform;
    /// <summary>
    /// Indexed by the chooser id minus one, because chooser ids start at 1.
    /// </summary>
    [ HideInInspector ]public string[] OstanNames;
    /// <summary>
    /// Set by SetStateInfo; decides whether the Ostani tab shows its list or the chooser, and
    /// whether last-week Ostani rows are built.
    /// </summary>
    private bool stateChoosed;
    /// <summary>
    /// Stays 0 until a chooser row is tapped; SendChoosedOstanAction treats 0 as nothing to send.
    /// </summary>
    private int choosedStateId;
    private string confirmOstanDescription;
    /// <summary>
    /// Set by EnableFirstTimeOstanChooseFlag so the next InitNewLeaderboardUI opens on the Ostani
    /// tab instead of League; that call also resets it.
    /// </summary>
    private bool firstTimeOstanChoosed;
    /// <summary>
    /// Lock flags taken from the server's boardDetails. While one is true, tab switching leaves
    /// that tab's button on its lock-alert listener.
    /// </summary>
    private bool sarasariTabLocked;
    private bool ostaniTabLocked;

    /// <summary>
    /// Filled by ShowTierUpPopup, which the order controller runs when InitNewLeaderboardUI queues
    /// it.
    /// </summary>
    [Header("TierUp Popup")]
    [SerializeField] private GameObject TierupPopup;
    [SerializeField] private RTLTextMeshPro TierupDescriptionText;
    [SerializeField] private Image TierupCircleImage;
    [SerializeField] private Image TierupLeagueCupImage;
    [SerializeField] private Button TierupViewLeaderboardButton;

    /// <summary>
    /// Three popup variants for one, two or three reward rows. Each DetailTexts array holds a title
    /// at index 0 and an amount at index 1.
    /// </summary>
    [Header("Claim Reward Popup")]
    [SerializeField] private GameObject Claim3RewardPopupGameObject;
    [SerializeField] private RTLTextMeshPro Claim3RewardTileText;
    [SerializeField] private RTLTextMeshPro[] Claim3RewardSarasariDetailTexts;
    [SerializeField] private RTLTextMeshPro[] Claim3RewardOstaniDetailTexts;
    [SerializeField] private RTLTextMeshPro[] Claim3RewardLeagueDetailTexts;
    [SerializeField] private RTLTextMeshPro[] Claim3RewardTotalDetailTexts;
    [SerializeField] private Button Claim3RewardButton;
    [SerializeField] private GameObject Claim2RewardPopupGameObject;
    [SerializeField] private RTLTextMeshPro Claim2RewardTileText;
    [SerializeField] private RTLTextMeshPro[] Claim2Reward1DetailTexts;
    [SerializeField] private RTLTextMeshPro[] Claim2Reward2DetailTexts;
    [SerializeField] private RTLTextMeshPro[] Claim2RewardTotalDetailTexts;
    [SerializeField] private Image[] Claim2Reward1Images;
    [SerializeField] private Image[] Claim2Reward2Images;
    [SerializeField] private Button Claim2RewardButton;
    [SerializeField] private GameObject Claim1RewardPopupGameObject;
    [SerializeField] private RTLTextMeshPro Claim1RewardTileText;
    [SerializeField] private RTLTextMeshPro[] Claim1Reward1DetailTexts;
    [SerializeField] private Image[] Claim1RewardImages;
    [SerializeField] private Button Claim1RewardButton;

    [Header("User Detail Popoup")]
    [SerializeField] private GameObject UserDetailPopupGameObject;
    [SerializeField] private RTLTextMeshPro UserDetailDescriptionText;
    [SerializeField] private RTLTextMeshPro UserDetailMedalsDescriptionText;
    [SerializeField] private RTLTextMeshPro UserDetailCoinNumberText;
    [SerializeField] private RTLTextMeshPro UserDetailMatchCountText;
    [SerializeField] private RTLTextMeshPro UserDetailWinRateText;
    [SerializeField] private RTLTextMeshPro UserDetailRegisterTimeText;
    [SerializeField] private RTLTextMeshPro UserDetailLeagueNameText;
    [SerializeField] private RTLTextMeshPro UserDetailSarasariCountText;
    [SerializeField] private RTLTextMeshPro UserDetailOstaniCountText;
    [SerializeField] private RTLTextMeshPro UserDetailLeagueCountText;

    /// <summary>
    /// Each onboarding tooltip is shown until its seen flag is saved in player data, by
    /// ShowGhavaninPopup and UserDetailsPopupAction respectively.
    /// </summary>
    [Header("Onboarding Tooltips")]
    [SerializeField] private GameObject GhavaninTooltipGameObject;
    [SerializeField] private GameObject UserDetailTooltipGameObject;
    [SerializeField] private RTLTextMeshPro GhavaninTooltipText;
    [SerializeField] private RTLTextMeshPro UserDetailTooltipText;

    /// <summary>
    /// Shared tooltip next to the leaderboard button. Every queued tooltip reuses it, replacing its
    /// text and button listeners.
    /// </summary>
    [Header("Leaderboard Button Tooltip")]
    [SerializeField] private GameObject leaderboardTooltipGameObject;
    [SerializeField] private RTLTextMeshPro leaderboardTooltipText;

    /// <summary>
    /// Shown instead of leaderboardStaticText when the server sends an empty static text.
    /// </summary>
    [Header("Leaderboard Timer")]
    [SerializeField] private RTLTextMeshPro leaderboardTimerText;

    [Header("Leaderboard Button")]
    [SerializeField] private Button leaderboardButton;
    [SerializeField] private Button GhavaninButton;

    /// <summary>
    /// Coins are pooled under CoinsParentTransform and fly to collectedCoinsGameobject, which
    /// pulses as each one arrives. CustomCurve eases the movement along the path.
    /// </summary>
    [Header("Animation refrences")]
    [SerializeField] private GameObject animatedCoinPrefab;
    [SerializeField] private Transform CoinsParentTransform;
    [SerializeField] private GameObject collectedCoinsGameobject;
    [SerializeField] private AnimationCurve CustomCurve;

    [Header("Static Bottom Text")]
    [SerializeField] private RTLTextMeshPro leaderboardStaticText;

    /// <summary>
    /// While any of these canvases is active in the hierarchy, CanShowLeaderboardPopups returns
    /// false.
    /// </summary>
    [Header("Check Can Show Leaderboard Popups")]
    [SerializeField] private GameObject profileCanvas;
    [SerializeField] private GameObject inviteFriendCanvas;
    [SerializeField] private GameObject shopCanvas;
    [SerializeField] private GameObject registerCanvas;
    [SerializeField] private GameObject loginCanvas;

    /// <summary>
    /// Pool of inactive coin objects. RunClaimRewardAnimationAndHidePopup takes them all out, and
    /// each coin is enqueued again when its tween sequence completes.
    /// </summary>
    private Queue<GameObject> coinsQueue = new Queue<GameObject>();
    /// <summary>
    /// 1, 2 or 3, the reward popup variant last prepared. It picks the coin count and the flight
    /// path.
    /// </summary>
    private int rewardMode;

    /// <summary>
    /// Instances kept so ClearLeaderboard can destroy them. Ostan chooser rows are not kept here
    /// and survive a clear.
    /// </summary>
    private List<GameObject> LeaderboardsItemsList = new List<GameObject>();
    private List<GameObject> LeaderboardsRewardItemsList = new List<GameObject>();
    private List<GameObject> LastWeekLeaderboardItemList = new List<GameObject>();
    private List<GameObject> BestPlayersLeaderboardItemList = new List<GameObject>();
    /// <summary>
    /// Parsed reward table entries per board, cleared and refilled on each InitNewLeaderboardUI
    /// call that has an unlocked board.
    /// </summary>
    private List<LeaderboardRewardItem> SarasariLeaderboardRewardItemsList = new List<LeaderboardRewardItem>();
    private List<LeaderboardRewardItem> OstaniLeaderboardRewardItemsList = new List<LeaderboardRewardItem>();
    private List<LeaderboardRewardItem> LeagueLeaderboardRewardItemsList = new List<LeaderboardRewardItem>();

    /// <summary>
    /// Rank and XP strings cached by FillClientInfoInLeaderboard. They are null when the server
    /// sent no entry for that board, and the Set*ClientData methods then show a dash.
    /// </summary>
    private string clientRankInSarasari;
    private string clientRankInOstani;
    private string clientRankInLeague;

    private string clientXpInSarasari;
    private string clientXpInOstani;
    private string clientXpInLeague;
    /// <summary>
    /// League number from SetUserLeague. It builds the cup sprite path and is passed to the tier-up
    /// popup.
    /// </summary>
    private int leagueNumber;

    /// <summary>
    /// Raw per-board JSON arrays from SetLeaderboardsData. A row's rank minus one indexes them to
    /// find the data for its user detail popup.
    /// </summary>
    private JsonData sarasariLeaderboardData;
    private JsonData ostaniLeaderboardData;
    private JsonData leagueLeaderboardData;
    private JsonData bestPlayersLeaderboardData;
    
    /// <summary>
    /// True while TimerCountDown runs, so repeated InitNewLeaderboardUI calls do not start a second
    /// countdown.
    /// </summary>
    private Coroutine leaderboardTimerCoroutine;
    private bool timerIsRunning;

    /// <summary>
    /// Prefix and suffix placed around a player's name in the user detail popup, plus its medals
    /// line. All three come from the server JSON in InitNewLeaderboardUI.
    /// </summary>
    private string userDetailPopupTitleText1;
    private string userDetailPopupTitleText2;
    private string userDetailMedalsDescriptionText;

    /// <summary>
    /// Builds one row per entry under the Sarasari content. Entry ranks must match positions in
    /// sarasariLeaderboardData, so SetLeaderboardsData has to be called first.
    /// </summary>
    public void SetLeaderboardSarasariData(List<LeaderboardItem> sarasariLeaderboardArray)
    {
        for (int i = 0; i < sarasariLeaderboardArray.Count; i++)
        {
            CreateListItem(sarasariLeaderboardArray[i].Rank, sarasariLeaderboardArray[i].Username,
                sarasariLeaderboardArray[i].AvatarId, sarasariLeaderboardArray[i].Experience,
                sarasariLeaderboardArray[i].Level, SarasariScrollViewContentTransform, LeaderboardType.Sarasari);
        }
    }

    /// <summary>
    /// Ostani counterpart; rows look up their detail data in ostaniLeaderboardData.
    /// </summary>
    public void SetLeaderboardOstaniData(List<LeaderboardItem> ostaniLeaderboardArray)
    {
        for (int i = 0; i < ostaniLeaderboardArray.Count; i++)
        {
            CreateListItem(ostaniLeaderboardArray[i].Rank, ostaniLeaderboardArray[i].Username,
                ostaniLeaderboardArray[i].AvatarId, ostaniLeaderboardArray[i].Experience,
                ostaniLeaderboardArray[i].Level, OstaniScrollViewContentTransform, LeaderboardType.Ostani);
        }
    }

    /// <summary>
    /// League counterpart; rows look up their detail data in leagueLeaderboardData.
    /// </summary>
    public void SetLeaderboardLeagueData(List<LeaderboardItem> leagueLeaderboardArray)
    {
        for (int i = 0; i < leagueLeaderboardArray.Count; i++)
        {
            CreateListItem(leagueLeaderboardArray[i].Rank, leagueLeaderboardArray[i].Username,
                leagueLeaderboardArray[i].AvatarId, leagueLeaderboardArray[i].Experience,
                leagueLeaderboardArray[i].Level, LeagueScrollViewContentTransform, LeaderboardType.League);
        }
    }

    /// <summary>
    /// Reward rows take their rank from list position. Entry 0 gets rank 1 and the gold podium
    /// prefab, and entry 3 is the first to use the board's own prefab.
    /// </summary>
    public void SetLeaderboardSarasariRewardData(List<LeaderboardRewardItem> sarasariLeaderboardArray)
    {
        for (int i = 0; i < sarasariLeaderboardArray.Count; i++)
        {
            CreateRewardListItem(i + 1, sarasariLeaderboardArray[i].Name, sarasariLeaderboardArray[i].Reward,
                SarasariRewardScrollViewContentTransform, LeaderboardType.Sarasari);
        }
    }

    public void SetLeaderboardOstaniRewardData(List<LeaderboardRewardItem> ostaniLeaderboardArray)
    {
        for (int i = 0; i < ostaniLeaderboardArray.Count; i++)
        {
            CreateRewardListItem(i + 1, ostaniLeaderboardArray[i].Name, ostaniLeaderboardArray[i].Reward,
                OstaniRewardScrollViewContentTransform, LeaderboardType.Ostani);
        }
    }

    public void SetLeaderboardLeagueRewardData(List<LeaderboardRewardItem> leagueLeaderboardArray)
    {
        for (int i = 0; i < leagueLeaderboardArray.Count; i++)
        {
            CreateRewardListItem(i + 1, leagueLeaderboardArray[i].Name, leagueLeaderboardArray[i].Reward,
                LeagueRewardScrollViewContentTransform, LeaderboardType.League);
        }
    }

    /// <summary>
    /// Destroys every kept row with DestroyImmediate, so a layout rebuilt in the same frame does
    /// not see the old children. Ostan chooser rows are left in place.
    /// </summary>
    public void ClearLeaderboard()
    {
        for (int i = 0; i < LeaderboardsItemsList.Count; i++)
        {
            DestroyImmediate(LeaderboardsItemsList[i]);
        }

        for (int i = 0; i < LeaderboardsRewardItemsList.Count; i++)
        {
            DestroyImmediate(LeaderboardsRewardItemsList[i]);
        }

        for (int i = 0; i < LastWeekLeaderboardItemList.Count; i++)
        {
            DestroyImmediate(LastWeekLeaderboardItemList[i]);
        }

        for (int i = 0; i < BestPlayersLeaderboardItemList.Count; i++)
        {
            DestroyImmediate(BestPlayersLeaderboardItemList[i]);
        }
    }

    /// <summary>
    /// Caches the player's rank and XP for all three boards and sets the name, level and avatar. It
    /// then refreshes the rank strip for the tab currently shown.
    /// </summary>
    public void FillClientInfoInLeaderboard(string userName, int avatarId, string level, JsonData sarasari,
        JsonData ostani, JsonData league)
    {
        ClientUsername.text = userName;
        LocalizationSystem.instance.SetLocalizedFont(ClientUsername, null, false, true);

        ClientLevel.text = level;
        LocalizationSystem.instance.SetLocalizedFont(ClientLevel, null, false, false);

        // Each board object is read for its rank and xp keys. A null board clears the cache, so a
        // value from an earlier call is not shown.
        if (sarasari != null)
        {
            clientRankInSarasari = sarasari["rank"].ToString();
            clientXpInSarasari = sarasari["xp"].ToString();
        }
        else
        {
            clientRankInSarasari = null;
            clientXpInSarasari = null;
        }

        if (ostani != null)
        {
            clientRankInOstani = ostani["rank"].ToString();
            clientXpInOstani = ostani["xp"].ToString();
        }
        else
        {
            clientRankInOstani = null;
            clientXpInOstani = null;
        }

        if (league != null)
        {
            clientRankInLeague = league["rank"].ToString();
            clientXpInLeague = league["xp"].ToString();
        }
        else
        {
            clientRankInLeague = null;
            clientXpInLeague = null;
        }

        // An avatar id of 0, or an id without a known URL, leaves ClientAvatar with whatever
        // sprite it already had.
        if (avatarId != 0)
        {
            if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()))
            {
                spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()],
                    ClientAvatar, 0, PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()], true, true);
            }
        }

        // The visible tab is recognized by CanvasGroup.interactable, which only EnableCanvasGroup
        // sets. If neither Sarasari nor Ostani is interactable the League data is used, and that
        // includes the case where the Ostan chooser has replaced the Ostani list.
        if (SarasariListParentTransform.GetComponent<CanvasGroup>().interactable)
        {
            SetSarasariClientData();
        }
        else if (OstaniListParentTransform.GetComponent<CanvasGroup>().interactable)
        {
            SetOstaniClientData();
        }
        else
        {
            SetLeagueClientData();
        }
    }

    /// <summary>
    /// Writes the cached Sarasari rank and XP to the shared strip. A player with no Sarasari entry
    /// sees "-" as the rank and " - " before the localized XP label.
    /// </summary>
    public void SetSarasariClientData()
    {
        if (clientRankInSarasari != null)
        {
            ClientRank.text = clientRankInSarasari;
        }
        else
        {
            ClientRank.text = "-";
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientRank, null, false, true);

        if (clientXpInSarasari != null)
        {
            ClientExperience.text = clientXpInSarasari + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        }
        else
        {
            ClientExperience.text = " - " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientExperience, null, false, true);
    }

    /// <summary>
    /// Ostani counterpart. EnableOstaniTab also calls it while the chooser is shown, so the strip
    /// is already up to date when the list appears.
    /// </summary>
    public void SetOstaniClientData()
    {
        if (clientRankInOstani != null)
        {
            ClientRank.text = clientRankInOstani;
        }
        else
        {
            ClientRank.text = "-";
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientRank, null, false, true);

        if (clientXpInOstani != null)
        {
            ClientExperience.text = clientXpInOstani + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        }
        else
        {
            ClientExperience.text = " - " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientExperience, null, false, true);
    }

    /// <summary>
    /// League counterpart; it is also the fallback used by FillClientInfoInLeaderboard when no
    /// other tab is interactable.
    /// </summary>
    public void SetLeagueClientData()
    {
        if (clientRankInLeague != null)
        {
            ClientRank.text = clientRankInLeague;
        }
        else
        {
            ClientRank.text = "-";
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientRank, null, false, true);

        if (clientXpInLeague != null)
        {
            ClientExperience.text = clientXpInLeague + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        }
        else
        {
            ClientExperience.text = " - " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientExperience, null, false, true);
    }

    /// <summary>
    /// Instantiates a ranked row and fills its texts by child name. It links the click to the user
    /// details for the same rank, loads the avatar, sets a badge for ranks 1–3, and finally parents
    /// and keeps the row.
    /// </summary>
    public void CreateListItem(long rank, string username, int avatarId, string experience, string level,
        Transform parent, LeaderboardType leaderboardType)
    {
        var newListItem = Instantiate(LeaderboardItemPrefab);

        foreach (var richText in newListItem.GetComponentsInChildren<RTLTextMeshPro>())
        {
            if (richText.name == "RankText")
            {
                richText.text = rank.ToString();
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, true);
            }
            else if (richText.name == "UsernameText")
            {
                richText.text = username;
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, true);
            }
            else if (richText.name == "ExperienceText")
            {
                richText.text = experience + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, true);
            }
            else if (richText.name == "LevelText")
            {
                richText.text = level;
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, false);
            }
        }

        // Clears the prefab's own listeners so only the handlers added below fire.
        newListItem.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        // Rank 1 maps to index 0 of the board's JSON array. A rank of 0 or less gives a negative
        // index; the method then logs a critical analytics error and returns before the avatar,
        // badge and parenting steps.
        int index = (int) (rank - 1);
        if (index < 0)
        {
            GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "NewLeaderboardController : index < 0, line 545");
            return;
        }
        else
        {
            if (leaderboardType == LeaderboardType.Sarasari)
            {
                // The row is captured when the item is built, so a later SetLeaderboardsData does
                // not change what this item opens. A click opens the popup, logs the tap and hides
                // the user detail tooltip.
                var sarasariRow = sarasariLeaderboardData[index];
                newListItem.GetComponentInChildren<Button>().onClick.AddListener(() => UserDetailsPopupAction(sarasariRow));
                newListItem.GetComponentInChildren<Button>().onClick.AddListener(() => TapOnUserDetailsPopupEvent());
                newListItem.GetComponentInChildren<Button>().onClick.AddListener(() => HideUserDetailTooltip());
            }
            else if (leaderboardType == LeaderboardType.Ostani)
            {
                var ostaniRow = ostaniLeaderboardData[index];
                newListItem.GetComponentInChildren<Button>().onClick.AddListener(() => UserDetailsPopupAction(ostaniRow));
                newListItem.GetComponentInChildren<Button>().onClick.AddListener(() => TapOnUserDetailsPopupEvent());
                newListItem.GetComponentInChildren<Button>().onClick.AddListener(() => HideUserDetailTooltip());
            }
            else if (leaderboardType == LeaderboardType.League)
            {
                var leagueRow = leagueLeaderboardData[index];
                newListItem.GetComponentInChildren<Button>().onClick.AddListener(() => UserDetailsPopupAction(leagueRow));
                newListItem.GetComponentInChildren<Button>().onClick.AddListener(() => TapOnUserDetailsPopupEvent());
                newListItem.GetComponentInChildren<Button>().onClick.AddListener(() => HideUserDetailTooltip());
            }
        }
        
        // The avatar target is the eleventh Image in the prefab's hierarchy order (index 10).
        // Without a usable avatar id, that image's object is deactivated instead.
        if (avatarId != 0 && PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()))
        {
            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()],
                newListItem.GetComponentsInChildren<Image>()[10].GetComponentInChildren<Image>(), 0,
                PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()], true, true);
        }
        else
        {
            newListItem.GetComponentsInChildren<Image>()[10].GetComponentInChildren<Image>().gameObject.SetActive(false);
        }

        // Only the three podium ranks get a badge sprite and full alpha.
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

        // With worldPositionStays false, the prefab keeps its local layout values under the scroll
        // content.
        newListItem.transform.SetParent(parent, false);
        LeaderboardsItemsList.Add(newListItem);
    }

    /// <summary>
    /// Same steps as CreateListItem for the all-time list, with detail data looked up in
    /// bestPlayersLeaderboardData. A click here does not hide the user detail tooltip.
    /// </summary>
    public void CreateBestPlayersListItem(long rank, string username, int avatarId, string experience, string level,
        Transform parent)
    {
        var newListItem = Instantiate(BestPlayersLeaderboardItemPrefab);

        foreach (var richText in newListItem.GetComponentsInChildren<RTLTextMeshPro>())
        {
            if (richText.name == "RankText")
            {
                richText.text = rank.ToString();
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, true);
            }
            else if (richText.name == "UsernameText")
            {
                richText.text = username;
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, true);
            }
            else if (richText.name == "ExperienceText")
            {
                richText.text = experience + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, true);
            }
            else if (richText.name == "LevelText")
            {
                richText.text = level;
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, false);
            }
        }

        newListItem.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        int index = (int) (rank - 1);
        if (index < 0)
        {
            GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "NewLeaderboardController : index < 0, line 637");
            return;
        }
        else
        {
            var bestPlayersRow = bestPlayersLeaderboardData[index];
            newListItem.GetComponentInChildren<Button>().onClick.AddListener(
                () => UserDetailsPopupAction(bestPlayersRow));
            newListItem.GetComponentInChildren<Button>().onClick.AddListener(() => TapOnUserDetailsPopupEvent());
        }
        
        if (avatarId != 0 && PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()))
        {
            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()],
                newListItem.GetComponentsInChildren<Image>()[10].GetComponentInChildren<Image>(), 0,
                PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()], true, true);
        }
        else
        {
            newListItem.GetComponentsInChildren<Image>()[10].GetComponentInChildren<Image>().gameObject.SetActive(false);
        }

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

        newListItem.transform.SetParent(parent, false);
        BestPlayersLeaderboardItemList.Add(newListItem);
    }

    /// <summary>
    /// Adds one Ostan chooser row; tapping it stores the id, opens the confirmation and logs the
    /// choice. These rows are not kept in any list, so InitNewLeaderboardUI builds them only while
    /// the content is empty.
    /// </summary>
    public void CreateChooseOstanListItem(int id, string name, Transform parent)
    {
        var newListItem = Instantiate(ChooseOstanLeaderboardItemPrefab);
        newListItem.GetComponentInChildren<RTLTextMeshPro>().text = name;
        LocalizationSystem.instance.SetLocalizedFont(newListItem.GetComponentInChildren<RTLTextMeshPro>(), null, false, true);

        newListItem.GetComponent<Button>().onClick.RemoveAllListeners();
        newListItem.GetComponent<Button>().onClick.AddListener(() => ChooseOstan(id));
        newListItem.GetComponent<Button>().onClick.AddListener(() => ChoosingOstanButtonEvent());
        
        newListItem.transform.SetParent(parent, false);
    }

    /// <summary>
    /// Last-week rows have no level text and no click handler. Their avatar is the fourth Image
    /// (index 3) in the prefab hierarchy.
    /// </summary>
    public void CreateLastWeekListItem(long rank, string username, int avatarId, string experience, Transform parent)
    {
        var newListItem = Instantiate(LastWeekLeaderboardItemPrefab);

        foreach (var richText in newListItem.GetComponentsInChildren<RTLTextMeshPro>())
        {
            if (richText.name == "RankText")
            {
                richText.text = rank.ToString();
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, true);
            }
            else if (richText.name == "UsernameText")
            {
                richText.text = username;
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, true);
            }
            else if (richText.name == "ExperienceText")
            {
                richText.text = experience + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, true);
            }
        }

        if (avatarId != 0 && PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()))
        {
            spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()],
                newListItem.GetComponentsInChildren<Image>()[3].GetComponentInChildren<Image>(), 0,
                PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()], true, true);
        }
        else
        {
            newListItem.GetComponentsInChildren<Image>()[3].GetComponentInChildren<Image>().gameObject.SetActive(false);
        }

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

        newListItem.transform.SetParent(parent, false);
        LastWeekLeaderboardItemList.Add(newListItem);
    }

    /// <summary>
    /// Picks a prefab by rank first and board second. Ranks 1, 2 and 3 always get the first, second
    /// and third prefabs; later ranks get the Sarasari, Ostani or League prefab. For example, rank
    /// 5 on the Ostani board uses OstaniRewardItemPrefab.
    /// </summary>
    public void CreateRewardListItem(long rank, string position, string reward, Transform parent,
        LeaderboardType leaderboardType)
    {
        GameObject newRewardListItem = null;
        if (rank == 1)
        {
            newRewardListItem = Instantiate(FirstRewardItemPrefab);
        }
        else if (rank == 2)
        {
            newRewardListItem = Instantiate(SecondRewardItemPrefab);
        }
        else if (rank == 3)
        {
            newRewardListItem = Instantiate(ThirdRewardItemPrefab);
        }
        else if (leaderboardType == LeaderboardType.Sarasari)
        {
            newRewardListItem = Instantiate(SarasariRewardItemPrefab);
        }
        else if (leaderboardType == LeaderboardType.Ostani)
        {
            newRewardListItem = Instantiate(OstaniRewardItemPrefab);
        }
        else
        {
            newRewardListItem = Instantiate(LeagueRewardItemPrefab);
        }

        // Only children named PositionTitleText and CoinNumberText are filled. The position is the
        // server's label text, not the rank number.
        foreach (var richText in newRewardListItem.GetComponentsInChildren<RTLTextMeshPro>())
        {
            if (richText.name == "PositionTitleText")
            {
                richText.text = position;
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, true);
            }
            else if (richText.name == "CoinNumberText")
            {
                richText.text = reward;
                LocalizationSystem.instance.SetLocalizedFont(richText, null, false, true);
            }
        }

        newRewardListItem.transform.SetParent(parent, false);
        LeaderboardsRewardItemsList.Add(newRewardListItem);
    }

    /// <summary>
    /// Shows or hides through alpha and raycast flags and leaves the object active, so its layout
    /// and rows stay built. The interactable flag is also what FillClientInfoInLeaderboard reads to
    /// find the current tab.
    /// </summary>
    public void EnableCanvasGroup(CanvasGroup canvasGroup)
    {
        canvasGroup.alpha = 1;
        canvasGroup.blocksRaycasts = true;
        canvasGroup.interactable = true;
    }

    public void DisableCanvasGroup(CanvasGroup canvasGroup)
    {
        canvasGroup.alpha = 0;
        canvasGroup.blocksRaycasts = false;
        canvasGroup.interactable = false;
    }

    /// <summary>
    /// Switches to the Sarasari board. It shows its list and reward table and hides the other two
    /// boards and the Ostan chooser. It then marks its own button active and inert, rewires the
    /// unlocked other tabs, recolors the frame, swaps the cup and logs the click.
    /// </summary>
    public void EnableSarasariTab()
    {
        EnableCanvasGroup(SarasariListParentTransform.GetComponent<CanvasGroup>());
        SarasariRewardListParentTransform.gameObject.SetActive(true);
        UserInfoGameObject.gameObject.SetActive(true);
        ChooseOstanListGameObject.SetActive(false);

        DisableCanvasGroup(OstaniListParentTransform.GetComponent<CanvasGroup>());
        OstaniRewardListParentTransform.gameObject.SetActive(false);

        DisableCanvasGroup(LeagueListParentTransform.GetComponent<CanvasGroup>());
        LeagueRewardListParentTransform.gameObject.SetActive(false);

        // Disabling the button and removing its listeners makes a tap on the tab already shown do
        // nothing.
        SarasariTabButton.image.sprite = SarasariActiveTabSprite;
        SarasariTabButton.enabled = false;
        SarasariTabButton.onClick.RemoveAllListeners();

        SetSarasariClientData();

        // A locked Ostani button is left alone so it keeps showing its unlock alert. League has no
        // lock flag and is always rewired.
        if (!ostaniTabLocked)
        {
            OstaniTabButton.image.sprite = OstaniDeActiveTabSprite;
            OstaniTabButton.enabled = true;
            OstaniTabButton.onClick.RemoveAllListeners();
            OstaniTabButton.onClick.AddListener(() => EnableOstaniTab());
        }

        LeagueTabButton.image.sprite = LeagueDeActiveTabSprite;
        LeagueTabButton.enabled = true;
        LeagueTabButton.onClick.RemoveAllListeners();
        LeagueTabButton.onClick.AddListener(() => EnableLeagueTab());

        for (int i = 0; i < leaderboardBackgroundNonColorImages.Length; i++)
        {
            leaderboardBackgroundNonColorImages[i].color = SarasariFrameColor;
        }

        for (int i = 0; i < leaderboardInnerBackgroundNonColorImages.Length; i++)
        {
            leaderboardInnerBackgroundNonColorImages[i].color = SarasariBackgroundColor;
        }

        // The cup is loaded from Resources on every switch; if the asset is not found, the as-cast
        // yields null.
        leaderboardTabBadge.sprite = Resources.Load("Sprites/Leaderboard/Cups/cup sarasari", typeof(Sprite)) as Sprite;

        HideUserDetailTooltip();

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:GeneralTab:Clicked");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "GeneralTab:Clicked");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    /// <summary>
    /// chooseStateFromProfile forces the chooser even when a state is already chosen;
    /// ChangeStateFromProfileAction uses this to let the player change the state.
    /// </summary>
    public void EnableOstaniTab(bool chooseStateFromProfile = false)
    {
        // With a chosen state the list is shown. Otherwise the list and rank strip are hidden and
        // the chooser appears. The Ostani reward table stays visible in both cases.
        if (stateChoosed && !chooseStateFromProfile)
        {
            EnableCanvasGroup(OstaniListParentTransform.GetComponent<CanvasGroup>());
            UserInfoGameObject.gameObject.SetActive(true);
            ChooseOstanListGameObject.SetActive(false);
        }
        else
        {
            DisableCanvasGroup(OstaniListParentTransform.GetComponent<CanvasGroup>());
            UserInfoGameObject.gameObject.SetActive(false);
            ChooseOstanListGameObject.SetActive(true);
        }

        OstaniRewardListParentTransform.gameObject.SetActive(true);

        DisableCanvasGroup(SarasariListParentTransform.GetComponent<CanvasGroup>());
        SarasariRewardListParentTransform.gameObject.SetActive(false);

        DisableCanvasGroup(LeagueListParentTransform.GetComponent<CanvasGroup>());
        LeagueRewardListParentTransform.gameObject.SetActive(false);

        OstaniTabButton.image.sprite = OstaniActiveTabSprite;
        OstaniTabButton.enabled = false;
        OstaniTabButton.onClick.RemoveAllListeners();

        SetOstaniClientData();

        // The Sarasari button is rewired only when that board is unlocked, as with Ostani in
        // EnableSarasariTab.
        if (!sarasariTabLocked)
        {
            SarasariTabButton.image.sprite = SarasariDeActiveTabSprite;
            SarasariTabButton.enabled = true;
            SarasariTabButton.onClick.RemoveAllListeners();
            SarasariTabButton.onClick.AddListener(() => EnableSarasariTab());
        }

        LeagueTabButton.image.sprite = LeagueDeActiveTabSprite;
        LeagueTabButton.enabled = true;
        LeagueTabButton.onClick.RemoveAllListeners();
        LeagueTabButton.onClick.AddListener(() => EnableLeagueTab());

        for (int i = 0; i < leaderboardBackgroundNonColorImages.Length; i++)
        {
            leaderboardBackgroundNonColorImages[i].color = OstaniFrameColor;
        }

        for (int i = 0; i < leaderboardInnerBackgroundNonColorImages.Length; i++)
        {
            leaderboardInnerBackgroundNonColorImages[i].color = OstaniBackgroundColor;
        }

        leaderboardTabBadge.sprite = Resources.Load("Sprites/Leaderboard/Cups/cup ostani", typeof(Sprite)) as Sprite;

        HideUserDetailTooltip();

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:ProvinceTab:Clicked");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "ProvinceTab:Clicked");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    /// <summary>
    /// fromInit suppresses the analytics events, because InitNewLeaderboardUI opens this tab itself
    /// rather than the player tapping it.
    /// </summary>
    public void EnableLeagueTab(bool fromInit = false)
    {
        EnableCanvasGroup(LeagueListParentTransform.GetComponent<CanvasGroup>());
        LeagueRewardListParentTransform.gameObject.SetActive(true);
        UserInfoGameObject.gameObject.SetActive(true);
        ChooseOstanListGameObject.SetActive(false);

        DisableCanvasGroup(SarasariListParentTransform.GetComponent<CanvasGroup>());
        SarasariRewardListParentTransform.gameObject.SetActive(false);

        DisableCanvasGroup(OstaniListParentTransform.GetComponent<CanvasGroup>());
        OstaniRewardListParentTransform.gameObject.SetActive(false);

        LeagueTabButton.image.sprite = LeagueActiveTabSprite;
        LeagueTabButton.enabled = false;
        LeagueTabButton.onClick.RemoveAllListeners();

        SetLeagueClientData();

        if (!ostaniTabLocked)
        {
            OstaniTabButton.image.sprite = OstaniDeActiveTabSprite;
            OstaniTabButton.enabled = true;
            OstaniTabButton.onClick.RemoveAllListeners();
            OstaniTabButton.onClick.AddListener(() => EnableOstaniTab());
        }

        if (!sarasariTabLocked)
        {
            SarasariTabButton.image.sprite = SarasariDeActiveTabSprite;
            SarasariTabButton.enabled = true;
            SarasariTabButton.onClick.RemoveAllListeners();
            SarasariTabButton.onClick.AddListener(() => EnableSarasariTab());
        }

        for (int i = 0; i < leaderboardBackgroundNonColorImages.Length; i++)
        {
            leaderboardBackgroundNonColorImages[i].color = LeagueFrameColor;
        }

        for (int i = 0; i < leaderboardInnerBackgroundNonColorImages.Length; i++)
        {
            leaderboardInnerBackgroundNonColorImages[i].color = LeagueBackgroundColor;
        }

        // The cup path uses leagueNumber, so league 3 loads "Sprites/Leaderboard/Cups/cup 3".
        // SetUserLeague must run before this to get the right cup.
        leaderboardTabBadge.sprite =
            Resources.Load("Sprites/Leaderboard/Cups/cup " + leagueNumber.ToString(), typeof(Sprite)) as Sprite;

        HideUserDetailTooltip();

        if (!fromInit)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:LeagueTab:Clicked");
            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters.Add("step", "LeagueTab:Clicked");
                FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
            }
        }
    }

    /// <summary>
    /// Two-tab switch inside the rules popup. The active tab's button is disabled with no listeners
    /// and white text; the other tab gets the dimmed color and a listener back to its own switch.
    /// </summary>
    public void EnableLeagueGhavaninTab()
    {
        GhavaninLeagueContentGameObject.SetActive(true);
        GhavaninAllContentGameObject.SetActive(false);

        GhavaninLeagueTabButton.image.sprite = GhavaninLeagueActiveTabSprite;
        GhavaninLeagueTabButton.enabled = false;
        GhavaninLeagueTabButton.onClick.RemoveAllListeners();
        GhavaninLeagueTabText.color = Color.white;

        GhavaninAllTabText.color = GhavaninDisableTabColor;
        GhavaninAllTabButton.image.sprite = GhavaninAllDeActiveTabSprite;
        GhavaninAllTabButton.enabled = true;
        GhavaninAllTabButton.onClick.RemoveAllListeners();
        GhavaninAllTabButton.onClick.AddListener(() => EnableAllGhavaninTab());
    }

    /// <summary>
    /// Mirror of EnableLeagueGhavaninTab with the roles of the two tabs swapped.
    /// </summary>
    public void EnableAllGhavaninTab()
    {
        GhavaninAllContentGameObject.SetActive(true);
        GhavaninLeagueContentGameObject.SetActive(false);
        GhavaninAllTabButton.image.sprite = GhavaninAllActiveTabSprite;
        GhavaninAllTabButton.enabled = false;
        GhavaninAllTabButton.onClick.RemoveAllListeners();
        GhavaninAllTabText.color = Color.white;

        GhavaninLeagueTabText.color = GhavaninDisableTabColor;
        GhavaninLeagueTabButton.image.sprite = GhavaninLeagueDeActiveTabSprite;
        GhavaninLeagueTabButton.enabled = true;
        GhavaninLeagueTabButton.onClick.RemoveAllListeners();
        GhavaninLeagueTabButton.onClick.AddListener(() => EnableLeagueGhavaninTab());
    }

    /// <summary>
    /// Stores whether the player has a state. The queued Ostani-unlock tooltip is removed here so
    /// it is not shown once the state is known.
    /// </summary>
    public void SetStateInfo(bool stateChoosed)
    {
        this.stateChoosed = stateChoosed;
        tooltipsOrderController.RemoveTooltip(TooltipsOrderController.TooltipForOrderName.LeaderboardOstaniUnlock);
    }

    /// <summary>
    /// Sends only when a chooser row was tapped. The loading overlay stays until HideLoading is
    /// called.
    /// </summary>
    public void SendChoosedOstanAction()
    {
        if (choosedStateId != 0)
        {
            LoadingGameObject.SetActive(true);
            SendWsCommand.SetLeaderboardState(choosedStateId.ToString());
        }
    }

    /// <summary>
    /// Names indexed by chooser id minus one; ChooseOstan reads them when building the confirmation
    /// text.
    /// </summary>
    public void SetOstansArray(string[] ostanNames)
    {
        OstanNames = ostanNames;
    }

    /// <summary>
    /// Format string for the confirmation; ChooseOstan inserts the Ostan name as {0}.
    /// </summary>
    public void SetOstaniConfirmText(string description)
    {
        confirmOstanDescription = description;
    }

    /// <summary>
    /// Ids come from chooser positions plus one, so id 1 reads OstanNames[0]. SetOstaniConfirmText
    /// and SetOstansArray must have run before the first tap.
    /// </summary>
    public void ChooseOstan(int id)
    {
        choosedStateId = id;
        ChooseOstanConfirmPopupGameObject.SetActive(true);
        ChooseOstanConfirmDescriptionText.text = string.Format(confirmOstanDescription, OstanNames[choosedStateId - 1]);
    }

    /// <summary>
    /// Makes the next InitNewLeaderboardUI open on the Ostani tab instead of League.
    /// </summary>
    public void EnableFirstTimeOstanChooseFlag()
    {
        firstTimeOstanChoosed = true;
    }

    /// <summary>
    /// Opens the leaderboard and forces the Ostan chooser. If the player still has to change the
    /// name, ShowNewLeaderboard shows that popup instead, but the tab underneath is still switched
    /// to Ostani.
    /// </summary>
    public void ChangeStateFromProfileAction()
    {
        ShowNewLeaderboard();
        EnableOstaniTab(true);
    }

    public void ShowGhavaninTooltip()
    {
        GhavaninTooltipGameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivates the tooltip only when it is active in the hierarchy, so tab switches and row
    /// taps can call it unconditionally.
    /// </summary>
    public void HideUserDetailTooltip()
    {
        if (UserDetailTooltipGameObject.activeInHierarchy)
        {
            UserDetailTooltipGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens the rules popup. On the first opening it hides the rules tooltip and saves that it was
    /// seen, so ShowNewLeaderboard stops showing it. Analytics are logged on every opening.
    /// </summary>
    public void ShowGhavaninPopup()
    {
        GhavaninPopupGameObject.SetActive(true);
        
        if (!GameData.GetPlayerDataInstance().NewLeaderboardGhavaninTooltipShown)
        {
            GhavaninTooltipGameObject.SetActive(false);
            
            BackgammonJsonData playerData = GameData.GetPlayerDataInstance();
            playerData.NewLeaderboardGhavaninTooltipShown = true;
            GameData.SaveJson(playerData);
        }
        
        TapOnRulesButtonEvent();
    }

    /// <summary>
    /// Called from ShowNewLeaderboard once the rules tooltip has been seen and the League list has
    /// rows.
    /// </summary>
    public void ShowUserDetailTooltip()
    {
        UserDetailTooltipGameObject.SetActive(true);
    }

    /// <summary>
    /// Entry point for opening the screen. If saved player data lacks
    /// ChangedNameForEnterLeaderboard, the ask-for-name popup is shown instead. Otherwise the
    /// screen opens with a transition and shows at most one onboarding tooltip: the rules tooltip
    /// first, then the user detail tooltip once the rules one has been seen and
    /// leagueLeaderboardData has entries.
    /// </summary>
    public void ShowNewLeaderboard()
    {
        if (GameData.GetPlayerDataInstance().ChangedNameForEnterLeaderboard)
        {
            changeCanvas.SetActiveTrueWithTransition(leaderboardGameObject);
            
            if (GameData.GetPlayerDataInstance() != null && !GameData.GetPlayerDataInstance().NewLeaderboardGhavaninTooltipShown)
            {
                ShowGhavaninTooltip();
            }
            else if (GameData.GetPlayerDataInstance() != null && !GameData.GetPlayerDataInstance().NewLeaderboardUserDetailTooltipShown && leagueLeaderboardData.Count > 0)
            {
                ShowUserDetailTooltip();
            }

            // Opening the screen dismisses the leaderboard button tooltip and reports any tooltip
            // view still pending.
            HideLeaderboardButtonTooltip();
            CheckForTooltipView();
        }
        else
        {
            _leaderboardAskForNamePopupGameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Fills and shows the tier-up popup. The cup comes from Resources by league id and the circle
    /// tint by id range: id 5 falls under the &lt; 6 check and gets TierUpCircleColor3, while ids 8
    /// and up leave the circle with its previous color.
    /// </summary>
    public void ShowTierUpPopup(string description, int newLeagueId)
    {
        TierupPopup.SetActive(true);
        TierupDescriptionText.text = description;
        TierupLeagueCupImage.sprite = Resources.Load("Sprites/Leaderboard/TierUpPopup/Big Cups/" + newLeagueId.ToString(),
            typeof(Sprite)) as Sprite;
        if (newLeagueId < 2)
        {
            TierupCircleImage.color = TierUpCircleColor1;
        }
        else if (newLeagueId < 4)
        {
            TierupCircleImage.color = TierUpCircleColor2;
        }
        else if (newLeagueId < 6)
        {
            TierupCircleImage.color = TierUpCircleColor3;
        }
        else if (newLeagueId < 8)
        {
            TierupCircleImage.color = TierUpCircleColor4;
        }

        // Listeners are replaced, so tier-ups shown one after another do not stack handlers. The
        // button opens the screen on the League tab.
        TierupViewLeaderboardButton.onClick.RemoveAllListeners();
        TierupViewLeaderboardButton.onClick.AddListener(() =>
        {
            ShowNewLeaderboard();
            EnableLeagueTab();
        });
    }

    /// <summary>
    /// Tints every image with the row color for id 0, 1 or 2; any other id leaves the images
    /// unchanged.
    /// </summary>
    public void ChangeRowColor(int id, Image[] images)
    {
        for (int i = 0; i < images.Length; i++)
        {
            if (id == 0)
            {
                images[i].color = RewardsRowSarasariColor;
            }
            else if (id == 1)
            {
                images[i].color = RewardsRowOstaniColor;
            }
            else if (id == 2)
            {
                images[i].color = RewardsRowLeagueColor;
            }
        }
    }
    
    /// <summary>
    /// Hides all three variants, so it works whichever one was shown. The coin animation schedules
    /// it with Invoke.
    /// </summary>
    public void HideClaimRewardPopup()
    {
        Claim1RewardPopupGameObject.SetActive(false);
        Claim2RewardPopupGameObject.SetActive(false);
        Claim3RewardPopupGameObject.SetActive(false);
    }

    /// <summary>
    /// Reads the prize payload and queues the popup with the fewest rows that covers the nonzero
    /// amounts. prize1 to prize3 are arrays of title, amount and color id; total has a title and an
    /// amount. If League and Ostani are both 0, the one-row popup shows only prize1. If League is 0
    /// and Ostani is not, it uses two rows. A nonzero League amount gives three rows.
    /// </summary>
    public void ShowClaimRewardPopup(JsonData jsonData)
    {
        // Any value other than a case-insensitive "true" skips the popup entirely.
        if (jsonData["enable"].ToString().ToLower().Equals("true"))
        {
            var sarasariTitle = jsonData["prize1"][0].ToString();
            var sarasariReward = double.Parse(jsonData["prize1"][1].ToString());
            var sarasariColor = int.Parse(jsonData["prize1"][2].ToString());
            var ostaniTitle = jsonData["prize2"][0].ToString();
            var ostaniReward = double.Parse(jsonData["prize2"][1].ToString());
            var ostaniColor = int.Parse(jsonData["prize2"][2].ToString());
            var leagueTitle = jsonData["prize3"][0].ToString();
            var leagueReward = double.Parse(jsonData["prize3"][1].ToString());
            var leagueColor = int.Parse(jsonData["prize3"][2].ToString());
            var totalTitle = jsonData["total"][0].ToString();
            var totalReward = double.Parse(jsonData["total"][1].ToString());

            if (leagueReward == 0)
            {
                if (ostaniReward == 0)
                {
                    // AddPopup receives only the activation. The texts are filled right away,
                    // before the order controller shows the popup.
                    popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.NewLeaderboardRewardPopop, () => Claim1RewardPopupGameObject.SetActive(true));
                    Claim1RewardTileText.text = jsonData["text"].ToString();
                    Claim1Reward1DetailTexts[0].text = sarasariTitle;
                    Claim1Reward1DetailTexts[1].text = sarasariReward.ToString();
                    ChangeRowColor(sarasariColor, Claim1RewardImages);
                    Claim1RewardButton.onClick.RemoveAllListeners();
                    // The claim button shows loading, sends the claim and logs analytics. It does
                    // not start the coin animation itself.
                    Claim1RewardButton.onClick.AddListener(() =>
                    {
                        LoadingGameObject.SetActive(true);
                        SendWsCommand.ClaimReward("league");
                        ConfirmOnRewardPopupEvent();
                    });
                    // rewardMode must be set before PrepareCoinsForRewardAnimation, which sizes
                    // the coin pool from it.
                    rewardMode = 1;
                    PrepareCoinsForRewardAnimation();
                }
                else
                {
                    popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.NewLeaderboardRewardPopop, () => Claim2RewardPopupGameObject.SetActive(true));
                    Claim2RewardTileText.text = jsonData["text"].ToString();
                    Claim2Reward1DetailTexts[0].text = sarasariTitle;
                    Claim2Reward1DetailTexts[1].text = sarasariReward.ToString();
                    ChangeRowColor(sarasariColor, Claim2Reward1Images);
                    Claim2Reward2DetailTexts[0].text = ostaniTitle;
                    Claim2Reward2DetailTexts[1].text = ostaniReward.ToString();
                    ChangeRowColor(ostaniColor, Claim2Reward2Images);
                    Claim2RewardTotalDetailTexts[0].text = totalTitle;
                    Claim2RewardTotalDetailTexts[1].text = totalReward.ToString();
                    Claim2RewardButton.onClick.RemoveAllListeners();
                    Claim2RewardButton.onClick.AddListener(() =>
                    {
                        LoadingGameObject.SetActive(true);
                        SendWsCommand.ClaimReward("league");
                        ConfirmOnRewardPopupEvent();
                    });
                    rewardMode = 2;
                    PrepareCoinsForRewardAnimation();
                }
            }
            else
            {
                popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.NewLeaderboardRewardPopop, () => Claim3RewardPopupGameObject.SetActive(true));
                Claim3RewardTileText.text = jsonData["text"].ToString();
                Claim3RewardSarasariDetailTexts[0].text = sarasariTitle;
                Claim3RewardSarasariDetailTexts[1].text = sarasariReward.ToString();
                Claim3RewardOstaniDetailTexts[0].text = ostaniTitle;
                Claim3RewardOstaniDetailTexts[1].text = ostaniReward.ToString();
                Claim3RewardLeagueDetailTexts[0].text = leagueTitle;
                Claim3RewardLeagueDetailTexts[1].text = leagueReward.ToString();
                Claim3RewardTotalDetailTexts[0].text = totalTitle;
                Claim3RewardTotalDetailTexts[1].text = totalReward.ToString();
                Claim3RewardButton.onClick.RemoveAllListeners();
                Claim3RewardButton.onClick.AddListener(() =>
                {
                    LoadingGameObject.SetActive(true);
                    SendWsCommand.ClaimReward("league");
                    ConfirmOnRewardPopupEvent();
                });
                rewardMode = 3;
                PrepareCoinsForRewardAnimation();
            }
        }
    }

    /// <summary>
    /// Applies the full leaderboard setup from the server. It first reads the lock flags and wires
    /// the locked tab buttons. If any board is unlocked, it then rebuilds reward tables, titles,
    /// last-week and best-player lists, opens the first tab, fills the rules and builds the chooser
    /// once. It also queues the tier-up popup, reward popup and tooltips and starts the countdown
    /// or shows the static text.
    /// </summary>
    public void InitNewLeaderboardUI(JsonData jsonData)
    {
        // Each lock flag is a case-insensitive comparison with "true"; any other value, such as
        // "false" or "0", counts as unlocked.
        var generalUnlocked = !jsonData["board"]["boardDetails"]["generalLocked"].ToString().ToLower().Equals("true");
        var stateUnlocked = !jsonData["board"]["boardDetails"]["stateLocked"].ToString().ToLower().Equals("true");
        var leagueUnlocked = !jsonData["board"]["boardDetails"]["leagueLocked"].ToString().ToLower().Equals("true");

        if (!generalUnlocked)
        {
            sarasariTabLocked = true;
            SarasariTabButton.onClick.RemoveAllListeners();
            // A locked tab gets a listener that only shows its alert. The Enable*Tab methods leave
            // this listener in place while the lock flag is set.
            SarasariTabButton.onClick.AddListener(() => SarasariTabLockAlertGameObject.SetActive(true));

            // The alert is fixed right-to-left text with the server's unlock level placed in the
            // middle. The lock overlay shows the level on its own.
            SarasariTabLockAlertText.text = "رده‌بنـدي سراسری از سطـح " +
                                            jsonData["board"]["boardDetails"]["generalUnlockLevel"].ToString() +
                                            " بـاز مي‌شـود";

            SarasariTabLockGameObject.SetActive(true);
            SarasariTabLockGameObject.GetComponentInChildren<RTLTextMeshPro>().text =
                jsonData["board"]["boardDetails"]["generalUnlockLevel"].ToString();
        }
        else
        {
            sarasariTabLocked = false;
            SarasariTabLockGameObject.SetActive(false);
        }

        if (!stateUnlocked)
        {
            ostaniTabLocked = true;
            OstaniTabButton.onClick.RemoveAllListeners();
            OstaniTabButton.onClick.AddListener(() => OstaniTabLockAlertGameObject.SetActive(true));
            
            OstaniTabLockAlertText.text = "رده‌بنـدي استانی از سطـح " +
                                          jsonData["board"]["boardDetails"]["stateUnlockLevel"].ToString() +
                                          " بـاز مي‌شـود";

            OstaniTabLockGameObject.SetActive(true);
            OstaniTabLockGameObject.GetComponentInChildren<RTLTextMeshPro>().text =
                jsonData["board"]["boardDetails"]["stateUnlockLevel"].ToString();
        }
        else
        {
            ostaniTabLocked = false;
            OstaniTabLockGameObject.SetActive(false);
        }

        // League data is handled whenever any board is open, so League reward rows are built even
        // when leagueLocked is set.
        if (generalUnlocked || stateUnlocked || leagueUnlocked)
        {
            // Only the data lists are cleared here. Reward row objects from an earlier call stay
            // until ClearLeaderboard destroys them, so ClearLeaderboard should run before a repeat
            // call.
            SarasariLeaderboardRewardItemsList.Clear();
            OstaniLeaderboardRewardItemsList.Clear();
            LeagueLeaderboardRewardItemsList.Clear();

            userDetailPopupTitleText1 = jsonData["statsText1"].ToString();
            userDetailPopupTitleText2 = jsonData["statsText2"].ToString();
            userDetailMedalsDescriptionText = jsonData["medalsSumText"].ToString();

            if (generalUnlocked)
            {
                // Each reward entry is a two-element array, read as name and then reward text.
                for (int i = 0; i < jsonData["board"]["boardDetails"]["general"].Count; i++)
                {
                    SarasariLeaderboardRewardItemsList.Add(new LeaderboardRewardItem(
                        jsonData["board"]["boardDetails"]["general"][i][0].ToString(),
                        jsonData["board"]["boardDetails"]["general"][i][1].ToString()));
                }

                SetLeaderboardSarasariRewardData(SarasariLeaderboardRewardItemsList);
            }

            if (stateUnlocked)
            {
                for (int i = 0; i < jsonData["board"]["boardDetails"]["state"].Count; i++)
                {
                    OstaniLeaderboardRewardItemsList.Add(new LeaderboardRewardItem(
                        jsonData["board"]["boardDetails"]["state"][i][0].ToString(),
                        jsonData["board"]["boardDetails"]["state"][i][1].ToString()));
                }

                SetLeaderboardOstaniRewardData(OstaniLeaderboardRewardItemsList);
            }

            for (int i = 0; i < jsonData["board"]["boardDetails"]["league"].Count; i++)
            {
                LeagueLeaderboardRewardItemsList.Add(new LeaderboardRewardItem(
                    jsonData["board"]["boardDetails"]["league"][i][0].ToString(),
                    jsonData["board"]["boardDetails"]["league"][i][1].ToString()));
            }

            SetLeaderboardLeagueRewardData(LeagueLeaderboardRewardItemsList);

            leaderboardTitleText.text = jsonData["leaderboardTitle"].ToString();
            SarasariTabText.text = jsonData["board"]["boardDetails"]["generalTitle"].ToString();
            OstaniTabText.text = jsonData["board"]["boardDetails"]["stateTitle"].ToString();
            LeagueTabText.text = jsonData["board"]["boardDetails"]["leagueTitle"].ToString();
            // Listeners are replaced rather than added, so repeated calls do not stack handlers on
            // the leaderboard button.
            leaderboardButton.onClick.RemoveAllListeners();
            leaderboardButton.onClick.AddListener(() => ShowNewLeaderboard());
            leaderboardButton.onClick.AddListener(() => TapOnLeaderboardButtonEvent());

            SarasariTabButton.image.color = SarasariFrameColor;
            OstaniTabButton.image.color = OstaniFrameColor;
            LeagueTabButton.image.color = LeagueFrameColor;
            
            lastWeekButtonText.text = jsonData["lastWeekButtonText"].ToString();
            if (jsonData["lastWeekPopup"]["enable"].ToString().ToLower().Equals("true"))
            {
                lastWeekLeaderboardTitleText.text = jsonData["lastWeekPopup"]["title"].ToString();

                LastWeekSarasariTitle.text = jsonData["board"]["boardDetails"]["generalTitle"].ToString();
                LastWeekOstaniTitle.text = jsonData["board"]["boardDetails"]["stateTitle"].ToString();
                // The League title comes from lastWeekLeagueTitle, while Sarasari and Ostani reuse
                // the current tab titles.
                LastWeekLeagueTitle.text = jsonData["board"]["boardDetails"]["lastWeekLeagueTitle"].ToString();

                List<LeaderboardItem> sarasariLeaderboardItemList = new List<LeaderboardItem>();
                
                if (generalUnlocked)
                {
                    // Ranks come from array position plus one, not from the server item. The
                    // avatar must be an integer string or int.Parse throws.
                    for (int i = 0; i < jsonData["board"]["lastWeek"]["general"].Count; i++)
                    {
                        sarasariLeaderboardItemList.Add(new LeaderboardItem(
                            jsonData["board"]["lastWeek"]["general"][i]["name"].ToString(),
                            int.Parse(jsonData["board"]["lastWeek"]["general"][i]["avatar"].ToString()),
                            i + 1, jsonData["board"]["lastWeek"]["general"][i]["xp"].ToString(),
                            jsonData["board"]["lastWeek"]["general"][i]["levelNumber"].ToString()));
                    }
                }

                List<LeaderboardItem> ostaniLeaderboardItemList = new List<LeaderboardItem>();
                
                // The Ostani last-week list depends on stateChoosed, not on stateUnlocked. A
                // player whose board is unlocked but who has no state picked gets no rows.
                if (stateChoosed)
                {
                    for (int i = 0; i < jsonData["board"]["lastWeek"]["state"].Count; i++)
                    {
                        ostaniLeaderboardItemList.Add(new LeaderboardItem(
                            jsonData["board"]["lastWeek"]["state"][i]["name"].ToString(),
                            int.Parse(jsonData["board"]["lastWeek"]["state"][i]["avatar"].ToString()),
                            i + 1, jsonData["board"]["lastWeek"]["state"][i]["xp"].ToString(),
                            jsonData["board"]["lastWeek"]["state"][i]["levelNumber"].ToString()));
                    }
                }

                List<LeaderboardItem> leagueLeaderboardItemList = new List<LeaderboardItem>();
                for (int i = 0; i < jsonData["board"]["lastWeek"]["league"].Count; i++)
                {
                    leagueLeaderboardItemList.Add(new LeaderboardItem(
                        jsonData["board"]["lastWeek"]["league"][i]["name"].ToString(),
                        int.Parse(jsonData["board"]["lastWeek"]["league"][i]["avatar"].ToString()), i + 1,
                        jsonData["board"]["lastWeek"]["league"][i]["xp"].ToString(),
                        jsonData["board"]["lastWeek"]["league"][i]["levelNumber"].ToString()));
                }

                if (generalUnlocked)
                {
                    LastWeekSarasariLockGameObject.SetActive(false);
                    LastWeekSarasariLevelGameObject.SetActive(false);
                    foreach (var listItem in sarasariLeaderboardItemList)
                    {
                        CreateLastWeekListItem(listItem.Rank, listItem.Username, listItem.AvatarId,
                            listItem.Experience, LastWeekSarasariScrollViewContentTransform);
                    }
                }
                else
                {
                    LastWeekSarasariLockGameObject.SetActive(true);
                    LastWeekSarasariLevelGameObject.SetActive(true);
                    LastWeekSarasariLevelText.text =
                        jsonData["board"]["boardDetails"]["generalUnlockLevel"].ToString();
                }
                
                if (stateChoosed)
                {
                    LastWeekOstanLockGameObject.SetActive(false);
                    LastWeekOstanLevelGameObject.SetActive(false);
                    foreach (var listItem in ostaniLeaderboardItemList)
                    {
                        CreateLastWeekListItem(listItem.Rank, listItem.Username, listItem.AvatarId,
                            listItem.Experience, LastWeekOstaniScrollViewContentTransform);
                    }
                }
                else if (stateUnlocked)
                {
                    // Board unlocked but no state chosen: lock icon without a level. In the next
                    // branch, with the board locked, both the lock icon and the required level are
                    // shown.
                    LastWeekOstanLockGameObject.SetActive(true);
                    LastWeekOstanLevelGameObject.SetActive(false);
                }
                else
                {
                    LastWeekOstanLockGameObject.SetActive(true);
                    LastWeekOstanLevelGameObject.SetActive(true);
                    LastWeekOstanLevelText.text =
                        jsonData["board"]["boardDetails"]["stateUnlockLevel"].ToString();
                }

                foreach (var listItem in leagueLeaderboardItemList)
                {
                    CreateLastWeekListItem(listItem.Rank, listItem.Username, listItem.AvatarId,
                        listItem.Experience, LastWeekLeagueScrollViewContentTransform);
                }
                
                if (generalUnlocked)
                {
                    // A last-week XP of 0 replaces the player's summary with the server's
                    // next-week text. The xp value must parse as a long.
                    if (long.Parse(jsonData["board"]["lastWeek"]["player"]["general"]["xp"].ToString()) == 0)
                    {
                        LastWeekSarasariUserDetailGameObject.SetActive(false);
                        LastWeekSarasariDescriptionText.gameObject.SetActive(true);
                        LastWeekSarasariDescriptionText.text =
                            jsonData["generalNextWeekText"].ToString();
                    }
                    else
                    {
                        LastWeekSarasariUserDetailGameObject.SetActive(true);
                        LastWeekSarasariDescriptionText.gameObject.SetActive(false);
                        LastWeekClientRank[2].text =
                            jsonData["board"]["lastWeek"]["player"]["general"]["rank"].ToString() + "";
                        LastWeekClientExperience[2].text =
                            jsonData["board"]["lastWeek"]["player"]["general"]["xp"].ToString() + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
                    }
                }
                else
                {
                    LastWeekSarasariUserDetailGameObject.SetActive(false);
                    LastWeekSarasariDescriptionText.gameObject.SetActive(true);
                    LastWeekSarasariDescriptionText.text = 
                        jsonData["generalUnlockText"].ToString();
                }
                
                if (stateChoosed)
                {
                    if (long.Parse(jsonData["board"]["lastWeek"]["player"]["state"]["xp"].ToString()) == 0)
                    {
                        LastWeekOstanUserDetailGameObject.SetActive(false);
                        LastWeekOstanDescriptionText.gameObject.SetActive(true);
                        LastWeekOstanDescriptionText.text =
                            jsonData["stateNextWeekText"].ToString();
                    }
                    else
                    {
                        LastWeekOstanUserDetailGameObject.SetActive(true);
                        LastWeekOstanDescriptionText.gameObject.SetActive(false);
                        LastWeekClientRank[1].text =
                            jsonData["board"]["lastWeek"]["player"]["state"]["rank"].ToString() + "";
                        LastWeekClientExperience[1].text =
                            jsonData["board"]["lastWeek"]["player"]["state"]["xp"].ToString() + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
                    }
                }
                else
                {
                    LastWeekOstanUserDetailGameObject.SetActive(false);
                    LastWeekOstanDescriptionText.gameObject.SetActive(true);
                    if (stateUnlocked)
                    {
                        LastWeekOstanDescriptionText.text = jsonData["chooseStateText"].ToString();
                    }
                    else
                    {
                        LastWeekOstanDescriptionText.text =
                            jsonData["stateUnlockText"].ToString();
                    }
                }
                
                // The League summary is always filled, with no zero-XP check.
                LastWeekClientRank[0].text =
                    jsonData["board"]["lastWeek"]["player"]["league"]["rank"].ToString();
                LastWeekClientExperience[0].text =
                    jsonData["board"]["lastWeek"]["player"]["league"]["xp"].ToString() + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";

                // Name and avatar come from the current player block and are copied to all three
                // summaries. An unknown avatar hides the image in each one.
                var avatarId = int.Parse(jsonData["board"]["player"]["avatar"].ToString());
                for (int i = 0; i < 3; i++)
                {
                    LastWeekClientUsername[i].text = jsonData["board"]["player"]["name"].ToString();
                    if (avatarId != 0 && PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()))
                    {
                        spriteDownloadController.GetImageWithUrl(
                            PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()],LastWeekClientAvatar[i], 0,
                            PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()], true, true);
                    }
                    else
                    {
                        LastWeekClientAvatar[i].gameObject.SetActive(false);
                    }
                }

                // With results enabled, the button opens the last-week popup and logs that it was
                // shown.
                lastWeekButton.onClick.RemoveAllListeners();
                lastWeekButton.onClick.AddListener(() => lastWeekPopupGameObject.SetActive(true));
                lastWeekButton.onClick.AddListener(() => ShowLastWeekButtonEvent());
            }
            else
            {
                lastWeekNotAvailablePopupDescriptionText.text = jsonData["lastWeekAlertText"].ToString();
                lastWeekButton.onClick.RemoveAllListeners();
                lastWeekButton.onClick
                    .AddListener(() => lastWeekNotAvailablePopupGameObject.SetActive(true));
                lastWeekButton.onClick.AddListener(() => UnavailableLastWeekButtonEvent());
            }

            // All-time list; rank is position plus one, matching the index
            // CreateBestPlayersListItem uses in bestPlayersLeaderboardData.
            List<LeaderboardItem> bestPlayersLeaderboardItemList = new List<LeaderboardItem>();
            for (int i = 0; i < jsonData["board"]["allTime"].Count; i++)
            {
                bestPlayersLeaderboardItemList.Add(new LeaderboardItem(
                    jsonData["board"]["allTime"][i]["name"].ToString(),
                    int.Parse(jsonData["board"]["allTime"][i]["avatar"].ToString()),
                    i + 1,
                    jsonData["board"]["allTime"][i]["xp"].ToString(),
                    jsonData["board"]["allTime"][i]["levelNumber"].ToString()));
            }

            foreach (var listItem in bestPlayersLeaderboardItemList)
            {
                CreateBestPlayersListItem(listItem.Rank, listItem.Username, listItem.AvatarId,
                    listItem.Experience, listItem.Level, BestPlayersScrollViewContentTransform);
            }

            BestPlayersButtonText.text = jsonData["bestPlayersButtonText"].ToString();
            BestPlayersTitleText.text = jsonData["bestPlayersTitleText"].ToString();
            BestPlayersDescriptionText.text = jsonData["bestPlayersDescriptionText"].ToString();
            BestPlayersButton.onClick.RemoveAllListeners();
            BestPlayersButton.onClick.AddListener(() => BestPlayersPopupGameObject.SetActive(true));

            // Normally opens on League without analytics. Right after a first Ostan choice it
            // opens Ostani once and clears the flag.
            if (!firstTimeOstanChoosed)
            {
                EnableLeagueTab(true);
            }
            else
            {
                EnableOstaniTab();
                firstTimeOstanChoosed = false;
            }

            GhavaninLeagueDescriptionText.text = jsonData["leagueRules"].ToString();
            GhavaninAllDescriptionText.text = jsonData["rules"].ToString();
            // The rules popup is reset to its League tab each time setup runs.
            EnableLeagueGhavaninTab();

            // Names are set for every league entry, so GhavaninLeagueNames must be at least as
            // long as the leagues array.
            for (int i = 0; i < jsonData["leagues"].Count; i++)
            {
                GhavaninLeagueNames[i].text = jsonData["leagues"][i]["name"].ToString();
            }

            // Every league before the one flagged "current" gets its light turned off and the
            // passed marker shown; from the current one on, reachedCurrentLeague stays true and later leagues are
            // left untouched. With current at index 2, indexes 0 and 1 are marked passed.
            var reachedCurrentLeague = false;
            for (int i = 0; i < jsonData["leagues"].Count; i++)
            {
                if (jsonData["leagues"][i]["current"].ToString().ToLower().Equals("true"))
                {
                    reachedCurrentLeague = true;
                    GhavaninLeagueCupLights[i].SetActive(true);
                }

                if (!reachedCurrentLeague)
                {
                    GhavaninLeagueCupLights[i].SetActive(false);
                    GhavaninLeaguePassed[i].SetActive(true);
                }

                // Level and prize texts are set for every league, whether passed, current or
                // ahead.
                GhavaninLeagueLevels[i].text = jsonData["leagues"][i]["levelText"].ToString();
                GhavaninLeagueRewards[i].text = jsonData["leagues"][i]["prizeText"].ToString();
            }

            // The chooser is built only once per content object. State ids are position plus one,
            // matching ChooseOstan's lookup.
            if (ChooseOstanScrollViewContentTransform.childCount == 0)
            {
                for (int i = 0; i < jsonData["states"].Count; i++)
                {
                    CreateChooseOstanListItem(i + 1, jsonData["states"][i].ToString(), ChooseOstanScrollViewContentTransform);
                }
            }

            // The tier-up popup is queued through the order controller; the lambda reads
            // leagueNumber when the popup runs, not when it is queued.
            if (jsonData["leaguePopup"]["enable"].ToString().ToLower().Equals("true"))
            {
                popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.NewLeaderboardTierUpPopup, () =>
                {
                    ShowTierUpPopup(jsonData["leaguePopup"]["text"].ToString(), leagueNumber);
                });
            }
                        
            // ShowClaimRewardPopup does nothing unless the payload's enable flag is "true".
            ShowClaimRewardPopup(jsonData["prizePopup"]);

            GhavaninTooltipText.text = jsonData["tips"]["rules"].ToString();
            UserDetailTooltipText.text = jsonData["tips"]["photo"].ToString();

            GhavaninLeagueTabText.text = jsonData["leagueRulesTitle"].ToString();
            GhavaninAllTabText.text = jsonData["rulesTitle"].ToString();
            GhavaninLeagueTitleText.text = jsonData["leagueRulesDesc"].ToString();
            GhavaninButton.onClick.RemoveAllListeners();
            GhavaninButton.onClick.AddListener(() => ShowGhavaninPopup());
            
            // Each tooltip entry is mapped to a queue slot and a view type. "time" replaces the
            // text with a remaining-time message. "unlock" picks a slot from type2 (league, state
            // or general) and keeps the plain text slot for any other type2. Every other type is a
            // plain text tooltip.
            if (jsonData["tooltips"].Count > 0)
            {
                for (int i = 0; i < jsonData["tooltips"].Count; i++)
                {
                    var tooltipType = jsonData["tooltips"][i]["type"].ToString().ToLower();
                    var tooltipType2 = jsonData["tooltips"][i]["type2"].ToString().ToLower();
                    var tooltipText = jsonData["tooltips"][i]["text"].ToString();
                    var viewType = "tooltip";
                    var tooltipOrder = TooltipsOrderController.TooltipForOrderName.LeaderboardText;

                    if (tooltipType.Equals("time"))
                    {
                        tooltipOrder = TooltipsOrderController.TooltipForOrderName.LeaderboardTime;
                        viewType = "leagueTime";
                        // Worked example: remainedTime 90061 gives 1 day, 1 hour, 1 minute and 1
                        // second. An unparsable value makes TryParse yield 0, which produces the
                        // minutes-and-seconds text with zeros.
                        int.TryParse(jsonData["remainedTime"].ToString(), out var time);
                        int days = time / (60 * 60) / 24;
                        int hours = time / 60 / 60 - (days * 24);
                        int minutes = time / 60 - (hours * 60) - (days * 24 * 60);
                        int seconds = time - (minutes * 60) - (hours * 60 * 60) - (days * 24 * 60 * 60);
                        tooltipText = GetTimerTextForToolTip(days, hours, minutes, seconds);
                    }
                    else if (tooltipType.Equals("unlock"))
                    {
                        if (tooltipType2.Equals("league"))
                        {
                            tooltipOrder = TooltipsOrderController.TooltipForOrderName.LeaderboardLeagueUnlock;
                            viewType = "leagueUnlock";
                        }
                        else if (tooltipType2.Equals("state"))
                        {
                            tooltipOrder = TooltipsOrderController.TooltipForOrderName.LeaderboardOstaniUnlock;
                            viewType = "stateUnlock";
                        }
                        else if (tooltipType2.Equals("general"))
                        {
                            tooltipOrder = TooltipsOrderController.TooltipForOrderName.LeaderboardSarasariUnlock;
                            viewType = "generalUnlock";
                        }
                    }
                    else
                    {
                        tooltipOrder = TooltipsOrderController.TooltipForOrderName.LeaderboardText;
                        viewType = "tooltip";
                    }

                    // The closure keeps this iteration's text and view type. When shown, it
                    // records the view type, and its button first opens the matching tab and then
                    // reports and clears the view. The order matters: OpenUnlockedTabForTooltip
                    // reads TooltipForView, and CheckForTooltipView sets it to null.
                    tooltipsOrderController.AddTooltip(tooltipOrder, () =>
                    {
                        leaderboardTooltipText.text = tooltipText;
                        leaderboardTooltipGameObject.SetActive(true);
                        TooltipsOrderController.TooltipForView = viewType;
                        leaderboardTooltipGameObject.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
                        leaderboardTooltipGameObject.GetComponentInChildren<Button>().onClick
                            .AddListener(OpenUnlockedTabForTooltip);
                        leaderboardTooltipGameObject.GetComponentInChildren<Button>().onClick
                            .AddListener(CheckForTooltipView);
                    });
                }
            }

            // An empty static text means a live countdown. A countdown already running is left
            // alone rather than restarted with the new time.
            if (jsonData["leaderboardStaticText"].ToString().ToLower().Equals(""))
            {
                if (!timerIsRunning)
                {
                    leaderboardTimerText.gameObject.SetActive(true);
                    leaderboardStaticText.gameObject.SetActive(false);
                    
                    int.TryParse(jsonData["remainedTime"].ToString(), out var time);
                    leaderboardTimerCoroutine = StartCoroutine(TimerCountDown(time, leaderboardTimerText));
                }
            }
            else
            {
                leaderboardTimerText.gameObject.SetActive(false);
                leaderboardStaticText.gameObject.SetActive(true);
                leaderboardStaticText.text = jsonData["leaderboardStaticText"].ToString();
            }
        }
        else
        {
            // All boards locked: only the leaderboard button is rewired, and the rest of the
            // screen keeps what an earlier call set.
            leaderboardButton.onClick.RemoveAllListeners();
            leaderboardButton.onClick
                .AddListener(() => _leaderboardNotAvailablePopupGameObject.SetActive(true));
            leaderboardButton.onClick.AddListener(() => TapOnLeaderboardButtonWhenNotAvailableEvent());
        }
    }

    /// <summary>
    /// Stores the per-board JSON arrays used for user detail lookups. It must run before any
    /// SetLeaderboard*Data call so that row ranks resolve to data.
    /// </summary>
    public void SetLeaderboardsData(JsonData sarasariData, JsonData ostaniData, JsonData leagueData,
        JsonData bestPlayersData)
    {
        sarasariLeaderboardData = sarasariData;
        ostaniLeaderboardData = ostaniData;
        leagueLeaderboardData = leagueData;
        bestPlayersLeaderboardData = bestPlayersData;
    }

    /// <summary>
    /// Fills the user detail popup from one row's JSON, combining fixed right-to-left labels with
    /// server values, then shows it. On the first showing it also saves that the onboarding tooltip
    /// was seen and reports an "onboarding" view, so ShowNewLeaderboard stops offering the user
    /// detail tooltip.
    /// </summary>
    public void UserDetailsPopupAction(JsonData jsonData)
    {
        UserDetailDescriptionText.text = userDetailPopupTitleText1 + jsonData["name"].ToString() + userDetailPopupTitleText2;
        UserDetailMedalsDescriptionText.text = userDetailMedalsDescriptionText;
        UserDetailCoinNumberText.text = "تعداد سکه : " + jsonData["coin"].ToString();
        UserDetailMatchCountText.text = "تعداد بازی : " + jsonData["matchCount"].ToString();
        UserDetailWinRateText.text = "درصد برد : " + jsonData["winPercent"].ToString() + " درصد";
        UserDetailRegisterTimeText.text = "زمان عضویت : " + jsonData["registerDays"].ToString() + " روز";
        UserDetailLeagueNameText.text = "عضو لیگ " + jsonData["leagueName"].ToString();

        UserDetailSarasariCountText.text = jsonData["medals"].ToString() + " مدال";
        UserDetailOstaniCountText.text = jsonData["stateMedals"].ToString() + " مدال";
        UserDetailLeagueCountText.text = jsonData["leagueMedals"].ToString() + " مدال";

        UserDetailPopupGameObject.SetActive(true);

        if (GameData.GetPlayerDataInstance() != null && !GameData.GetPlayerDataInstance().NewLeaderboardUserDetailTooltipShown)
        {
            BackgammonJsonData playerData = GameData.GetPlayerDataInstance();
            playerData.NewLeaderboardUserDetailTooltipShown = true;
            GameData.SaveJson(playerData);
            SendWsCommand.ViewToolTip("onboarding");
        }
    }

    /// <summary>
    /// Deactivates the button tooltip only when it is active; ShowNewLeaderboard calls it on every
    /// opening.
    /// </summary>
    public void HideLeaderboardButtonTooltip()
    {
        if (leaderboardTooltipGameObject.activeInHierarchy)
        {
            leaderboardTooltipGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Formats the tooltip countdown at the coarsest useful precision: days with hours when at
    /// least a day is left, hours with minutes when at least an hour is left, otherwise minutes
    /// with seconds. For 90061 seconds the days branch gives 1 day and 1 hour.
    /// </summary>
    public string GetTimerTextForToolTip(int timeDays, int timeHours, int timeMinutes, int timeSeconds)
    {
        if (timeDays > 0)
        {
            return timeDays.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer1") +
                   timeHours.ToString() + LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee_hour_timer")
                   + "به پایان رده‌بندی باقی مانده ";
        }
        else if (timeHours > 0)
        {
            return timeHours.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer1") +
                   timeMinutes.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer3") + 
                   "به پایان رده‌بندی باقی مانده ";
        }
        else
        {
            return timeMinutes.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer2")
                   + timeSeconds.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer3")
                   + "به پایان رده‌بندی باقی مانده ";
        }
    }

    /// <summary>
    /// Same three formats for the on-screen timer, with a shorter suffix. It returns an empty
    /// string when the timer text is not active in the hierarchy, unless firstValue is true, so
    /// text built while the screen is hidden is not used.
    /// </summary>
    public string GetTimerText(int timeDays, int timeHours, int timeMinutes, int timeSeconds, bool firstValue = false)
    {
        if (timeDays > 0)
        {
            if (leaderboardTimerText.gameObject.activeInHierarchy || firstValue)
            {
                return timeDays.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer1") +
                       timeHours.ToString() + LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee_hour_timer")
                       + "باقیمانده ";
            }
        }
        else if (timeHours > 0)
        {
            if (leaderboardTimerText.gameObject.activeInHierarchy || firstValue)
            {
                return timeHours.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer1") +
                       timeMinutes.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer3") + 
                       "باقیمانده ";
            }
        }
        else
        {
            if (leaderboardTimerText.gameObject.activeInHierarchy || firstValue)
            {
                return timeMinutes.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer2")
                       + timeSeconds.ToString() + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer3")
                       + "باقیمانده ";
            }
        }

        return "";
    }

    /// <summary>
    /// Counts down once per second and writes to the text only while it is active. When the count
    /// reaches 0 it requests the profile. Trace for time 2: it shows 2, after one second 1, then 1
    /// again, after the next second 0, and then it sends the request. A time of 0 or less sends the
    /// request immediately.
    /// </summary>
    public IEnumerator TimerCountDown(int time, RTLTextMeshPro timerText)
    {
        timerIsRunning = true;
        LocalizationSystem.instance.SetLocalizedFont(timerText, null, false, false);
        
        // Splits seconds into units by subtracting the larger ones; 3725 gives 0 days, 1 hour, 2
        // minutes and 5 seconds.
        int days = time / (60 * 60) / 24;
        int hours = time / 60 / 60 - (days * 24);
        int minutes = time / 60 - (hours * 60) - (days * 24 * 60);
        int seconds = time - (minutes * 60) - (hours * 60 * 60) - (days * 24 * 60 * 60);
        timerText.text = "";

        string text = null;
        while (time > 0)
        {
            time--;
            timerText.text = GetTimerText(days, hours, minutes, seconds, true);

            yield return new WaitForSeconds(1);
            days = time / (60 * 60) / 24;
            hours = time / 60 / 60 - (days * 24);
            minutes = time / 60 - (hours * 60) - (days * 24 * 60);
            seconds = time - (minutes * 60) - (hours * 60 * 60) - (days * 24 * 60 * 60);
            text = GetTimerText(days, hours, minutes, seconds);

            if (timerText.gameObject.activeInHierarchy)
            {
                timerText.text = text;
            }
        }
        
        // At zero the profile is requested with the app version and bundle code. timerIsRunning is
        // cleared so a later InitNewLeaderboardUI can start a new countdown.
        SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
        timerIsRunning = false;
    }

    /// <summary>
    /// Logs the tap to GameAnalytics as a design event and, only when WebSocketTest.IsRelease is
    /// set, to Flurry under "Leaderboard". The Flurry step parameter is the part of the design
    /// event name after "Leaderboard:". The other *Event methods below follow the same pattern.
    /// </summary>
    public void TapOnLeaderboardButtonEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:Clicked");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "Clicked");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    /// <summary>
    /// Wired to the leaderboard button when every board is locked.
    /// </summary>
    public void TapOnLeaderboardButtonWhenNotAvailableEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:Clicked:NotAllowed");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "Clicked:NotAllowed");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    public void TapOnBestPlayersButtonEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:TopPlayers:Clicked");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "TopPlayers:Clicked");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    /// <summary>
    /// Called from ShowGhavaninPopup on every opening of the rules popup.
    /// </summary>
    public void TapOnRulesButtonEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:Rules:Clicked");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "Rules:Clicked");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    /// <summary>
    /// Wired to the last-week button when the results popup is enabled.
    /// </summary>
    public void ShowLastWeekButtonEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:LastResults:Show");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "LastResults:Show");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    /// <summary>
    /// Wired to the last-week button when results are not available.
    /// </summary>
    public void UnavailableLastWeekButtonEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:LastResults:Unavailable");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "LastResults:Unavailable");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    /// <summary>
    /// Added to every Ostan chooser row, so it fires on the tap that opens the confirmation.
    /// </summary>
    public void ChoosingOstanButtonEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:ProvinceTab:Choose");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "ProvinceTab:Choose");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    public void LeaguePopupConfirmButtonEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:LeagueUpgrade:Confirm");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "LeagueUpgrade:Confirm");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    public void LeaguePopupCloseButtonEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:LeagueUpgrade:Close");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "LeagueUpgrade:Close");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    public void ConfirmChoosingOstanButtonEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:ProvinceTab:Choose:Confirm");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "ProvinceTab:Choose:Confirm");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    public void RejectChoosingOstanButtonEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:ProvinceTab:Choose:Reject");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "ProvinceTab:Choose:Reject");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    public void EditOstanFromProfileEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:Profile:EditProvince");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "Profile:EditProvince");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    public void SelectOstanFromProfileEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:Profile:ChooseProvince");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "Profile:ChooseProvince");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    /// <summary>
    /// Fired from each claim button after the claim request is sent.
    /// </summary>
    public void ConfirmOnRewardPopupEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:RecieveReward:Confirm");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "RecieveReward:Confirm");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }
    
    /// <summary>
    /// Added to every leaderboard and best-player row click.
    /// </summary>
    public void TapOnUserDetailsPopupEvent()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Leaderboard:UserDetails:Clicked");
        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "UserDetails:Clicked");
            FlurrySDK.Flurry.LogEvent("Leaderboard", parameters);
        }
    }

    /// <summary>
    /// int.TryParse leaves leagueNumber at 0 on unparsable input; that loads the "cup 0" sprite and
    /// selects the first tier-up tint.
    /// </summary>
    public void SetUserLeague(string leagueId)
    {
        int.TryParse(leagueId, out leagueNumber);
    }

    /// <summary>
    /// Reports a pending tooltip view once and clears it, so later calls send nothing until a
    /// tooltip records a new view.
    /// </summary>
    public void CheckForTooltipView()
    {
        if (TooltipsOrderController.TooltipForView != null)
        {
            SendWsCommand.ViewToolTip(TooltipsOrderController.TooltipForView);
            TooltipsOrderController.TooltipForView = null;
        }
    }

    /// <summary>
    /// Maps the recorded view type to a tab: leagueUnlock, stateUnlock and generalUnlock open
    /// League, Ostani and Sarasari, while time and plain tooltips open nothing. It must run before
    /// CheckForTooltipView clears the value.
    /// </summary>
    public void OpenUnlockedTabForTooltip()
    {
        if (TooltipsOrderController.TooltipForView.Equals("leagueUnlock"))
        {
            ShowNewLeaderboard();
            EnableLeagueTab();
        }
        else if (TooltipsOrderController.TooltipForView.Equals("stateUnlock"))
        {
            ShowNewLeaderboard();
            EnableOstaniTab();
        }
        else if (TooltipsOrderController.TooltipForView.Equals("generalUnlock"))
        {
            ShowNewLeaderboard();
            EnableSarasariTab();
        }
    }

    /// <summary>
    /// Creates the pool only while the parent has no coins, sized by rewardMode as 6, 10 or 15.
    /// Later calls reuse the existing pool, so the first mode prepared decides the coin count.
    /// </summary>
    private void PrepareCoinsForRewardAnimation()
    {
        if (CoinsParentTransform.childCount == 0)
        {
            int number = 0;
            switch (rewardMode)
            {
                case 1:
                    number = 6;
                    break;
                case 2:
                    number = 10;
                    break;
                case 3:
                    number = 15;
                    break;
            }
            
            for (int i=0; i<number; i++)
            {
                var newCoin = Instantiate(animatedCoinPrefab);  
                // Coins start inactive at half scale. The animation sets their localPosition
                // before moving them, so where SetParent places them here does not matter.
                newCoin.transform.SetParent(CoinsParentTransform);
                newCoin.transform.localScale = new Vector2(0.5f,0.5f);
                newCoin.SetActive(false);
                coinsQueue.Enqueue(newCoin);
            }
        }
    }

    public void HideLoading()
    {
        LoadingGameObject.SetActive(false);
    }

    /// <summary>
    /// Disables the claim button for the current mode, then flies every pooled coin along a
    /// five-point Catmull-Rom path from a start point set per mode. Coins are staggered by 0.11 s.
    /// Each one fades over the last tenth of its 1.1 s flight, and the collected icon appears at
    /// 1.1 s and pulses from 0.5 to 0.57 scale for each coin.
    /// </summary>
    public void RunClaimRewardAnimationAndHidePopup()
    {
        Vector3 startTransformpoint = new Vector3();
        Vector3[] path = new Vector3[5];
        switch (rewardMode)
        {
            case 1:
                Claim1RewardButton.enabled = false;
                startTransformpoint = new Vector2(-138.5f, -35);
                path[0] = new Vector2(-105.2f, 9.1f);
                path[1] = new Vector2(-27.7f, 50.7f);
                path[2] = new Vector2(78.5f, 83.5f);
                path[3] = new Vector2(158.6f, 126.9f);
                path[4] = new Vector2(197.4f, 185f);
                break;
            case 2:
                Claim2RewardButton.enabled = false;
                startTransformpoint = new Vector2(-138.5f, -82);
                path[0] = new Vector2(-110.2f, -40.7f);
                path[1] = new Vector2(-54.1f, -3.4f);
                path[2] = new Vector2(93.1f, 54.4f);
                path[3] = new Vector2(171.8f, 115.7f);
                path[4] = new Vector2(197.4f, 185f);
                break;
            case 3:
                Claim3RewardButton.enabled = false;
                startTransformpoint = new Vector2(-138.5f, -111);
                path[0] = new Vector2(-109.3f, -64f);
                path[1] = new Vector2(-25f, -18f);
                path[2] = new Vector2(110.9f, 40.6f);
                path[3] = new Vector2(182.8f, 114.9f);
                path[4] = new Vector2(196.8f, 183f);
                break;
        }

        CoinsParentTransform.gameObject.SetActive(true);
        collectedCoinsGameobject.gameObject.SetActive(true);

        float duration = 1.1f;
        // The count is taken before the loop, because dequeuing shrinks the queue and finished
        // coins are enqueued back during the animation.
        var coinsQueueCount = coinsQueue.Count;

        for (int i=0; i<coinsQueueCount; i++)
        {
            var coinReadyToAnimate = coinsQueue.Dequeue();
            coinReadyToAnimate.SetActive(true);
            coinReadyToAnimate.transform.localPosition = startTransformpoint;
            // Copied so each completion callback sees its own coin number rather than the loop
            // variable.
            var index = i;
            var sequence = DOTween.Sequence();
            
            // With 15 coins the last one starts at 1.54 s and lands at 2.64 s, and its fade is
            // inserted at 1.54 + 0.99 = 2.53 s.
            sequence.Append(coinReadyToAnimate.transform.DOLocalPath(path, duration, PathType.CatmullRom, PathMode.Full3D, 10).SetDelay(i * 0.11f).SetEase(CustomCurve));
            sequence.Insert(i * 0.11f + duration * 0.9f, coinReadyToAnimate.GetComponent<Image>().DOFade(0, duration * 0.1f));
            sequence.Insert(duration, collectedCoinsGameobject.GetComponent<Image>().DOFade(1, 0));
            sequence.Insert(i * 0.1f + duration, collectedCoinsGameobject.transform.DOScale(0.57f, 0.015f).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                collectedCoinsGameobject.transform.DOScale(0.5f, 0.015f).SetEase(Ease.InOutSine);
            }));

            // On completion the coin is hidden, made opaque again and returned to the pool; the
            // last coin also hides the coin layer and the collected icon. Every coin schedules
            // HideClaimRewardPopup 1.1 s after its own sequence ends.
            sequence.OnComplete(() =>
            {
                coinReadyToAnimate.SetActive(false);
                coinReadyToAnimate.GetComponent<Image>().DOFade(1, 0);
                coinsQueue.Enqueue(coinReadyToAnimate);
                
                if (index == coinsQueueCount - 1)
                {
                    CoinsParentTransform.gameObject.SetActive(false);
                    collectedCoinsGameobject.GetComponent<Image>().DOFade(0, 0);
                }
                Invoke(nameof(HideClaimRewardPopup), duration);
            });
        }
    }

    /// <summary>
    /// Returns false while the profile, shop, invite, login or register canvas, or the leaderboard
    /// itself, is active in the hierarchy; otherwise true.
    /// </summary>
    public bool CanShowLeaderboardPopups()
    {
        if (profileCanvas.activeInHierarchy || shopCanvas.activeInHierarchy || inviteFriendCanvas.activeInHierarchy ||
            loginCanvas.activeInHierarchy || registerCanvas.activeInHierarchy || leaderboardGameObject.activeInHierarchy)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Looks up scene services by tag. The popup and tooltip order controllers both live on the
    /// object tagged PopupsOrderController.
    /// </summary>
    private void Start()
    {
        changeCanvas = GameObject.FindGameObjectWithTag("ChangeCanvas").GetComponent<ChangeCanvas>();
        popupsOrderController = GameObject.FindGameObjectWithTag("PopupsOrderController").GetComponent<PopupsOrderController>();
        tooltipsOrderController = GameObject.FindGameObjectWithTag("PopupsOrderController").GetComponent<TooltipsOrderController>();
        spriteDownloadController = GameObject.FindGameObjectWithTag("SpriteDownloadController").GetComponent<SpriteDownloadController>();
    }
}
