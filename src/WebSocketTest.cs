/*
 * Keeps one long-lived WebSocket connection to the game server for the whole app and routes each
 * incoming server message to the handler that matches its "comm" field. Awake resolves the market
 * string, the time-zone text and the server name; Start records the device id and calls
 * CheckForInitWebSocket, which builds the socket in InitWebSocket, attaches its open, message,
 * error and close handlers and connects. When the socket opens, a once-a-second ping loop starts,
 * and the client either logs in with the stored player id or asks the server for a guest account
 * through CheckUser. Work that touches scenes or GameObjects is posted through
 * Dispatcher.Dispatcher.Instance.Invoke rather than run inside the socket callbacks. Connection
 * state is shared through static fields (ws, CurrentMarketName, _onStartup, loginAnswerRecieved),
 * so every instance and every rebuild of the socket sees the same values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Security;
using System.Threading;
using Dispatcher;
using GameAnalyticsSDK;
using GoogleMobileAds.Api;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms.Impl;
using WebSocketSharp;
using UnityEngine.UI;
using System.Threading.Tasks;
using FlurrySDK;

/// <summary>
/// Only one instance is kept: Awake stores the first one in webSocketTest and destroys the
/// GameObject of any later one, and DontDestroyOnLoad keeps the survivor alive across scene loads.
/// </summary>
public class WebSocketTest : MonoBehaviour
{
    /// <summary>
    /// Overwritten in Awake with whether serverType is Release; when true, InitWebSocket reports a
    /// null socket to GameAnalytics and Flurry.
    /// </summary>
    public static bool IsRelease = true;
    /// <summary>
    /// Build-time market choice set in the inspector; Awake turns it into the CurrentMarketName
    /// string, and a GooglePlay build can end up as GlobalGooglePlay depending on the time zone and
    /// AmIKharej.
    /// </summary>
    public enum MarketNameEnum
    {
        CafeBazaar,
        GooglePlay,
        NoBazaar,
        Myket,
        itunes,
        noBazaarGoogle,
        GlobalGooglePlay
    };
    
    /// <summary>
    /// Null until the first Awake, and Awake only fills it while it is still null, so a value set
    /// earlier, for example by ChangeCurrentMarketFromServer, is kept. LoginAction, CheckUser and
    /// InitWebSocket compare it by value against the *MarketName constants below.
    /// </summary>
    public static string CurrentMarketName = null;
    
    
    /// <summary>
    /// Chooses serverAddress in Awake and decides IsRelease; Local skips serverAddress and connects
    /// to a fixed localhost URL on port 8085.
    /// </summary>
    [SerializeField] private ServerTypeEnum serverType;
        public enum ServerTypeEnum
    {
        Release,
        Debug,
        Eltenex,
        Local
    }
        /// <summary>
        /// Milliseconds that OnClose sleeps before trying to reconnect; the default 2000 is a
        /// two-second pause.
        /// </summary>
        [SerializeField] private int ReconnectDelayTime = 2000;
        public MarketNameEnum MarketName;
    /// <summary>
    /// First surviving instance; used only to detect and destroy duplicates in Awake.
    /// </summary>
    private static WebSocketTest webSocketTest;
    /// <summary>
    /// The one shared socket. RetryConnectWebSocket and a failed reconnect in OnClose set it to
    /// null, and that is what lets CheckForInitWebSocket build a fresh one.
    /// </summary>
    private static WebSocket ws;
    /// <summary>
    /// True until the first successful OnOpen. While true, OnClose shows the error panel instead of
    /// reconnecting, and Awake counts a new session and saves player data.
    /// </summary>
    private static bool _onStartup = true;
    public static string MainSceneName = "MainScene";
    public static string GameSceneName = "GameScene";
    /// <summary>
    /// These are the values CurrentMarketName holds; the strings sent to the server are sometimes
    /// different, e.g. CafeBazaarMarketName "CafeBazaar" is sent as "cafebazaar" and
    /// GooglePlayMarketName as "google", while GlobalGooglePlayMarketName is sent unchanged.
    /// </summary>
    public static string CafeBazaarMarketName = "CafeBazaar";
    public static string GooglePlayMarketName = "GooglePlay";
    public static string NoBazaarMarketName = "NoBazaar";
    public static string MyketMarketName = "myket";
    public static string ItunesMarketName = "itunes";
    public static string ItunesFarsiMarketName = "itunesTorberix";
    public static string NoBazaarGoogleMarketName = "noBazaarGoogle";
    public static string GlobalGooglePlayMarketName = "GlobalGooglePlay";
    /// <summary>
    /// Ad service names; Awake writes one of these into PreferredAdService when the stored value is
    /// null or empty.
    /// </summary>
    public static string TapsellAdServiceName = "tapsell";
    public static string AdiveryAdServiceName = "adivery";
    public static string AdMobAppodealTapsellAdServiceName = "adMob_Appodeal_Tapsell";
    public static string TapsellAppodealAdServiceName = "tapsell_Appodeal";
    public static string AppodealAdServiceName = "appodeal";
    /// <summary>
    /// Middle part of the server host name, set in Awake from serverType; it stays empty for Local,
    /// whose URL does not use it.
    /// </summary>
    private string serverAddress = "";
    private RecieveWsCommand recieveWsCommand;
    /// <summary>
    /// Built in Awake as "hours:minutes" of the local base UTC offset, so daylight saving is
    /// ignored and minutes are not padded: +3:30 gives "3:30", +1:00 gives "1:0", and -4:30 gives
    /// "-4:-30" because both TimeSpan parts carry the sign. It is compared to the literal "3:30" in
    /// Awake and InitWebSocket.
    /// </summary>
    public static string ClientTimeZone;
    /// <summary>
    /// When true, a client whose ClientTimeZone is "3:30" is handled like any other time zone when
    /// choosing the server URL and when a GooglePlay build picks its market.
    /// </summary>
    public bool AmIKharej = false;

    /// <summary>
    /// Returns the shared socket, which may be null while no socket exists or during a rebuild.
    /// </summary>
    public static WebSocket GetWebSocketInstance()
    {
        return ws;
    }

    /// <summary>
    /// Set back to true whenever the app is paused; this class never sets it to false.
    /// </summary>
    public static bool SessionStartForAnalytics = true;
    /// <summary>
    /// This class only ever sets it to false; the retry in CheckLoginRequestAnswerRecieved is
    /// skipped only if the flag turns true during the three-second wait.
    /// </summary>
    public static bool loginAnswerRecieved = false;
    /// <summary>
    /// Login watchdog started by LoginAction: it clears the flag, waits three seconds and, if no
    /// answer was flagged, calls LoginAction again, which in turn starts a fresh watchdog. The
    /// result is a retry about every three seconds while the socket is open and no answer arrives;
    /// once the socket is not open, LoginAction does nothing and the chain stops.
    /// </summary>
    public IEnumerator CheckLoginRequestAnswerRecieved(bool sessionStart = false)
    {
        DebugPrint.print("checklogin CheckLoginRequestAnswerRecieved");
        loginAnswerRecieved = false;
        yield return new WaitForSeconds(3);
        DebugPrint.print("checklogin after WaitForSeconds loginAnswerRecieved " + loginAnswerRecieved);

        if (!loginAnswerRecieved)
        {
            DebugPrint.print("checklogin after WebSocketState.Open loginAnswerRecieved " + loginAnswerRecieved);
            LoginAction(sessionStart);
        }
    }


    
    /// <summary>
    /// Runs an action once the socket is open, checking every half second; the first check happens
    /// only after 0.5 s even if the socket is already open, and the loop never ends while ws stays
    /// null or not open. The action runs at most once.
    /// </summary>
    public IEnumerator SendWebSocketCommandCoroutine(Action action)
    {
        while (true)
        {
           yield return new WaitForSeconds(0.5f);
            if (GetWebSocketInstance() != null)
            {
                DebugPrint.print("SendWebSocketCommandCoroutine " + action.Method.Name);
                if (GetWebSocketInstance().ReadyState == WebSocketState.Open)
                {
                    break;
                }
            }
        }

        action.Invoke();
    }

    /// <summary>
    /// Public entry point for re-sending the login with sessionStart false.
    /// </summary>
    public void LoginInGame()
    {
        DebugPrint.print("checklogin after WebSocketState.Open loginAnswerRecieved " + loginAnswerRecieved);
        LoginAction(false);
    }

    /// <summary>
    /// Set when the app is paused inside the game scene, so that only a resume after such a pause
    /// triggers a login there.
    /// </summary>
    private bool appWasPausedInGameScene;
    /// <summary>
    /// Handle of the running login watchdog, kept so that LoginAction can stop it and only one runs
    /// at a time.
    /// </summary>
    private Coroutine loginAnswerCoroutine;
    /// <summary>
    /// Sends the login request only when the socket exists and is open; otherwise nothing happens.
    /// The previous watchdog is stopped and a new one started before sending, so each login attempt
    /// gets its own three-second window. The player id and access token come from the stored player
    /// data.
    /// </summary>
    public void LoginAction(bool sessionStart)
    {
        if (ws != null && ws.ReadyState == WebSocketState.Open)
        {
            string playerId = GameData.GetPlayerDataInstance().PlayerId;
            var accessToken = GameData.GetPlayerDataInstance().AccessToken;

            if (loginAnswerCoroutine != null)
            {
                StopCoroutine(loginAnswerCoroutine);
                loginAnswerCoroutine = null;
            }
            loginAnswerCoroutine = StartCoroutine(CheckLoginRequestAnswerRecieved(sessionStart));
            // Maps the stored market string to the name the server expects, e.g. "CafeBazaar"
            // becomes "cafebazaar", "NoBazaar" becomes "noBazaar", and GlobalGooglePlay,
            // ItunesFarsi and noBazaarGoogle are sent as is. If CurrentMarketName matches none of
            // these, no login is sent, but the watchdog started above still calls LoginAction
            // again after three seconds.
            if (CurrentMarketName.Equals(CafeBazaarMarketName))
            {
                SendWsCommand.LoginPlayer(playerId, accessToken, SystemInfo.deviceModel, "cafebazaar", sessionStart);
            }
            else if (CurrentMarketName.Equals(GooglePlayMarketName))
            {
                SendWsCommand.LoginPlayer(playerId, accessToken, SystemInfo.deviceModel, "google", sessionStart);
            }
            else if (CurrentMarketName.Equals(GlobalGooglePlayMarketName))
            {
                SendWsCommand.LoginPlayer(playerId, accessToken, SystemInfo.deviceModel, GlobalGooglePlayMarketName, sessionStart);
            }
            else if (CurrentMarketName.Equals(MyketMarketName))
            {
                SendWsCommand.LoginPlayer(playerId, accessToken, SystemInfo.deviceModel, "myket", sessionStart);
            }
            else if (CurrentMarketName.Equals(NoBazaarMarketName))
            {
                SendWsCommand.LoginPlayer(playerId, accessToken, SystemInfo.deviceModel, "noBazaar", sessionStart);
            }
            else if (CurrentMarketName.Equals(ItunesMarketName))
            {
                SendWsCommand.LoginPlayer(playerId, accessToken, SystemInfo.deviceModel, "itunes", sessionStart);
            }
            else if (CurrentMarketName.Equals(ItunesFarsiMarketName))
            {
                SendWsCommand.LoginPlayer(playerId, accessToken, SystemInfo.deviceModel,ItunesFarsiMarketName, sessionStart);
            }
            else if (CurrentMarketName.Equals(NoBazaarGoogleMarketName))
            {
                SendWsCommand.LoginPlayer(playerId, accessToken, SystemInfo.deviceModel, NoBazaarGoogleMarketName, sessionStart);
            }
            
        }
    }

    /// <summary>
    /// Set in Start from SystemInfo.deviceUniqueIdentifier and appended as the ID query value of
    /// every connection URL, so Start must set it before the first InitWebSocket call.
    /// </summary>
    private string deviceId;
    

    /// <summary>
    /// Builds the socket, attaches all handlers and connects. Branches are tried in order: Local;
    /// an itunes build outside "3:30" goes to the "us"-prefixed global host; a "3:30" client with
    /// AmIKharej false, or a CafeBazaar or Myket market, goes to the regional host; all others go
    /// to the "en"-prefixed global host. Example: a GooglePlay build with ClientTimeZone "1:0" and
    /// market GlobalGooglePlay falls through to the last branch.
    /// </summary>
    private void InitWebSocket()
    {       
        if (serverType == ServerTypeEnum.Local)
        {
            ws = new WebSocket("ws://localhost:8085/?ID=" + deviceId);
        }
        else if (MarketName.Equals(MarketNameEnum.itunes) && !ClientTimeZone.Equals("3:30"))
        {
            ws = new WebSocket("wss://us" + serverAddress + ".gameserver-global.example:443/?ID=" + deviceId);
        }
        else if ((ClientTimeZone.Equals("3:30") && AmIKharej == false) || CurrentMarketName.Equals(CafeBazaarMarketName) || CurrentMarketName.Equals(MyketMarketName))
        {
            ws = new WebSocket("wss://" + serverAddress + ".gameserver.example:443/?ID=" + deviceId);
        }
        else
        {
            ws = new WebSocket("wss://en" + serverAddress + ".gameserver-global.example:443/?ID=" + deviceId);
        }
        // For wss URLs, a server certificate is accepted only when the TLS check reports
        // SslPolicyErrors.None; any name or chain error makes the handshake fail.
        if (ws.IsSecure)
        {
            ws.SslConfiguration.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;
        }
    

        if (ws == null)
        {
            if (IsRelease)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "InitWebSocket : ws is null!:");
                Flurry.OnError("InitWebSocket : ", "ws is null!:","WebSocketTest");
            }
        }

        // Each server frame is logged, parsed with RecieveWsCommand.StringToJson and routed by its
        // "comm" string.
        ws.OnMessage += (sender, e) =>
        {
            DebugPrint.print("From srv: " + e.Data.ToString());
            JsonData messageJsonObject = RecieveWsCommand.StringToJson(e.Data);
            
            if (messageJsonObject == null)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, 
                    "InitWebSocket The message arrived from server is corrupted NULL");
                // An unparseable frame is reported to GameAnalytics and an exception is thrown, so
                // no handler sees that message.
                throw new NullReferenceException("The message arrived from server is corrupted : " + e.Data);
            }
            
            // Mirrors the raw frame into the on-screen log, but only when a GameObject with that
            // name exists in the current scene.
            Dispatcher.Dispatcher.Instance.Invoke(() =>
            {
                if (GameObject.Find("LogOnScreenGameObject") != null)
                {
                    GameObject.Find("LogOnScreenGameObject").GetComponent<LogOnScreen>().SetServerText(e.Data.ToString());
                }
            });
            // Most cases post their handler to the dispatcher and check the active scene only when
            // the posted action runs, so an answer meant for GameScene that arrives while
            // MainScene is active, or the reverse, is silently dropped. Commands with no matching
            // case are ignored.
            switch (messageJsonObject["comm"].ToString())
            {
                // The createGuest and loginPlayer answers are handled directly inside the socket
                // callback, without the dispatcher and without a scene check.
                case "createGuest":
                    recieveWsCommand.CreateGuestAnswer(messageJsonObject);
                    break;
                case "loginPlayer":
                    recieveWsCommand.LoginPlayerAnswer(messageJsonObject);
                    break;
                case "playRandom":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.PlayRandomRequestAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "playTutorial":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.PlayTutorialRequestAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "eventMatchReady":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventMatchReadyAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "eventMatchStart":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventMatchStartAnswer(messageJsonObject, false, false);
                        }
                    });
                    break;
                case "eventDiceRoll":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventDiceRollAnswer(messageJsonObject, false);
                        }
                    });

                    break;
                // movePiece, eventPieceMove, validateMove and reconnect are accepted but do
                // nothing.
                case "movePiece":

                    break;
                case "eventTurnStart":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventTurnStart(messageJsonObject);
                        }
                    });
                    break;
                case "eventAllPieceMove":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventAllPieceMoveAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "eventPieceMove":

                    break;
                case "eventGameOver":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventMatchOverAnswer(messageJsonObject, false);
                        }
                    });
                    break;
                // A turn time-out is handled by the same handler and arguments as eventGameOver.
                case "eventTurnTimeOut":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventMatchOverAnswer(messageJsonObject, false);
                        }
                    });
                    break;
                case "leaveQueue":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.LeaveQueueAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "eventPlayerGainXP":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventPlayerGainXPAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "validateMove":
                    break;
                case "claimFreeOffer":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.ClaimFreeOfferAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "claimNotification":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.ClaimNotificationAnswer(messageJsonObject);
                        }
                    });
                    break;
                // Both purchase answers go to the CheckIABValidate component on the object tagged
                // "IAP", in any scene; that object must exist when the posted action runs.
                case "checkPurchase":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        GameObject.FindGameObjectWithTag("IAP").GetComponent<CheckIABValidate>()
                            .CheckPurchaseAnswer(messageJsonObject);
                    });
                    break;
                case "checkInappPurchase":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        GameObject.FindGameObjectWithTag("IAP").GetComponent<CheckIABValidate>()
                            .CheckPurchaseAnswer(messageJsonObject);
                    });
                    break;
                case "claimReward":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.ClaimRewardAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "getLeaderBoard":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.LeaderboardAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "checkLastOrder":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.CheckLastOrderAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "reconnect":
                    break;
                case "leaveMatch":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.LeaveMatch(messageJsonObject);
                        }
                    });
                    break;
                case "moveAllPiece":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.MoveAllPieceAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "eventPlayerLevelUp":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.EventPlayerLevelUp(messageJsonObject);
                        }
                    });
                    break;
                case "eventDoubleRequest":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventDoubleRequest(messageJsonObject);
                        }
                    });
                    break;
                case "eventDoubleResponse":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventDoubleResponse(messageJsonObject);
                        }
                    });
                    break;
                case "responseDouble":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.ResponseDoubleAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "chatMessage":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.ChatMessageAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "eventChatMessage":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventChatMessage(messageJsonObject);
                        }
                    });
                    break;
                case "skipTutorial":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.SkipTutorialAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "eventTurnExtend":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventTurnExtendAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "rematchRequest":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.RematchRequestAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "rematchResponse":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.RematchResponseAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "eventRematchResponse":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventRematchResponse(messageJsonObject);
                        }
                    });
                    break;
                case "eventRematchRequest":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventRematchRequest(messageJsonObject);
                        }
                    });
                    break;
                case "eventRematchTimeOut":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventRematchTimeOut(messageJsonObject);
                        }
                    });
                    break;
                case "eventOpponentNotFound":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventOpponentNotFound(messageJsonObject);
                        }
                    });
                    break;
                // getProfile, buySticker and startSpecialOffer are handled in whichever scene is
                // active.
                case "getProfile":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        recieveWsCommand.GetProfileAnswer(messageJsonObject);
                    });
                    break;
                case "getSpinner":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.getSpinnerAnswer(messageJsonObject, false);
                        }
                    });
                    break;
                case "changeUsername":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.ChangeNameAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "getVitrin":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.GetVitrinAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "getCompetitionLeaderBoard":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.GetCompetitionLeaderBoardAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "registerPlayer":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.RegisterPlayerAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "verifyEmail":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.VerifyEmailAnswer(messageJsonObject, false);
                        }
                    });
                    break;
                case "googleSignIn":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.GoogleSignInAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "recoverPlayer":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.RecoverPlayerAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "verifyRecoveryEmail":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.VerifyRecoveryEmailAnswer(messageJsonObject, false);
                        }
                    });
                    break;
                case "buyAvatar":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.BuyAvatarAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "useAvatar":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.UseAvatarAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "buySticker":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        recieveWsCommand.BuyStickerAnswer(messageJsonObject);
                    });
                    break;
                case "verifyInvitation":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.VerifyInviteCodeAnswer(messageJsonObject);
                        }
                    });
                    break;
                case "startSpecialOffer":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        recieveWsCommand.StartSpecialOfferAnswer(messageJsonObject);
                    });
                    break;
                case "eventHitAndRun":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == GameSceneName)
                        {
                            recieveWsCommand.EventHitAndRun(messageJsonObject);
                        }
                    });
                    break;
                case "eventMaintenance":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.EventMaintenance(messageJsonObject);
                        }
                    });
                    break;
                case "setState":
                    Dispatcher.Dispatcher.Instance.Invoke(() =>
                    {
                        if (SceneManager.GetActiveScene().name == MainSceneName)
                        {
                            recieveWsCommand.SetLeaderboardStateAnswer(messageJsonObject);
                        }
                    });
                    break;
            }
        };
        

        // Runs on every successful connect, including reconnects. It clears _onStartup, so later
        // closes reconnect instead of showing the error panel, then on the dispatcher starts the
        // ping loop and either logs in again or hands off to CheckUser.
        ws.OnOpen += (sender, e) =>
        {
            DebugPrint.print("WebSocket-> Open:");
            _onStartup = false;
            Dispatcher.Dispatcher.Instance.Invoke(() =>
            {
                DebugPrint.print("start coroutine CheckConnectionAlive");
                // The stored handle keeps a reconnect from starting a second ping loop alongside
                // the first.
                if (lastRoutine == null)
                {
                    lastRoutine = StartCoroutine(CheckConnectionAlive());
                }
                // In the game scene a known player id means a match may be in progress, so only
                // the login is repeated; without an id, or outside the game scene, the loading
                // view is re-enabled and CheckUser decides between logging in and creating a
                // guest.
                if (SceneManager.GetActiveScene().name.Equals(GameSceneName))
                {

                    DebugPrint.print("reconnect onOpen");
                    var playerId = GameData.GetPlayerDataInstance().PlayerId;
                    DebugPrint.print("playerId " + playerId);
                    // Only null is checked here, while CheckUser treats an empty id as missing
                    // too; an empty id still goes to LoginAction.
                    if (playerId != null)
                    {
                        DebugPrint.print("retry login command sent");
                        LoginAction(false);
                    }
                    else
                    {
                        GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>().EnableCurrentScenesLoading();
                        CheckUser();
                    }
                }
                else
                {
                    DebugPrint.print("reconnect onOpen");
                    GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>().EnableCurrentScenesLoading();
                    CheckUser();
                }
            });
        };
        // Errors are only logged; recovery is left to OnClose and to the ping loop.
        ws.OnError += (sender, e) =>
        {
            DebugPrint.print("WebSocket-> Error: " + e.Message);
            DebugPrint.print("Open socket-> OnError: " + ws.ReadyState);
        };

        // After the first successful open, a close is followed by a sleep of ReconnectDelayTime
        // milliseconds on the thread that raised the event and then a new Connect on the same
        // socket. Before any open has succeeded, the close instead makes the error panel visible
        // and clickable through its CanvasGroup.
        ws.OnClose += (sender, e) =>
        {
            //reconnect to server
            DebugPrint.print("WebSocket-> Close-code: " + e.Code);
            DebugPrint.print("WebSocket-> Close-reason: " + e.Reason);
            DebugPrint.print("WebSocket-> Close-Description: " + e);
            if (!_onStartup)
            {
                Thread.Sleep(ReconnectDelayTime);
                try
                {
                    ws.Connect();
                }
                catch (Exception exception)
                {
                    DebugPrint.print(exception.Message);
                    // Only this exact exception message drops the socket and builds a brand-new
                    // one with fresh handlers; any other connect failure is logged and nothing
                    // more happens.
                    if (exception.Message.Equals("A series of reconnecting has failed."))
                    {
                        DebugPrint.print(exception.Message);
                        ws = null;
                        CheckForInitWebSocket();
                    }
                }
            }
            else
            {
                Dispatcher.Dispatcher.Instance.Invoke(() =>
                {
                    DebugPrint.print("showing popup +++");
                    GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>()
                        .EnableCurrentScenesLoading();

                    var gameObj = GameObject.FindGameObjectWithTag("WebSocketError");
                    DebugPrint.print("onClose");
                    gameObj.GetComponent<CanvasGroup>().alpha = 1;
                    gameObj.GetComponent<CanvasGroup>().interactable = true;
                    gameObj.GetComponent<CanvasGroup>().blocksRaycasts = true;
                
                });
            }

        };
        // Connect is the synchronous websocket-sharp call, so it blocks the calling thread,
        // usually the main thread from Start, until the handshake succeeds or fails.
        DebugPrint.print("ws.Connect");
        ws.Connect();
        DebugPrint.print("after ws.Connect");
    }
    

    /// <summary>
    /// Forces a completely new socket by dropping the shared reference and rebuilding; the old
    /// socket is not closed here.
    /// </summary>
    public void RetryConnectWebSocket()
    {
        DebugPrint.print("RetryConnectWebSocket " + ws);
        ws = null;
        CheckForInitWebSocket();
    }
    
    /// <summary>
    /// Reacts to status strings passed in by name. "onConnected" reconnects the existing socket or
    /// builds one if none exists; "onError" and "onConnectError" close an open socket and show the
    /// loading view, and do nothing when ws is null. Any other string is ignored.
    /// </summary>
    public void AnswerFromAndroidWebSocket(string result)
    {
        if (result.Equals("onConnected"))
        {
            DebugPrint.print("retry onConnected");
            if (ws != null)
            {
                DebugPrint.print("retry onConnected ws.Connect()");
                ws.Connect();
            }
            else
            {
                CheckForInitWebSocket();
            }
        }
        else if (result.Equals("onError"))
        {
            if (ws != null)
            {
                DebugPrint.print("retry onError");
                if (ws.ReadyState == WebSocketState.Open)
                {
                    DebugPrint.print("before close 1");
                    // CloseAsync raises OnClose, which after the first open sleeps and connects
                    // again, so this close leads into the normal reconnect path.
                    ws.CloseAsync();
                    DebugPrint.print("after close 1");
                }

                GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>()
                    .EnableCurrentScenesLoading();
            }
        }
        else if (result.Equals("onConnectError"))
        {
            if (ws != null)
            {
                DebugPrint.print("retry onConnectError");
                if (ws.ReadyState == WebSocketState.Open)
                {
                    DebugPrint.print("before close 2");
                    ws.CloseAsync();
                    DebugPrint.print("after close 2");
                }
                GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>()
                    .EnableCurrentScenesLoading();
            }
        }
    }
    
    /// <summary>
    /// Called on a thread-pool task by CheckConnectionAlive, since Ping waits for the server's
    /// pong. On a failed ping the close and the loading view are posted to the dispatcher; the
    /// close then triggers OnClose and its reconnect.
    /// </summary>
    private void PingToServer()
    {
        if (ws.Ping() == false)
        {
            Dispatcher.Dispatcher.Instance.Invoke(() =>
            {
                DebugPrint.print("PingToServer onConnectError");
                if (ws.ReadyState == WebSocketState.Open)
                {
                    DebugPrint.print("PingToServer close 2");
                    ws.CloseAsync();
                    DebugPrint.print("PingToServer close 2");
                }

                GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>()
                    .EnableCurrentScenesLoading();
            });
        }
        
    }

    /// <summary>
    /// Handle of the ping loop started in OnOpen; it is only assigned there.
    /// </summary>
    private Coroutine lastRoutine;
    /// <summary>
    /// Every second, while the app is playing, a fire-and-forget ping is started on a task; a slow
    /// ping can overlap the next one. If the shared socket has become null, the loop asks for a new
    /// one and ends.
    /// </summary>
    private IEnumerator CheckConnectionAlive()
    {
        while (true)
        {
            if(ws != null ){
                if (Application.isPlaying) {
                    Task.Run(() =>
                    { 
                        PingToServer();
                    });   
                }
            }
            else
            {
                CheckForInitWebSocket();
                break;
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Closes with status Away (1001). OnClose then follows its usual path, which after the first
    /// open sleeps and connects again.
    /// </summary>
    public void CloseWebSocket()
    {
        if (ws != null)
        {
            ws.Close(CloseStatusCode.Away);
        }
        
    }

    /// <summary>
    /// Chooses between login and guest creation. With a stored, non-empty player id it logs in, or
    /// builds the socket first if none exists (whose OnOpen calls CheckUser again); LoginAction
    /// still sends nothing unless the socket is open. Without player data or without an id it
    /// requests a guest account using the same market-name mapping as LoginAction, and an unmatched
    /// market sends nothing.
    /// </summary>
    public void CheckUser()
    {
        if (GameData.GetPlayerDataInstance() != null)
        {
            if (!Ext.IsNullOrEmpty(GameData.GetPlayerDataInstance().PlayerId))
            {
                if (ws != null)
                {
                    DebugPrint.print("LoginUser");
                    LoginAction(true);
                }
                else
                {
                    InitWebSocket();
                }
            }
            else
            {
                if (CurrentMarketName.Equals(CafeBazaarMarketName))
                {
                    SendWsCommand.CreateGuest(SystemInfo.deviceModel, "cafebazaar");
                }
                else if (CurrentMarketName.Equals(MyketMarketName))
                {
                    SendWsCommand.CreateGuest(SystemInfo.deviceModel, "myket");
                }
                else if (CurrentMarketName.Equals(GooglePlayMarketName))
                {
                    SendWsCommand.CreateGuest(SystemInfo.deviceModel, "google");
                }
                else if (CurrentMarketName.Equals(GlobalGooglePlayMarketName))
                {
                    SendWsCommand.CreateGuest(SystemInfo.deviceModel, GlobalGooglePlayMarketName);
                }
                else if (CurrentMarketName.Equals(NoBazaarMarketName))
                {
                    SendWsCommand.CreateGuest(SystemInfo.deviceModel, "noBazaar");
                }
                else if (CurrentMarketName.Equals(ItunesMarketName))
                {
                    SendWsCommand.CreateGuest(SystemInfo.deviceModel, "itunes");
                }
                else if (CurrentMarketName.Equals(ItunesFarsiMarketName))
                {
                    SendWsCommand.CreateGuest(SystemInfo.deviceModel, ItunesFarsiMarketName);
                }
                else if (CurrentMarketName.Equals(NoBazaarGoogleMarketName))
                {
                    SendWsCommand.CreateGuest(SystemInfo.deviceModel, NoBazaarGoogleMarketName);
                }
            }
        }
        else
        {
            if (CurrentMarketName.Equals(CafeBazaarMarketName))
            {
                SendWsCommand.CreateGuest(SystemInfo.deviceModel, "cafebazaar");
            }
            else if (CurrentMarketName.Equals(MyketMarketName))
            {
                SendWsCommand.CreateGuest(SystemInfo.deviceModel, "myket");
            }
            else if (CurrentMarketName.Equals(GooglePlayMarketName))
            {
                SendWsCommand.CreateGuest(SystemInfo.deviceModel, "google");
            }
            else if (CurrentMarketName.Equals(GlobalGooglePlayMarketName))
            {
                SendWsCommand.CreateGuest(SystemInfo.deviceModel, GlobalGooglePlayMarketName);
            }
            else if (CurrentMarketName.Equals(NoBazaarMarketName))
            {
                SendWsCommand.CreateGuest(SystemInfo.deviceModel, "noBazaar");
            }
            else if (CurrentMarketName.Equals(ItunesMarketName))
            {
                SendWsCommand.CreateGuest(SystemInfo.deviceModel, "itunes");
            }
            else if (CurrentMarketName.Equals(ItunesFarsiMarketName))
            {
                SendWsCommand.CreateGuest(SystemInfo.deviceModel, ItunesFarsiMarketName);
            }
            else if (CurrentMarketName.Equals(NoBazaarGoogleMarketName))
            {
                SendWsCommand.CreateGuest(SystemInfo.deviceModel, NoBazaarGoogleMarketName);
            }
        }
        
    }

    /// <summary>
    /// Reverse of the mapping in LoginAction, used when the server names the market: "google"
    /// becomes GooglePlayMarketName and "cafebazaar" becomes CafeBazaarMarketName. Strings it does
    /// not know, including the itunes names, leave CurrentMarketName unchanged.
    /// </summary>
    public static void ChangeCurrentMarketFromServer(string marketName)
    {
        if (marketName.Equals("cafebazaar"))
        {
            CurrentMarketName = CafeBazaarMarketName;
        }
        else if (marketName.Equals("myket"))
        {
            CurrentMarketName = MyketMarketName;
        }
        else if (marketName.Equals("google"))
        {
            CurrentMarketName = GooglePlayMarketName;
        }
        else if(marketName.Equals("noBazaar"))
        {
            CurrentMarketName = NoBazaarMarketName;
        }
        else if(marketName.Equals("noBazaarGoogle"))
        {
            CurrentMarketName = NoBazaarGoogleMarketName;
        }
        else if(marketName.Equals(GlobalGooglePlayMarketName))
        {
            CurrentMarketName = GlobalGooglePlayMarketName;
        }
    }

    /// <summary>
    /// Advertising id filled in later by the asynchronous request in Start; it stays null until
    /// that callback runs.
    /// </summary>
    public static string DeviceAID;
    /// <summary>
    /// Order matters here: IsRelease and ClientTimeZone must be set before the market is resolved,
    /// because the market choice reads the time zone.
    /// </summary>
    private void Awake()
    {
        IsRelease = serverType.Equals(ServerTypeEnum.Release);
        ClientTimeZone = TimeZoneInfo.Local.BaseUtcOffset.Hours + ":" + TimeZoneInfo.Local.BaseUtcOffset.Minutes; 
        DebugPrint.print("timeZone " + ClientTimeZone);
        var backgammonData = GameData.GetPlayerDataInstance();
        // Resolution order: itunes with "3:30" becomes ItunesFarsi; other itunes builds become
        // itunes; a GooglePlay build outside "3:30", or with AmIKharej true, becomes
        // GlobalGooglePlay; otherwise stored NoBazaar flags win, NoBazaarUser first, before the
        // build's own enum value. Example: GooglePlay build, "3:30", AmIKharej false, no NoBazaar
        // flags gives GooglePlayMarketName.
        if (CurrentMarketName == null)
        {
            if (MarketName == MarketNameEnum.itunes && ClientTimeZone.Equals("3:30"))
            {
                CurrentMarketName = ItunesFarsiMarketName;
            }
            else if (MarketName == MarketNameEnum.itunes)
            {
                CurrentMarketName = ItunesMarketName;
            }
            else if ((!ClientTimeZone.Equals("3:30") || AmIKharej) && MarketName == MarketNameEnum.GooglePlay)
            {
                CurrentMarketName = GlobalGooglePlayMarketName;
            }
            else
            {
                if (backgammonData != null && (backgammonData.NoBazaarUser || backgammonData.NoBazaarGoogleUser))
                {
                    if (backgammonData.NoBazaarUser)
                    {
                        CurrentMarketName = NoBazaarMarketName;
                    }
                    else if (backgammonData.NoBazaarGoogleUser)
                    {
                        CurrentMarketName = NoBazaarGoogleMarketName;
                    }
                }
                else
                {
                    // The enum holds one value, so at most one of these independent checks
                    // matches; with itunes already handled above, none match for that case.
                    if (MarketName == MarketNameEnum.CafeBazaar)
                    {
                        CurrentMarketName = CafeBazaarMarketName;
                    }

                    if (MarketName == MarketNameEnum.GooglePlay)
                    {
                        CurrentMarketName = GooglePlayMarketName;
                    }

                    if (MarketName == MarketNameEnum.Myket)
                    {
                        CurrentMarketName = MyketMarketName;
                    }

                    if (MarketName == MarketNameEnum.GlobalGooglePlay)
                    {
                        CurrentMarketName = GlobalGooglePlayMarketName;
                    }

                    if (MarketName == MarketNameEnum.NoBazaar)
                    {
                        CurrentMarketName = NoBazaarMarketName;
                    }

                    if (MarketName == MarketNameEnum.noBazaarGoogle)
                    {
                        CurrentMarketName = NoBazaarGoogleMarketName;
                    }
                }
            }
        }
        // Runs only while _onStartup is true, i.e. before the first successful connection: the
        // session counter goes up, a default ad service is chosen if none is stored, and the
        // player data is saved.
        if (backgammonData != null)
        {
            DebugPrint.print("PreferredAdService backgammonData != null " + CurrentMarketName);
            if (_onStartup)
            {
                DebugPrint.print("PreferredAdService _onStartup " + backgammonData.PreferredAdService);
                backgammonData.SessionNumber++;
                if (String.IsNullOrEmpty(backgammonData.PreferredAdService))
                {
                        
                    DebugPrint.print("PreferredAdService backgammonData.PreferredAdService == null ");
                    // Default ad service by market: CafeBazaar gets tapsell, GlobalGooglePlay gets
                    // appodeal, and every other market gets adMob_Appodeal_Tapsell.
                    if (CurrentMarketName.Equals(CafeBazaarMarketName))
                    {
                        backgammonData.PreferredAdService = TapsellAdServiceName;
                    }
                    else if (CurrentMarketName.Equals(GlobalGooglePlayMarketName))
                    {
                        DebugPrint.print("just appodeal");
                        backgammonData.PreferredAdService = AppodealAdServiceName;
                    }
                    else
                    {
                        backgammonData.PreferredAdService = AdMobAppodealTapsellAdServiceName;
                    }
                }
                GameData.SaveJson(backgammonData);
            }
        }

        

        if (serverType == ServerTypeEnum.Release)
        {
            serverAddress = "backgammon";
        }
        else if (serverType == ServerTypeEnum.Debug)
        {
            serverAddress = "torberix";
        }
        else if (serverType == ServerTypeEnum.Eltenex)
        {
            serverAddress = "eltenex";
        }

        DontDestroyOnLoad(this);
        // The handler component is added before the duplicate check, so every Awake, including one
        // that is then destroyed, creates its own RecieveWsCommand.
        recieveWsCommand = gameObject.AddComponent<RecieveWsCommand>();
        if (webSocketTest == null)
        {
            webSocketTest = this;
        }
        else
        {
            DebugPrint.print("WebSocketTest Awake destroy");
            Destroy(gameObject);
        }
       
    }
    
    /// <summary>
    /// Builds a socket only when none exists; callers that want a rebuild set ws to null first, as
    /// RetryConnectWebSocket and OnClose do.
    /// </summary>
    public void CheckForInitWebSocket()
    {
        DebugPrint.print("CheckForInitWebSocket");
        if (ws == null)
        {
            InitWebSocket();
        }
    }

    /// <summary>
    /// In the game scene a pause ends the analytics session and remembers it; on resume, login is
    /// repeated only after such a pause and only when no video ad is playing. In other scenes every
    /// resume without a playing ad repeats the login, and every pause ends the session. LoginAction
    /// does nothing if the socket is not open.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
          if (SceneManager.GetActiveScene().name == GameSceneName)
        {
            DebugPrint.print("OnApplicationPause GameSceneName " + pauseStatus);
            if (pauseStatus)
            {
                appWasPausedInGameScene = true;
                SessionStartForAnalytics = true;
                SendWsCommand.EndSession();
            }
            else
            {
                if (appWasPausedInGameScene && !PrepareTapsell.playingVideoAd)
                {
                    LoginAction(false);
                    appWasPausedInGameScene = false;
                }
            }
        }
        else
        {
            DebugPrint.print("OnApplicationPause MainScene " + pauseStatus);
            if (!pauseStatus)
            {
                if (!PrepareTapsell.playingVideoAd)
                {
                    LoginAction(false);
                }
            }
            else
            {
                SessionStartForAnalytics = true;
                SendWsCommand.EndSession();
            }
        }
    }

    /// <summary>
    /// Sends the end-of-session command on quit, as a pause does.
    /// </summary>
    void OnApplicationQuit()
    {
        SendWsCommand.EndSession();
    }

    /// <summary>
    /// deviceId must be set before CheckForInitWebSocket because the connection URL includes it.
    /// The advertising id request is asynchronous and does not hold up the connect.
    /// </summary>
    private void Start()
    {
        deviceId = SystemInfo.deviceUniqueIdentifier;
        Application.RequestAdvertisingIdentifierAsync(
            (string advertisingId, bool trackingEnabled, string error) =>
            {
                DebugPrint.print("advertisingId " + advertisingId + " " + trackingEnabled + " " + error);
                DeviceAID = advertisingId;
                
            }
        );
        CheckForInitWebSocket();
    }
}
