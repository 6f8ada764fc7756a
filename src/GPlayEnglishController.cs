/*
 * Adjusts the main scene or the game scene at startup when the market is the global Google Play
 * market, hiding or moving UI according to a restriction mode. Start records whether the active
 * scene is the main scene and takes the mode from the player data when it has one. It then runs
 * the low or the high action. The low action only hides the per-room coin objects and re-centres
 * the room panel. The high action hides most coin, profile and social elements, shows an extra
 * bottom background and re-centres the rooms; in the game scene it hides the versus status, robot
 * text and prize instead.
 */
using System;
using Google.Play.Review;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RTLTMPro;
public class GPlayEnglishController : MonoBehaviour
{
    /// <summary>
    /// Static, so the value is shared by every instance and kept across scene loads; its initial
    /// value matches neither mode below, so Start changes nothing until player data supplies a
    /// mode.
    /// </summary>
    public static string GplayRestrictionMode = "null";
    public static string LowRestrictionMode = "Low";
    public static string HighRestrictionMode = "High";    

    [Header("MainScene resources")]
    [SerializeField] private GameObject UserProfileInfoGameObject;
    [SerializeField] private GameObject SplashEnglishTitleGameObject;
    [SerializeField] private GameObject CoinShopButtonGameObject;
    [SerializeField] private GameObject CoinNumberGameObject;
    [SerializeField] private GameObject CoinNumberBackgroundGameObject;
    [SerializeField] private GameObject EnglishLogoForMainSceneGameObject;
    [SerializeField] private GameObject BackgroundBottomForItunesGameObject;
    [SerializeField] private GameObject ButtonsStrokeGameObject;
    [SerializeField] private GameObject DailyCoinButtonGameObject;
    [SerializeField] private GameObject DailyCoinAnimationGameObject;
    [SerializeField] private GameObject LeaderboardButtonGameObject;
    [SerializeField] private GameObject InviteFriendButtonGameObject;
    [SerializeField] private GameObject SettingButtonGameObject;
    [SerializeField] private GameObject[] RoomEnterCoinGameObjects;
    [SerializeField] private GameObject[] RoomRewardCoinGameObjects;
    [SerializeField] private RectTransform RoomsPanelTransform;
    [SerializeField] private RectTransform RoomsBackLightTransform;
    [SerializeField] private GameObject[] BlankImages;

    [Header("GameScene resources")]
    [SerializeField] private GameObject VsStatusImageGameObject;
    [SerializeField] private GameObject VsRobotDescriptionTextGameObject;
    [SerializeField] private GameObject WinnerPrizeGameObject;
    [SerializeField] private Image VSIconImage;
    [SerializeField] private Sprite VSEnglishIconSprite;
    [SerializeField] private Image DoubleDiceImage;
    [SerializeField] private Sprite DoubleDiceEnglishSprite;
    [SerializeField] private RTLTextMeshPro AutoRollText;
    [SerializeField] private RTLTextMeshPro SettingMusicText;
    [SerializeField] private RTLTextMeshPro SettingSoundEffectText;
    [SerializeField] private RTLTextMeshPro WinnerPrizeText;
    [SerializeField] private Image leaveMatchButtonImage;
    [SerializeField] private Sprite leaveMatchButtonEnglishSprite;
    [SerializeField] private GameObject InGameSettingEnglishTitle;
    [SerializeField] private Image YesButtonRematchPopupImage;
    [SerializeField] private Image NoButtonRematchPopupImage;
    [SerializeField] private Sprite YesButtonSprite;
    [SerializeField] private Sprite NoButtonSprite;
    [SerializeField] private Image RollDiceButtonImage;
    [SerializeField] private Image UndoButtonImage;
    [SerializeField] private Image DoneButtonImage;
    [SerializeField] private Sprite RollDiceEnglishSprite;
    [SerializeField] private Sprite UndoEnglishSprite;
    [SerializeField] private Sprite DoneEnglishSprite;

    /// <summary>
    /// Set only in Start; public methods called before Start see false and take the game-scene
    /// branch.
    /// </summary>
    private bool isMainScene;

    /// <summary>
    /// In the main scene this hides the profile, coin shop, coin count, daily coin, leaderboard,
    /// invite and setting controls, plus the blank images and room coins. In any other scene it
    /// hides only the three versus and prize objects. Every referenced object must be assigned in
    /// the inspector for the branch that runs.
    /// </summary>
    public void DisableElementsInEnglishItunesVersion()
    {
        if (isMainScene)
        {
            ButtonsStrokeGameObject.SetActive(false);
            UserProfileInfoGameObject.SetActive(false);
            CoinShopButtonGameObject.SetActive(false);
            CoinNumberGameObject.SetActive(false);
            CoinNumberBackgroundGameObject.SetActive(false);
            DailyCoinButtonGameObject.SetActive(false);
            DailyCoinAnimationGameObject.SetActive(false);
            LeaderboardButtonGameObject.SetActive(false);
            InviteFriendButtonGameObject.SetActive(false);
            SettingButtonGameObject.SetActive(false);

            for (int i = 0; i < BlankImages.Length; i++)
            {
                BlankImages[i].SetActive(false);
            }

            // The loop bound is the enter-coin array's length and the same index reads the reward
            // array, so the reward array must be at least as long.
            for (int i = 0; i < RoomEnterCoinGameObjects.Length; i++)
            {
                RoomEnterCoinGameObjects[i].SetActive(false);
                RoomRewardCoinGameObjects[i].SetActive(false);
            }
        }
        else
        {
            VsStatusImageGameObject.SetActive(false);
            VsRobotDescriptionTextGameObject.SetActive(false);
            WinnerPrizeGameObject.SetActive(false);
        }


    }

    /// <summary>
    /// Only the main scene has this extra background; in other scenes the call does nothing.
    /// </summary>
    public void EnableAddedElementsToEnglishItunesVersion()
    {
        if (isMainScene)
        {
            BackgroundBottomForItunesGameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Keeps each panel's x position and sets only y, so repeated calls give the same layout.
    /// </summary>
    public void AlignRoomIconsToCenter()
    {
        if (isMainScene)
        {
            RoomsPanelTransform.anchoredPosition = new Vector2(RoomsPanelTransform.anchoredPosition.x, -80.68f);
            RoomsBackLightTransform.anchoredPosition = new Vector2(RoomsBackLightTransform.anchoredPosition.x, -20f);
        }

    }

    /// <summary>
    /// A lighter form of the high action: coin labels on the rooms are hidden and the rooms
    /// re-centred, while profile, shop and social buttons stay visible.
    /// </summary>
    public void LowRestrictionGPlayAction()
    {
        if (isMainScene)
        {
            for (var i = 0; i < RoomEnterCoinGameObjects.Length; i++)
            {
                RoomEnterCoinGameObjects[i].SetActive(false);
                RoomRewardCoinGameObjects[i].SetActive(false);
                
            }
            AlignRoomIconsToCenter();
        }
    }

    /// <summary>
    /// Order matters only for the layout. Hiding runs first, then the added background, then the
    /// room panel moves to its centred y values.
    /// </summary>
    public void HighRestrictionGPlayAction()
    {
        DisableElementsInEnglishItunesVersion();
        EnableAddedElementsToEnglishItunesVersion();
        AlignRoomIconsToCenter();
    }



    private void Start()
    {
        
        // Must run before the actions below, since each of them branches on this flag.
        isMainScene = SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName);
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            if (GameData.GetPlayerDataInstance() != null)
            {
                // A missing player-data mode keeps whatever the static field already holds,
                // possibly a value left by an earlier scene.
                if (GameData.GetPlayerDataInstance().GplayRestrictionMode != null)
                {
                    GplayRestrictionMode = GameData.GetPlayerDataInstance().GplayRestrictionMode;
                }
            }
            // String comparison is exact and case-sensitive, so only the exact values Low or High
            // trigger an action.
            if (GplayRestrictionMode.Equals(LowRestrictionMode))
            {
                LowRestrictionGPlayAction();
            }
            else if (GplayRestrictionMode.Equals(HighRestrictionMode))
            {
                HighRestrictionGPlayAction();
            }
        }
    }
}
