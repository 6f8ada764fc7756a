/*
 * Runs the local player's turn controls in a backgammon match: rolling, tracking and undoing
 * moves, finishing the turn, the doubling cube, and the dice and hint visuals. RollDiceAction
 * sends the roll request, and StoreClientDiceValues later fills the shared DicesInfo list,
 * RemainedMovesList, movesCount, remainedMoves and a pieceMoveModelArray with one slot per allowed
 * move. ReduceRemainedMoves counts remainedMoves down as moves are made, and undoActionList holds
 * one UndoModel per move, which UndoAction walks backwards to restore pieces, dice and counters.
 * DoneAction sends the recorded moves with a side of 0 when the client is host and 1 otherwise,
 * and AcceptDoneAction resets the counters for the next turn. Awake must run first, because most
 * game methods use the PrepareStartGame it caches.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using TMPro;
using Firebase.Messaging;
using Firebase.Analytics;
using System;
using GameAnalyticsSDK;
using FlurrySDK;

public class InGameRules : MonoBehaviour
{
    [SerializeField] private Button rollDiceButton;
    [SerializeField] private Button undoButton;
    [SerializeField] private GameObject doneButtonSlider;
    [SerializeField] private Button doubleButton;
    [SerializeField] private GameObject clientDiceShaddowGameObject;
    [SerializeField] private GameObject opponentDiceShaddowGameObject;
    [SerializeField] private GameObject clientDice1;
    [SerializeField] private GameObject clientDice2;
    /// <summary>
    /// Face value of the first client die as rolled, before sorting. ShowDiceHint compares against
    /// it, while DicesInfo is sorted, so the two can be in different orders.
    /// </summary>
    private int clientDice1Number;
    private int clientDice2Number;
    [SerializeField] private GameObject opponentDice1;
    [SerializeField] private GameObject opponentDice2;
    [SerializeField] private GameObject clientDice1Hint;
    [SerializeField] private GameObject clientDice2Hint;
    /// <summary>
    /// Preset poses indexed by face value minus one. Each list needs an entry for every face a roll
    /// can produce, or the Store methods index out of range.
    /// </summary>
    [SerializeField] private GameObject[] clientDice1List;
    [SerializeField] private GameObject[] clientDice2List;
    [SerializeField] private GameObject[] opponentDice1List;
    [SerializeField] private GameObject[] opponentDice2List;
    [SerializeField] private GameObject opponentDiceAnim;
    [SerializeField] private GameObject clientDiceAnim;
    [SerializeField] private Canvas doublePopupCanvas;
    [SerializeField] private Button reDoubleButton;
    [SerializeField] private GameObject doubleLoadingGameObject;
    [SerializeField] private Image doubleDiceImage;
    /// <summary>
    /// ChangeDoubleButtonState reads indices 0 to 5, one for each cube value from 2 to 64.
    /// </summary>
    [SerializeField] private Sprite[] doubleDiceSprites;
    [SerializeField] private Image doublePopupDiceImage;
    /// <summary>
    /// Read at indices 1 to 6 by the two cube-sprite methods, so the array needs at least seven
    /// entries. Index 0 is never read in this class.
    /// </summary>
    [SerializeField] private Sprite[] doublePopupDiceSprites;

    [Header("AutoRoll Dice")]
    [SerializeField] private Image _autoRollButtonImage;
    [SerializeField] private Sprite _autoRollOnSprite;
    [SerializeField] private Sprite _autoRollOffSprite;

    [Header("Tutorial popups")]
    [SerializeField] private GameObject _undoTutorialPopupGameObject;
    [SerializeField] private GameObject _doubleTutorialPopupGameObject;

    #region Public Members and Properties

    /// <summary>
    /// Start and DisableAutoRoll turn this off. AutoRollToggleAction flips it and, when turning it
    /// on, may roll at once.
    /// </summary>
    [HideInInspector]
    public bool AutoRoll;

    /// <summary>
    /// One entry per move made this turn, with the newest last. UndoAction removes from the end,
    /// and RollDiceAction clears the list so undo cannot reach into an earlier turn.
    /// </summary>
    public List<UndoModel> undoActionList = new List<UndoModel>();

    /// <summary>
    /// Static, so every InGameRules shares it and it keeps its contents across scene loads until
    /// StoreClientDiceValues clears it. It holds two entries for a normal roll and four for a
    /// double, highest face first. UndoModel.DiceId indexes into it.
    /// </summary>
    public static List<Dice> DicesInfo = new List<Dice>();

    /// <summary>
    /// Number of moves allowed for this roll, equal to the length of MovesArray. remainedMoves
    /// counts down from it, so movesCount - remainedMoves is the number of moves already made.
    /// </summary>
    [HideInInspector]
    public int movesCount;

    [HideInInspector]
    public int remainedMoves;

    /// <summary>
    /// Face values still available to play. UndoAction adds a face back, and ShowDiceHint uses the
    /// list's count for doubles.
    /// </summary>
    [HideInInspector]
    public List<int> RemainedMovesList = new List<int>();

    /// <summary>
    /// JSON list of move values that arrives with the roll. DoneAction parses element 0 as the die
    /// to send when only one move is allowed.
    /// </summary>
    public JsonData MovesArray;

    [HideInInspector]
    public int TurnNumber;

    /// <summary>
    /// DoneAction copies TurnNumber here only while this is still 0.
    /// </summary>
    [HideInInspector]
    public int currentTurnNumber;

    /// <summary>
    /// CallDouble clears this flag and CanMakeItDouble reports it. Nothing in this class sets it
    /// back to true.
    /// </summary>
    bool canDouble = true;

    /// <summary>
    /// One slot per allowed move, recreated by StoreClientDiceValues. DoneAction reads the Id and
    /// Steps of the first movesCount slots, so those slots must be filled before it runs.
    /// </summary>
    public PieceMoveModel[] pieceMoveModelArray;

    /// <summary>
    /// Counts DoneAction calls since the last reset. It alternates between 1 and 0, and
    /// AcceptDoneAction sets it to 0.
    /// </summary>
    public int DoneActionRunCount;

    #endregion
    #region Private Members

    PrepareStartGame prepareStartGame;

    #endregion
    #region Drawable Methods

    public void ShowRollDiceButton()
    {
        DebugPrint.print("ShowRollDiceButton");
        rollDiceButton.gameObject.SetActive(true);
    }

    public void HideRollDiceButton()
    {
        rollDiceButton.gameObject.SetActive(false);
    }

    #endregion
    #region Game Methods

    /// <summary>
    /// Debug dump of each die's face and used flag, followed by the DiceId of each undo entry.
    /// </summary>
    public void DicesPrint()
    {
        for (int i = 0; i < DicesInfo.Count; i++)
        {
            DebugPrint.print("DICE INFO " + i + " used " + DicesInfo[i].DiceUsed + " number " + DicesInfo[i].DiceNumber);
        }

        for (int i = 0; i < undoActionList.Count; i++)
        {
            DebugPrint.print(" UNDO ACTION LIST " + i + " diceId " + undoActionList[i].DiceId);
        }
    }

    /// <summary>
    /// Plays the tutorial steps and logs tutorial analytics, then sends the roll request and clears
    /// the dice visuals and undo history. No dice values are set here; they arrive through
    /// StoreClientDiceValues.
    /// </summary>
    public void RollDiceAction()
    {
        BackgammonJsonData PlayerDataInstance = GameData.GetPlayerDataInstance();
        if (!PlayerDataInstance.FinishedTutorial || PrepareMainMenu.AreWeInTutorialInSetting)
        {
            GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>().PlayTutorial("role dice");
        }

        // The drag tutorial starts only when PlayCount is exactly 2 and only until the flag marks
        // it finished.
        if (!PlayerDataInstance.FinishedDragForSmallDiceTutorial && PlayerDataInstance.PlayCount == 2)
        {
            GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>().PlayDragMohrehTutorial();
            GameAnalytics.NewDesignEvent("tutorialDrag:firstRoll");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                FirebaseAnalytics.LogEvent("tutorialDrag_firstRoll");

            if (WebSocketTest.IsRelease)
            {
                var customEvent = new Dictionary<string, string>() {
                    { "step", "firstRoll" }
                };
                Flurry.LogEvent("tutorialDrag", customEvent);
            }
        }
        // The flag is set and saved before the events are logged, so the second-roll event fires
        // only while the saved flag is still false.
        if (PlayerDataInstance.FinishedDragForSmallDiceTutorial && !PlayerDataInstance.FinishedRollDiceAfterDragForSmallDiceTutorial)
        {

            PlayerDataInstance.FinishedRollDiceAfterDragForSmallDiceTutorial = true;
            GameData.SaveJson(PlayerDataInstance);
            GameAnalytics.NewDesignEvent("tutorialDrag:secondRoll");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                FirebaseAnalytics.LogEvent("tutorialDrag_secondRoll");

            if (WebSocketTest.IsRelease)
            {
                var customEvent = new Dictionary<string, string>() {
                    { "step", "secondRoll" }
                };
                Flurry.LogEvent("tutorialDrag", customEvent);
            }
        }
        SendWsCommand.RollDice();
        // The roll button is hidden straight after sending, so this button cannot send a second
        // request while the result is pending.
        rollDiceButton.gameObject.SetActive(false);
        clientDiceAnim.SetActive(true);
        HideClientDices();
        HideOpponentDices();
        HideDoubleButton();
        // Undo history belongs to one turn. Clearing it here keeps UndoAction from reversing moves
        // made in the previous turn.
        undoActionList.Clear();
        DebugPrint.print("rollDiceAction :: undoActionList.Clear :: " + undoActionList.Count);
        DebugPrint.print("isClientHost " + RecieveWsCommand.isClientHost());
        // Recomputes which pieces can be touched and moved for the client's side, which is chosen
        // by whether the client is host.
        prepareStartGame.CorrectMoveAndTouchFunctionForPieces(RecieveWsCommand.isClientHost());

        GameObject.FindGameObjectWithTag("InGameTutorial").GetComponent<InGameTutorial>().CheckForFinalPartTutorialPartsHappening();
    }

    /// <summary>
    /// Sends every recorded move of this turn in one MoveAllPiece call, then toggles the done and
    /// undo controls. Each move is passed as a side, a piece Id and Steps. When movesCount is
    /// outside 1 to 4, nothing is sent.
    /// </summary>
    public void DoneAction()
    {
        // A value of 0 means the turn number has not been taken yet. Once it is set, later calls
        // keep the first value.
        if (currentTurnNumber == 0)
        {
            currentTurnNumber = TurnNumber;
        }

        if (RecieveWsCommand.isClientHost())
        {
            // Single-move case: the roll allows one move, or it allowed two while one is still
            // unplayed and all client pieces are out. Example: movesCount 2 and remainedMoves 1
            // with all pieces out sends only pieceMoveModelArray[0] with its Steps.
            if (movesCount == 1 || (movesCount == 2 && HasRemainingMoves() && prepareStartGame.AllClientMohrehIsOut()))
            {
                // Parsed before the inner branch, so MovesArray needs at least one element here.
                // The parsed value is sent in place of Steps only when movesCount is 1.
                int diceNumber = int.Parse(MovesArray[0].ToString());
                DebugPrint.print("diceNumber for one :: " + diceNumber);
                if (movesCount == 1)
                {
                    SendWsCommand.MoveAllPiece(0, pieceMoveModelArray[0].Id, diceNumber);
                }
                else
                {
                    SendWsCommand.MoveAllPiece(0, pieceMoveModelArray[0].Id, pieceMoveModelArray[0].Steps);
                }
            }
            else if (movesCount == 2)
            {
                SendWsCommand.MoveAllPiece(0, pieceMoveModelArray[0].Id, pieceMoveModelArray[0].Steps, 0, pieceMoveModelArray[1].Id, pieceMoveModelArray[1].Steps);
            }
            else if (movesCount == 3)
            {
                SendWsCommand.MoveAllPiece(0, pieceMoveModelArray[0].Id, pieceMoveModelArray[0].Steps, 0, pieceMoveModelArray[1].Id, pieceMoveModelArray[1].Steps, 0, pieceMoveModelArray[2].Id, pieceMoveModelArray[2].Steps);
            }
            else if (movesCount == 4)
            {
                SendWsCommand.MoveAllPiece(0, pieceMoveModelArray[0].Id, pieceMoveModelArray[0].Steps, 0, pieceMoveModelArray[1].Id, pieceMoveModelArray[1].Steps, 0, pieceMoveModelArray[2].Id, pieceMoveModelArray[2].Steps, 0, pieceMoveModelArray[3].Id, pieceMoveModelArray[3].Steps);
            }
        }
        else
        {
            // Same cases as the host branch, with side 1.
            if (movesCount == 1 || (movesCount == 2 && HasRemainingMoves() && prepareStartGame.AllClientMohrehIsOut()))
            {
                int diceNumber = int.Parse(MovesArray[0].ToString());
                DebugPrint.print("diceNumber for one :: " + diceNumber);
                if (movesCount == 1)
                {
                    SendWsCommand.MoveAllPiece(1, pieceMoveModelArray[0].Id, diceNumber);
                }
                else
                {
                    SendWsCommand.MoveAllPiece(1, pieceMoveModelArray[0].Id, pieceMoveModelArray[0].Steps);
                }
            }
            else if (movesCount == 2)
            {
                SendWsCommand.MoveAllPiece(1, pieceMoveModelArray[0].Id, pieceMoveModelArray[0].Steps, 1, pieceMoveModelArray[1].Id, pieceMoveModelArray[1].Steps);
            }
            else if (movesCount == 3)
            {
                SendWsCommand.MoveAllPiece(1, pieceMoveModelArray[0].Id, pieceMoveModelArray[0].Steps, 1, pieceMoveModelArray[1].Id, pieceMoveModelArray[1].Steps, 1, pieceMoveModelArray[2].Id, pieceMoveModelArray[2].Steps);
            }
            else if (movesCount == 4)
            {
                SendWsCommand.MoveAllPiece(1, pieceMoveModelArray[0].Id, pieceMoveModelArray[0].Steps, 1, pieceMoveModelArray[1].Id, pieceMoveModelArray[1].Steps, 1, pieceMoveModelArray[2].Id, pieceMoveModelArray[2].Steps, 1, pieceMoveModelArray[3].Id, pieceMoveModelArray[3].Steps);
            }
        }

        if (!GameData.GetPlayerDataInstance().FinishedTutorial || PrepareMainMenu.AreWeInTutorialInSetting)
        {
            GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>().PlayTutorial("done action");
        }

        if (!GameData.GetPlayerDataInstance().FinishedDragForSmallDiceTutorial && GameData.GetPlayerDataInstance().PlayCount == 2)
        {
            GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>().PlayDragMohrehTutorial();
        }

        // On the first call, the done slider and undo button are hidden through their
        // CanvasGroups: they stay active but become invisible and unclickable. The second call
        // makes them visible again and resets the counter.
        DoneActionRunCount++;
        if (DoneActionRunCount == 1)
        {
            doneButtonSlider.GetComponent<CanvasGroup>().alpha = 0f;
            doneButtonSlider.GetComponent<CanvasGroup>().interactable = false;
            undoButton.GetComponent<CanvasGroup>().alpha = 0f;
            undoButton.GetComponent<CanvasGroup>().interactable = false;
        }
        else
        {
            doneButtonSlider.GetComponent<CanvasGroup>().alpha = 1f;
            doneButtonSlider.GetComponent<CanvasGroup>().interactable = true;
            undoButton.GetComponent<CanvasGroup>().alpha = 1f;
            undoButton.GetComponent<CanvasGroup>().interactable = true;
            DoneActionRunCount = 0;

            WebSocketTest.GetWebSocketInstance().CloseAsync();
        }
    }

    /// <summary>
    /// Ends the local turn once Done is accepted. It first restores the CanvasGroup alpha and
    /// interactivity that DoneAction may have zeroed, then deactivates both buttons, so a later
    /// ShowDoneButton or ShowUndoButton shows them fully. isGameSceneStart skips stopping the turn
    /// timer. Setting movesCount and remainedMoves to 0 makes ClientIsInTheMiddleOfMovingMohreh
    /// return false.
    /// </summary>
    public void AcceptDoneAction(bool isGameSceneStart = false)
    {
        doneButtonSlider.GetComponent<CanvasGroup>().alpha = 1f;
        doneButtonSlider.GetComponent<CanvasGroup>().interactable = true;
        undoButton.GetComponent<CanvasGroup>().alpha = 1f;
        undoButton.GetComponent<CanvasGroup>().interactable = true;

        HideDoneButton();
        HideUndoButton();

        GameObject.FindGameObjectWithTag("InGameTutorial").GetComponent<InGameTutorial>().HideAllInGameTutorial();
        if (!isGameSceneStart) prepareStartGame.DeactiveClientTurnTimer();
        remainedMoves = 0;
        movesCount = 0;
        DoneActionRunCount = 0;
    }

    /// <summary>
    /// Reverses the newest entry in undoActionList. It finds the piece on the move's final place,
    /// moves it back to StartSegment, restores any hit opponent piece, marks the die unused and
    /// returns its face to RemainedMovesList. An empty list does nothing.
    /// </summary>
    public void UndoAction()
    {
        if (undoActionList.Count > 0)
        {
            UndoModel lastUndo = undoActionList[undoActionList.Count - 1];

            Mohreh mohreh = null;
            // Values of FinalSegment: below 24 is a board segment, 24 is the bar and 25 is
            // OutsideState. In each case the last entry of that list is taken as the piece to move
            // back.
            if (lastUndo.FinalSegment < 24)
            {
                try
                {
                    mohreh = PrepareStartGame.SegmentsState[lastUndo.FinalSegment][PrepareStartGame.SegmentsState[lastUndo.FinalSegment].Count - 1];
                }
                catch (System.Exception e)
                {
                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Move error: UndoAction line 267: PrepareStartGame.SegmentsState[lastUndo.FinalSegment].Count < 0 " + e);
                }
            }
            else if (lastUndo.FinalSegment == 24)
            {
                // For the client's own piece, BarState index 0 is used when the client is host and
                // 1 otherwise. The opponent's piece further down uses the other index.
                if (RecieveWsCommand.isClientHost())
                {
                    try
                    {
                        mohreh = PrepareStartGame.BarState[0][PrepareStartGame.BarState[0].Count - 1];
                    }
                    catch (System.Exception e)
                    {
                        GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Move error: UndoAction line 281 PrepareStartGame.BarState[0].Count < 0 " + e);
                    }
                }
                else
                {
                    try
                    {
                        mohreh = PrepareStartGame.BarState[1][PrepareStartGame.BarState[1].Count - 1];
                    }
                    catch (System.Exception e)
                    {
                        GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Move error: UndoAction line 292 PrepareStartGame.BarState[1].Count < 0 " + e);
                    }
                }
            }
            else if (lastUndo.FinalSegment == 25)
            {
                try
                {
                    mohreh = PrepareStartGame.OutsideState[0][PrepareStartGame.OutsideState[0].Count - 1];
                }
                catch (System.Exception e)
                {
                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Move error: UndoAction line 306 PrepareStartGame.OutsideState[0].Count < 0 " + e);
                }
            }
            DebugPrint.print("UndoAction :: mohreh.id " + mohreh.Id);
            prepareStartGame.MoveMohreh(mohreh, lastUndo.FinalSegment, lastUndo.StartSegment, isFromUndoAction: true, isOppMohrehFromUndoAction: false);
            // The client's piece is moved back first. The hit opponent piece is then taken from
            // the opponent's bar list and moved from 24 back to FinalSegment, the segment where it
            // was hit.
            if (lastUndo.HitOpponent)
            {
                Mohreh mohrehHited;
                if (RecieveWsCommand.isClientHost())
                {
                    try
                    {
                        mohrehHited = PrepareStartGame.BarState[1][PrepareStartGame.BarState[1].Count - 1];
                    }
                    catch (System.Exception e)
                    {
                        GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Move error: UndoAction line 328 PrepareStartGame.BarState[1].Count < 0 " + e);
                        return;
                    }
                    prepareStartGame.MoveMohreh(mohrehHited, 24, lastUndo.FinalSegment, isFromUndoAction: true, isOppMohrehFromUndoAction: true);
                }
                else
                {
                    try
                    {
                        mohrehHited = PrepareStartGame.BarState[0][PrepareStartGame.BarState[0].Count - 1];
                    }
                    catch (System.Exception e)
                    {
                        GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Move error: UndoAction line 340 PrepareStartGame.BarState[0].Count < 0 " + e);
                        return;
                    }
                    prepareStartGame.MoveMohreh(mohrehHited, 24, lastUndo.FinalSegment, isFromUndoAction: true, isOppMohrehFromUndoAction: true);
                }
            }

            // DiceId is the index into the sorted DicesInfo that was recorded when the move was
            // made.
            DicesInfo[lastUndo.DiceId].DiceUsed = false;
            RemainedMovesList.Add(DicesInfo[lastUndo.DiceId].DiceNumber);
            try
            {
                // movesCount - remainedMoves - 1 is the slot of the latest move. Example:
                // movesCount 2 and remainedMoves 0 clears slot 1, and remainedMoves then becomes
                // 1.
                pieceMoveModelArray[movesCount - remainedMoves - 1] = null;
            }
            catch (Exception e)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Move error: UndoAction line 362 (movesCount - remainedMoves - 1) < 0 " + e);
            }
            remainedMoves++;
            // When every move has been taken back, nothing is left to undo, so the undo button is
            // hidden. The done button is hidden after any undo, because at least one move is now
            // unplayed.
            if (movesCount == remainedMoves)
            {
                HideUndoButton();
            }
            HideDoneButton();

            // Touch and move rules depend on both the board and the dice, so this runs only after
            // both are restored.
            prepareStartGame.CorrectMoveAndTouchFunctionForPieces(RecieveWsCommand.isClientHost());

            // The entry is removed only after all the lookups that read lastUndo.
            undoActionList.Remove(undoActionList[undoActionList.Count - 1]);

            // Steps the tutorial's section counter back by one to match the undone move.
            if (!GameData.GetPlayerDataInstance().FinishedTutorial || PrepareMainMenu.AreWeInTutorialInSetting)
            {
                GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>().ReduceTutorialSectionNumberForUndo();
            }

            GameObject.FindGameObjectWithTag("InGameTutorial").GetComponent<InGameTutorial>().HideAllInGameTutorial();
        }
    }

    /// <summary>
    /// Hides the double button and shows the loading object while the request is pending. canDouble
    /// stays false afterwards, so CanMakeItDouble reports false.
    /// </summary>
    public void CallDouble()
    {
        doubleButton.gameObject.SetActive(false);
        SendWsCommand.RequestDouble();
        doubleLoadingGameObject.SetActive(true);
        canDouble = false;

        GameObject.FindGameObjectWithTag("InGameTutorial").GetComponent<InGameTutorial>().HideAllInGameTutorial();
    }

    public void ShowDoublePopup()
    {
        doublePopupCanvas.gameObject.SetActive(true);
    }

    public void DisableReDoubleButton()
    {
        reDoubleButton.interactable = false;
    }
    public void EnableReDoubleButton()
    {
        reDoubleButton.interactable = true;
    }

    public void HideDoublePopup()
    {
        doublePopupCanvas.gameObject.SetActive(false);
    }

    public void ShowDoubleLoading()
    {
        doubleLoadingGameObject.SetActive(true);
    }

    public void HideDoubleLoading()
    {
        DebugPrint.print("HideDoubleLoading");
        doubleLoadingGameObject.SetActive(false);
    }

    /// <summary>
    /// Starts the opponent's roll animation and hides both sets of dice. StoreOpponentDiceValues
    /// sets the opponent dice poses.
    /// </summary>
    public void RollDiceOpponent()
    {
        opponentDiceAnim.SetActive(true);
        HideClientDices();
        HideOpponentDices();
    }

    /// <summary>
    /// Resets the dice state for a new client roll. diceNumber1 and diceNumber2 are face values starting at
    /// 1, so each picks the preset pose at index value - 1 in its list. A roll of 5 and 3 gives
    /// DicesInfo [5, 3]. A roll of 4 and 4 gives four entries of 4, one for each move a double
    /// allows.
    /// </summary>
    public void StoreClientDiceValues(int diceNumber1, int diceNumber2, JsonData movesArray)
    {
        // Cleared first, because DicesInfo is static and still holds the previous roll.
        DicesInfo.Clear();

        clientDice1.transform.localPosition = clientDice1List[diceNumber1 - 1].transform.localPosition;
        clientDice1.transform.localRotation = clientDice1List[diceNumber1 - 1].transform.localRotation;
        clientDice1Number = diceNumber1;

        clientDice2.transform.localPosition = clientDice2List[diceNumber2 - 1].transform.localPosition;
        clientDice2.transform.localRotation = clientDice2List[diceNumber2 - 1].transform.localRotation;
        clientDice2Number = diceNumber2;

        MovesArray = movesArray;

        // Both counters start at the number of moves, and the gap between them is the number of
        // moves made.
        remainedMoves = movesArray.Count;
        movesCount = movesArray.Count;
        RemainedMovesList.Clear();
        for (int i = 0; i < movesCount; i++)
        {
            RemainedMovesList.Add(int.Parse(movesArray[i].ToString()));
        }

        if (diceNumber1 == diceNumber2)
        {
            DicesInfo.Add(new Dice(diceNumber1));
            DicesInfo.Add(new Dice(diceNumber1));
            DicesInfo.Add(new Dice(diceNumber2));
            DicesInfo.Add(new Dice(diceNumber2));
        }
        else
        {
            DicesInfo.Add(new Dice(diceNumber1));
            DicesInfo.Add(new Dice(diceNumber2));
        }
        // Sorts the highest face first. A roll of 3 then 5 is stored as [5, 3], while
        // clientDice1Number stays 3.
        DicesInfo.Sort(delegate (Dice x, Dice y) { return y.DiceNumber.CompareTo(x.DiceNumber); });

        // A fresh array for each roll, so slots from an earlier turn are never sent.
        pieceMoveModelArray = new PieceMoveModel[movesCount];
    }

    /// <summary>
    /// Maps a DicesInfo index to a hint. With two dice, index 0 is the first hint and 1 the second.
    /// With four dice, indices 0-1 share the first hint and 2-3 the second. Any other count or
    /// index changes nothing.
    /// </summary>
    public void HideDiceHint(int diceId)
    {
        MonoBehaviour.print("HideDiceHint id:: " + diceId);

        if (DicesInfo.Count == 2)
        {
            if (diceId == 0)
            {
                clientDice1Hint.GetComponent<CanvasGroup>().alpha = 0f;
            }
            else if (diceId == 1)
            {
                clientDice2Hint.GetComponent<CanvasGroup>().alpha = 0f;
            }
        }
        else if (DicesInfo.Count == 4)
        {
            if (diceId == 0 || diceId == 1)
            {
                clientDice1Hint.GetComponent<CanvasGroup>().alpha = 0f;
            }
            else if (diceId == 2 || diceId == 3)
            {
                clientDice2Hint.GetComponent<CanvasGroup>().alpha = 0f;
            }
        }
    }

    /// <summary>
    /// With two dice, lights the hint whose rolled face equals diceNumber, checking the first die
    /// first. With a double, diceNumber is ignored: one or two remaining moves light only the first
    /// hint, and more light both.
    /// </summary>
    public void ShowDiceHint(int diceNumber)
    {
        if (DicesInfo.Count == 2)
        {
            if (clientDice1Number == diceNumber)
            {
                clientDice1Hint.GetComponent<CanvasGroup>().alpha = 1f;
            }
            else if (clientDice2Number == diceNumber)
            {
                clientDice2Hint.GetComponent<CanvasGroup>().alpha = 1f;
            }
        }
        else if (DicesInfo.Count == 4)
        {
            if (RemainedMovesList.Count == 1)
            {
                clientDice1Hint.GetComponent<CanvasGroup>().alpha = 1f;
            }
            else if (RemainedMovesList.Count == 2)
            {
                clientDice1Hint.GetComponent<CanvasGroup>().alpha = 1f;
            }
            else
            {
                clientDice1Hint.GetComponent<CanvasGroup>().alpha = 1f;
                clientDice2Hint.GetComponent<CanvasGroup>().alpha = 1f;
            }
        }

    }

    /// <summary>
    /// True while any die of that face is still unused. Example: with a double 4 and three entries
    /// used, 4 still returns true; once the fourth is used, it returns false.
    /// </summary>
    public bool HaveAnotherUnusedDice(int diceNumber)
    {
        for (int i = 0; i < DicesInfo.Count; i++)
        {
            if (DicesInfo[i].DiceNumber == diceNumber && !DicesInfo[i].DiceUsed)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keeps remainedMoves from going below 0; a call at 0 only logs.
    /// </summary>
    public void ReduceRemainedMoves()
    {
        DebugPrint.print("ReduceRemainedMoves " + remainedMoves);

        if (remainedMoves > 0)
        {
            remainedMoves--;
        }
        else
        {
            DebugPrint.print("error ! remainedMoves < 0");
        }
    }

    public bool HasRemainingMoves()
    {
        if (remainedMoves > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Places the opponent dice on the preset poses for the given faces, indexing each list by face
    /// minus one. Unlike the client version, it stores no move data.
    /// </summary>
    public void StoreOpponentDiceValues(int diceNumber1, int diceNumber2)
    {
        opponentDice1.transform.localPosition = opponentDice1List[diceNumber1 - 1].transform.localPosition;
        opponentDice1.transform.localRotation = opponentDice1List[diceNumber1 - 1].transform.localRotation;

        opponentDice2.transform.localPosition = opponentDice2List[diceNumber2 - 1].transform.localPosition;
        opponentDice2.transform.localRotation = opponentDice2List[diceNumber2 - 1].transform.localRotation;
    }

    public void ShowClientDices()
    {
        clientDice1.SetActive(true);
        clientDice2.SetActive(true);
        clientDiceShaddowGameObject.SetActive(true);
    }

    /// <summary>
    /// Also deactivates both hints, so a later ShowDiceHint, which only sets alpha, does not show
    /// them until they are active again.
    /// </summary>
    public void HideClientDices()
    {
        clientDice1.SetActive(false);
        clientDice2.SetActive(false);
        DisableDiceHints();

        clientDiceShaddowGameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivates the hint objects and zeroes their alpha. HideDiceHints only zeroes the alpha and
    /// leaves them active.
    /// </summary>
    public void DisableDiceHints()
    {
        MonoBehaviour.print("DeactiveDiceHints");

        clientDice1Hint.SetActive(false);
        clientDice2Hint.SetActive(false);
        clientDice1Hint.GetComponent<CanvasGroup>().alpha = 0f;
        clientDice2Hint.GetComponent<CanvasGroup>().alpha = 0f;
    }

    public void HideDiceHints()
    {
        clientDice1Hint.GetComponent<CanvasGroup>().alpha = 0f;
        clientDice2Hint.GetComponent<CanvasGroup>().alpha = 0f;
        DebugPrint.print("HideDiceHints alpha = 0");
    }

    public void ShowOpponentDices()
    {
        opponentDice1.SetActive(true);
        opponentDice2.SetActive(true);
        opponentDiceShaddowGameObject.SetActive(true);
    }

    public void HideOpponentDices()
    {
        opponentDice1.SetActive(false);
        opponentDice2.SetActive(false);
        opponentDiceShaddowGameObject.SetActive(false);
    }

    public void ShowUndoTutorial()
    {
        _undoTutorialPopupGameObject.SetActive(true);
    }

    public void ShowUndoButton()
    {
        undoButton.gameObject.SetActive(true);
    }

    public void ShowDoneButton()
    {
        doneButtonSlider.gameObject.SetActive(true);
    }

    public void HideUndoButton()
    {
        undoButton.gameObject.SetActive(false);
    }

    public void HideDoneButton()
    {
        doneButtonSlider.gameObject.SetActive(false);
    }

    public void ShowDoubleTutorial()
    {
        _doubleTutorialPopupGameObject.SetActive(true);
    }

    public void ShowDoubleButton()
    {
        doubleButton.gameObject.SetActive(true);
    }

    public bool IsDoubleButtonActive()
    {
        if (doubleButton.gameObject.activeSelf)
            return true;

        return false;
    }

    public bool CanMakeItDouble()
    {
        if (canDouble)
            return true;

        return false;
    }
    public void HideDoubleButton()
    {
        doubleButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Maps a cube value to a popup sprite: 2 uses index 1, 4 uses index 2, and so on up to 32 at
    /// index 5. Any other value, including 64, leaves the sprite unchanged.
    /// </summary>
    public void ChangeDoublePopupDiceSprite(int doubleNumber)
    {

        if (doubleNumber == 2)
        {
            doublePopupDiceImage.sprite = doublePopupDiceSprites[1];
        }
        else if (doubleNumber == 4)
        {
            doublePopupDiceImage.sprite = doublePopupDiceSprites[2];
        }
        else if (doubleNumber == 8)
        {
            doublePopupDiceImage.sprite = doublePopupDiceSprites[3];
        }
        else if (doubleNumber == 16)
        {
            doublePopupDiceImage.sprite = doublePopupDiceSprites[4];
        }
        else if (doubleNumber == 32)
        {
            doublePopupDiceImage.sprite = doublePopupDiceSprites[5];
        }
    }

    /// <summary>
    /// The button sprite index is one below the popup's for the same value: 8 sets button 2 and
    /// popup 3. A value of 2 sets only the button, at index 0. doubleSide 0 and 1 each put the
    /// image at a fixed position; any other side leaves it where it is.
    /// </summary>
    public void ChangeDoubleButtonState(int doubleSide = 0, int doubleNumber = 2)
    {
        if (doubleNumber == 2)
        {
            doubleDiceImage.sprite = doubleDiceSprites[0];
        }
        else if (doubleNumber == 4)
        {
            doubleDiceImage.sprite = doubleDiceSprites[1];
            doublePopupDiceImage.sprite = doublePopupDiceSprites[2];
        }
        else if (doubleNumber == 8)
        {
            doubleDiceImage.sprite = doubleDiceSprites[2];
            doublePopupDiceImage.sprite = doublePopupDiceSprites[3];
        }
        else if (doubleNumber == 16)
        {
            doubleDiceImage.sprite = doubleDiceSprites[3];
            doublePopupDiceImage.sprite = doublePopupDiceSprites[4];
        }
        else if (doubleNumber == 32)
        {
            doubleDiceImage.sprite = doubleDiceSprites[4];
            doublePopupDiceImage.sprite = doublePopupDiceSprites[5];
        }
        else if (doubleNumber == 64)
        {
            doubleDiceImage.sprite = doubleDiceSprites[5];
            doublePopupDiceImage.sprite = doublePopupDiceSprites[6];
        }
        if (doubleSide == 0)
        {
            doubleDiceImage.rectTransform.localPosition = new Vector2(-265.3f, -134.5f);
        }
        else if (doubleSide == 1)
        {
            doubleDiceImage.rectTransform.localPosition = new Vector2(-249.1f, 141.2f);
        }
    }

    /// <summary>
    /// False while both counters are equal, which holds before the first move of a roll and after
    /// AcceptDoneAction. True once at least one move has been made and not undone.
    /// </summary>
    public bool ClientIsInTheMiddleOfMovingMohreh()
    {
        if (remainedMoves == movesCount)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Flips AutoRoll and its sprite. Turning it on also rolls at once, but only when the roll
    /// button is active, so no roll is sent while that button is hidden.
    /// </summary>
    public void AutoRollToggleAction()
    {
        if (AutoRoll)
        {
            _autoRollButtonImage.sprite = _autoRollOffSprite;
            AutoRoll = false;
        }
        else
        {
            _autoRollButtonImage.sprite = _autoRollOnSprite;
            AutoRoll = true;

            if (!rollDiceButton.IsActive()) return;
            RollDiceAction();
        }
    }

    public void DisableAutoRoll()
    {
        AutoRoll = false;
        _autoRollButtonImage.sprite = _autoRollOffSprite;
    }

    #endregion
    #region Unity Methods

    /// <summary>
    /// Caches PrepareStartGame through the StartGame tag. An object with that tag must be in the
    /// scene, since the game methods use this reference from then on.
    /// </summary>
    void Awake()
    {
        prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
    }

    void Start()
    {
        AutoRoll = false;

        // When the current market matches GlobalGooglePlayMarketName, the cube image is hidden.
        // Otherwise it starts with the localized cube sprite.
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            doubleDiceImage.gameObject.SetActive(false);
        }
        else
        {
            doubleDiceImage.sprite = LocalizationSystem.instance.GetLocalizedSprite("Sprites/GameScene/DoubleDice/64 dice");
        }
    }

    #endregion
}
