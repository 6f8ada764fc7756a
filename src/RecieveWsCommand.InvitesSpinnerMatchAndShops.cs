/*
 * Handles server replies, parsed into LitJson objects, for invites, the step-by-step video ad, the
 * spinner, reconnecting and moving during a match, the coin, avatar and sticker shops, and
 * doubling. Most handlers look up the scene component they drive by tag, compare the lowercased
 * "result" text with "true", copy the payload into parallel string, int or bool arrays, and pass
 * those arrays to that component's setup methods. Several failure branches read "errorMessage"
 * inside a try block. A failed read there only logs and, when WebSocketTest.IsRelease is set,
 * reports a critical error to GameAnalytics and Flurry. GetShopPackagesAnswer passes its own
 * payload on to the avatar and sticker handlers. The match handlers send board state back through
 * EventMatchStartAnswer and EventMatchOverAnswer.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using System;

public partial class RecieveWsCommand: MonoBehaviour
{
    /// <summary>
    /// Fills the invite-friend screen from one reply. Nothing past the component lookup runs unless
    /// result, lowercased, equals "true", so "True" and "TRUE" both pass.
    /// </summary>
    public void getInvitation(JsonData jsonData)
    {
        // The component is fetched by the InviteFriend tag on every call, before the result check.
        // If the active scene has no object with that tag, GetComponent runs on null and throws
        // before any UI is touched.
        prepareInviteFriend = GameObject.FindGameObjectWithTag("InviteFriend").GetComponent<PrepareInviteFriend>();
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {
            // Four parallel arrays, one slot per invitePrizes entry. Each entry is a JSON array
            // whose positions 0 to 3 hold the empty-reward number, the reward number, the bug-icon
            // source and the icon source. An empty invitePrizes list gives zero-length arrays and
            // the loop does not run.
            string[] inviteFriendCoinEmptyRewardNumbers = new string[jsonData["invitePrizes"].Count];
            string[] inviteFriendCoinRewardNumbers = new string[jsonData["invitePrizes"].Count];
            string[] inviteFriendProgressStatusBugIconsSrc = new string[jsonData["invitePrizes"].Count];
            string[] inviteFriendProgressStatusIconsSrc = new string[jsonData["invitePrizes"].Count];
            for (int i = 0; i < jsonData["invitePrizes"].Count; i++)
            {
                inviteFriendCoinEmptyRewardNumbers[i] = jsonData["invitePrizes"][i][0].ToString();
                inviteFriendCoinRewardNumbers[i] = jsonData["invitePrizes"][i][1].ToString();
                inviteFriendProgressStatusBugIconsSrc[i] = jsonData["invitePrizes"][i][2].ToString();
                inviteFriendProgressStatusIconsSrc[i] = jsonData["invitePrizes"][i][3].ToString();
            }
            // The arrays are passed in a different order than they were read: reward numbers come
            // before empty-reward numbers, and icons before bug icons. Index i in every array
            // still refers to the same prize. maxInviteCount must be integer text or int.Parse
            // throws. With maxInviteCount 5 and currentInviteCount 2, the progress call below
            // receives (5, 2).
            prepareInviteFriend.SetInviteFriendUI(jsonData["inviteFriendTitle"].ToString(), jsonData["inviteBottomText"].ToString(), jsonData["inviteCode"].ToString(), inviteFriendCoinRewardNumbers, inviteFriendCoinEmptyRewardNumbers, inviteFriendProgressStatusIconsSrc, inviteFriendProgressStatusBugIconsSrc, int.Parse(jsonData["maxInviteCount"].ToString()), jsonData["unit"].ToString());
            prepareInviteFriend.SetInviteShareMessage(jsonData["shareText"].ToString());
            // The two button-state methods receive the raw flag text, not a parsed bool, so
            // PrepareInviteFriend decides how the text is interpreted.
            prepareInviteFriend.ChangeInviteButtonState(jsonData["enableInviteFriendButton"].ToString());
            prepareInviteFriend.ChangeEnterInviteCodeButtonState(jsonData["invited"].ToString());
            prepareInviteFriend.SetInviteFriendProgressStatus(int.Parse(jsonData["maxInviteCount"].ToString()), int.Parse(jsonData["currentInviteCount"].ToString()));

            // The enter-code popup text is set only when invited is "false". The same invited
            // value also went to the enter-code button state just above.
            if (jsonData["invited"].ToString().ToLower().Equals("false"))
            {
                prepareInviteFriend.SetEnterInviteCodePopupUI(jsonData["enterInviteCodePopupTitle"].ToString());
            }

            // showNotif and tooltip are checked independently, so one reply can both set up the
            // accepted-invite popup and add the tooltip.
            if (jsonData["showNotif"].ToString().ToLower().Equals("true"))
            {
                prepareInviteFriend.SetAcceptInvitePopupUI(jsonData["popupText1"].ToString(), jsonData["popupText2"].ToString(), jsonData["currentInviteCount"].ToString(), jsonData["inviteReward"].ToString());
            }


            if (jsonData["tooltip"].ToString().ToLower().Equals("true"))
            {
                prepareInviteFriend.AddInviteTooltip();
            }
        }
    }

    /// <summary>
    /// Sets up the daily coin popup and then the step-by-step video ad popup from one reply. The
    /// controller is fetched by the StepByStepVideoAd tag before the result check.
    /// </summary>
    public void GetAdWatch(JsonData jsonData)
    {
        tamashaeeVideoAdController = GameObject.FindGameObjectWithTag("StepByStepVideoAd").GetComponent<TamashaeeVideoAdController>();
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {
            string dailyPopupTitle = jsonData["dailyTitle"].ToString();
            string dailyPopupDescription = jsonData["dailyText"].ToString();
            string dailyPopupCoinNumber = jsonData["dailyReward"].ToString();
            string dailyPopupCoinNumber_2X = jsonData["dailyVideoReward"].ToString();
            // Both coin amounts get a plus sign as text. A dailyReward of 50 and a
            // dailyVideoReward of 100 are passed as "+50" and "+100".
            tamashaeeVideoAdController.InitDailyCoinPopup(dailyPopupTitle, dailyPopupDescription, "+" + dailyPopupCoinNumber, "+" + dailyPopupCoinNumber_2X);
            // The new task bar flag is turned on in the saved player data the first time a
            // successful reply arrives. Later replies find it already set and skip the save.
            if (!GameData.GetPlayerDataInstance().IsNewTaskBarEnabled)
            {
                BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
                backgammonJsonData.IsNewTaskBarEnabled = true;
                GameData.SaveJson(backgammonJsonData);
            }
            // Each rewards entry is a two-element array: position 0 is the title-and-time text and
            // position 1 the coin count. Both are stored in parallel arrays in entry order.
            string[] CoinsNumber = new string[jsonData["rewards"].Count];
            string[] TitleAndtime = new string[jsonData["rewards"].Count];
            for (int i = 0; i < jsonData["rewards"].Count; i++)
            { 
                CoinsNumber[i] =  jsonData["rewards"][i][1].ToString();
                TitleAndtime[i] =  jsonData["rewards"][i][0].ToString();
            }

            string StepByStrpAdTextGetReward1 = jsonData["getRewardText1"].ToString();
            string StepByStrpAdTextGetReward2 = jsonData["getRewardText2"].ToString();
            string StepByStrpAdTextGetReward3 = jsonData["getRewardText3"].ToString();
            string StepByStrpAdTextWatchReward1 = jsonData["waitRewardText1"].ToString();
            string StepByStrpAdTextWatchReward2 = jsonData["waitRewardText2"].ToString();
            // watchTimer and resetTimer must be integer text. Otherwise int.Parse throws after the
            // daily popup is already initialised, and the step-by-step popup is never set up.
            int WatchTimer =  int.Parse(jsonData["watchTimer"].ToString());
            int PauseTimer = int.Parse(jsonData["resetTimer"].ToString());
            // These debug lines index rewards 0 to 3 directly, so the reply needs at least four
            // reward entries. With only three, the fourth lookup throws and
            // InitStepByStepVideoAdPopupUI is never reached.
            DebugPrint.print("InitStepByStepVideoAdPopupUI 1 " + jsonData["rewards"][0][1].ToString());
            DebugPrint.print("InitStepByStepVideoAdPopupUI 2 " + jsonData["rewards"][1][1].ToString());
            DebugPrint.print("InitStepByStepVideoAdPopupUI 3 " + jsonData["rewards"][2][1].ToString());
            DebugPrint.print("InitStepByStepVideoAdPopupUI 4 " + jsonData["rewards"][3][1].ToString());
            tamashaeeVideoAdController.InitStepByStepVideoAdPopupUI(StepByStrpAdTextGetReward1, StepByStrpAdTextGetReward2, StepByStrpAdTextGetReward3, StepByStrpAdTextWatchReward1, StepByStrpAdTextWatchReward2, TitleAndtime, CoinsNumber, WatchTimer, PauseTimer);
        }
    }

    /// <summary>
    /// Handles the server's verdict on a typed invite code. Loading is hidden before the result
    /// check, so it clears on both outcomes.
    /// </summary>
    public void VerifyInviteCodeAnswer(JsonData jsonData)
    {
        prepareInviteFriend = GameObject.FindGameObjectWithTag("InviteFriend").GetComponent<PrepareInviteFriend>();
        prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
        prepareMainMenu.HideLoading();
        if (jsonData["result"].ToString().ToLower() == "true")
        {
            prepareInviteFriend.HideEnterInviteCodePopup();
            prepareInviteFriend.ShowInviteCodeSuccessfulPopup(jsonData["reward"].ToString());
            // A correct code is reported to up to three analytics services. GameAnalytics gets it
            // on every success, Firebase only when PrepareMainMenu.CanUseFireBase and
            // WebSocketTest.IsRelease are both set, and Flurry whenever IsRelease is set. The
            // event names differ only in separators: colons for GameAnalytics and the Flurry step
            // value, underscores for Firebase.
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("inviteFriend:enterInviteCode:correct");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent("inviteFriend_enterInviteCode_correct");
            }
            if (WebSocketTest.IsRelease)
            {
#pragma warning disable CS0618 // نوع یا عضو منسوخ شده است
                // Flurry receives the step as a one-entry parameter dictionary under the key
                // "step", with the event name "inviteFriend".
                System.Collections.Generic.Dictionary<string, string> flurryParameters = new System.Collections.Generic.Dictionary<string, string>();
#pragma warning restore CS0618 // نوع یا عضو منسوخ شده است
                flurryParameters.Add("step", "enterInviteCode:correct");
                FlurrySDK.Flurry.LogEvent("inviteFriend", flurryParameters);
            }
        }
        else
        {
            // Any exception thrown while reading errorMessage, or in the calls that follow it,
            // lands in the catch. The catch only logs, so in that case the popup gets no error
            // text and no analytics event is sent.
            try
            {
                if (jsonData["errorMessage"] != null)
                {
                    // The server's error text is shown in the enter-code popup. The wrong-code
                    // event uses the same service gating as the success path.
                    prepareInviteFriend.SetEnterInviteCodeErrorMessage(jsonData["errorMessage"].ToString());
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("inviteFriend:enterInviteCode:incorrect:wrongCode");
                    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                    {
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("inviteFriend_enterInviteCode_incorrect_wrongCode");
                    }
                    if (WebSocketTest.IsRelease)
                    {
#pragma warning disable CS0618 // نوع یا عضو منسوخ شده است
                        System.Collections.Generic.Dictionary<string, string> flurryParameters = new System.Collections.Generic.Dictionary<string, string>();
#pragma warning restore CS0618 // نوع یا عضو منسوخ شده است
                        flurryParameters.Add("step", "enterInviteCode:incorrect:wrongCode");
                        FlurrySDK.Flurry.LogEvent("inviteFriend", flurryParameters);
                    }
                }
            }
            catch (Exception)
            {
                DebugPrint.print("errorMessage does not exist VerifyInviteCodeAnswer");
            }
        }
    }

    /// <summary>
    /// Shows the spinner result. The branch is entered either on a true result or whenever
    /// isFromSecondRollIcon is set, so the second-roll path uses the payload even if result is not
    /// "true".
    /// </summary>
    public void getSpinnerAnswer(JsonData jsonData, bool isFromSecondRollIcon = false)
    {
        prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
        if (jsonData["result"].ToString().ToLower().Equals("true") | isFromSecondRollIcon)
        {
            string[] spinnerNumbers = new string[jsonData["spinner"].Count];
            for (int i = 0; i < jsonData["spinner"].Count; i++)
            {
                spinnerNumbers[i] = jsonData["spinner"][i].ToString();
            }
            // playerSpinner and playerSecondSpinner are one-based slot numbers; they index
            // spinnerNumbers after subtracting one. With spinner [10, 20, 50, 100] and
            // playerSpinner 3, the shown prize is "50". A value of 0 or one above the list length
            // makes the array index throw.
            int playerSpinnerNumber = int.Parse(jsonData["playerSpinner"].ToString());
            int playerSecondSpinnerNumber = int.Parse(jsonData["playerSecondSpinner"].ToString());

            // Slot values are applied first. Then either the two-result spin is shown, or, for the
            // second-roll icon, only the second result.
            prepareMainMenu.SetSpinnerCoinNumbers(spinnerNumbers);
            if (!isFromSecondRollIcon)
            {
                prepareMainMenu.ShowSpinner(playerSpinnerNumber, playerSecondSpinnerNumber, spinnerNumbers[playerSpinnerNumber - 1], spinnerNumbers[playerSecondSpinnerNumber - 1]);
            }
            else
            {
                prepareMainMenu.ShowSpinnerForSecondRoll(playerSecondSpinnerNumber, spinnerNumbers[playerSecondSpinnerNumber - 1]);
            }
        }
        else
        {
            try
            {
                // The errorMessage node is compared with "No player found". On a match, a new
                // login is requested through the component on the object tagged WebSocket; any
                // other message leads to no action.
                if (jsonData["errorMessage"].Equals("No player found"))
                {
                    DebugPrint.print("No player found try to login from LoginInGame()");
                    GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().LoginInGame();
                }
            }
            catch (Exception)
            {
                // Reaching the catch means reading errorMessage failed. The failure is logged and,
                // when IsRelease is set, reported as a critical error to GameAnalytics and Flurry.
                DebugPrint.print("errorMessage does not exist in answer getSpinnerAnswer");
                if (WebSocketTest.IsRelease)
                {
                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer getSpinnerAnswer");
                    FlurrySDK.Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer getSpinnerAnswer", "RecieveWsCommand");
                }
            }
        }
    }

    /// <summary>
    /// Brings the scene in line with the match state the server reports after a reconnect. The
    /// StartGame and RematchController components are cached in fields and fetched by tag only
    /// while those fields are still null.
    /// </summary>
    public void ReconnectInGame(JsonData jsonData)
    {
        string currentSceneName = SceneManager.GetActiveScene().name;
        if (prepareStartGame == null)
        {
            prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
        }
        if (rematchController == null)
        {
            rematchController = GameObject.FindGameObjectWithTag("RematchController").GetComponent<RematchController>();
        }
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {
            // && binds tighter than ||, so this reads: (no match, or the match is over and
            // _matchId is null) and the versus canvas is showing. When that holds, a random match
            // is requested again and the opponent-not-found popup is hidden.
            if ((jsonData["match"] == null || jsonData["match"]["isOver"].ToString().ToLower().Equals("true") && _matchId == null) && prepareStartGame.VsCanvasIsEnable())
            {
                GameObject.FindGameObjectWithTag("PlayRandom").GetComponent<PlayRandom>().RequestPlayRandom(false);
                prepareStartGame.HideOpponentNotFoundPopup();
            }
            else if (jsonData["match"] != null)
            {
                // A match that is neither over nor started while the after-game menu is up is
                // handled as a rematch. The menu and rematch popups are cleared, the scene is
                // prepared with PrepareForRematch(true), and the versus canvas is shown.
                if (jsonData["match"]["isOver"].ToString().ToLower().Equals("false") && jsonData["match"]["isStarted"].ToString().ToLower().Equals("false") && prepareStartGame.IsAfterGameMenuEnable())
                {

                    prepareStartGame.DisableAfterGameMenu();
                    rematchController.HideAllRematchPopups();
                    prepareStartGame.PrepareForRematch(true);
                    prepareStartGame.ShowVsCanvas();

                }
                else if (jsonData["match"]["isOver"].ToString().ToLower().Equals("false") && jsonData["match"]["isStarted"].ToString().ToLower().Equals("true") && prepareStartGame.IsAfterGameMenuEnable())
                {

                    // Same clean-up as the branch above, for a rematch that has already started;
                    // the running game is then rebuilt by EventMatchStartAnswer with both flags
                    // false.
                    prepareStartGame.DisableAfterGameMenu();
                    rematchController.HideAllRematchPopups();
                    prepareStartGame.PrepareForRematch(true);
                    EventMatchStartAnswer(jsonData, false, false);

                }
                else if (jsonData["match"]["isOver"].ToString().ToLower().Equals("true"))
                {
                    // A finished match goes to EventMatchOverAnswer. Its second argument is true
                    // only when no local match id is held and the versus canvas is showing, the
                    // same pair the first branch tests.
                    if (_matchId == null && prepareStartGame.VsCanvasIsEnable())
                    {
                        EventMatchOverAnswer(jsonData, true);
                    }
                    else
                    {
                        EventMatchOverAnswer(jsonData, false);
                    }
                }
                else
                {
                    // Any other state is a match in progress. The server's turnNumber is copied
                    // into InGameRules first, then EventMatchStartAnswer redraws the board, with
                    // the second flag true unless the versus canvas is up. While the opponent-move
                    // animation lock is held, the redraw is skipped and only logged.
                    inGameRules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();
                    int turnNumber = int.Parse(jsonData["match"]["currentGame"]["turnNumber"].ToString());
                    inGameRules.TurnNumber = turnNumber;
                    if (prepareStartGame.VsCanvasIsEnable())
                    {
                        EventMatchStartAnswer(jsonData, false, false);
                    }
                    else if (!prepareStartGame.lockForOpponentMovesAnimation)
                    {
                        EventMatchStartAnswer(jsonData, true, false);
                    }
                    else
                    {
                        DebugPrint.print("DONT UPDATE SCENE , OPP ANIM IS PLAYING !");
                    }
                }
            }
            // The current scene's loading is disabled only for a true result, after whichever
            // branch ran. A false result leaves it as it was.
            GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>().DisableCurrentScenesLoading();
        }
    }

    /// <summary>
    /// Confirms leaving a match. A true result disables the reconnect object's scene loading; a
    /// false result goes through the same errorMessage check and critical-error reporting as the
    /// other handlers.
    /// </summary>
    public void LeaveMatch(JsonData jsonData)
    {
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {
            GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>().DisableCurrentScenesLoading();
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
                DebugPrint.print("errorMessage does not exist in answer LeaveMatch");
                if (WebSocketTest.IsRelease)
                {
                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer LeaveMatch");
                    FlurrySDK.Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer LeaveMatch", "RecieveWsCommand");
                }
            }
        }
    }

    /// <summary>
    /// Handles the server's answer to a submitted set of moves. It either accepts the moves, rolls
    /// again, logs in again, or rebuilds the whole board from the reply.
    /// </summary>
    public void MoveAllPieceAnswer(JsonData jsonData)
    {
        inGameRules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();
        DebugPrint.print("MoveAllPieceAnswer");
        // turnNumber stays 0 unless the reply passes the test below and carries a match. A 0 here
        // can never exceed a positive local turn number.
        int turnNumber = 0;
        // The negated test lets every reply through except a false result whose errorMessage,
        // lowercased, is "no player found". Inside, both errorMessage and moveError are read with
        // ToString, so a reply carrying a match must contain both keys.
        if (!(jsonData["result"].ToString().ToLower().Equals("false") && jsonData["errorMessage"].ToString().ToLower().Equals("no player found")))
        {
            if (jsonData["match"] != null)
            {
                turnNumber = int.Parse(jsonData["match"]["currentGame"]["turnNumber"].ToString());

                inGameRules.TurnNumber = turnNumber;
                DebugPrint.print("MoveAllPieceAnswer error message " + jsonData["errorMessage"].ToString().ToLower() + " move error " + jsonData["moveError"].ToString().ToLower());
            }
        }
        int currentTurnNumber = inGameRules.currentTurnNumber;
        DebugPrint.print(" turnNumber " + turnNumber.ToString() + " currentTurnNumber " + currentTurnNumber.ToString());
        // A resync runs when the server is ahead, for example server turn 7 against a local
        // currentTurnNumber of 5. A local 0, the value this method resets to, never triggers it,
        // so a turn already handled cannot resync twice. The tutorial states and a no-player-found
        // message also rule it out.
        if (turnNumber > currentTurnNumber && currentTurnNumber != 0 && GameData.GetPlayerDataInstance().FinishedTutorial && !PrepareMainMenu.AreWeInTutorialInSetting && !jsonData["errorMessage"].ToString().ToLower().Equals("no player found"))
        {
            // The local counter is reset and the pending moves are accepted before the board is
            // rebuilt with both flags true. The rebuild is skipped while the opponent-move
            // animation lock is held.
            inGameRules.currentTurnNumber = 0;
            inGameRules.AcceptDoneAction();
            if (!prepareStartGame.lockForOpponentMovesAnimation)
            {
                DebugPrint.print("MoveAllPieceAnswer CALL EventMatchStartAnswer RECONNECT = TRUE");
                EventMatchStartAnswer(jsonData, true, true);
            }
            else
            {
                DebugPrint.print("DONT UPDATE SCENE , OPP ANIM IS PLAYING !");
            }
        }
        else
        {
            // Every path through this branch resets currentTurnNumber to 0 first, so the next
            // answer is compared against a fresh value.
            inGameRules.currentTurnNumber = 0;
            DebugPrint.print(" MoveAllPieceAnswer");
            if (jsonData["result"].ToString().ToLower().Equals("true"))
            {
                inGameRules.AcceptDoneAction();
                DebugPrint.print(" 1 MoveAllPieceAnswer AcceptDoneAction");
            }
            else if (jsonData["result"].ToString().ToLower().Equals("false") && jsonData["moveError"].ToString().ToLower().Equals("dice"))
            {
                // A false result with moveError "dice" sends a new dice roll request instead of
                // accepting the moves.
                SendWsCommand.RollDice();
                DebugPrint.print(" 2 MoveAllPieceAnswer RollDice");
            }
            else if (jsonData["result"].ToString().ToLower().Equals("false") && jsonData["errorMessage"].ToString().ToLower().Equals("no player found"))
            {
                DebugPrint.print("3 MoveAllPieceAnswer error NO PLAYER FOUND dont accept users moves try again ");
                // For a no-player-found failure the moves are not accepted. The stored player id
                // and access token are sent again with a login request whose store argument
                // depends on WebSocketTest.CurrentMarketName. Some branches pass a literal string
                // and others pass the market-name constant itself. A market name matching none of
                // the eight branches sends nothing.
                BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
                string playerId = backgammonJsonData.PlayerId;
                string accessToken = backgammonJsonData.AccessToken;
                if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName))
                {
                    SendWsCommand.LoginPlayer(playerId, accessToken, "cafebazaar", null);
                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName))
                {
                    SendWsCommand.LoginPlayer(playerId, accessToken, "google", null);
                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
                {
                    SendWsCommand.LoginPlayer(playerId, accessToken, WebSocketTest.GlobalGooglePlayMarketName, null);
                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
                {
                    SendWsCommand.LoginPlayer(playerId, accessToken, "myket", null);
                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName))
                {
                    SendWsCommand.LoginPlayer(playerId, accessToken, "noBazaar", null);
                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
                {
                    SendWsCommand.LoginPlayer(playerId, accessToken, "itunes", null);
                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName))
                {
                    SendWsCommand.LoginPlayer(playerId, accessToken, WebSocketTest.ItunesFarsiMarketName, null);
                }
                else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName))
                {
                    SendWsCommand.LoginPlayer(playerId, accessToken,  WebSocketTest.NoBazaarGoogleMarketName, null);
                }

            }
            else if (jsonData["result"].ToString().ToLower().Equals("false") && jsonData["errorMessage"].ToString().ToLower().Equals("match is over or not exists"))
            {
                // "match is over or not exists" still accepts the pending moves, without any board
                // rebuild.
                inGameRules.AcceptDoneAction();

            }
            else
            {
                // Any other failure also resets the counter and accepts the moves. Only the two
                // invalid-move messages, matched as substrings of the lowercased text, then
                // rebuild the board from the reply, again skipped while the opponent animation
                // lock is held.
                DebugPrint.print(" 4 MoveAllPieceAnswer FALSE --  in ELSE ERROR :  " + jsonData["errorMessage"].ToString());
                inGameRules.currentTurnNumber = 0;
                inGameRules.AcceptDoneAction();


                if (jsonData["errorMessage"].ToString().ToLower().Contains("requested move is not valid!") || jsonData["errorMessage"].ToString().ToLower().Contains("requested move is not allowed!"))
                {
                    if (!prepareStartGame.lockForOpponentMovesAnimation)
                    {
                        DebugPrint.print("4 MoveAllPieceAnswer CALL EventMatchStartAnswer RECONNECT = TRUE 4");
                        EventMatchStartAnswer(jsonData, true, true);
                    }
                    else
                    {
                        DebugPrint.print("DONT UPDATE SCENE , OPP ANIM IS PLAYING !");
                    }
                }
            }


        }

    }

    /// <summary>
    /// Publishes sticker pack data. ChatPopupController's static pack fields are set on any
    /// successful reply, in any scene. The shop UI and stickersText are updated only on the main
    /// scene.
    /// </summary>
    public void SetStickerShopAnswer(JsonData jsonData, bool fromSticker = false)
    {
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {

            // Loading is hidden only when fromSticker is true; GetShopPackagesAnswer passes false.
            if (fromSticker) GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>().HideLoading();
            bool isOnMainScene = SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName);
            int stickersCount = jsonData["stickers"].Count;
            string[] stickerIds = new string[stickersCount];
            string[][] stickerPrices = new string[stickersCount][];
            string[][] stickerDaysCount = new string[stickersCount][];
            string[] stickerNames = new string[stickersCount];
            string[] stickerBoughts = new string[stickersCount];
            string[] stickerEndTimes = new string[stickersCount];
            string[] stickerOneTimePrice = new string[stickersCount];
            for (int i = 0; i < stickersCount; i++)
            {
                stickerIds[i] = jsonData["stickers"][i]["id"].ToString();
                // Each sticker's price list must hold at least three [days, price] pairs, and only
                // the first three are read. For [[7,100],[30,250],[90,600]], prices become
                // {"100","250","600"} and days {"7","30","90"}, index-aligned.
                stickerPrices[i] = new string[3];
                stickerPrices[i][0] = jsonData["stickers"][i]["price"][0][1].ToString();
                stickerPrices[i][1] = jsonData["stickers"][i]["price"][1][1].ToString();
                stickerPrices[i][2] = jsonData["stickers"][i]["price"][2][1].ToString();
                stickerOneTimePrice[i] = jsonData["stickers"][i]["oneTimePrice"].ToString();
                stickerDaysCount[i] = new string[3];
                stickerDaysCount[i][0] = jsonData["stickers"][i]["price"][0][0].ToString();
                stickerDaysCount[i][1] = jsonData["stickers"][i]["price"][1][0].ToString();
                stickerDaysCount[i][2] = jsonData["stickers"][i]["price"][2][0].ToString();
                stickerNames[i] = jsonData["stickers"][i]["name"].ToString();
                stickerBoughts[i] = jsonData["stickers"][i]["bought"].ToString();
                stickerEndTimes[i] = jsonData["stickers"][i]["endTime"].ToString();
            }
            // These assignments replace the previous static arrays wholesale, so anything reading
            // ChatPopupController's pack fields sees this reply even when the shop screen is not
            // loaded.
            ChatPopupController.PackNames = stickerNames;
            ChatPopupController.PackBoughts = stickerBoughts;
            ChatPopupController.PackPrices = stickerPrices;
            ChatPopupController.PackOneTimePrice = stickerOneTimePrice;
            ChatPopupController.PackEndTime = stickerEndTimes;
            ChatPopupController.PackDays = stickerDaysCount;
            if (isOnMainScene)
            {
                JsonData stickersText = jsonData["stickersText"];
                ChatPopupController.StickersTextJsonData = stickersText;
                GameObject.FindGameObjectWithTag("ShopController").GetComponent<PrepareStickerShop>().SetStickerShopData(stickerIds, stickerNames, stickerPrices, stickerOneTimePrice, stickerDaysCount, stickerBoughts, stickerEndTimes, stickersText);
            }
        }
    }
    /// <summary>
    /// Loads avatar shop entries. The main-menu lookup runs before the result check. Entries are
    /// built only while the active scene is the main scene; elsewhere a true reply does nothing
    /// beyond the optional loading hide.
    /// </summary>
    public void SetAvatarShopAnswer(JsonData jsonData, bool fromAvatar = false)
    {
        PrepareMainMenu prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {

            if (fromAvatar) prepareMainMenu.HideLoading();
            if (SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName))
            {
                // Each dynamicAvatars entry fills eleven parallel arrays at the same index.
                // version and backgroundVersion must be integer text, or int.Parse throws in the
                // middle of the loop.
                int count = jsonData["dynamicAvatars"].Count;
                string[] ids = new string[count];
                string[] prices = new string[count];
                string[] used = new string[count];
                string[] locked = new string[count];
                string[] bought = new string[count];
                string[] unlockLevel = new string[count];
                string[] enabled = new string[count];
                string[] filename = new string[count];
                int[] version = new int[count];
                string[] backgroundFile = new string[count];
                int[] backgroundVersion = new int[count];
                for (int i = 0; i < count; i++)
                {
                    ids[i] = jsonData["dynamicAvatars"][i]["id"].ToString();
                    prices[i] = jsonData["dynamicAvatars"][i]["price"].ToString();
                    used[i] = jsonData["dynamicAvatars"][i]["used"].ToString();
                    locked[i] = jsonData["dynamicAvatars"][i]["locked"].ToString();
                    bought[i] = jsonData["dynamicAvatars"][i]["bought"].ToString();
                    unlockLevel[i] = jsonData["dynamicAvatars"][i]["unlockLevel"].ToString();
                    enabled[i] = jsonData["dynamicAvatars"][i]["enabled"].ToString();
                    filename[i] = jsonData["dynamicAvatars"][i]["filename"].ToString();
                    version[i] = int.Parse(jsonData["dynamicAvatars"][i]["version"].ToString());
                    backgroundFile[i] = jsonData["dynamicAvatars"][i]["backgroundFile"].ToString();
                    backgroundVersion[i] = int.Parse(jsonData["dynamicAvatars"][i]["backgroundVersion"].ToString());
                }
                int playerCoinCount = int.Parse(jsonData["playerCoin"].ToString());
                // The argument order differs from the read order: unlockLevel is passed second,
                // before prices.
                GameObject.FindGameObjectWithTag("ShopController").GetComponent<PrepareAvatarShop>().SetAvatarShopData(ids, unlockLevel, prices, used, locked, bought, enabled, filename, version, backgroundFile, backgroundVersion);
            }
        }
    }

    /// <summary>
    /// Builds the coin shop from one reply, then hands the same reply to the avatar and sticker
    /// handlers. A successful packages reply must therefore also carry their fields.
    /// </summary>
    public void GetShopPackagesAnswer(JsonData jsonData)
    {
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {
            bool isOnMainScene = SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName);
            bool isOnGameScene = SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName);
            if (isOnMainScene)
            {
                int count = jsonData["packages"].Count;
                string[] prices = new string[count];
                string[] coins = new string[count];
                string[] products = new string[count];
                for (int i = 0; i < count; i++)
                {
                    prices[i] = jsonData["packages"][i]["price"].ToString();
                    coins[i] = jsonData["packages"][i]["coin"].ToString();
                    products[i] = jsonData["packages"][i]["product"].ToString();
                }
                // Each brandNewPackages entry fills thirteen parallel arrays. Each of the five
                // badge flags is true only when its lowercased text equals "true"; any other
                // value, including "1", gives false.
                int brandNewPackagesCount = jsonData["brandNewPackages"].Count;
                string[] brandNewPackagesTitles = new string[brandNewPackagesCount];
                string[] brandNewPackagesPrices = new string[brandNewPackagesCount];
                string[] brandNewPackagesCoins = new string[brandNewPackagesCount];
                string[] brandNewPackagesProducts = new string[brandNewPackagesCount];
                string[] brandNewPackagesSaleProducts = new string[brandNewPackagesCount];
                string[] brandNewPackagesPriceBeforeDiscount = new string[brandNewPackagesCount];
                bool[] brandNewPackagesPopularBadges = new bool[brandNewPackagesCount];
                bool[] brandNewPackagesBestValueBadges = new bool[brandNewPackagesCount];
                bool[] brandNewPackagesDiscountBadges = new bool[brandNewPackagesCount];
                bool[] brandNewPackagesHasBadgeBadges = new bool[brandNewPackagesCount];
                string[] brandNewPackagesBadgeValue = new string[brandNewPackagesCount];
                string[] brandNewPackagesDiscountEnd = new string[brandNewPackagesCount];
                bool[] brandNewPackagesNoAdBadges = new bool[brandNewPackagesCount];
                DebugPrint.print("brandNewPackagesCount " + brandNewPackagesCount);
                for (int i = 0; i < brandNewPackagesCount; i++)
                {
                    brandNewPackagesPrices[i] = jsonData["brandNewPackages"][i]["price"].ToString();
                    brandNewPackagesTitles[i] = jsonData["brandNewPackages"][i]["title"].ToString();
                    brandNewPackagesCoins[i] = jsonData["brandNewPackages"][i]["coin"].ToString();
                    brandNewPackagesProducts[i] = jsonData["brandNewPackages"][i]["product"].ToString();
                    brandNewPackagesSaleProducts[i] = jsonData["brandNewPackages"][i]["discountProduct"].ToString();
                    brandNewPackagesPriceBeforeDiscount[i] = jsonData["brandNewPackages"][i]["priceBeforeDiscount"].ToString();
                    if (jsonData["brandNewPackages"][i]["popular"].ToString().ToLower().Equals("true"))
                        brandNewPackagesPopularBadges[i] = true;
                    else
                        brandNewPackagesPopularBadges[i] = false;
                    if (jsonData["brandNewPackages"][i]["noAds"].ToString().ToLower().Equals("true"))
                        brandNewPackagesNoAdBadges[i] = true;
                    else
                        brandNewPackagesNoAdBadges[i] = false;
                    if (jsonData["brandNewPackages"][i]["bestValue"].ToString().ToLower().Equals("true"))
                        brandNewPackagesBestValueBadges[i] = true;
                    else
                        brandNewPackagesBestValueBadges[i] = false;
                    if ((jsonData["brandNewPackages"][i]["discount"].ToString().ToLower().Equals("true")))
                        brandNewPackagesDiscountBadges[i] = true;
                    else
                        brandNewPackagesDiscountBadges[i] = false;
                    if ((jsonData["brandNewPackages"][i]["hasBadgeValue"].ToString().ToLower().Equals("true")))
                        brandNewPackagesHasBadgeBadges[i] = true;
                    else
                        brandNewPackagesHasBadgeBadges[i] = false;
                    brandNewPackagesBadgeValue[i] = jsonData["brandNewPackages"][i]["badgeValue"].ToString();
                    brandNewPackagesDiscountEnd[i] = jsonData["brandNewPackages"][i]["discountEnd"].ToString();




                }

                string tipText = jsonData["tipText"].ToString();

                // When the store price dictionary is empty, the currency unit falls back to the
                // localized "shop_currency" text. Otherwise PrepareCoinShop.CurrencyUnit keeps its
                // existing value.
                if (Purchaser.GooglePlayIAPProductPricesDictionary.Count == 0)
                {
                    PrepareCoinShop.CurrencyUnit = LocalizationSystem.instance.GetLocalizedText("shop_currency");
                }
                // Prices are passed before titles, the reverse of the read order. tipText goes
                // last, after the thirteen arrays.
                GameObject.FindGameObjectWithTag("CoinShopInfo").GetComponent<PrepareCoinShop>().SetBrandNewCoinShopItemsInfo(brandNewPackagesPrices, brandNewPackagesTitles, brandNewPackagesCoins, brandNewPackagesProducts, brandNewPackagesSaleProducts, brandNewPackagesPriceBeforeDiscount,
                            brandNewPackagesPopularBadges, brandNewPackagesBestValueBadges, brandNewPackagesDiscountBadges, brandNewPackagesHasBadgeBadges, brandNewPackagesBadgeValue, brandNewPackagesDiscountEnd, brandNewPackagesNoAdBadges,tipText);
                // Both handlers are called with false so neither hides loading. Each repeats its
                // own result check and main-scene test.
                SetAvatarShopAnswer(jsonData,false);
                SetStickerShopAnswer(jsonData,false);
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
                DebugPrint.print("errorMessage does not exist in answer GetShopPackagesAnswer");
                if (WebSocketTest.IsRelease)
                {
                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer GetShopPackagesAnswer");
                    FlurrySDK.Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer GetShopPackagesAnswer", "RecieveWsCommand");
                }
            }
        }
    }


    /// <summary>
    /// A successful purchase requests the profile again, passing the app version and the bundle
    /// version code.
    /// </summary>
    public void PurchasePackageAnswer(JsonData jsonData)
    {
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {
           SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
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
                DebugPrint.print("errorMessage does not exist in answer PurchasePackageAnswer");
                if (WebSocketTest.IsRelease)
                {
                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer PurchasePackageAnswer");
                    FlurrySDK.Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer PurchasePackageAnswer", "RecieveWsCommand");
                }
            }
        }
        // Loading is hidden after either outcome, including when the catch ran.
        GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>().HideLoading();
    }

    /// <summary>
    /// Shows the opponent's double offer. This handler does not check result; it reads
    /// canDoubleAgain and match.currentGame.double directly.
    /// </summary>
    public void EventDoubleRequest(JsonData jsonData)
    {
        DebugPrint.print("EventDoubleRequest");
        bool didNextUserDoubleAGame = false;
        inGameRules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();
        // Only "true", in any casing, enables re-doubling; any other value disables the re-double
        // button.
        if (jsonData["canDoubleAgain"].ToString().ToLower().Equals("true"))
        {
            didNextUserDoubleAGame = true;
        }
        // The roll and double buttons and the double loading are hidden before the popup appears.
        // The popup's dice sprite is then set from the double value, so a reply with double 4
        // passes 4.
        inGameRules.HideRollDiceButton();
        inGameRules.HideDoubleButton();
        inGameRules.HideDoubleLoading();
        inGameRules.ShowDoublePopup();
        int doubleNumber = int.Parse(jsonData["match"]["currentGame"]["double"].ToString());
        inGameRules.ChangeDoublePopupDiceSprite(doubleNumber);
        if (didNextUserDoubleAGame)
        {
            inGameRules.EnableReDoubleButton();
        }
        else
        {
            inGameRules.DisableReDoubleButton();
        }
    }

    /// <summary>
    /// Applies the server's outcome of a double. The double loading is hidden, the double button
    /// gets state 0 and the current double value, and the matchPrize text is handed to
    /// PrepareStartGame.SetUpCoinData.
    /// </summary>
    public void EventDoubleResponse(JsonData jsonData)
    {
        if (prepareStartGame == null)
        {
            prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
        }
        inGameRules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();
        inGameRules.HideDoubleLoading();
        int doubleNumber = int.Parse(jsonData["match"]["currentGame"]["double"].ToString());
        DebugPrint.print(" EventDoubleResponse doubleNumber " + doubleNumber);
        inGameRules.ChangeDoubleButtonState(0, doubleNumber);
        string coinNumber = jsonData["match"]["currentGame"]["matchPrize"].ToString();
        DebugPrint.print("EventDoubleResponse coinNumber " + coinNumber);
        prepareStartGame.SetUpCoinData(coinNumber);
    }

}
