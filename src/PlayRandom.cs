/*
 * Starts a backgammon match for the room in the static RoomId. Start builds the room music table,
 * shows the loading screen and calls RequestPlayRandom. For local rooms, RequestPlayRandom skins
 * the board from Resources through FillRoomResources and then calls PlayRandomAction; for bundle
 * rooms it asks the asset-bundle component to fetch the room first. FillRoomResources also caches
 * the CorrectOutSideSprites and PrepareStartGame components that the tutorial branch of
 * PlayRandomAction writes to, so it must run before that branch. PlayRandomAction either sends a
 * random-match request with analytics events, or skins the tutorial room and sends a tutorial
 * request.
 */
using DG.Tweening;
using GameAnalyticsSDK;
using Assets.SimpleAndroidNotifications;
using Firebase.Analytics;
using FlurrySDK;
using LitJson;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayRandom : MonoBehaviour
{
    /// <summary>
    /// Not assigned in this class; it drives the Resources sprite paths, the music index, the
    /// analytics name and the bundle lookup for a normal match.
    /// </summary>
    public static int RoomId;

    [SerializeField]
    private GameObject VsCanvas;
    [SerializeField]
    private AudioSource VsMusicAudioSource;

    [SerializeField]
    private GameObject LoadingGameObject;

    // for local play
    [SerializeField]
    private Image background;
    [SerializeField]
    private Image board;
    /// <summary>
    /// Must hold at least 15 images, like its white counterpart, because both fill loops write
    /// indices 0 to 14 with one shared sprite.
    /// </summary>
    [SerializeField]
    private Image[] mohrehInBlack;
    [SerializeField]
    private Image[] mohrehInWhite;
    [SerializeField]
    private Image mohrehOutDown;
    [SerializeField]
    private Image mohrehOutUp;
    /// <summary>
    /// Two point-background images that always receive the same sprite.
    /// </summary>
    [SerializeField]
    private Image[] pointBackground;
    [SerializeField]
    private Image smallRightMohreh;
    [SerializeField]
    private Image smallLeftMohreh;

    [SerializeField]
    private AudioSource levelAudioSource;

    /// <summary>
    /// Built in Start with seven localized clips indexed by room id; FillRoomResources reads it, so
    /// Start fills it before calling RequestPlayRandom.
    /// </summary>
    private AudioClip[] levelRoomAudioClips;

    [Header("Tutorial objects")]
    [SerializeField]
    private GameObject TutorialCanvasGameObject;
    [SerializeField]
    private GameObject LoadingVideoGameObject;

    /// <summary>
    /// Raised at the start of every FillRoomResources call and never cleared here, so other code
    /// can tell that a room skin has been applied at least once.
    /// </summary>
    [HideInInspector]
    public bool fillRoomResourcesCalled;

    /// <summary>
    /// Like prepareStartGame, found by tag inside FillRoomResources and null until that method has
    /// run once.
    /// </summary>
    private CorrectOutSideSprites correctOutSideSprites;
    private PrepareStartGame prepareStartGame;

    /// <summary>
    /// Players who finished the tutorial and are not replaying it from settings get a matchmaking
    /// request; everyone else gets the fixed tutorial room skinned from Resources and a tutorial
    /// request.
    /// </summary>
    public void PlayRandomAction(bool isRematch = false)
    {
        DebugPrint.print("playRandom " + RoomId);

        if (GameData.GetPlayerDataInstance().FinishedTutorial && !PrepareMainMenu.AreWeInTutorialInSetting)
        {
            // Advances the saved play counter only from 1 to 2 and from 2 to 3; any other value,
            // including 0 or 3 and above, is left unchanged, so the counter stops at 3.
            if (GameData.GetPlayerDataInstance().PlayCount == 1)
            {
                BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
                backgammonJsonData.PlayCount = 2;
                GameData.SaveJson(backgammonJsonData);
            }
            else if (GameData.GetPlayerDataInstance().PlayCount == 2)
            {
                BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
                backgammonJsonData.PlayCount += 1;
                GameData.SaveJson(backgammonJsonData);
            }

            // Once a real match starts, the two reminders about finishing or skipping the tutorial
            // without playing are withdrawn.
            GameObject.FindGameObjectWithTag("LocalNotification").GetComponent<LocalNotification>().Cancel(LocalNotification.CompeleteTutorialButNotPlayedNotificationId);
            GameObject.FindGameObjectWithTag("LocalNotification").GetComponent<LocalNotification>().Cancel(LocalNotification.SkipTutorialButNotPlayedNotificationId);

            // GameAnalytics always gets the event, Firebase only when enabled in a release build,
            // Flurry in any release build; for room 2 the name is matchStart_ followed by
            // EnglishName[2].
            GameAnalytics.NewDesignEvent("matchStart_" + PrepareMainMenu.EnglishName[RoomId]);
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("matchStart_" + PrepareMainMenu.EnglishName[RoomId]);
            }
            if (WebSocketTest.IsRelease)
            {
                Flurry.LogEvent("matchStart_" + PrepareMainMenu.EnglishName[RoomId]);
            }
            VsCanvas.SetActive(true);
            // A first match sends the room id; a rematch uses the string overload with "true"
            // instead of a room id.
            if (!isRematch)
            {
                SendWsCommand.PlayRandom(RoomId);
            }
            else
            {
                SendWsCommand.PlayRandom("true");
            }
            if (GameData.GetPlayerDataInstance().PlayMusic)
            {
                VsMusicAudioSource.Play();
            }

            // Loading Games Sprite

            LoadingGameObject.SetActive(true);

			// Inside the game scene the loading panel shows the dice image instead of the wifi
			// image, switched through their CanvasGroup alpha.
			var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();

			if (scene.name.Equals(WebSocketTest.GameSceneName))
			{
				LoadingGameObject.transform.Find("WifiImage").GetComponent<CanvasGroup>().alpha = 0;
				LoadingGameObject.transform.Find("DiceImage").GetComponent<CanvasGroup>().alpha = 1;
			}

            // The iTunes market build gets a fixed English loading label; other markets get the
            // localized text with its matching font.
            if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
            {
                RTLTMPro.RTLTextMeshPro loadingText = LoadingGameObject.GetComponentInChildren<RTLTMPro.RTLTextMeshPro>();
                loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_prepare");
                LocalizationSystem.instance.SetLocalizedFont(loadingText);
            }
            else
            {
                LoadingGameObject.GetComponentInChildren<RTLTMPro.RTLTextMeshPro>().text = " Loading ... ";
            }
        }
        else
        {
            // Schedules a reminder 24 hours ahead under the not-completed-tutorial notification
            // id.
            GameObject.FindGameObjectWithTag("LocalNotification").GetComponent<LocalNotification>().ScheduleCustom(LocalNotification.NotCompeleteTutorialNotificationId,  TimeSpan.FromHours(24), "تخته باز", "خیلی راحت می تونی تخته نرد یاد بگیری و از بازی لذت ببری، پس همین حالا شروع کن!");

            // The tutorial skin comes from the fixed tutorial room, not RoomId, and writes into
            // correctOutSideSprites and prepareStartGame, which stay null unless FillRoomResources
            // ran earlier.
            int roomId = PrepareMainMenu.tutorialRoomId;

            board.sprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + roomId + "/board", typeof(Sprite)) as Sprite;

            Sprite mohrehInBlackSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + roomId + "/mohreh in black", typeof(Sprite)) as Sprite;
            Sprite mohrehInWhiteSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + roomId + "/mohreh in white", typeof(Sprite)) as Sprite;

            correctOutSideSprites.WhiteDownSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + roomId + "/mohreh out white down", typeof(Sprite)) as Sprite;
            correctOutSideSprites.WhiteUpSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + roomId + "/mohreh out white up", typeof(Sprite)) as Sprite;
            correctOutSideSprites.BlackDownSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + roomId + "/mohreh out black down", typeof(Sprite)) as Sprite;
            correctOutSideSprites.BlackUpSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + roomId + "/mohreh out black up", typeof(Sprite)) as Sprite;

            prepareStartGame.SmallMohrehInBlackSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + roomId + "/small black mohreh", typeof(Sprite)) as Sprite;
            prepareStartGame.SmallMohrehInWhiteSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + roomId + "/small white mohreh", typeof(Sprite)) as Sprite;

            // sound
            levelAudioSource.clip = levelRoomAudioClips[roomId];
            // filling resources

            for (int i = 0; i < 15; i++)
            {
                mohrehInBlack[i].sprite = mohrehInBlackSprite;
                mohrehInWhite[i].sprite = mohrehInWhiteSprite;
            }

            Sprite pointBackgroundSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + roomId + "/point background", typeof(Sprite)) as Sprite;
            pointBackground[0].sprite = pointBackgroundSprite;
            pointBackground[1].sprite = pointBackgroundSprite;
            DebugPrint.print("send play tutorial");
            // Loading Games Sprite
            LoadingGameObject.SetActive(true);

			var scene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();

			if (scene.name.Equals(WebSocketTest.GameSceneName))
			{
				LoadingGameObject.transform.Find("WifiImage").GetComponent<CanvasGroup>().alpha = 0;
				LoadingGameObject.transform.Find("DiceImage").GetComponent<CanvasGroup>().alpha = 1;
			}

            if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
            {
                RTLTMPro.RTLTextMeshPro loadingText = LoadingGameObject.GetComponentInChildren<RTLTMPro.RTLTextMeshPro>();
                loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_prepare");
                LocalizationSystem.instance.SetLocalizedFont(loadingText);
            }
            else
            {
                LoadingGameObject.GetComponentInChildren<RTLTMPro.RTLTextMeshPro>().text = " Loading ... ";
            }

            // The tutorial canvas and its loading video are shown before the tutorial request is
            // sent.
            TutorialCanvasGameObject.SetActive(true);
            LoadingVideoGameObject.SetActive(true);

            // Sends "true" only for players who skipped the tutorial and are not replaying it from
            // settings; a settings replay always sends "false".
            if (GameData.GetPlayerDataInstance().SkippedTutorial && !PrepareMainMenu.AreWeInTutorialInSetting)
                SendWsCommand.PlayTutorial("true");
            else
                SendWsCommand.PlayTutorial("false");

            // After the tutorial request call, asks the tagged web socket component to check its
            // initialization.
            GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().CheckForInitWebSocket();
        }
    }
    /// <summary>
    /// Local rooms, and any room while the tutorial is opened from settings, are skinned from
    /// Resources and started at once. Bundle rooms only show the versus canvas and pass RoomId's
    /// file address and version to the asset-bundle component with show set; this method does not
    /// call PlayRandomAction for them.
    /// </summary>
    public void RequestPlayRandom(bool isRematch = false)
    {
        DebugPrint.print("RequestPlayRandom RoomId " + RoomId);
        if (!isRoomAssetBundle(RoomId) || PrepareMainMenu.AreWeInTutorialInSetting)
        {
            FillRoomResources();
            PlayRandomAction(isRematch);
        }
        else
        {
            VsCanvas.SetActive(true);
            AssetBundle assetBundle = GameObject.FindGameObjectWithTag("AssetBundle").GetComponent<AssetBundle>();
            DebugPrint.print("RequestPlayRandom assetBundle.GetRoomAssetBundle");
            assetBundle.GetRoomAssetBundle(index: 0, roomId: RoomId, roomName: null, prize: null, entryFee: null, locked: null, unlockLevel: null, englishName: null, remainedTime: 0, isTemporary: false, url: AssetBundle.DynamicRoomsData[RoomId].FileAddress, show: true, version: AssetBundle.DynamicRoomsData[RoomId].Version);
        }
    }
    /// <summary>
    /// Finds the last position of roomId in PrepareMainMenu._roomId and returns the flag at that
    /// position in _isRoomAssetBundle, so the two arrays must be parallel and roomId must be
    /// present. Example: _roomId {0,3,5} with roomId 5 gives index 2 and returns
    /// _isRoomAssetBundle[2].
    /// </summary>
    public bool isRoomAssetBundle(int roomId)
    {
        int index = -1;
        for (int i = 0; i < PrepareMainMenu._roomId.Length; i++)
        {
            if (PrepareMainMenu._roomId[i] == roomId)
                index = i;
        }
        if (PrepareMainMenu._isRoomAssetBundle[index])
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Each argument overrides one room asset; a null argument falls back to the Resources path for
    /// RoomId only when RoomId is a local room. For bundle rooms with a null argument, the board,
    /// outside-checker and small-checker sprites keep their current value, while the checker and
    /// point-background images are still assigned whatever the local variable holds.
    /// </summary>
    public void FillRoomResources(Sprite boardSprite = null, Sprite mohrehInBlackSprite = null, Sprite mohrehInWhiteSprite
        = null, Sprite pointBackgroundSprite = null, Sprite whiteDownSprite = null, Sprite whiteUpSprite = null
        , Sprite blackDownSprite = null, Sprite blackUpSprite = null, Sprite smallMohrehInWhite = null
        , Sprite smallMohrehInBlack = null, AudioClip roomMusicAudioClip = null)
    {
        fillRoomResourcesCalled = true;
        DebugPrint.print("dynamicroom FillRoomResources");
        // Components are looked up by tag on every call, which also caches them for the tutorial
        // branch of PlayRandomAction.
        correctOutSideSprites = GameObject.FindGameObjectWithTag("CorrectOutside").GetComponent<CorrectOutSideSprites>();
        prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
        if (boardSprite == null)
        {
            // local room
            if (!isRoomAssetBundle(RoomId))
            {
                board.sprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + RoomId + "/board", typeof(Sprite)) as Sprite;
            }
        }
        else
        {
            board.sprite = boardSprite;
        }
        if (mohrehInBlackSprite == null && !isRoomAssetBundle(RoomId))
        {
            mohrehInBlackSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + RoomId + "/mohreh in black", typeof(Sprite)) as Sprite;
        }
        if (mohrehInWhiteSprite == null && !isRoomAssetBundle(RoomId))
        {
            mohrehInWhiteSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + RoomId + "/mohreh in white", typeof(Sprite)) as Sprite;
        }

        if (whiteUpSprite == null)
        {
            if (!isRoomAssetBundle(RoomId))
            {
                correctOutSideSprites.WhiteUpSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + RoomId + "/mohreh out white up", typeof(Sprite)) as Sprite;
            }
        }
        else
        {
            correctOutSideSprites.WhiteUpSprite = whiteUpSprite;
        }

        if (whiteDownSprite == null)
        {
            if (!isRoomAssetBundle(RoomId))
            {
                correctOutSideSprites.WhiteDownSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + RoomId + "/mohreh out white down", typeof(Sprite)) as Sprite;
            }
        }
        else
        {
            correctOutSideSprites.WhiteDownSprite = whiteDownSprite;
        }

        if (blackUpSprite == null)
        {
            if (!isRoomAssetBundle(RoomId))
            {
                correctOutSideSprites.BlackUpSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + RoomId + "/mohreh out black up", typeof(Sprite)) as Sprite;
            }
        }
        else
        {
            correctOutSideSprites.BlackUpSprite = blackUpSprite;
        }

        if (blackDownSprite == null)
        {
            if (!isRoomAssetBundle(RoomId))
            {
                correctOutSideSprites.BlackDownSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + RoomId + "/mohreh out black down", typeof(Sprite)) as Sprite;
            }
        }
        else
        {
            correctOutSideSprites.BlackDownSprite = blackDownSprite;
        }

        if (smallMohrehInBlack == null)
        {
            if (!isRoomAssetBundle(RoomId))
            {
                prepareStartGame.SmallMohrehInBlackSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + RoomId + "/small black mohreh", typeof(Sprite)) as Sprite;
            }
        }
        else
        {
            prepareStartGame.SmallMohrehInBlackSprite = smallMohrehInBlack;
        }

        if (smallMohrehInWhite == null)
        {
            if (!isRoomAssetBundle(RoomId))
            {
                prepareStartGame.SmallMohrehInWhiteSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + RoomId + "/small white mohreh", typeof(Sprite)) as Sprite;
            }
        }
        else
        {
            prepareStartGame.SmallMohrehInWhiteSprite = smallMohrehInWhite;
        }

        // sound
        if (roomMusicAudioClip == null)
        {
            // Room music falls back in two steps: the table clip at RoomId when the seven-entry
            // table covers it, otherwise the current clip is kept and only an empty source gets
            // clip 0. Example: RoomId 9 is not below length 7, so a source that already has a clip
            // keeps it and a source with none gets index 0.
            if (levelRoomAudioClips.Length > RoomId)
            {
                levelAudioSource.clip = levelRoomAudioClips[RoomId];
            }
            else if (levelAudioSource.clip == null)
            {
                levelAudioSource.clip = levelRoomAudioClips[0];
            }
        }
        else
        {
            levelAudioSource.clip = roomMusicAudioClip;
        }

        // Gives all 15 checkers of each colour the resolved sprite.
        for (int i = 0; i < 15; i++)
        {
            mohrehInBlack[i].sprite = mohrehInBlackSprite;
            mohrehInWhite[i].sprite = mohrehInWhiteSprite;
        }

        if (pointBackgroundSprite == null && !isRoomAssetBundle(RoomId))
        {
            pointBackgroundSprite = Resources.Load("Sprites/GameScene/Board Game/Rooms/" + RoomId + "/point background", typeof(Sprite)) as Sprite;
        }
        pointBackground[0].sprite = pointBackgroundSprite;
        pointBackground[1].sprite = pointBackgroundSprite;
    }
    // Use this for initialization
    void Start()
    {
        // The loading panel is prepared with the dice image visible and localized text, then shown
        // before any room work starts.
        LoadingGameObject.transform.Find("WifiImage").GetComponent<CanvasGroup>().alpha = 0;
        LoadingGameObject.transform.Find("DiceImage").GetComponent<CanvasGroup>().alpha = 1;
        RTLTMPro.RTLTextMeshPro loadingText = LoadingGameObject.GetComponentInChildren<RTLTMPro.RTLTextMeshPro>();
        loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_prepare");
        LocalizationSystem.instance.SetLocalizedFont(loadingText);

        LoadingGameObject.SetActive(true);

        // The index equals the room id for rooms 0 to 6; FillRoomResources falls back for higher
        // ids.
        levelRoomAudioClips = new AudioClip[7];
        levelRoomAudioClips[0] = LocalizationSystem.instance.GetLocalizedAudioClip("Music/naghshejahan");
        levelRoomAudioClips[1] = LocalizationSystem.instance.GetLocalizedAudioClip("Music/perspolis");
        levelRoomAudioClips[2] = LocalizationSystem.instance.GetLocalizedAudioClip("Music/torkaman");
        levelRoomAudioClips[3] = LocalizationSystem.instance.GetLocalizedAudioClip("Music/fin");
        levelRoomAudioClips[4] = LocalizationSystem.instance.GetLocalizedAudioClip("Music/masule");
        levelRoomAudioClips[5] = LocalizationSystem.instance.GetLocalizedAudioClip("Music/tabriz");
        levelRoomAudioClips[6] = LocalizationSystem.instance.GetLocalizedAudioClip("Music/bandar abbas");

        // Called last so the clip table above exists when FillRoomResources reads it.
        RequestPlayRandom();
    }
}
