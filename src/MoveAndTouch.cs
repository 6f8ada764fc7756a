/*
 * Lets the player drag a board piece with the pointer and, on release, either commits the move or
 * snaps the piece back. Each instance holds one piece's id, while two static fields shared by
 * every instance allow one drag at a time. OnBeginDrag claims them and records the start position
 * and segment. OnDrag moves the piece to the pointer, converted through UnscaleEventDelta.
 * OnEndDrag maps the drop point to a segment, checks it with the game and rule objects found in
 * Awake, records undo and move data, and clears the claim. During the drag tutorial the allowed
 * piece and targets are narrowed, and the same handlers drive the tutorial guides and analytics
 * events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;
using Firebase.Analytics;
using FlurrySDK;

/// <summary>
/// isMoving and movingMohrehId are static, so all pieces share one drag claim. A piece whose id
/// differs from movingMohrehId ignores drag and release events.
/// </summary>
public class MoveAndTouch : MonoBehaviour ,IBeginDragHandler,IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Per-piece id set in the inspector. It is compared with movingMohrehId to decide which
    /// instance owns the drag. It is also used as mohrehId - 1 to index
    /// prepareStartGame.mohrehList, so it is 1-based.
    /// </summary>
    [SerializeField]
    int mohrehId;
    //---------------------------------------------------
    private CanvasScaler canvasScaler;
    //---------------------------------------------------
    private BoardSegments boardSegments;
    //---------------------------------------------------
    private PrepareStartGame prepareStartGame;
    //---------------------------------------------------
    private InGameRules inGameRules;
    //---------------------------------------------------
    private Vector2 startPosition;
    //---------------------------------------------------
    private int startSegmentId;
    //---------------------------------------------------
    public static bool isMoving;
    //---------------------------------------------------
    public static int movingMohrehId;
    //---------------------------------------------------
    private void Awake() {
        // FindGameObjectWithTag returns null when no object has the tag, so a missing tag makes
        // Awake throw a NullReferenceException on the GetComponent call.
        canvasScaler = GameObject.FindGameObjectWithTag("Canvas").GetComponent<CanvasScaler>();
        boardSegments = GameObject.FindGameObjectWithTag("BoardSegments").GetComponent<BoardSegments>();
        prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
        inGameRules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();
    }
    //---------------------------------------------------------------------------
    public static void ResetMoveAndTouchParameters() {
        // -1 matches no 1-based piece id, so after a reset every instance ignores OnDrag and
        // OnEndDrag until the next OnBeginDrag.
        isMoving = false;
        movingMohrehId = -1;
    }
    //------------------------------------------------------------------------
    public Vector3 UnscaleEventDelta(Vector3 vec) {
        // Turns a screen pointer position into the piece's local coordinates. It divides by a
        // weight interpolated between the width and height ratios, then subtracts fixed offsets
        // that depend on the screen's aspect ratio.
        Vector2 resolution = canvasScaler.referenceResolution;
        Vector2 screen = new Vector2(Screen.width, Screen.height);
        float widthR = screen.x / resolution.x;
        float heightR = screen.y / resolution.y;
        // Example: a 1920x1080 screen against a 960x720 reference gives widthR 2 and heightR 1.5,
        // and a match value of 0.5 gives a weight of 1.75.
        float weight = Mathf.Lerp(widthR, heightR, canvasScaler.matchWidthOrHeight);
        Vector2 res = vec / weight;
        // The x offset of 400 applies to every aspect ratio; two branches below subtract more.
        res.x = res.x - 400;
        float getWidth = Screen.width;
        float getHeight = Screen.height;
        var aspectRatioOneDecimal = Math.Round(getWidth / getHeight, 1);
        var aspectRatioTwoDecimals = Math.Round(getWidth / getHeight, 2);
        // The chain is ordered and the first match wins. A 1920x1080 screen gives 1.78, which
        // rounds to 1.8 with one decimal. It matches none of 1.7, 1.6 or 1.5, is above 1.3, is not
        // 2.06 and is below 2, so it falls to the final else and subtracts 227. A ratio of 1.4
        // also ends there.
        if (aspectRatioOneDecimal == 1.7) {
            res.y = res.y - 227f;
        } else if (aspectRatioOneDecimal == 1.6) {
            res.y = res.y - 250;
        } else if (aspectRatioOneDecimal == 1.5) {
            res.y = res.y - 270;
        } else if (aspectRatioOneDecimal <= 1.3) {
            res.y = res.y - 300;
        } else if (aspectRatioTwoDecimals == 2.06) {
            res.y = res.y - 240;
            res.x = res.x - 45;

        } else if (aspectRatioOneDecimal == 2) {
            res.y = res.y - 230;
            res.x = res.x - 35;
        } else if (aspectRatioOneDecimal >= 2) {
            res.y = res.y - 200;
        } else {
            res.y = res.y - 227;
        }
        return res;
    }
    //------------------------------------------------------------------------
    public void OnEndDrag(PointerEventData eventData) {
        // Only the piece that claimed the drag in OnBeginDrag handles the release.
        if (movingMohrehId == mohrehId) {
            BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();

            if (!GameData.GetPlayerDataInstance().FinishedTutorial || PrepareMainMenu.AreWeInTutorialInSetting)
                return;
            DebugPrint.print("OnEndDrag");
            // The drop point goes through the same conversion OnDrag uses, so the segment lookup
            // sees where the piece is drawn.
            Vector3 mohrehPositionInScreen = UnscaleEventDelta(eventData.position);
            int endSegmentId = boardSegments.GetPointBoardSegmentsId(mohrehPositionInScreen);
            // A -1 from the board lookup means no board segment was hit, so the outside lookup is
            // tried next. A -1 from either lookup is treated below as an invalid drop.
            if (endSegmentId == -1)
            {
                endSegmentId = boardSegments.GetPointOutSideSegmentsId(mohrehPositionInScreen);
            }
            Tutorial tutorial = GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>();
            // On the second play, while the drag tutorial is unfinished, each tutorial step
            // accepts one target segment: 16 for the first move and 22 for the second. Any other
            // drop becomes -1 and snaps back. The guide is hidden and the hint animation
            // re-enabled in both cases.
            if ( !backgammonJsonData.FinishedDragForSmallDiceTutorial && GameData.GetPlayerDataInstance().PlayCount == 2)
            {
                if (tutorial._dragMohrehTutorialSection == Tutorial.DragMohrehTutorialSection.FirstMove)
                {
                    tutorial.DisableDragTutorialFirstHalfGreenGuide();
                    tutorial.EnableDragMohrehTutorialAnimationGameObject();
                    if (endSegmentId != 16)
                    {
                        endSegmentId = -1;
                    }
                }
                else if (tutorial._dragMohrehTutorialSection == Tutorial.DragMohrehTutorialSection.SecondMove)
                {
                    tutorial.DisableDragTutorialSecondHalfGreenGuide();
                    tutorial.EnableSecondDragMohrehTutorialAnimationGameObject();
                    if (endSegmentId != 22)
                    {
                        endSegmentId = -1;
                    }
                }
            }

            // A drop counts only if it hit a segment, is not segment 24 and differs from the
            // start. Otherwise the piece snaps back and no undo entry is made.
            if (endSegmentId != -1 && endSegmentId != 24 && startSegmentId != endSegmentId)
            {
                // The undo entry is added before the legality check so its MohrehId can be set
                // later through the last index. The else branch removes it again when the move is
                // refused.
                inGameRules.undoActionList.Add(new UndoModel(startSegmentId, endSegmentId, false));
                if (prepareStartGame.CanMohrehMove(startSegmentId, endSegmentId, false) && inGameRules.HasRemainingMoves() )
                {
                    // Moving the transform last among its siblings draws it above them in the UI.
                    // This is skipped when the piece's list entry is parented under
                    // TutorialCanvas.
                    if (!prepareStartGame.mohrehList[mohrehId - 1].parent.name.Equals("TutorialCanvas"))
                    {
                        transform.SetAsLastSibling();
                    }
                    Mohreh mohreh;
                    // A start segment of 24 takes the piece from BarState. The host uses list 0
                    // and the other side uses list 1. Otherwise the last piece on the start
                    // segment's stack in SegmentsState is used.
                    if (startSegmentId == 24)
                    {
                        if (RecieveWsCommand.isClientHost())
                        {
                            mohreh = PrepareStartGame.BarState[0][PrepareStartGame.BarState[0].Count - 1];
                        }
                        else
                        {
                            mohreh = PrepareStartGame.BarState[1][PrepareStartGame.BarState[1].Count - 1];
                        }
                    }
                    else
                    {
                        mohreh = PrepareStartGame.SegmentsState[startSegmentId][PrepareStartGame.SegmentsState[startSegmentId].Count - 1];
                    }
                    inGameRules.undoActionList[inGameRules.undoActionList.Count - 1].MohrehId = mohrehId;
                    prepareStartGame.PlayMoveMohrehSoundEffect();
                    prepareStartGame.MoveMohreh(mohreh, startSegmentId, endSegmentId, false,false);
                    prepareStartGame.CorrectMoveAndTouchFunctionForPieces(RecieveWsCommand.isClientHost());
                    // Outside tutorials, the undo tutorial is shown once, after the small-dice
                    // drag tutorial is finished, and saving the flag keeps it from showing again.
                    // The undo button is shown after every committed move.
                    if (GameData.GetPlayerDataInstance().FinishedTutorial && !PrepareMainMenu.AreWeInTutorialInSetting)
                    {
                        BackgammonJsonData backgammonJsonDataInstance = GameData.GetPlayerDataInstance();
                        if (!backgammonJsonDataInstance.FinishedUndoButtonTutorial && backgammonJsonDataInstance.FinishedDragForSmallDiceTutorial)
                        {
                            inGameRules.ShowUndoTutorial();
                            backgammonJsonDataInstance.FinishedUndoButtonTutorial = true;
                            GameData.SaveJson(backgammonJsonDataInstance);
                        }
                        inGameRules.ShowUndoButton();
                    }
                    
                    // Tutorial analytics are sent three ways. GameAnalytics always logs, Firebase
                    // logs only when allowed and in a release build, and Flurry logs in any
                    // release build. PlayDragMohrehTutorial is called after either step.
                    if (!GameData.GetPlayerDataInstance().FinishedDragForSmallDiceTutorial && GameData.GetPlayerDataInstance().PlayCount == 2)
                    {
                        if (tutorial._dragMohrehTutorialSection == Tutorial.DragMohrehTutorialSection.FirstMove)
                        {
                            GameAnalytics.NewDesignEvent("tutorialDrag:firstMove:finish");
                            if (PrepareMainMenu.CanUseFireBase)
                            {
                                if (WebSocketTest.IsRelease)
                                {
                                FirebaseAnalytics.LogEvent("tutorialDrag_firstMove_finish");
                                }
                            }
                            if(WebSocketTest.IsRelease)
                            {
                                var parameters = new Dictionary<string, string>();
                                parameters.Add("step", "firstMove:finish");
                                Flurry.LogEvent("tutorialDrag", parameters);
                            }
                        }
                        else if (tutorial._dragMohrehTutorialSection == Tutorial.DragMohrehTutorialSection.SecondMove)
                        {
                            GameAnalytics.NewDesignEvent("tutorialDrag:secondMove:finish");
                            if (PrepareMainMenu.CanUseFireBase)
                            {
                                if (WebSocketTest.IsRelease)
                                {
                                    FirebaseAnalytics.LogEvent("tutorialDrag_secondMove_finish");
                                }
                            }
                            if (WebSocketTest.IsRelease)
                            {
                                var parameters = new Dictionary<string, string>();
                                parameters.Add("step", "secondMove:finish");
                                Flurry.LogEvent("tutorialDrag", parameters);
                            }
                        }
                        GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>().PlayDragMohrehTutorial();
                    }


                    DebugPrint.print("before if ___________");
                    // The step length goes into slot movesCount - remainedMoves, which is read
                    // before ReduceRemainedMoves runs. For example, movesCount 4 with
                    // remainedMoves 3 fills slot 1. From segment 24 the length is endSegmentId +
                    // 1, so ending on segment 4 records 5.
                    if (startSegmentId == 24) {
                        DebugPrint.print("steps == " + endSegmentId.ToString());
                        inGameRules.pieceMoveModelArray[inGameRules.movesCount - inGameRules.remainedMoves] = new PieceMoveModel(mohrehId, endSegmentId + 1);
                    }
                    else if (endSegmentId == 25) {
                        DebugPrint.print("prepareStartGame.GreatDiceNumber : " + prepareStartGame.GreatDiceNumber.ToString());
                        if (prepareStartGame.GreatDiceNumber != -1) {
                            inGameRules.pieceMoveModelArray[inGameRules.movesCount - inGameRules.remainedMoves] = new PieceMoveModel(mohrehId, prepareStartGame.GreatDiceNumber);
                            prepareStartGame.GreatDiceNumber = -1;
                        }
                        else {
                            inGameRules.pieceMoveModelArray[inGameRules.movesCount - inGameRules.remainedMoves] = new PieceMoveModel(mohrehId, endSegmentId - startSegmentId - 1);
                        }

                    }
                    else {
                        // Ordinary moves record the plain segment difference, so 5 to 9 records 4.
                        inGameRules.pieceMoveModelArray[inGameRules.movesCount - inGameRules.remainedMoves] = new PieceMoveModel(mohrehId, endSegmentId - startSegmentId);

                    }

                    inGameRules.ReduceRemainedMoves();

                    //---------------- checking special case ------------------------
                    if (prepareStartGame.IsSpecialCaseHappening() && !prepareStartGame.AllClientMohrehIsOut())
                    {
                        DebugPrint.print("========= special case!");
                        inGameRules.UndoAction();
                        prepareStartGame.ActiveSpecialCasePopup();
                    }
                    //----------------------------------------------------------------

                    //----------------- check if its finished or no -------------------
                    if (!inGameRules.HasRemainingMoves() || prepareStartGame.AllClientMohrehIsOut())
                    {
                        prepareStartGame.DeactiveAllHints();
                        prepareStartGame.DisableAllMohrehForRematch();
                        inGameRules.ShowDoneButton();
                    }
                    //----------------------------------------------------------------

                }
                else {
                    // The move was refused or no moves remain, so the piece snaps back and the
                    // undo entry added above is dropped.
                    DebugPrint.print("go back to your first place!");
                    BackToStartSegment();
                    inGameRules.undoActionList.RemoveAt(inGameRules.undoActionList.Count - 1);
                }
            }
            else {
                DebugPrint.print("go back to your first place!");
                BackToStartSegment();
            }
            // The claim is cleared after every handled release, whether the move was kept or
            // reverted.
            isMoving = false;
            movingMohrehId = -1;
        }
    }
    //------------------------------------------------------------------------
    public void BackToStartSegment() {
        DebugPrint.print("BackToStartSegment");
        // This restores the local position captured in OnBeginDrag. Segment state is untouched
        // because a snapped-back drag never called MoveMohreh.
        gameObject.transform.localPosition = startPosition;
    }
    //------------------------------------------------------------------------
    public void OnDrag(PointerEventData eventData) {
        // The piece follows the pointer on each drag event, but only for the piece that owns the
        // claim.
        if (movingMohrehId == mohrehId) {
            if (!GameData.GetPlayerDataInstance().FinishedTutorial || PrepareMainMenu.AreWeInTutorialInSetting)
                return;
            DebugPrint.print("OnDrag");
            Vector3 mohrehPositionInWorld = UnscaleEventDelta(eventData.position);
            gameObject.transform.localPosition = mohrehPositionInWorld;
        }
    }
    //------------------------------------------------------------------------
    public void OnBeginDrag(PointerEventData eventData) {
        // While another drag is active the call is ignored, so that drag's claim is kept and this
        // piece's startPosition and startSegmentId stay as they were.
        if (!isMoving) {
            BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
            if (!backgammonJsonData.FinishedTutorial || PrepareMainMenu.AreWeInTutorialInSetting)
                return;
            Tutorial tutorial = GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>();
            DebugPrint.print("OnBeginDrag");
            // The claim is set before the tutorial checks so that ResetMoveAndTouchParameters can
            // clear it when the wrong piece is picked.
            isMoving = true;
            movingMohrehId = mohrehId;
            if (!backgammonJsonData.FinishedDragForSmallDiceTutorial && GameData.GetPlayerDataInstance().PlayCount == 2)
            {
                if (tutorial._dragMohrehTutorialSection == Tutorial.DragMohrehTutorialSection.FirstMove)
                {
                    // During either tutorial drag step only piece 13 may be dragged. Any other
                    // piece releases the claim at once, so its OnDrag and OnEndDrag do nothing.
                    if (movingMohrehId != 13)
                    {
                        ResetMoveAndTouchParameters();
                        return;
                    }
                    tutorial.EnableDragTutorialFirstHalfGreenGuide();
                    tutorial.DisableDragTutorialFirstGreenGuide();
                    tutorial.DisableDragMohrehTutorialAnimationGameObject();
                    GameAnalytics.NewDesignEvent("tutorialDrag:firstMove:startDrag");
                    if (PrepareMainMenu.CanUseFireBase)
                    {
                        if (WebSocketTest.IsRelease)
                        {
                            FirebaseAnalytics.LogEvent("tutorialDrag_firstMove_startDrag");

                        }
                    }
                    if(WebSocketTest.IsRelease)
                    {
                        var parameters = new Dictionary<string, string>();
                        parameters.Add("step", "firstMove:startDrag");
                        Flurry.LogEvent("tutorialDrag", parameters);
                    }
                }
                else if (tutorial._dragMohrehTutorialSection == Tutorial.DragMohrehTutorialSection.SecondMove)
                {
                    if (movingMohrehId != 13)
                    {
                        ResetMoveAndTouchParameters();
                        return;
                    }
                    tutorial.EnableDragTutorialSecondHalfGreenGuide();
                    tutorial.DisableDragTutorialSecondGreenGuide();
                    tutorial.DisableSecondDragMohrehTutorialAnimationGameObject();
                    GameAnalytics.NewDesignEvent("tutorialDrag:secondMove:startDrag");
                    if (PrepareMainMenu.CanUseFireBase)
                    {
                        if (WebSocketTest.IsRelease)
                        {
                            FirebaseAnalytics.LogEvent("tutorialDrag_secondMove_startDrag");

                        }
                    }
                    if (WebSocketTest.IsRelease)
                    {
                        var parameters = new Dictionary<string, string>();
                        parameters.Add("step", "secondMove:startDrag");
                        Flurry.LogEvent("tutorialDrag", parameters);
                    }
                }
            }
            // Start data is captured only after the tutorial checks pass. The start segment is
            // looked up from the local position directly, while OnEndDrag first maps the pointer
            // through UnscaleEventDelta.
            startPosition = gameObject.transform.localPosition;
            startSegmentId = boardSegments.GetPointBoardSegmentsId( gameObject.transform.localPosition);
        }
        else {
            DebugPrint.print("OnBeginDrag AVOID UPDATING startPosition ");
        }
    }
}
