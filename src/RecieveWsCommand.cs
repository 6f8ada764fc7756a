/*
 * Handles server answers and game events that arrive as LitJson data, turning each into saved
 * player data, cached profile values and calls on scene objects. Guest-creation and login answers
 * choose their path from the active scene: in the main menu they fill the profile cache and the
 * menu and request the profile, and in the game scene they start a tutorial or a reconnect.
 * Matchmaking answers feed the VS screen, whose found-opponent text is stored by
 * PlayRandomRequestAnswer and shown later by EventMatchReadyAnswer. In-game events share
 * PrepareStartGame and InGameRules: EventAllPieceMoveAnswer raises an opponent-animation lock, and
 * EventTurnStart parks itself while that lock is on, otherwise rebuilding the timers, board, pip
 * counts and dice for whichever side owns the turn.
 */
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;
using FlurrySDK;
using System.Collections;
using Dispatcher;
using System;
using System.Timers;
using UnityEngine.Purchasing;
using System.Collections.Generic;

public partial class RecieveWsCommand : MonoBehaviour
{
    /// <summary>
    /// Found by the "StartGame" tag the first time a handler needs it and reused afterwards; each
    /// handler that touches it checks for null first.
    /// </summary>
    PrepareStartGame prepareStartGame;
    /// <summary>
    /// Looked up again by the "InGameRules" tag on every turn-start and dice-roll event rather than
    /// cached across calls.
    /// </summary>
    InGameRules inGameRules;
    /// <summary>
    /// Reassigned from the "MainMenuInfo" tag in the main-menu branches of the guest and login
    /// answers; UpdateMainmenuProfileInfo only looks it up while it is still null.
    /// </summary>
    PrepareMainMenu prepareMainMenu;
    GameObject _updateLeaderBoardObject;
    PrepareProfileCanvas _prepareProfileCanvas;
    RematchController rematchController;
    PrepareInviteFriend prepareInviteFriend;
    TamashaeeVideoAdController tamashaeeVideoAdController;
    /// <summary>
    /// Set from the player name in the guest and login answers and returned by GetClientUsername;
    /// it is null until one of them has run.
    /// </summary>
    string _clientUsername;
    System.Timers.Timer _timer;
    /// <summary>
    /// Raised when a game-scene login arrives while the tutorial is unfinished or replayed from
    /// settings, just before ReconnectInGame is called.
    /// </summary>
    bool _reconnectInTutorial;
    /// <summary>
    /// A null value is part of the LoginPlayerAnswer test that skips reconnecting to a finished
    /// match.
    /// </summary>
    string _matchId;

    /// <summary>
    /// Parses text with JsonMapper and returns the tree, or null when parsing throws; the failure
    /// is printed and sent to GameAnalytics as a critical error, so callers must check for null
    /// before indexing. For example, a truncated message such as {"result": yields null.
    /// </summary>
    public static JsonData StringToJson(string stringJson)
    {
        JsonData tmp = null;
        try
        {
            tmp = JsonMapper.ToObject(stringJson);
        }
        catch (Exception ex)
        {
            DebugPrint.print("Exception stringToJson message = " + ex.Message);
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "StringToJson Exception stringToJson message " + ex.Message);

        }


        return tmp;
    }


    /// <summary>
    /// Acts only when result reads "true" in any letter case; any other value returns with nothing
    /// done. The work runs in a delegate given to Dispatcher.Instance.Invoke, and inside it the
    /// active scene name picks the branch: main menu, game scene, or neither, which has no effect.
    /// In the main menu, a recoveredDevice of "true" is handled as a login and saved with tutorial
    /// flags set; otherwise the guest's profile is shown and saved.
    /// </summary>
    public void CreateGuestAnswer(JsonData jsonData)
    {
        DebugPrint.print("CreateGuestAnswer");
        if (jsonData["result"].ToString().ToLower() == "true")
        {


            Dispatcher.Dispatcher.Instance.Invoke(() =>
            {
                bool isCurrentSecneMainMenu = SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName);
                bool isCurrentSceneGamePlay = SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName);
                // Cleared on every accepted guest answer, whichever scene is active.
                WebSocketTest.SessionStartForAnalytics = false;

                if (isCurrentSecneMainMenu)
                {
                    prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();


                    // The recovered-device path calls LoginPlayerAnswer with the same data, which
                    // checks result again and queues its own delegate for the menu update.
                    if (jsonData["recoveredDevice"].ToString().ToLower().Equals("true"))
                    {
                        // this device is connected to another account.
                        // should login as allocated user
                        LoginPlayerAnswer(jsonData);
                        // also show the welcome canvas
                        prepareMainMenu.HideWelcomeCanvas();
                        // save token
                        BackgammonJsonData backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer = new BackgammonJsonData(jsonData["player"]["id"].ToString(), jsonData["accessToken"].ToString());

                        // Every tutorial flag below is set for the recovered account; on the
                        // iTunes market four more are added, giving the same thirteen flags that
                        // the new-guest iTunes branch sets.
                        backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.FinishedTutorial = true;
                        backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.FinishedHitOpponentMohrehTutorial = true;
                        backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.FinishedHitByOpponentTutorial = true;
                        backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.FinishedEndGameExactPlaceTutorial = true;
                        backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.FinishedEndGameGreaterPlaceTutorial = true;
                        backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.FinishedEndGameLessPlaceTutorial = true;
                        backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.FinishedUndoButtonTutorial = true;
                        backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.MainSceneTutorial = true;
                        backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.FinishedDragForSmallDiceTutorial = true;

                        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
                        {
                            backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.FinishedDragTutorial = true;
                            backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.FinishedNewDragTutorial = true;
                            backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.FinishedTurnTimerTutorial = true;
                            backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer.IncomingMohrehBlockedByOpponent = true;
                        }
                        GameData.SaveJson(backgammonJsonDataForLoginAsAllocatedUserInGuestAnswer);

                    }
                    else
                    {

                        // float.Parse and int.Parse throw on text that is not a number, which
                        // stops the delegate before the market, profile cache or saved data are
                        // touched.
                        string clientUsername = jsonData["player"]["name"].ToString();
                        string levelNumber = jsonData["player"]["levelNumber"].ToString();
                        float levelParameter = float.Parse(jsonData["player"]["levelParameter"].ToString());
                        float maxLevelParameter = float.Parse(jsonData["player"]["maxLevelParameter"].ToString());
                        string coinNumber = jsonData["player"]["coin"].ToString();
                        int avatarId = int.Parse(jsonData["player"]["avatar"].ToString());
                        WebSocketTest.ChangeCurrentMarketFromServer(jsonData["player"]["currentMarket"].ToString());

                        // The cache is filled only while empty, so the first answer's values stay
                        // and a later guest or login answer never adds the same keys twice; the
                        // play-request answers and UpdateMainmenuProfileInfo read from it. Floats
                        // are stored as text, e.g. 0.5f becomes "0.5".
                        if (ClientProfileInfo.Count == 0)
                        {
                            ClientProfileInfo.Add("username", clientUsername);
                            ClientProfileInfo.Add("levelNumber", levelNumber);
                            ClientProfileInfo.Add("levelParameter", levelParameter + "");
                            ClientProfileInfo.Add("maxLevelParameter", maxLevelParameter + "");
                            ClientProfileInfo.Add("coinNumber", coinNumber);
                            ClientProfileInfo.Add("avatar", jsonData["player"]["avatar"].ToString());
                        }

                        _clientUsername = clientUsername;

                        prepareMainMenu.SetProfileInfoInMainMenu(clientUsername, levelNumber, coinNumber, levelParameter, maxLevelParameter, avatarId);

                        // Turns off the scene-loading display on the object named
                        // ReconnectGameObject once the menu holds the guest's profile.
                        GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>().DisableCurrentScenesLoading();
                        // A new guest's saved data holds only id and accessToken unless the market
                        // is iTunes, in which case every tutorial flag is set before saving.
                        BackgammonJsonData backgammonJsonData = new BackgammonJsonData(jsonData["player"]["id"].ToString(), jsonData["accessToken"].ToString());

                        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
                        {
                            backgammonJsonData.FinishedDragTutorial = true;
                            backgammonJsonData.FinishedEndGameExactPlaceTutorial = true;
                            backgammonJsonData.FinishedEndGameGreaterPlaceTutorial = true;
                            backgammonJsonData.FinishedEndGameLessPlaceTutorial = true;
                            backgammonJsonData.FinishedHitByOpponentTutorial = true;
                            backgammonJsonData.FinishedHitOpponentMohrehTutorial = true;
                            backgammonJsonData.FinishedNewDragTutorial = true;
                            backgammonJsonData.FinishedTurnTimerTutorial = true;
                            backgammonJsonData.FinishedTutorial = true;
                            backgammonJsonData.FinishedUndoButtonTutorial = true;
                            backgammonJsonData.IncomingMohrehBlockedByOpponent = true;
                            backgammonJsonData.MainSceneTutorial = true;
                            backgammonJsonData.FinishedDragForSmallDiceTutorial = true;
                        }
                        GameData.SaveJson(backgammonJsonData);
                        // The profile request goes out after the data is saved; the advertising id
                        // is sent only when DeviceAID is not null.
                        SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
                        if (WebSocketTest.DeviceAID != null)
                            SendWsCommand.SetGoogleAId(WebSocketTest.DeviceAID);


                    }



                }
                else if (isCurrentSceneGamePlay)
                {

                    // In the game scene the identity is saved first, with no tutorial flags set,
                    // and the profile values are cached, but no menu is updated.
                    GameData.SaveJson(new BackgammonJsonData(jsonData["player"]["id"].ToString(), jsonData["accessToken"].ToString()));
                    string clientUsername = jsonData["player"]["name"].ToString();
                    string levelNumber = jsonData["player"]["levelNumber"].ToString();
                    float levelParameter = float.Parse(jsonData["player"]["levelParameter"].ToString());
                    float maxLevelParameter = float.Parse(jsonData["player"]["maxLevelParameter"].ToString());
                    string coinNumber = jsonData["player"]["coin"].ToString();
                    WebSocketTest.ChangeCurrentMarketFromServer(jsonData["player"]["currentMarket"].ToString());

                    if (ClientProfileInfo.Count == 0)
                    {
                        ClientProfileInfo.Add("username", clientUsername);
                        ClientProfileInfo.Add("levelNumber", levelNumber);
                        ClientProfileInfo.Add("levelParameter", levelParameter + "");
                        ClientProfileInfo.Add("maxLevelParameter", maxLevelParameter + "");
                        ClientProfileInfo.Add("coinNumber", coinNumber);
                        ClientProfileInfo.Add("avatar", jsonData["player"]["avatar"].ToString());
                    }

                    _clientUsername = clientUsername;

                    // A tutorial is requested when it is unfinished or replayed from settings. The
                    // argument is "true" (skip) only when the player skipped before and this is
                    // not a settings replay: SkippedTutorial true with AreWeInTutorialInSetting
                    // false sends "true", while a settings replay sends "false".
                    if (!GameData.GetPlayerDataInstance().FinishedTutorial || PrepareMainMenu.AreWeInTutorialInSetting)
                    {
                        // should play tutorial from first of it
                        if (GameData.GetPlayerDataInstance().SkippedTutorial && !PrepareMainMenu.AreWeInTutorialInSetting)
                        {
                            // skip tutorial
                            SendWsCommand.PlayTutorial("true");


                        }
                        else
                        {
                            // not skip tutorial
                            SendWsCommand.PlayTutorial("false");

                        }
                    }
                }

            });
        }
    }
    /// <summary>
    /// Handles a login reply in three ways. A true result is processed by active scene inside a
    /// Dispatcher.Instance.Invoke delegate. A false result whose errorMessage is "Wrong
    /// accessToken" clears the saved data and loads MainScene. Any other reply does nothing. Both
    /// handled paths set WebSocketTest.loginAnswerRecieved.
    /// </summary>
    public void LoginPlayerAnswer(JsonData jsonData)
    {

        if (jsonData["result"].ToString().ToLower() == "true")
        {
            DebugPrint.print("login player successfully");

            Dispatcher.Dispatcher.Instance.Invoke(() =>
            {
                bool isCurrentSecneMainMenu = SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName);
                bool isCurrentSceneGamePlay = SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName);
                DebugPrint.print("checklogin loginAnswerRecieved = true");
                WebSocketTest.loginAnswerRecieved = true;
                WebSocketTest.SessionStartForAnalytics = false;

                if (isCurrentSecneMainMenu)
                {
                    // This is the same profile reading and caching as CreateGuestAnswer's
                    // new-guest path, but GameData.SaveJson is not called here, so the saved data
                    // is left as it was.
                    prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();

                    string clientUsername = jsonData["player"]["name"].ToString();
                    string levelNumber = jsonData["player"]["levelNumber"].ToString();
                    float levelParameter = float.Parse(jsonData["player"]["levelParameter"].ToString());
                    float maxLevelParameter = float.Parse(jsonData["player"]["maxLevelParameter"].ToString());
                    string coinNumber = jsonData["player"]["coin"].ToString();
                    WebSocketTest.ChangeCurrentMarketFromServer(jsonData["player"]["currentMarket"].ToString());
                    int avatarId = int.Parse(jsonData["player"]["avatar"].ToString());

                    if (ClientProfileInfo.Count == 0)
                    {
                        ClientProfileInfo.Add("username", clientUsername);
                        ClientProfileInfo.Add("levelNumber", levelNumber);
                        ClientProfileInfo.Add("levelParameter", levelParameter + "");
                        ClientProfileInfo.Add("maxLevelParameter", maxLevelParameter + "");
                        ClientProfileInfo.Add("coinNumber", coinNumber);
                        ClientProfileInfo.Add("avatar", jsonData["player"]["avatar"].ToString());
                    }

                    _clientUsername = clientUsername;

                    prepareMainMenu.SetProfileInfoInMainMenu(clientUsername, levelNumber, coinNumber, levelParameter, maxLevelParameter, avatarId);

                    SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
                    if (WebSocketTest.DeviceAID != null)
                        SendWsCommand.SetGoogleAId(WebSocketTest.DeviceAID);


                }
                else
                {
                    if (isCurrentSceneGamePlay)
                    {
                        // During an unfinished or settings-replayed tutorial the match state is
                        // not checked: the flag is raised and ReconnectInGame runs straight away.
                        if (!GameData.GetPlayerDataInstance().FinishedTutorial || PrepareMainMenu.AreWeInTutorialInSetting)
                        {
                            _reconnectInTutorial = true;
                            // should play tutorial from first of it
                            ReconnectInGame(jsonData);
                            return;
                        }
                    }
                    if (isCurrentSceneGamePlay)
                    {
                        if (prepareStartGame == null)
                        {
                            prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
                        }
                        // Reconnect is skipped only when there is no match, or the match is over
                        // and _matchId is null, and the after-game menu is already open; then only
                        // the loading display is turned off. A finished match with _matchId null
                        // but the after-game menu closed still reaches ReconnectInGame. isOver is
                        // read only when match is not null.
                        if (jsonData["match"] == null || (jsonData["match"]["isOver"].ToString().ToLower().Equals("true") && _matchId == null))
                        {
                            if (prepareStartGame.IsAfterGameMenuEnable())
                            {
                                GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>().DisableCurrentScenesLoading();
                                return;
                            }



                        }

                        ReconnectInGame(jsonData);

                    }
                }

            });
        }
        else if (jsonData["result"].ToString().ToLower().Equals("false") && jsonData["errorMessage"].ToString().Equals("Wrong accessToken"))
        {
            Dispatcher.Dispatcher.Instance.Invoke(() =>
            {
                WebSocketTest.loginAnswerRecieved = true;

                // Handled as a lost session whatever scene is active: the local save is wiped and
                // the main scene is loaded again.
                GameData.ClearJson();
                GameObject.FindGameObjectWithTag("ChangeScene").GetComponent<ChangeScene>().StartSceneLoading("MainScene");
            });
        }



    }
    /// <summary>
    /// Refreshes the menu from ClientProfileInfo instead of from a server answer, so it needs the
    /// six keys that the guest and login answers write. The stored text is parsed back to float and
    /// int as it was written.
    /// </summary>
    void UpdateMainmenuProfileInfo()
    {
        if (prepareMainMenu == null)
        {
            prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
        }
        string clientUsername = ClientProfileInfo["username"];
        string levelNumber = ClientProfileInfo["levelNumber"];
        float levelParameter = float.Parse(ClientProfileInfo["levelParameter"]);
        float maxLevelParameter = float.Parse(ClientProfileInfo["maxLevelParameter"]);
        string coinNumber = ClientProfileInfo["coinNumber"];
        int avatarId = int.Parse(ClientProfileInfo["avatar"].ToString());

        prepareMainMenu.SetProfileInfoInMainMenu(clientUsername, levelNumber, coinNumber, levelParameter, maxLevelParameter, avatarId);
    }
    public string GetClientUsername()
    {
        return _clientUsername;
    }
    /// <summary>
    /// On success it sets up the VS screen: it clears PopupsOrderController.sessionStart, shows the
    /// player's cached name, level and avatar, stores upperVSText for EventMatchReadyAnswer, hides
    /// loading and calls PrepareForRematch(true). Unlike the login answers, it calls scene objects
    /// directly rather than through the dispatcher.
    /// </summary>
    public void PlayRandomRequestAnswer(JsonData jsonData)
    {

        if (prepareStartGame == null)
        {
            prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
        }

        if (jsonData["result"].ToString().ToLower() == "true")
        {

            PopupsOrderController.sessionStart = false;
            string clientUsername = GetClientUsername();
            string levelNumber = ClientProfileInfo["levelNumber"];
            int avatarId = int.Parse(ClientProfileInfo["avatar"].ToString());
            PrepareMainMenu.VsOpponentFoundMessage = jsonData["upperVSText"].ToString();
            print("PlayRandomRequestAnswer avatarId " + avatarId);
            prepareStartGame.SetClientInfo(clientUsername, levelNumber, avatarId);

            prepareStartGame.DeactiveLoading();


            prepareStartGame.PrepareForRematch(true);

            // userKnowRobotStuff is optional. A LitJson lookup of an absent key throws, which
            // lands in the catch; there the error is printed and, in release builds only, reported
            // to GameAnalytics and Flurry.
            try
            {
                if (jsonData["userKnowRobotStuff"] != null)
                {
                    prepareStartGame.SetVsRobotDescription(jsonData["userKnowRobotStuff"].ToString());
                }
            }
            catch (Exception ex)
            {
                DebugPrint.print(ex.Message);
                if (WebSocketTest.IsRelease)
                {
                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Dispatcher : userKnowRobotStuff does not exist in answer " + ex.Source + " " + ex.Message + " " + ex.StackTrace);
                    Flurry.OnError("Dispatcher : ", ex.Message + " , " + ex.StackTrace, ex.Source);
                }
            }




        }
        else
        {
            // On failure only the errorMessage "No player found" is acted on, by asking
            // WebSocketTest to log in again from the game. A reply without errorMessage throws
            // into the catch and is reported only in release builds.
            try
            {
                if (jsonData["errorMessage"].Equals("No player found"))
                {
                    DebugPrint.print("No player found try to login from LoginInGame()");
                    GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().LoginInGame();
                }
            }
            catch (Exception)
            {
                DebugPrint.print("errorMessage does not exist in answer PlayRandomRequestAnswer");
                if (WebSocketTest.IsRelease)
                {
                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer PlayRandomRequestAnswer");
                    Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer PlayRandomRequestAnswer", "RecieveWsCommand");
                }
            }

        }

    }
    /// <summary>
    /// Same shape as PlayRandomRequestAnswer, but success only clears sessionStart and sets the
    /// player's name, level and avatar; the VS text, loading and rematch calls are not made.
    /// </summary>
    public void PlayTutorialRequestAnswer(JsonData jsonData)
    {

        if (prepareStartGame == null)
        {
            prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();

        }
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {

            DebugPrint.print("PlayTutorialRequestAnswer ");
            PopupsOrderController.sessionStart = false;
            string clientUsername = GetClientUsername();
            string levelNumber = ClientProfileInfo["levelNumber"];
            int avatarId = int.Parse(ClientProfileInfo["avatar"].ToString());

            prepareStartGame.SetClientInfo(clientUsername, levelNumber, avatarId);

        }
        else
        {
            try
            {
                if (jsonData["errorMessage"].Equals("No player found"))
                {
                    DebugPrint.print("No player found try to login from LoginInGame()");
                    GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().LoginInGame();
                }
            }
            catch (Exception)
            {
                DebugPrint.print("errorMessage does not exist in answer PlayTutorialRequestAnswer");
                if (WebSocketTest.IsRelease)
                {
                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer PlayTutorialRequestAnswer");
                    Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer PlayTutorialRequestAnswer", "RecieveWsCommand");
                }
            }

        }


    }
    /// <summary>
    /// A coroutine, so it has to be started with StartCoroutine. After three seconds it hides the
    /// VS canvas, but only if the game scene is still active at that point.
    /// </summary>
    IEnumerator OnTimedEvent()
    {
        yield return new WaitForSeconds(3f);
        if (SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName))
        {
            if (prepareStartGame == null)
            {
                prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
            }

            DebugPrint.print("prepareStartGame.HideVsCanvas()");
            prepareStartGame.HideVsCanvas();

        }

    }

    /// <summary>
    /// Reacts only to the other player's moves, found by comparing the turn player's id with the
    /// saved PlayerId; reports of the client's own moves are ignored. The moves reach
    /// PrepareStartGame even when the list is empty, but the animation lock is raised only when
    /// there is at least one move.
    /// </summary>
    public void EventAllPieceMoveAnswer(JsonData jsonData)
    {
        DebugPrint.print("EventAllPieceMoveAnswer");
        if (prepareStartGame == null)
        {
            prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();

        }
        string turnPlayerId = jsonData["match"]["currentGame"]["turnPlayer"]["id"].ToString();


        if (!GameData.GetPlayerDataInstance().PlayerId.Equals(turnPlayerId))

        {

            JsonData movesToAnimate = jsonData["moves"];
            prepareStartGame.SetOpponentMovesData(movesToAnimate);
            if (movesToAnimate.Count > 0)
            {

                // While this lock is true, EventTurnStart stores its data in
                // lockedEventTurnStartData and returns, so the next turn's board refresh waits for
                // the animation.
                prepareStartGame.lockForOpponentMovesAnimation = true;
                DebugPrint.print("lockForOpponentMovesAnimation = true");

                // The piece id is shifted down by one to index mohrehList: id 5 selects
                // mohrehList[4]. Only the first move's piece has its Animator enabled here.
                int foundMohrehId = int.Parse(movesToAnimate[0]["piece"]["id"].ToString()) - 1;
                DebugPrint.print(" **** mohreh id " + foundMohrehId);
                prepareStartGame.mohrehList[foundMohrehId].GetComponent<Animator>().enabled = true;
            }
            prepareStartGame.HideTurnExtendPopUp();

        }

    }

    /// <summary>
    /// Rebuilds the turn from server state in a fixed order. It decides whose turn it is, resets
    /// the done action and turn number, and starts the right timer. It then redraws the segments,
    /// bar and outside area and sets the pip texts. Last, it either prepares the client's dice and
    /// double button or passes piece control to the opponent's side. It does none of this while an
    /// opponent-move animation holds the lock.
    /// </summary>
    public void EventTurnStart(JsonData jsonData)
    {

        DebugPrint.print("EventTurnStart");
        if (prepareStartGame == null)
        {
            prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();

        }

        if (prepareStartGame.lockForOpponentMovesAnimation)
        {
            DebugPrint.print("Lock ******** EventTurnStart lockForOpponentMovesAnimation " + prepareStartGame.lockForOpponentMovesAnimation);
            prepareStartGame.lockedEventTurnStartData = jsonData;
            return;
        }

        prepareStartGame.HideTurnExtendPopUp();
        // Any turn data stored by an earlier locked call is dropped once a call gets through.
        prepareStartGame.lockedEventTurnStartData = null;



        // NoMove is reset every turn and set again below only when it is the client's turn and
        // preDice carries no moves.
        NoMove = false;
        int turnPieceType = int.Parse(jsonData["match"]["currentGame"]["turnPlayer"]["currentPieceType"].ToString());
        bool isClientTurn = false;

        // isClientTurn is true for a host with piece type 0 or a non-host with type 1. Any other
        // pairing, including types other than 0 or 1, counts as the opponent's turn.
        if (isHost)
        {
            if (turnPieceType == 0)
            {
                isClientTurn = true;
            }
            else
            {
                isClientTurn = false;
            }
        }
        else
        {
            if (turnPieceType == 1)
            {
                isClientTurn = true;
            }
            else
            {
                isClientTurn = false;
            }

        }

        inGameRules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();
        inGameRules.AcceptDoneAction(false);
        int currentTurnNumber = int.Parse(jsonData["match"]["currentGame"]["turnNumber"].ToString());
        inGameRules.TurnNumber = currentTurnNumber;


        if (isClientTurn)
        {
            prepareStartGame.SetTurnTimerAnimationMultiplier(jsonData["match"]["turnTimeOut"].ToString());
            prepareStartGame.ActiveClientTurnTimer();
            prepareStartGame.DeactiveOpponentTurnTimer();
            int movesCount = jsonData["match"]["preDice"]["moves"].Count;
            DebugPrint.print("## movesCount " + movesCount);
            if (movesCount == 0)
            {
                NoMove = true;
            }

            DebugPrint.print("PlayTutorial EventTurnStart");
            // play tutorial here
            if (!GameData.GetPlayerDataInstance().FinishedTutorial || PrepareMainMenu.AreWeInTutorialInSetting)
                GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>().PlayTutorial("client turn start");
        }
        else

        {
            prepareStartGame.SetTurnTimerAnimationMultiplier(jsonData["match"]["turnTimeOut"].ToString());
            prepareStartGame.ActiveOpponentTurnTimer();
            prepareStartGame.DeactiveClientTurnTimer();
        }
        prepareStartGame.PrepareForRematch(false);
        // Segment, bar and outside states are cleared before being rebuilt from this event, so
        // pieces from the previous turn do not remain.
        prepareStartGame.ClearSegmentState();
        prepareStartGame.ClearBarState();
        prepareStartGame.ClearOutsideState();
        prepareStartGame.UpdateSegmentsState(jsonData, isHost);
        prepareStartGame.UpdateCurrentBoardSegments(jsonData, isHost);
        prepareStartGame.UpdateOutsideBar();

        // The two pip counts swap places by role: when isClientHost() is false, pipCount[1] is
        // passed first and pipCount[0] second; otherwise the order is [0] then [1].
        if (!isClientHost())
            prepareStartGame.SetPipTexts(jsonData["match"]["pipCount"][1].ToString(), jsonData["match"]["pipCount"][0].ToString());
        else
            prepareStartGame.SetPipTexts(jsonData["match"]["pipCount"][0].ToString(), jsonData["match"]["pipCount"][1].ToString());



        // If it is the client's turn but a piece is still being moved, control falls to the else
        // branch, which sets IsClientTurn false and calls CorrectMoveAndTouchFunctionForPieces.
        if (isClientTurn && !inGameRules.ClientIsInTheMiddleOfMovingMohreh())
        {
            // client's turn


            PrepareStartGame.IsClientTurn = true;

            inGameRules.HideOpponentDices();
            inGameRules.HideClientDices();

            string canDoubleFromButton;

            // canDouble holds one entry per side: index 0 is read for the host and index 1
            // otherwise.
            if (isHost)
            {
                canDoubleFromButton = jsonData["match"]["currentGame"]["canDouble"][0].ToString().ToLower();
            }
            else
            {
                canDoubleFromButton = jsonData["match"]["currentGame"]["canDouble"][1].ToString().ToLower();
            }
            DebugPrint.print("turnStart canDoubleFromButton " + canDoubleFromButton);
            // All four tests must pass for the double button to appear, so it never shows during
            // an unfinished tutorial or when PlayRandom.RoomId is 1 or lower.
            if (inGameRules.CanMakeItDouble() && canDoubleFromButton.Equals("true") && GameData.GetPlayerDataInstance().FinishedTutorial && PlayRandom.RoomId > 1)
                inGameRules.ShowDoubleButton();

            // Both dice values and the preDice moves are stored before either the roll button
            // appears or RollDiceAction runs.
            int currentTurnDiceOne = int.Parse(jsonData["match"]["preDice"]["values"][0].ToString());
            int currentTurnDiceTwo = int.Parse(jsonData["match"]["preDice"]["values"][1].ToString());
            JsonData currentTurnPreDiceMoves = jsonData["match"]["preDice"]["moves"];
            inGameRules.StoreClientDiceValues(currentTurnDiceOne, currentTurnDiceTwo, currentTurnPreDiceMoves);

            if (!inGameRules.AutoRoll)
            {
                inGameRules.ShowRollDiceButton();
            }
            else
            {
                DebugPrint.print("roll dice EventTurnStart");
                inGameRules.RollDiceAction();
            }
        }
        else
        {
            PrepareStartGame.IsClientTurn = false;
            inGameRules.HideClientDices();

            prepareStartGame.CorrectMoveAndTouchFunctionForPieces(isHost);
        }

        DebugPrint.print("EventTurnStart " + turnPieceType);
    }
    /// <summary>
    /// Goes to MainScene only when result is true and there is no match or the match is over; a
    /// true result with a live match does nothing. A PlayCount of exactly 2 is lowered to 1 and
    /// saved before leaving, and any other count is left unchanged.
    /// </summary>
    public void LeaveQueueAnswer(JsonData jsonData)
    {

        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {
            if (jsonData["match"] == null || jsonData["match"]["isOver"].ToString().ToLower().Equals("true"))
            {
                BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
                if (backgammonJsonData.PlayCount == 2)
                {
                    backgammonJsonData.PlayCount--;
                    GameData.SaveJson(backgammonJsonData);
                }
                GameObject.FindGameObjectWithTag("ChangeScene").GetComponent<ChangeScene>().StartSceneLoading("MainScene");
            }
        }
        else
        {
            try
            {
                if (jsonData["errorMessage"].Equals("No player found"))
                {
                    DebugPrint.print("No player found try to login from LoginInGame()");
                    GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().LoginInGame();
                }
            }
            catch (Exception)
            {
                DebugPrint.print("errorMessage does not exist in answer LeaveQueueAnswer");
                if (WebSocketTest.IsRelease)
                {
                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer LeaveQueueAnswer");
                    Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer LeaveQueueAnswer", "RecieveWsCommand");
                }
            }

        }

    }
    /// <summary>
    /// Mirrors the client's dice handling for the other player: it records the turn number, stores
    /// the two preDice values as the opponent's dice and plays the opponent's roll.
    /// </summary>
    public void EventDiceRollAnswer(JsonData jsonData, bool isReconnect = false)
    {

        inGameRules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();

        int currentTurnNumber = int.Parse(jsonData["match"]["currentGame"]["turnNumber"].ToString());
        inGameRules.TurnNumber = currentTurnNumber;

        int currentTurnDiceOne = int.Parse(jsonData["match"]["preDice"]["values"][0].ToString());
        int currentTurnDiceTwo = int.Parse(jsonData["match"]["preDice"]["values"][1].ToString());

        inGameRules.StoreOpponentDiceValues(currentTurnDiceOne, currentTurnDiceTwo);
        inGameRules.RollDiceOpponent();
    }


    /// <summary>
    /// Hides the VS cancel button and shows the found status with the text PlayRandomRequestAnswer
    /// stored from upperVSText; if that answer has not run, whatever VsOpponentFoundMessage already
    /// held is shown.
    /// </summary>
    public void EventMatchReadyAnswer(JsonData jsonData)
    {


        if (prepareStartGame == null)
        {
            prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();

        }
        prepareStartGame.HideVsCancelButton();
        prepareStartGame.SetVsStatusImageToFound(PrepareMainMenu.VsOpponentFoundMessage);
    }

}
