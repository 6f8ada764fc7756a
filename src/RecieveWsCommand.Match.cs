/*
 * Handles the match-related server messages for one client: the start or resume of a match, the
 * end of a match, a level-up, and the room list. EventMatchStartAnswer does several things from
 * one JSON message. It rebuilds the board, sets the turn timers, fills in the player panels and
 * prepares dice and doubling when it is the local player's turn. EventMatchOverAnswer fills the
 * after-game menu, records analytics and marks the tutorial finished. The two share the fields
 * isHost and _matchId, which the start handler sets and the over handler reads. The over handler
 * then clears _matchId, so a match-over message is only accepted after a matching start message,
 * unless it arrives with reconnectInVs. EventPlayerLevelUp and GetRoomDataAnswer are independent
 * and only push parsed values into their popup or menu components.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using System.Linq;
using System.Collections.Generic;
using LitJson;
using RTLTMPro;
using Assets.SimpleAndroidNotifications;
using UnityEngine.Purchasing;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using vexe.DeepCopy;
using DG.Tweening;




public partial class RecieveWsCommand : MonoBehaviour
{
    /// <summary>
    /// Applies a match-start or match-state message to the game scene. isReconnect hides chat setup
    /// and, on the local player's turn, disables piece animators and sends StartTurn.
    /// forceUpdateScene lets a repeated message for the same turn number redraw the scene anyway.
    /// Any missing or non-numeric field read with int.Parse throws and stops the method part-way.
    /// </summary>
    public void EventMatchStartAnswer(JsonData jsonData,bool isReconnect = false,bool forceUpdateScene=false)
    {
        DebugPrint.print("EventMatchStartAnswer");

        // The PrepareStartGame component is looked up by tag only once and then cached in the
        // field for later calls, including EventMatchOverAnswer.
        if(prepareStartGame == null)
        {
            prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
        }
        
        prepareStartGame.DeactiveLoading();
        NoMove = false;
        
        string clientName;
        string clientlevelNumber;
        int clientAvatar;
        
        string opponentName;
        string opponentlevelNumber;
        int opponentAvatar;
       
        bool isClientTurn=false;

        string host = ((jsonData["match"]["host"]["id"]).ToString());
        string currentTurnPlayerId = ((jsonData["match"]["currentGame"]["turnPlayer"]["id"]).ToString());
        // Stores the id of the current game so EventMatchOverAnswer can reject messages for any
        // other game.
        _matchId = ((jsonData["match"]["currentGame"]["id"]).ToString());
        // Lowercased so the later comparison with "true" matches however the server capitalises
        // the boolean.
        string hasMatchRematch = ((jsonData["match"]["rematch"]).ToString().ToLower());
        
        // Chat is enabled only when the server allows it, the market is not the iTunes one, the
        // Google Play restriction mode is not high, and this is not a reconnect. Otherwise chat
        // keeps whatever state it already had.
        if (((jsonData["match"]["chat"]).ToString().ToLower().Equals("true"))
            && (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
            && (!GPlayEnglishController.GplayRestrictionMode.Equals(GPlayEnglishController.HighRestrictionMode))
            && (!isReconnect))
        {
            prepareStartGame.ShowChatButton();
            prepareStartGame.ShowChatToggleInSetting();
            ChatPopupController.ChatIsEnable = true;

        }

        // Index 0 holds the host's extension flag and index 1 the guest's, as the host/guest
        // checks below show.
        string[] opponentTurnTimeExtend = {((jsonData["match"]["timeExtended"][0]).ToString().ToLower()),
            ((jsonData["match"]["timeExtended"][1]).ToString().ToLower())};
        // Unlike prepareStartGame, this component is looked up again on every call rather than
        // reused.
        inGameRules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();
        
        
        int turnNumber=int.Parse(((jsonData["match"]["currentGame"]["turnNumber"]).ToString()));
        inGameRules.TurnNumber = turnNumber;
        
        // The timeout is handed over as the raw string, and the receiving method does its own
        // parsing.
        prepareStartGame.SetTurnTimerAnimationMultiplier(((jsonData["match"]["turnTimeOut"]).ToString()));

        // The local player is host when their stored PlayerId equals the host id in the message.
        // This isHost value also decides how EventMatchOverAnswer reads the end-of-match message.
        if (GameData.GetPlayerDataInstance().PlayerId.Equals(host))
        {
            DebugPrint.print("EventMatchStartAnswer I am Host , Game is starting "+ ((jsonData["match"]["host"]["currentPieceType"]).ToString()));
            isHost = true;           
        }
        else
        {
            DebugPrint.print("EventMatchStartAnswer I am guest , Game is starting" +((jsonData["match"]["guest"]["currentPieceType"]).ToString()));

            isHost = false;
        }

        DebugPrint.print("remainedTurnTime PlayRandom.RoomId " + PlayRandom.RoomId.ToString());

        // Turn timers are left untouched while the tutorial started from settings is running.
        if (!PrepareMainMenu.AreWeInTutorialInSetting)
        {   
            // The server's remaining time is shortened by 3 before it drives the timer, so a
            // remainedTime of 30 starts the local timer at 27.
            int remainedTurnTime = int.Parse(((jsonData["match"]["remainedTime"]).ToString())) - 3;
            string turnStarted = ((jsonData["match"]["currentGame"]["turnStarted"]).ToString());
            JsonData turnTimeExtended = jsonData["match"]["timeExtended"];
        
        
            // If the turn has not started yet, both timers are switched off, because no one is
            // counting down.
            if (turnStarted.ToLower().Equals("true"))
            {
           
                DebugPrint.print("remainedTurnTime " + remainedTurnTime.ToString() + " turnPlayerName " +
                                 ((jsonData["match"]["currentGame"]["turnPlayer"]["name"]).ToString()));
                if (GameData.GetPlayerDataInstance().PlayerId.Equals(currentTurnPlayerId))
                {
                    // Because && binds tighter than ||, this reads as (host and host flag true) or
                    // (guest and guest flag true). In other words, it tests whether the local
                    // player has already used their own time extension.
                    if ((isHost) && (((turnTimeExtended[0]).ToString().ToLower()).Equals("true"))
                        || (!isHost) && ((turnTimeExtended[1]).ToString().ToLower()).Equals("true"))
                    // 1587 : add check for Is extended by host or client
                    {
                        // The second argument tells the client timer whether the local player's
                        // extension is already used; the opponent's timer is hidden because only
                        // one side counts down.
                        prepareStartGame.ActiveAndSetClientTurnTimer(remainedTurnTime, true);
                        prepareStartGame.DeactiveOpponentTurnTimer();
                    }
                    else
                    {
                        prepareStartGame.ActiveAndSetClientTurnTimer(remainedTurnTime, false);
                        prepareStartGame.DeactiveOpponentTurnTimer();
                    }


                }
                else
                {
                    // It is the opponent's turn, so only their timer runs, always started with
                    // false as its flag.
                    prepareStartGame.ActiveAndSetOpponentTurnTimer(remainedTurnTime, false);
                    prepareStartGame.DeactiveClientTurnTimer();
                }


            }
            else
            {
                prepareStartGame.DeactiveClientTurnTimer();
                prepareStartGame.DeactiveOpponentTurnTimer();
            }
        }

        // Match-count analytics are sent only for the real "eventMatchStart" command. Other
        // commands routed to this handler skip them.
        if (((jsonData["comm"]).ToString()).Equals("eventMatchStart"))
        {
            string matchCountResult;
            if (isHost)
            {
                matchCountResult = ((jsonData["match"]["host"]["matchCount"]).ToString());

            }
            else
            {
                matchCountResult = ((jsonData["match"]["guest"]["matchCount"]).ToString());

            }

            if (matchCountResult != null)
            {
                int matchCount = int.Parse(matchCountResult);
                // Only the first ten matches get a design event whose name carries the count, for
                // example "matchStart3" for the third match.
                if (matchCount <= 10)
                {
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("matchStart" + matchCountResult);

                    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                    {
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("matchStart" + matchCountResult);
                    }
                }

                // The Flurry event is sent for counts below 500 and only in release builds, with
                // the count as its "match" parameter.
                if (matchCount < 500)
                {
                    if (WebSocketTest.IsRelease)
                    {
                        var param = new Dictionary<string, string> { { "match", matchCountResult } };
                        FlurrySDK.Flurry.LogEvent("matchStarted", param);
                    }
                }
            }
        }



        // The popup reflects the opponent's flag: the host checks the guest's entry at index 1,
        // and the guest checks the host's entry at index 0.
        if (isHost)
        {
            DebugPrint.print("before opponentTurnTimeExtend[1].Equals true");
         
            if (opponentTurnTimeExtend[1].Equals("true"))
            {
                DebugPrint.print("opponentTurnTimeExtend[1].Equals true");

                prepareStartGame.ShowTurnExtendPopUp();
            }

        }
        else
        {
            DebugPrint.print("before opponentTurnTimeExtend[0].Equals true");
            
            if (opponentTurnTimeExtend[0].Equals("true" )) 
            {
                DebugPrint.print("opponentTurnTimeExtend[0].Equals true");
                prepareStartGame.ShowTurnExtendPopUp();
            }

        }
        



            DebugPrint.print("alreadyUpdateBoardForThisTurn " + prepareStartGame.alreadyUpdateBoardForThisTurn.ToString() +
                         " turnNumber " + turnNumber.ToString());

        // Keeps the stored turn number only if it is the same turn as this message; otherwise it
        // is reset to 0 before the duplicate check.
        if ((prepareStartGame.alreadyUpdateBoardForThisTurn) != turnNumber)
        {
            prepareStartGame.alreadyUpdateBoardForThisTurn = 0;
        }


        DebugPrint.print("EventMatchStartAnswer 1 alreadyUpdateBoardForThisTurn " + prepareStartGame.alreadyUpdateBoardForThisTurn.ToString());

        // Stops here for a repeated message of the same turn, so nothing below runs, including
        // names, dice, tutorial and the _reconnectInTutorial reset. For example, stored 5 with
        // turnNumber 5 returns, while stored 5 with turnNumber 6 is reset and continues. A
        // turnNumber of 0 always matches after the reset, so it only continues when
        // forceUpdateScene is true.
        if (((prepareStartGame.alreadyUpdateBoardForThisTurn) == turnNumber) && (!forceUpdateScene))
        {
            return;
        }
        
        // Records this turn so that a second delivery of the same turn stops at the check above.
        prepareStartGame.alreadyUpdateBoardForThisTurn = turnNumber;
        
        
        DebugPrint.print("EventMatchStartAnswer 2 in if - alreadyUpdateBoardForThisTurn " + prepareStartGame.alreadyUpdateBoardForThisTurn.ToString());

        DebugPrint.print("alreadyUpdateBoardForThisTurn ClientIsInTheMiddleOfMovingMohreh " 
                         +inGameRules.ClientIsInTheMiddleOfMovingMohreh().ToString());

        // The board is rebuilt from the message unless the local player is in the middle of moving
        // a piece, which would otherwise be overwritten. The exception is a rematch start, which
        // always rebuilds.
        if (!inGameRules.ClientIsInTheMiddleOfMovingMohreh()
            || ((hasMatchRematch.Equals("true"))&&(jsonData["comm"].Equals("eventMatchStart"))))
        {
            DebugPrint.print("%%%%%%%%% clear all");

            // The clears run before the updates, so segment, bar and outside state are written
            // from empty and no pieces from the previous game or turn remain.
            prepareStartGame.PrepareForRematch(false);
            prepareStartGame.ClearSegmentState();
            prepareStartGame.ClearBarState();
            prepareStartGame.ClearOutsideState();
            
            prepareStartGame.UpdateSegmentsState(jsonData, isHost);
            prepareStartGame.UpdateCurrentBoardSegments(jsonData, isHost);
            prepareStartGame.UpdateOutsideBar();

            
        }

        // The turn player's piece type tells whose turn it is. For the host, type 0 means the
        // local player's turn; for the guest, type 1 does.
        int currentPlayerturnPlayerType=int.Parse(((jsonData["match"]["currentGame"]["turnPlayer"]["currentPieceType"]).ToString()));
        
        if (isHost)
        {
            // In the host branch the client* variables are filled from the guest node and the
            // opponent* variables from the host node. The guest branch does the reverse.
            clientName = ((jsonData["match"]["guest"]["name"]).ToString());
            clientlevelNumber = ((jsonData["match"]["guest"]["levelNumber"]).ToString());
            clientAvatar = int.Parse(((jsonData["match"]["guest"]["avatar"]).ToString()));
            
            opponentName = ((jsonData["match"]["host"]["name"]).ToString());
            opponentlevelNumber = ((jsonData["match"]["host"]["levelNumber"]).ToString());
            opponentAvatar = int.Parse(((jsonData["match"]["host"]["avatar"]).ToString()));
            
            // The local player's own coin balance, from the host node here or the guest node in
            // the other branch, is published for the chat popup.
            ChatPopupController.UserCurrentCoin = int.Parse(((jsonData["match"]["host"]["coin"]).ToString()));
            
            if (currentPlayerturnPlayerType == 0) // Client 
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
            clientName = ((jsonData["match"]["host"]["name"]).ToString());
            clientlevelNumber = ((jsonData["match"]["host"]["levelNumber"]).ToString());
            clientAvatar = int.Parse(((jsonData["match"]["host"]["avatar"]).ToString()));
            
            opponentName = ((jsonData["match"]["guest"]["name"]).ToString());
            opponentlevelNumber = ((jsonData["match"]["guest"]["levelNumber"]).ToString());
            opponentAvatar = int.Parse(((jsonData["match"]["guest"]["avatar"]).ToString()));
            
            ChatPopupController.UserCurrentCoin = int.Parse(((jsonData["match"]["guest"]["coin"]).ToString()));
            
            if (currentPlayerturnPlayerType == 1) // Client 
            {
                isClientTurn = true;
            }
            else
            {
                isClientTurn = false;

            }

        }


        // Published as a static value so other components can read whose turn it is.
        PrepareStartGame.IsClientTurn = isClientTurn;

        DebugPrint.print("isClientTurn " + isClientTurn.ToString() + " isHost " + isHost.ToString());

        string matchPrize = ((jsonData["match"]["currentGame"]["matchPrize"]).ToString());
        string matchBet = ((jsonData["match"]["currentGame"]["matchBet"]).ToString());
        
        prepareStartGame.SetVsCanvasUiData(clientName , clientlevelNumber, clientAvatar , matchPrize);
        // The room-data setters receive the two variable sets crosswise: SetClientRoomData gets
        // the opponent* values and SetOpponentRoomData gets the client* values, each along with
        // isHost.
        prepareStartGame.SetClientRoomData(opponentName, opponentlevelNumber, opponentAvatar,isHost);
        
        prepareStartGame.SetOpponentRoomData(clientName, clientlevelNumber, clientAvatar,isHost);
        
        prepareStartGame.SetUpCoinData(matchPrize);
        prepareStartGame.SetLeaveMatchPopupUIData(matchBet);
        
        // The single & evaluates both operands but gives the same result as &&. Animators are
        // disabled only when a reconnect lands on the local player's turn.
        if (isReconnect& isClientTurn)
        {
            DebugPrint.print("DisableAllMohrehAnimators ----------------------");
            prepareStartGame.DisableAllMohrehAnimators();
        }

       
        DebugPrint.print("ClientIsInTheMiddleOfMovingMohreh "+inGameRules.ClientIsInTheMiddleOfMovingMohreh().ToString());

        // Turn setup runs only on the local player's turn, and only when no piece move is in
        // progress, so a move being dragged is not interrupted.
        if (isClientTurn && (!inGameRules.ClientIsInTheMiddleOfMovingMohreh()))
        {
            DebugPrint.print("+++++++++++ EnableRollDiceButton");
            
            prepareStartGame.HideTurnExtendPopUp();
            
            inGameRules.HideClientDices();
            
            if (isReconnect)
            {
                 // On a reconnect the server is told that this turn is starting, because the
                 // earlier start of the turn may have been lost.
                 SendWsCommand.StartTurn();
            }

            string canDoubleFromButton = "";
            
            if (isHost)
            {
                // canDouble is indexed like timeExtended: entry 0 for the host and entry 1 for the
                // guest.
                canDoubleFromButton = ((jsonData["match"]["currentGame"]["canDouble"][0]).ToString().ToLower());
            }
            else
            {
                canDoubleFromButton = ((jsonData["match"]["currentGame"]["canDouble"][1]).ToString().ToLower());
            }
            
            DebugPrint.print("matchStart canDoubleFromButton " + canDoubleFromButton);
            
            // All four conditions must hold for the double button to appear. Since RoomId must
            // exceed 1, a room id of 0 or 1 never shows it, and neither does an unfinished
            // tutorial.
            if ((inGameRules.CanMakeItDouble())
                
                && (canDoubleFromButton.Equals("true"))
                && (GameData.GetPlayerDataInstance().FinishedTutorial)
                && ((PlayRandom.RoomId)>1))
            {
                inGameRules.ShowDoubleButton();
            }
            
            // Both dice values and the pre-computed moves come from the server in preDice. They
            // are stored before either the roll button appears or the automatic roll fires.
            int clientDice1 = int.Parse(((jsonData["match"]["preDice"]["values"][0]).ToString()));
            int clientDice2 = int.Parse(((jsonData["match"]["preDice"]["values"][1]).ToString()));

            JsonData clientAutoMoves = jsonData["match"]["preDice"]["moves"];
            
            inGameRules.StoreClientDiceValues(clientDice1, clientDice2, clientAutoMoves);
            
            // With AutoRoll on, the roll happens immediately instead of waiting for the player to
            // press the button.
            if (!inGameRules.AutoRoll)
            {
                inGameRules.ShowRollDiceButton();
            }
            else
            {
                DebugPrint.print("roll dice EventMatchStart");
                inGameRules.RollDiceAction();
            }
        }


        
        prepareStartGame.DeactiveOpponentMohrehButton(); // Disable "Oponent Mohreh tap help button"

        // The timed coroutine starts only after the tutorial is finished, outside the settings
        // tutorial, and not on a reconnect. In all other cases the tutorial's "match start" step
        // plays, except on a reconnect into a tutorial section other than 0.
        if (GameData.GetPlayerDataInstance().FinishedTutorial &&(!PrepareMainMenu.AreWeInTutorialInSetting))
        {
            if (!isReconnect)
            {
               StartCoroutine(OnTimedEvent());
            }
        }else if ((_reconnectInTutorial == false) || (_reconnectInTutorial && (int)GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>()._tutorialSection == 0))
        {
            GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>().PlayTutorial("match start");
        }
        
        // The reconnect-in-tutorial flag is consumed here, so it affects only one match-start
        // message that gets past the duplicate check.
        _reconnectInTutorial = false;

    }

    /// <summary>
    /// Shows the end-of-match results for the local player. It reads the host or guest half of the
    /// message depending on isHost as set by the last EventMatchStartAnswer, then clears _matchId.
    /// </summary>
    public void EventMatchOverAnswer(JsonData jsonData , bool reconnectInVs = false)
    {
        string matchId = ((jsonData["match"]["currentGame"]["id"]).ToString());

        if (prepareStartGame == null)
        {
            prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
        }
        
        if (reconnectInVs == false) // in normal match over or opponent gammoned etc, if the game is in reconnectInVs we have to skip this step because
                                    // in this case we are in tutorial and every thing is ok and will done automatically in tutorial scene
        {
            // The message is ignored when no match is recorded or when its game id differs. For
            // example, if _matchId is null after an earlier match-over, a repeated message stops
            // here.
            if ((_matchId == null) || (!_matchId.Equals(matchId)))
            {
                return;
            }
        }

        string victoryType;
        string matchPrize;
        string matchBet;
        
        string opponentName;
        int opponentAvatar;

        string clientName;
        int currentIndex;
        string ShowAd;
        string coin;
        int matchCount;
        
        string title;
        string mode;
        string score;

        // Exactly five XP rows are read, indices 0 to 4, so the server's xp array must have at
        // least five entries. The last row is later used as the pieces sum.
        string[] XPdetailsName = new string[5];
        string[] XPdetailsScore = new string[5];

        string totalSum;
        string otherScoresSum;
        string marchOrBlackMarchScoreSum;

        int coinBefore;
        int coinAfter;
        int levelNumberBefore;
        int levelNumberAfter;
        int levelParameterBefore;
        int levelParameterAfter;
        int maxLevelParameterBefore;
        int maxLevelParameterAfter;
        
        // Ending a match also ends the settings tutorial mode, so the next match-start message no
        // longer skips the turn timers.
        if (PrepareMainMenu.AreWeInTutorialInSetting)
        {
            PrepareMainMenu.AreWeInTutorialInSetting = false;
        }

       
        
        inGameRules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();
        
        inGameRules.HideDoubleLoading();
        
        MoveAndTouch.ResetMoveAndTouchParameters();

            DebugPrint.print("is in GameScene");
            
            // FindGameObjectWithTag returns null when no active object has the tag, so the VS
            // canvas is hidden only if it is currently showing.
            GameObject vsCanvas = GameObject.FindGameObjectWithTag("VsCanvas");

            if (vsCanvas != null)
            {
                vsCanvas.SetActive(false);  
            }
        
            // The host reads index 0 of winReason, XPdetails and AGMParams, and the guest reads
            // index 1. The score string lists the two entries in reverse order between the roles.
            if (isHost)
            {
                opponentName = ((jsonData["match"]["guest"]["name"]).ToString());
                opponentAvatar = int.Parse(((jsonData["match"]["guest"]["avatar"]).ToString()));
                
                clientName = ((jsonData["match"]["host"]["name"]).ToString());
                currentIndex = int.Parse(((jsonData["match"]["host"]["avatar"]).ToString()));
               
               
                ShowAd = ((jsonData["match"]["host"]["showAd"]).ToString());
                string levelNumber = ((jsonData["match"]["host"]["levelNumber"]).ToString());
                coin = ((jsonData["match"]["host"]["coin"]).ToString());
                matchCount = int.Parse(((jsonData["match"]["host"]["matchCount"]).ToString()));

                score = ((jsonData["match"]["score"][1])?.ToString() + " : " + (jsonData["match"]["score"][0])?.ToString());
       
                title = ((jsonData["match"]["winReason"][0]).ToString());
                
                for (int i = 0; i < XPdetailsName.Length; i++)
                {
                    XPdetailsName[i]= ((jsonData["match"]["XPdetails"][0]["xp"][i]["scoreText"]).ToString());
                    XPdetailsScore[i] = ((jsonData["match"]["XPdetails"][0]["xp"][i]["scoreSumNumber"]).ToString());
                }

                
                
                totalSum = ((jsonData["match"]["XPdetails"][0]["TotalSum"]).ToString());
                otherScoresSum = ((jsonData["match"]["XPdetails"][0]["OtherScoresSum"]).ToString());
                marchOrBlackMarchScoreSum = ((jsonData["match"]["XPdetails"][0]["MarchOrBlackMarchScoreSum"]).ToString());
                
                
                
                // TryParse sets the output to 0 when the text is missing or not an integer, so a
                // bad value shows up as 0 in the animation rather than throwing.
                int.TryParse(((jsonData["match"]["AGMParams"][0]["coinBefore"]).ToString()), out coinBefore);
                int.TryParse(((jsonData["match"]["AGMParams"][0]["coin"]).ToString()), out coinAfter);

                int.TryParse(((jsonData["match"]["AGMParams"][0]["levelNumberBefore"]).ToString()), out levelNumberBefore);
                int.TryParse(((jsonData["match"]["AGMParams"][0]["levelNumberAfter"]).ToString()), out levelNumberAfter);
                int.TryParse(((jsonData["match"]["AGMParams"][0]["levelParameterBefore"]).ToString()), out levelParameterBefore);
                int.TryParse(((jsonData["match"]["AGMParams"][0]["levelParameterAfter"]).ToString()), out levelParameterAfter);
                int.TryParse(((jsonData["match"]["AGMParams"][0]["maxLevelParameterBefore"]).ToString()), out maxLevelParameterBefore);
                int.TryParse(((jsonData["match"]["AGMParams"][0]["maxLevelParameterAfter"]).ToString()), out maxLevelParameterAfter);
            }
            else
            {
                opponentName = ((jsonData["match"]["host"]["name"]).ToString());
                opponentAvatar = int.Parse(((jsonData["match"]["host"]["avatar"]).ToString()));
                clientName = ((jsonData["match"]["guest"]["name"]).ToString());

                currentIndex = int.Parse(((jsonData["match"]["guest"]["avatar"]).ToString()));
               
                ShowAd = ((jsonData["match"]["guest"]["showAd"]).ToString());
                string levelNumber = ((jsonData["match"]["guest"]["levelNumber"]).ToString());
                coin = ((jsonData["match"]["guest"]["coin"]).ToString());
                matchCount = int.Parse(((jsonData["match"]["guest"]["matchCount"]).ToString()));

                score = (jsonData["match"]["score"][0])?.ToString() + " : " + (jsonData["match"]["score"][1])?.ToString();
       
                title = ((jsonData["match"]["winReason"][1]).ToString());
                
                for (int i = 0; i < XPdetailsName.Length; i++)
                {
                    XPdetailsName[i]=((jsonData["match"]["XPdetails"][1]["xp"][i]["scoreText"]).ToString());
                    XPdetailsScore[i] = ((jsonData["match"]["XPdetails"][1]["xp"][i]["scoreSumNumber"]).ToString());
                }

                
                totalSum = ((jsonData["match"]["XPdetails"][1]["TotalSum"]).ToString());
                otherScoresSum = ((jsonData["match"]["XPdetails"][1]["OtherScoresSum"]).ToString());
                marchOrBlackMarchScoreSum = ((jsonData["match"]["XPdetails"][1]["MarchOrBlackMarchScoreSum"]).ToString());
                
                
                
                int.TryParse(((jsonData["match"]["AGMParams"][1]["coinBefore"]).ToString()), out coinBefore);
                int.TryParse(((jsonData["match"]["AGMParams"][1]["coin"]).ToString()), out coinAfter);

                int.TryParse(((jsonData["match"]["AGMParams"][1]["levelNumberBefore"]).ToString()), out levelNumberBefore);
                int.TryParse(((jsonData["match"]["AGMParams"][1]["levelNumberAfter"]).ToString()), out levelNumberAfter);
                int.TryParse(((jsonData["match"]["AGMParams"][1]["levelParameterBefore"]).ToString()), out levelParameterBefore);
                int.TryParse(((jsonData["match"]["AGMParams"][1]["levelParameterAfter"]).ToString()), out levelParameterAfter);
                int.TryParse(((jsonData["match"]["AGMParams"][1]["maxLevelParameterBefore"]).ToString()), out maxLevelParameterBefore);
                int.TryParse(((jsonData["match"]["AGMParams"][1]["maxLevelParameterAfter"]).ToString()), out maxLevelParameterAfter);
            }

            // march is lowercased and compared against "march" and "black_march". On a win, these
            // replace the server's win reason title.
            string march = ((jsonData["match"]["march"]).ToString().ToLower());
            string gammonReason=null;
            

            // The first match finished without the tutorial flag marks the tutorial done. It saves
            // this to the stored player data, cancels the reminder notification and logs
            // completion once.
            if (!GameData.GetPlayerDataInstance().FinishedTutorial)
            {
                BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();

                backgammonJsonData.FinishedTutorial = true;
                    
                GameData.SaveJson(backgammonJsonData);
                
                GameObject.FindGameObjectWithTag("LocalNotification")
                    .GetComponent<Assets.SimpleAndroidNotifications.LocalNotification>().Cancel(LocalNotification.NotCompeleteTutorialNotificationId);
                
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial1:Finish:Complete");

                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("Tutorial1_Finish_Complete");
                }
                
                if (WebSocketTest.IsRelease)
                {
                    var param = new Dictionary<string, string> { { "step", "Finish:Complete" } };
                    FlurrySDK.Flurry.LogEvent("Tutorial1", param);
                    
                    var paramAmplitude = new Dictionary<string, object> { { "step", "Finish:Complete"} };
                    PrepareAmplitude.Amplitude.logEvent("Tutorial1", paramAmplitude);
                }
            }

            // The result is decided by comparing the winner id with the local PlayerId. The
            // strings "win" and "loose" are passed on unchanged to the after-game menu.
            if (((jsonData["winner"]["id"]).ToString()).Equals(GameData.GetPlayerDataInstance().PlayerId))
            {
                victoryType = "win";
                
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("winGameCount",1);
                
                if (march.Equals("march"))
                {
                    // The iTunes market gets fixed English text, while other markets use the
                    // localized string.
                    if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
                    {
                        title = LocalizationSystem.instance.GetLocalizedText("agm_opponent_gammoned");
                    }
                    else
                    {
                        title = "Opponent gammoned";
                    }
                    
                }
                else if (march.Equals("black_march"))
                {
                    if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
                    {
                        title = LocalizationSystem.instance.GetLocalizedText("agm_opponent_backgammoned");
                    }
                    else
                    {
                        title = "Opponent backgammoned";
                    }
                }

                // The share text is read only on a win, so gammonReason stays null for a loss.
                gammonReason = ((jsonData["match"]["shareTextAGM"]).ToString());
                
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("winGameCount");
                }

                if (WebSocketTest.IsRelease)
                {
                    FlurrySDK.Flurry.LogEvent("winGameCount");
                }    
                
            }
            else
            {
                // On a loss the title stays the server's winReason entry; no gammon text is
                // applied.
                victoryType = "loose";
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("loseGameCount",1);

                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("loseGameCount");
                }
                
                if (WebSocketTest.IsRelease)
                {
                    FlurrySDK.Flurry.LogEvent("loseGameCount");
                }
            }

                matchPrize = ((jsonData["match"]["currentGame"]["matchPrize"]).ToString());
                matchBet = ((jsonData["match"]["currentGame"]["matchBet"]).ToString());

                string matchCoin = ((jsonData["match"]["currentGame"]["matchCoin"]).ToString());
                mode = ((jsonData["match"]["mode"]).ToString());

                
                bool timeOut = ((jsonData["match"]["timeOut"]).ToString().ToLower().Equals("true"));
                
                // int.Parse throws if rematchTimeout is missing or not a number, and the menu is
                // then never shown.
                int rematchTimeout = int.Parse(((jsonData["match"]["rematchTimeout"]).ToString()));
                
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("gameCount",1);
                
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("gameCount",
                        "matchCount", matchCount);
                }
               
                if (WebSocketTest.IsRelease)
                {
                    var param = new Dictionary<string, string> { { "matchCount",matchCount.ToString()??"" } };
                    FlurrySDK.Flurry.LogEvent("gameCount" , param);
                }
                // Timers and chat are shut down before the after-game menu opens, so nothing from
                // the finished game stays active behind it.
                prepareStartGame.DeactiveClientTurnTimer();
                prepareStartGame.DeactiveOpponentTurnTimer();
                
                prepareStartGame.DeActiveChatCanvas();
                
                prepareStartGame.ShowAfterGameMenu(victoryType, march);


                prepareStartGame.InitVideoAdInAfterGameMenu(ShowAd);
               
                prepareStartGame.SetAfterGameMenuXpDetailsUI(XPdetailsName,XPdetailsScore,
                    LocalizationSystem.instance.GetLocalizedText("agm_total_points"),totalSum);

                // The last XP row's score is taken as the pieces sum. Like the three sums below,
                // it becomes 0 if it cannot be parsed.
                int.TryParse((XPdetailsScore[XPdetailsScore.Length-1]), out int sumPiecesNumber);

                int.TryParse((marchOrBlackMarchScoreSum), out int marchOrBlackMarchScoreSumInt);
                int.TryParse((otherScoresSum), out int otherScoresSumInt);
                int.TryParse((totalSum), out int totalSumInt);
                
                // The animation controller receives the parsed integers, including the coin and
                // level values before and after from AGMParams.
                GameObject.FindWithTag("AfterGameMenu").GetComponent<AfterGameMenuAnimationController>()
                    .InitAfterGameMenuAnimationParameters(sumPiecesNumber,marchOrBlackMarchScoreSumInt,
                        otherScoresSumInt,totalSumInt,coinBefore,coinAfter,levelNumberBefore,levelNumberAfter,
                        levelParameterBefore,levelParameterAfter,maxLevelParameterBefore, maxLevelParameterAfter);
                
                prepareStartGame.SetAfterGameMenuUiData(victoryType, matchPrize, matchBet ,clientName, currentIndex,
                    opponentName, opponentAvatar, rematchTimeout, march, title, matchCoin, coin, mode, score,
                    matchCount, gammonReason, otherScoresSum, totalSumInt);
        
        // Clearing the id makes any further match-over message for this game stop at the id check,
        // unless reconnectInVs is true.
        _matchId = null;
    }


    /// <summary>
    /// Handles a level-up message. It parses the level and the prize as floats for the analytics
    /// calls, so a non-numeric value in either throws before the popup is shown. It then requests a
    /// level-up ad zone and opens the level-up popup.
    /// </summary>
    public void EventPlayerLevelUp(JsonData jsonData)
    {
            string currentLevel = ((jsonData["level"]).ToString());
            string reward = ((jsonData["prize"]).ToString());

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("reachLevel",float.Parse(currentLevel));

            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, 
                AnalyticEvents.GameCurrency, float.Parse(reward), "LevelUP", "Level"+currentLevel);

            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventLevelUp,
                    Firebase.Analytics.FirebaseAnalytics.ParameterLevel, currentLevel);
                
                Firebase.Analytics.FirebaseAnalytics.LogEvent(Firebase.Analytics.FirebaseAnalytics.EventEarnVirtualCurrency, 
                    Firebase.Analytics.FirebaseAnalytics.ParameterVirtualCurrencyName, (double)float.Parse(reward));
            }

            if (WebSocketTest.IsRelease)
            {
                // The reward is parsed again and turned back into a string, so it is reported in
                // float formatting rather than as the raw text.
                var param1 = new Dictionary<string, string> { {"value", float.Parse(reward).ToString()??""} };
                FlurrySDK.Flurry.LogEvent("SourceCoin", param1);
                
                var param = new Dictionary<string, string> { {"level",currentLevel ??""} };
                FlurrySDK.Flurry.LogEvent("reachLevel" , param);
                AppMetrica.Instance.ReportEvent("reachLevel" + currentLevel);
            }

            // An ad request for the level-up zone is made before the popup is opened.
            GameObject.FindGameObjectWithTag("Tapsell").GetComponent<PrepareTapsell>()
                .Request(PrepareTapsell.LevelUp2xZoneName);
            
        
            // The popup texts are set before the canvas is enabled, so it never appears with old
            // values.
            GameObject.FindGameObjectWithTag("LevelUp").GetComponent<PrepareLevelUp>().SetLevelUpPopUpInfo(currentLevel, reward);

            GameObject.FindGameObjectWithTag("LevelUp").GetComponent<PrepareLevelUp>().EnableLevelUpCanvas();
    }


    /// <summary>
    /// Turns the room list into parallel arrays, where index i refers to the same room in every
    /// array, and hands them to the main menu. When result is not "true", it only tries to log in
    /// again if the error says no player was found.
    /// </summary>
    public void GetRoomDataAnswer(JsonData jsonData)
    {
        if (((jsonData["result"]).ToString().ToLower()) == "true")
        {
            int[] roomId = new int[jsonData["rooms"].Count];
            string[] roomName = new string[jsonData["rooms"].Count];
            string[] maxPrize = new string[jsonData["rooms"].Count];
            string[] entryFee= new string[jsonData["rooms"].Count];
            string[] unlockLevel= new string[jsonData["rooms"].Count];
            string[] locked= new string[jsonData["rooms"].Count];
            string[] nameEn = new string[jsonData["rooms"].Count];
            bool[] isEnable= new bool[jsonData["rooms"].Count];
            bool[] isAssetBundle = new bool[jsonData["rooms"].Count];
            bool[] isTemporary = new bool[jsonData["rooms"].Count];
            int[] roomRemainedTime = new int[jsonData["rooms"].Count];

            JsonData[] assetBundleInfo = new JsonData[jsonData["rooms"].Count];

            // int.Parse throws on a missing or non-numeric coin value, and then no room data
            // reaches the menu.
            int coin= int.Parse(((jsonData["coin"]).ToString()));
            for (int i = 0; i < roomName.Length; i++)
            {
                // A room id that cannot be parsed becomes 0 instead of throwing.
                int.TryParse(((jsonData["rooms"][i]["id"]).ToString()), out roomId[i]);
                roomName[i] = ((jsonData["rooms"][i]["name"]).ToString());
                DebugPrint.print("room name " + roomName[i]);
                entryFee[i] = ((jsonData["rooms"][i]["entryFee"]).ToString());
                maxPrize[i] = ((jsonData["rooms"][i]["maxPrize"]).ToString());
                unlockLevel[i] = ((jsonData["rooms"][i]["unlockLevel"]).ToString());
                locked[i] = ((jsonData["rooms"][i]["locked"]).ToString());
                nameEn[i] = ((jsonData["rooms"][i]["nameEn"]).ToString());
                // bool.Parse accepts "true" or "false" in any letter case but throws on anything
                // else.
                isEnable[i] = bool.Parse(((jsonData["rooms"][i]["enabled"]).ToString()));
                isAssetBundle[i] = bool.Parse(((jsonData["rooms"][i]["isAssetBundle"]).ToString()));

                isTemporary[i] = bool.Parse((jsonData["rooms"][i]["isTemporary"]).ToString());
                
                // remainedTime is only parsed for temporary rooms because && short-circuits, so
                // other rooms keep 0. A parse failure also leaves 0, and the error is reported
                // only in release builds.
                if ((isTemporary[i]) && (!int.TryParse(((jsonData["rooms"][i]["remainedTime"]).ToString()) , out roomRemainedTime[i] ) )
                    && (WebSocketTest.IsRelease))
                {
                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "GetRoomDataAnswer : index "+i.ToString()+" remainedTime is NOT an Integer 1775 ");
                    FlurrySDK.Flurry.OnError("GetRoomDataAnswer : ", "index "+i.ToString()+" remainedTime is NOT an Integer 1775 ", nameof(RecieveWsCommand));
                } 
                
                // Only rooms marked as asset bundles carry an assetBundle node; for other rooms
                // the entry is null.
                if (isAssetBundle[i])
                {
                    assetBundleInfo[i] = jsonData["rooms"][i]["assetBundle"];
                }
                else
                {
                    assetBundleInfo[i] = null;
                }
                
            }
            
            
            GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>()
                .SetRoomsDataInMainMenu(roomId , roomName, maxPrize, entryFee, locked, unlockLevel,nameEn,roomRemainedTime,isTemporary,isEnable,
                    isAssetBundle , assetBundleInfo
                ,coin);
        }
        else
        {
            // Any exception raised while reading the error node is caught and reported as a
            // missing errorMessage, so a failed room request never throws out of this handler.
            try
            {
                if (jsonData["errorMessage"].Equals("No player found"))
                {
                    DebugPrint.print("No player found try to login from LoginInGame()");
                    // A "No player found" error triggers a fresh in-game login through the
                    // WebSocket component; any other error message is ignored.
                    GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().LoginInGame();

                }
            }
            catch (Exception e)
            {
                DebugPrint.print("errorMessage does not exist in answer GetRoomDataAnswer");
                
                if (WebSocketTest.IsRelease)
                {
                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer GetRoomDataAnswer");
                    FlurrySDK.Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer GetRoomDataAnswer", nameof(RecieveWsCommand));
                }
            }
        }
    }
  
}
