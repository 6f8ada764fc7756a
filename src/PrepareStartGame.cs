/*
 * Keeps the client-side model of a two-player board match and drives the UI around it. Server JSON
 * is parsed into the static SegmentsState, BarState and OutsideState lists, and the 30 piece
 * RectTransforms in mohrehList are laid out from those lists through MohrehUtils position keys.
 * CanMohrehMove checks a move, MoveMohreh applies it, and CorrectMoveAndTouchFunctionForPieces
 * decides which pieces the player may drag. Segments 0-23 are in the local player's orientation,
 * 24 means a bar, 25 the local player's outside pile and 26 the opponent's. Opponent moves are
 * replayed one at a time by MoveOpponentMohrehAfterAnimation, and the rest fills the VS screen,
 * header, turn timers, popups and after-game menu. Awake must run before any board method, because
 * it finds the helper components by tag and creates the static lists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using LitJson;
using DG.Tweening;
using GoogleMobileAds.Api;
using UnityEngine.Playables;
using RTLTMPro;
using UnityEngine.SocialPlatforms;
using TMPro;

/// <summary>
/// Serialized fields are wired in the Inspector. The private helper references are found by tag in
/// Awake and are used without null checks afterwards.
/// </summary>
public class PrepareStartGame : MonoBehaviour
{
    /// <summary>
    /// Thirty piece transforms indexed by zero-based piece id. Throughout this class ids 0-14 are
    /// scanned as the host's pieces and 15-29 as the other player's, and CanMohrehMove gives the
    /// host the white MohrehType.
    /// </summary>
    public RectTransform[] mohrehList;

    /// <summary>
    /// Icons for the local player's borne-off pieces. UpdateOutsideBar switches on the first N of
    /// them for N pieces in OutsideState[0], so loops here expect 15 entries.
    /// </summary>
    [SerializeField] GameObject[] clientOutSideMohrehList;
    /// <summary>
    /// Icons for the opponent's borne-off pieces, filled from OutsideState[1] the same way;
    /// PrepareForRematch hides all 15.
    /// </summary>
    [SerializeField] GameObject[] opponentOutSideMohrehList;
    /// <summary>
    /// Indexed by client segment: entries 18-23 mark home segments a piece may move from, and entry
    /// 24 marks the bar. CorrectMoveAndTouchFunctionForPieces therefore needs at least 25 entries.
    /// </summary>
    public GameObject[] hintCircleImages;

    /// <summary>
    /// Helper components resolved in Awake with FindGameObjectsWithTag(...)[0]. Layout keys come
    /// from mohrehUtils, and boardSegments turns a screen position back into a segment id.
    /// </summary>
    MohrehUtils mohrehUtils;
    BoardSegments boardSegments;
    CorrectOutSideSprites correctOutSideSprites;
    CasualMove casualMove;
    InGameRules inGameRules;
    SpecialOfferController specialOfferController;
    SpriteDownloadController spriteDownloadController;

    /// <summary>
    /// Static, so every instance shares it and other classes can read it. Each index is a
    /// client-oriented segment, and each list runs bottom to top, so the last element is the piece
    /// on top that can be moved or hit.
    /// </summary>
    public static List<Mohreh>[] SegmentsState = new List<Mohreh>[24];
    /// <summary>
    /// Indexed by player as the host sees it. MoveMohreh keeps the host's pieces in BarState[0] and
    /// the other player's in BarState[1], whichever of them is the local client.
    /// </summary>
    public static List<Mohreh>[] BarState = new List<Mohreh>[2];
    /// <summary>
    /// Indexed relative to this client instead: OutsideState[0] always holds the local player's
    /// borne-off pieces and OutsideState[1] the opponent's. This is why UpdateSegmentsState swaps
    /// the two server lists for a non-host.
    /// </summary>
    public static List<Mohreh>[] OutsideState = new List<Mohreh>[2];

    /// <summary>
    /// Written by CanMohrehMove outside hint checks. It holds the chosen die's number whenever that
    /// number exceeds final - start - 1, and -1 otherwise. It is left unchanged when no die
    /// matches.
    /// </summary>
    [HideInInspector] public int GreatDiceNumber = -1;

    public delegate void StartGameAction();
    /// <summary>
    /// Raised by RunOnGameStartEvent. Because it is static, a subscribed HideVsCanvas keeps a
    /// reference to this instance until RemoveHideVsCanvasToEvent runs.
    /// </summary>
    public static event StartGameAction OnGameStart;

    public static string ClientOrientation { get; set; }
    public static string OpponentOrientation { get; set; }
    /// <summary>
    /// Not assigned anywhere in this class. MoveMohreh and CorrectMoveAndTouchFunctionForPieces
    /// read it to decide whose lists and pieces a move touches.
    /// </summary>
    public static bool IsClientTurn { get; set; }

    #region Fade Objects

    [Header("V or H items")]
    [SerializeField] Image LeftIconUpMenuImage;
    [SerializeField] Image RightIconUpMenuImage;

    [SerializeField] Image LeftScoreMohrehGroup;
    [SerializeField] Image RightScoreMohrehGroup;

    [SerializeField] Image LeftMohrehGroup;
    [SerializeField] Image RightMohrehGroup;

    #endregion

    #region PLayer VS Pannel
    [Header("VS Canvas")]
    [SerializeField] GameObject VsCanvas;
    [SerializeField] GameObject OpponentNotFoundGameObject;
    [SerializeField] GameObject RadarImage;

    [SerializeField] RTLTextMeshPro ClientUserNameTextVs;
    [SerializeField] RTLTextMeshPro ClientLevelTextVs;
    [SerializeField] Image ClientAvatarImageVS;

    [SerializeField] RTLTextMeshPro OpponentUserNameTextVs;
    [SerializeField] RTLTextMeshPro OpponentLevelTextVs;
    [SerializeField] Image OpponentAvatarImageVs;
    [SerializeField] Image OpponentInfoBackgroundImage;
    [SerializeField] Image OpponentInfoLevelIconImage;

    [SerializeField] RTLTextMeshPro RobotDescriptionText;

    [SerializeField] RTLTextMeshPro CoinCountTextVs;

    [SerializeField] Image StatusImageVs;
    [SerializeField] RTLTextMeshPro VsStatusText;
    /// <summary>
    /// Swapped on the VS status image by SetVsStatusImageToFound and SetVsStatusImageToSearching.
    /// </summary>
    [SerializeField] Sprite foundSprite;
    [SerializeField] Sprite searchingSprite;

    [SerializeField] Button CancelButtonVs;
    [SerializeField] AudioSource VsMusicAudioSource;
    #endregion

    #region Main Menu Pannel
    [Header("AfterGameMenu Canvas")]
    [SerializeField] GameObject AfterGameMenuCanvas;

    [SerializeField] RTLTextMeshPro GameResultTitleTextAfter;
    [SerializeField] RTLTextMeshPro GameStatusText;

    [SerializeField] RTLTextMeshPro ClientUserNameTextAfter;
    [SerializeField] Image ClientAvatarImageAfter;

    [SerializeField] RTLTextMeshPro OpponentUserNameTextAfter;
    [SerializeField] Image OpponentAvatarImageAfter;

    [SerializeField] RTLTextMeshPro CoinNumberTextAfter;
    [SerializeField] Image CoinOfMatchBackground;
    [SerializeField] Image XPOfMatchBackground;
    [SerializeField] GameObject SingleXPIcons;
    [SerializeField] Image Topbar;

    /// <summary>
    /// ShowAfterGameMenu chooses among these three timelines from the result string and the march
    /// value.
    /// </summary>
    [SerializeField] PlayableAsset WinTimeline;
    [SerializeField] PlayableAsset MarchTimeline;
    [SerializeField] PlayableAsset LooseTimeline;

    [SerializeField] GameObject OppCrownGameObject;
    [SerializeField] GameObject ClientCrownGameObject;

    [SerializeField] RTLTextMeshPro TurnTimeOutText;

    [SerializeField] RTLTextMeshPro AfterGameScoreText;

    [SerializeField] Image OppRingImage;
    [SerializeField] Image ClientRingImage;

    [SerializeField] GameObject XpListButton;
    [SerializeField] GameObject XpListPopupGameObject;

    [SerializeField] GameObject BackToMenuGameObject;
    [SerializeField] Button RematchButton;

    [SerializeField] GameObject ShareButtonUpGameObject;
    [SerializeField] GameObject ShareButtonDownGameObject;

    [SerializeField] RTLTextMeshPro BackToMainMenuButtonTitle;
    [SerializeField] RTLTextMeshPro RematchButtonTitle;
    [SerializeField] RTLTextMeshPro ShareButtonTitle;

    [SerializeField] Sprite ShareButtonTopLeftSprite;
    [SerializeField] Sprite ShareButtonBottomCenterSprite;
    [SerializeField] Sprite ShareButtonIconLargeSprite;
    [SerializeField] Sprite RematchButtonSmallSprite;
    [SerializeField] Sprite BackToMenuButtonSmallSprite;

    [SerializeField] RTLTextMeshPro WaitingForRequestAnswerPopUpDescriptionText;

    /// <summary>
    /// Both rings are reset to silver at the start of SetAfterGameMenuUiData, and the winner's side
    /// then gets gold.
    /// </summary>
    [SerializeField] Sprite GoldRingSprite;
    [SerializeField] Sprite SilverRingSprite;

    [SerializeField] AudioSource AfterGameAudioSource;
    [SerializeField] AudioClip AfterGameWinnerAudioClip;
    [SerializeField] AudioClip AfterGameLooserAudioClip;

    [SerializeField] GameObject ScreenShotBadgeGameObject;

    [SerializeField] GameObject MarchMultiplyToast;
    [SerializeField] RTLTextMeshPro MarchMultiplyToastNumber;
    [SerializeField] RTLTextMeshPro MarchMultiplyToastTitle;
    [SerializeField] GameObject InGameXPsToast;
    [SerializeField] GameObject InGameXPsToastNumber;

    [Header("AfterGameMenu Coin Pack Popup")]
    [SerializeField] GameObject CoinPackPopupGameObject;
    [SerializeField] RTLTextMeshPro CoinPackPopupCoinNumberText;
    [SerializeField] RTLTextMeshPro CoinPackPopupPriceText;
    [SerializeField] RTLTextMeshPro CoinPackPopupDescriptionText;
    [SerializeField] Button CoinPackPopupPurchaseButton;
    [SerializeField] Image CoinPackPopupIconImage;
    /// <summary>
    /// Indexed by the package Id from PrepareCoinShop.coinPackages in SetInGameCoinShopPopupData.
    /// </summary>
    [SerializeField] GameObject[] CoinPackIconGameObjects;

    [Header("AfterGameMenu XpDetails Popup")]
    [SerializeField] RTLTextMeshPro[] AfterGameMenuXpDetailsScoreDescriptionText;
    [SerializeField] RTLTextMeshPro[] AfterGameMenuXpDetailsScoreNumberText;
    [SerializeField] RTLTextMeshPro AfterGameMenuXpDetailsMarchStatusText;
    [SerializeField] RTLTextMeshPro AfterGameMenuXpDetailsMarchMultiplyNumberText;
    [SerializeField] RTLTextMeshPro AfterGameMenuXpDetailsSumDescriptionText;
    [SerializeField] RTLTextMeshPro AfterGameMenuXpDetailsSumNumberText;
    #endregion

    #region In Game Pannel

    [Header("Main Canvas")]
    [Header("Client")]
    [SerializeField] RTLTextMeshPro ClientUserNameText;
    [SerializeField] RTLTextMeshPro ClientLevelNumberText;
    [SerializeField] Image ClientAvatarImage;
    [SerializeField] Image ClientMohrehSampleImage;

    [Header("Opponent")]
    [SerializeField] RTLTextMeshPro OpponentUserNameText;
    [SerializeField] RTLTextMeshPro OpponentLevelNumberText;
    [SerializeField] Image OpponentAvatarImage;
    [SerializeField] Image OpponentMohrehSampleImage;

    [Header("Up Menu")]
    [SerializeField] RTLTextMeshPro ClientPipText;
    [SerializeField] RTLTextMeshPro OpponentPipText;
    [SerializeField] RTLTextMeshPro CoinForMatchText;

    [Header("Turn Timers")]
    [SerializeField] GameObject ClientTurnTimer;
    [SerializeField] GameObject OpponentTurnTimer;

    [Header("Mohreh AudioSources Object")]
    [SerializeField] AudioSource pieceMoveAudioSource;
    [SerializeField] AudioSource pieceOutAudioSource;

    [Header("InGame Popups")]
    [SerializeField] GameObject NoMovePopupGameObject;
    [SerializeField] GameObject FirstNoMovePopupGameObject;
    [SerializeField] GameObject OpponentTurnPopupGameObject;
    [SerializeField] GameObject SpecialCasePopupGameObject;
    [SerializeField] GameObject TurnTimerPopupGameObject;
    [SerializeField] GameObject HitAndRunPopupGameObject;
    [SerializeField] GameObject InGameSettingPopupGameObject;

    [Header("Turn Extend Popup")]
    [SerializeField] GameObject TurnExtendPopUpGameObject;

    [Header("Loading")]
    [SerializeField] GameObject LoadingGameObject;

    [Header("MainBoard Animator")]
    [SerializeField] Animator mainBoardAnimator;

    [Header("Chat Canvas")]
    [SerializeField] GameObject chatCanvasGameObject;
    [SerializeField] GameObject chatButtonGameObject;
    [SerializeField] GameObject chatToggleInSettingGameObject;
    [SerializeField] GameObject chatOnBoardingPopupGameObject;

    [Header("Level Audio Source")]
    [SerializeField] AudioSource levelAudioSource;

    [Header("Score Popup")]
    [SerializeField] GameObject ScorePopupGameObject;

    /// <summary>
    /// Speed factor for all turn timer animations, set by SetTurnTimerAnimationMultiplier. A value
    /// of 1.0 means a 60-second span in the normalizedTime formula of the timer methods.
    /// </summary>
    private float turnTimerAnimationMultiplier = 1.0f;
    #endregion

    [Header("Canvas for ratio")]
    [SerializeField] Canvas[] Canvases;

    [Header("Leave Match Popup")]
    [SerializeField] RTLTextMeshPro leaveMatchPopupDescriptionText;

    /// <summary>
    /// Not set in the Inspector. The header piece samples use these two sprites: white for the
    /// host's side and black for the other.
    /// </summary>
    [HideInInspector] public Sprite SmallMohrehInBlackSprite;
    [HideInInspector] public Sprite SmallMohrehInWhiteSprite;
    /// <summary>
    /// Coin values parsed from the after-game data. AfterGameMenuUserCoinNumber is also overwritten
    /// after an in-game purchase.
    /// </summary>
    public double AfterGameMenuMatchCoin;
    public double AfterGameMenuUserCoinNumber;

    /// <summary>
    /// Handle of the running rematch timeout, so CheckRematchButtonCoroutineToBeNull can stop it.
    /// </summary>
    Coroutine RematchButtonCoroutine;

    #region OpponentMohrehAnimation
    /// <summary>
    /// Never set to true in this class. MoveOpponentMohrehAfterAnimation clears it once the last
    /// opponent move has been replayed.
    /// </summary>
    public bool lockForOpponentMovesAnimation = false;
    /// <summary>
    /// Turn-start data held while opponent moves replay. It is passed to
    /// RecieveWsCommand.EventTurnStart when the replay ends, if it is not null.
    /// </summary>
    public JsonData lockedEventTurnStartData;
    /// <summary>
    /// Reset to 0 by PrepareForRematch at the start of a new game. Nothing else in this class reads
    /// it.
    /// </summary>
    public int alreadyUpdateBoardForThisTurn = 0;
    /// <summary>
    /// Server list of opponent moves, each with piece.id and steps. SetOpponentMovesData stores it
    /// together with a reset index.
    /// </summary>
    public JsonData opponentMovesData = null;
    /// <summary>
    /// Index of the next move in opponentMovesData to replay. It only grows during a replay.
    /// </summary>
    [HideInInspector] public int opponentMovesIndex = 0;
    #endregion

    #region Segment Functions

    /// <summary>
    /// Empties each segment list in place. The lists come from Awake, so this must not run before
    /// Awake, and it should run before UpdateSegmentsState appends a fresh snapshot.
    /// </summary>
    public void ClearSegmentState()
    {
        for (int i = 0; i < 24; i++)
        {
            SegmentsState[i].Clear();
        }
    }

    /// <summary>
    /// Empties both bar lists in place, before a new snapshot is appended.
    /// </summary>
    public void ClearBarState()
    {
        for (int i = 0; i < 2; i++)
        {
            BarState[i].Clear();
        }
    }

    /// <summary>
    /// Empties both outside lists in place. The outside icons keep their state until
    /// UpdateOutsideBar runs.
    /// </summary>
    public void ClearOutsideState()
    {
        for (int i = 0; i < 2; i++)
        {
            OutsideState[i].Clear();
        }
    }

    /// <summary>
    /// Hides every hint circle. CorrectMoveAndTouchFunctionForPieces calls this first, so hints
    /// from the previous roll never stay lit.
    /// </summary>
    public void DeactiveAllHints()
    {
        for (int i = 0; i < hintCircleImages.Length; i++)
        {
            hintCircleImages[i].SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the three static lists from a server snapshot at match.currentGame.state. It
    /// appends without clearing, so the Clear*State methods must run first or pieces would be
    /// listed twice. Each Mohreh stores the layout position for its slot, but no RectTransform is
    /// moved here; UpdateCurrentBoardSegments and the Update*Positions methods do that.
    /// </summary>
    public void UpdateSegmentsState(JsonData jsonData, bool isHost)
    {
        // points holds 24 arrays in server order. Each element carries a 1-based id and a numeric
        // type that is cast to MohrehType.
        JsonData points = jsonData["match"]["currentGame"]["state"]["points"];
        for (int i = 0; i < 24; i++)
        {
            // j is the stacking position from the bottom, so the list order matches the server
            // order and the last piece ends up on top.
            for (int j = 0; j < points[i].Count; j++)
            {
                // Server ids are 1-based, and subtracting 1 gives the mohrehList index. For
                // example, id 16 becomes piece 15, the first of the non-host's pieces.
                int mohrehId = int.Parse(points[i][j]["id"].ToString()) - 1;
                int mohrehType = int.Parse(points[i][j]["type"].ToString());
                // Stacks of up to five pieces use the key "<segment>_<j>". Larger stacks add the
                // stack size, "<segment>_<j>_<count>", so MohrehUtils can give squeezed positions.
                // For example, the third of seven pieces on client segment 4 reads "4_2_7". Stacks
                // over 15 add nothing.
                if (points[i].Count <= 5)
                {
                    // ConvertServerIndexToClient mirrors the index for the host. Server point 0 is
                    // stored in SegmentsState[23] on the host and in SegmentsState[0] on the other
                    // player.
                    SegmentsState[ConvertServerIndexToClient(i, isHost)].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString()).X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString()).Y));
                }
                else
                {
                    if (points[i].Count == 6)
                    {
                        SegmentsState[ConvertServerIndexToClient(i, isHost)].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_6").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_6").Y));
                    }
                    else
                    {
                        if (points[i].Count == 7)
                        {
                            SegmentsState[ConvertServerIndexToClient(i, isHost)].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_7").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_7").Y));
                        }
                        else
                        {
                            if (points[i].Count == 8)
                            {
                                SegmentsState[ConvertServerIndexToClient(i, isHost)].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_8").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_8").Y));
                            }
                            else
                            {
                                if (points[i].Count == 9)
                                {
                                    SegmentsState[ConvertServerIndexToClient(i, isHost)].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_9").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_9").Y));
                                }
                                else
                                {
                                    if (points[i].Count == 10)
                                    {
                                        SegmentsState[ConvertServerIndexToClient(i, isHost)].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_10").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_10").Y));
                                    }
                                    else
                                    {
                                        if (points[i].Count == 11)
                                        {
                                            SegmentsState[ConvertServerIndexToClient(i, isHost)].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_11").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_11").Y));
                                        }
                                        else
                                        {
                                            if (points[i].Count == 12)
                                            {
                                                SegmentsState[ConvertServerIndexToClient(i, isHost)].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_12").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_12").Y));
                                            }
                                            else
                                            {
                                                if (points[i].Count == 13)
                                                {
                                                    SegmentsState[ConvertServerIndexToClient(i, isHost)].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_13").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_13").Y));
                                                }
                                                else
                                                {
                                                    if (points[i].Count == 14)
                                                    {
                                                        SegmentsState[ConvertServerIndexToClient(i, isHost)].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_14").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_14").Y));
                                                    }
                                                    else
                                                    {
                                                        if (points[i].Count == 15)
                                                        {
                                                            SegmentsState[ConvertServerIndexToClient(i, isHost)].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_15").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_15").Y));
                                                        }
                                                        else
                                                        {
                                                            // Do nothing
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }
        // bar holds two arrays in server order. Index 0 uses the "bar_client_" keys and index 1
        // the "bar_opponent_" keys, with no host swap, which matches how MoveMohreh indexes
        // BarState.
        JsonData bar = jsonData["match"]["currentGame"]["state"]["bar"];
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < bar[i].Count; j++)
            {
                int mohrehId = int.Parse(bar[i][j]["id"].ToString()) - 1;
                int mohrehType = int.Parse(bar[i][j]["type"].ToString());
                if (bar[i].Count <= 5)
                {
                    if (i == 0)
                    {
                        BarState[i].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh("bar_client_" + j.ToString()).X, mohrehUtils.GetMohreh("bar_client_" + j.ToString()).Y));
                    }
                    else if (i == 1)
                    {
                        BarState[i].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString()).X, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString()).Y));
                    }
                }
            }
        }
        // Outside entries get zero coordinates, because borne-off pieces are shown by the icon
        // lists rather than their own transforms.
        JsonData outside = jsonData["match"]["currentGame"]["state"]["outside"];
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < outside[i].Count; j++)
            {
                int mohrehId = int.Parse(outside[i][j]["id"].ToString()) - 1;
                int mohrehType = int.Parse(outside[i][j]["type"].ToString());
                // The host keeps the server order and the other player swaps it, so
                // OutsideState[0] is always the local player's pile.
                if (isHost)
                {
                    if (i == 0)
                    {
                        OutsideState[i].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, 0.0f, 0.0f));
                    }
                    else if (i == 1)
                    {
                        OutsideState[i].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, 0.0f, 0.0f));
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        OutsideState[1].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, 0.0f, 0.0f));
                    }
                    else if (i == 1)
                    {
                        OutsideState[0].Add(new Mohreh(mohrehId, (MohrehType)mohrehType, 0.0f, 0.0f));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the 15 local outside icons before UpdateOutsideBar switches the right number back on.
    /// </summary>
    public void DeactiveAllOutsideMohreh()
    {
        for (int i = 0; i < 15; i++)
        {
            clientOutSideMohrehList[i].SetActive(false);
        }
    }

    /// <summary>
    /// Readies the board objects for another game. All 30 pieces are reactivated with their Button
    /// enabled, and every outside icon is hidden. With isStartOfNewGame, the turn counters, undo
    /// history, auto-roll, hints and touch handlers are reset as well. Dice and the roll button are
    /// hidden in both cases.
    /// </summary>
    public void PrepareForRematch(bool isStartOfNewGame = false)
    {
        for (int i = 0; i < 30; i++)
        {
            mohrehList[i].gameObject.SetActive(true);
            mohrehList[i].GetComponent<Button>().enabled = true;
        }
        for (int i = 0; i < 15; i++)
        {
            clientOutSideMohrehList[i].SetActive(false);
            opponentOutSideMohrehList[i].SetActive(false);
        }
        if (isStartOfNewGame)
        {
            DebugPrint.print("PrepareForRematch isStartOfNewGame");
            // Both pip counters start from the text "167".
            SetPipTexts("167", "167");
            GameObject recieveWsCommandGameObject = GameObject.FindGameObjectWithTag("WebSocket");
            RecieveWsCommand recieveWsCommand = recieveWsCommandGameObject.GetComponent<RecieveWsCommand>();
            // Turn counters and the undo list are zeroed, so nothing from the previous game's
            // turns carries into the new one.
            alreadyUpdateBoardForThisTurn = 0;
            inGameRules.TurnNumber = 0;
            inGameRules.currentTurnNumber = 0;
            inGameRules.undoActionList.Clear();
            inGameRules.DisableAutoRoll();

            DeactiveAllHints();
            // MoveAndTouch stays off on all pieces until CorrectMoveAndTouchFunctionForPieces
            // enables the movable ones for the first turn.
            DisableAllMohrehForRematch();
        }
        inGameRules.HideOpponentDices();
        inGameRules.HideClientDices();
        inGameRules.AcceptDoneAction(true);
        inGameRules.HideRollDiceButton();
    }

    #endregion

    /// <summary>
    /// Makes the screen match OutsideState. Each piece listed there is hidden from the board, then
    /// each icon row shows one icon per borne-off piece. For example, 4 pieces in OutsideState[1]
    /// light opponent icons 0-3. MoveMohreh calls it after every change to either outside list.
    /// </summary>
    public void UpdateOutsideBar()
    {
        DebugPrint.print("UpdateOutsideBar()");
        // CorrectOutSideSprites sets the icon sprites before the icons are switched on.
        correctOutSideSprites.CorrectOutSideMohrehSprites();
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < OutsideState[i].Count; j++)
            {
                // Mohreh.Id is the zero-based mohrehList index, the same value UpdateSegmentsState
                // derived from the server id.
                int mohrehId = OutsideState[i][j].Id;
                mohrehList[mohrehId].gameObject.SetActive(false);
            }
        }

        DeactiveAllOutsideMohreh();
        {
            // Set  Client Outside Mohreh 
            int length = OutsideState[0].Count;
            for (int i = 0; i < length; i++)
            {
                clientOutSideMohrehList[i].SetActive(true);
            }
        }
        {
            // Set  Opponent Outside Mohreh 
            int length = OutsideState[1].Count;
            for (int i = 0; i < length; i++)
            {
                opponentOutSideMohrehList[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Moves one piece between client-oriented places in the static lists and then lays out both
    /// ends. 0-23 are points, 24 is a bar, 25 the local outside pile, and a negative toSegment
    /// means the opponent's pile (26). If the destination's top piece has the other colour, it is
    /// sent to its owner's bar. Blocking by two or more pieces is not checked here; that is
    /// CanMohrehMove's job for client moves. isFromUndoAction stops a hit being written to the undo
    /// list. isOppMohrehFromUndoAction makes a bar source mean the opponent's bar during the
    /// client's turn.
    /// </summary>
    public void MoveMohreh(Mohreh mohreh, int fromSegment, int toSegment, bool isFromUndoAction = false, bool isOppMohrehFromUndoAction = false)
    {
        DebugPrint.print("MoveMohreh fromSegment " + fromSegment.ToString() + "toSegment " + toSegment.ToString() + "mohreh id " + mohreh.Id.ToString());
        // A bar source: which of the two BarState lists is used depends on whose piece it is and
        // on host status, because BarState is indexed host-first.
        if (fromSegment == 24)
        {
            // Move Mohreh From Bar; fromSegment = 24
            if (IsClientTurn)
            {
                // On the client's turn a bar source normally holds the client's own piece. With
                // isOppMohrehFromUndoAction set, the piece is taken from the opponent's bar
                // instead.
                if (isOppMohrehFromUndoAction)
                {
                    // Remove Opp Mohreh From Bar State
                    if (RecieveWsCommand.isClientHost())
                    {
                        BarState[1].Remove(mohreh);
                    }
                    else
                    {
                        BarState[0].Remove(mohreh);
                    }
                }
                else
                {
                    // Remove Client Mohreh From Bar State
                    if (RecieveWsCommand.isClientHost())
                    {
                        BarState[0].Remove(mohreh);
                    }
                    else
                    {
                        BarState[1].Remove(mohreh);
                    }
                }
            }
            else
            {
                // Remove Opp Mohreh from Bar State
                if (RecieveWsCommand.isClientHost())
                {
                    BarState[1].Remove(mohreh);
                }
                else
                {
                    BarState[0].Remove(mohreh);
                }
            }
        }
        else
        {
            if (IsClientTurn)
            {
                // Source 25 is the local outside pile and is only reachable on the client's turn.
                // The piece is switched back on and the icon row redrawn.
                if (fromSegment != 25)
                {
                    // Remove Client Mohreh
                    SegmentsState[fromSegment].Remove(mohreh);
                }
                else
                {
                    OutsideState[0].Remove(mohreh);
                    int mohrehId = mohreh.Id;
                    mohrehList[mohrehId].gameObject.SetActive(true);
                    UpdateOutsideBar();
                }
            }
            else
            {
                // On the opponent's turn a source other than 24 is treated as a point; this branch
                // never takes a piece back from an outside pile.
                SegmentsState[fromSegment].Remove(mohreh);
            }

        }
        // The hit check only covers destinations on the board. The colour of the top piece
        // decides, so arriving on a stack of one's own colour changes nothing here.
        if (toSegment < 24 && toSegment >= 0)
        {
            if (SegmentsState[toSegment].Count > 0)
            {
                DebugPrint.print("is that mohreh for opp " + SegmentsState[toSegment][SegmentsState[toSegment].Count - 1].MohrehColorType.ToString() + " " + mohreh.MohrehColorType.ToString());
                if (SegmentsState[toSegment][SegmentsState[toSegment].Count - 1].MohrehColorType != mohreh.MohrehColorType)
                {
                    // On the client's turn the hit piece is the opponent's, so it goes to
                    // BarState[1] when the client is host and to BarState[0] otherwise, and that
                    // bar is laid out again.
                    if (IsClientTurn)
                    {
                        if (RecieveWsCommand.isClientHost())
                        {
                            BarState[1].Add(SegmentsState[toSegment][SegmentsState[toSegment].Count - 1]);
                            UpdateBarSegmentsPositions(BarState[1], 1);
                            // The hit is recorded on the newest undo entry so it can be taken back
                            // later. With an empty undo list the index is -1 and throws; the
                            // exception is caught and reported to GameAnalytics, so the move still
                            // completes.
                            if (!isFromUndoAction)
                            {
                                try
                                {
                                    inGameRules.undoActionList[inGameRules.undoActionList.Count - 1].HitOpponent = true;
                                }
                                catch (Exception e)
                                {
                                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "Move error: MoveMohreh line 559 inGameRules.undoActionList.Count < 0 " + e.ToString());
                                }
                            }

                        }
                        else
                        {
                            BarState[0].Add(SegmentsState[toSegment][SegmentsState[toSegment].Count - 1]);
                            UpdateBarSegmentsPositions(BarState[0], 0);
                            if (!isFromUndoAction)
                            {
                                try
                                {
                                    inGameRules.undoActionList[inGameRules.undoActionList.Count - 1].HitOpponent = true;
                                }
                                catch (Exception e)
                                {
                                    GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "Move error: MoveMohreh line 575 inGameRules.undoActionList.Count < 0 " + e.ToString());
                                }
                            }
                        }
                        DebugPrint.print("Before ShowHitOpponentMohrehTutorial " + GameData.GetPlayerDataInstance().FinishedHitOpponentMohrehTutorial.ToString());
                        // The hit tutorial shows once. Its flag is saved to player data straight
                        // away, so later hits skip it.
                        if (!GameData.GetPlayerDataInstance().FinishedHitOpponentMohrehTutorial)
                        {
                            DebugPrint.print("ShowHitOpponentMohrehTutorial");
                            InGameTutorial inGameTutorial = GameObject.FindGameObjectWithTag("InGameTutorial").GetComponent<InGameTutorial>();
                            inGameTutorial.ShowHitOpponentMohrehTutorial();
                            BackgammonJsonData backgammonPlayerData = GameData.GetPlayerDataInstance();
                            backgammonPlayerData.FinishedHitOpponentMohrehTutorial = true;
                            GameData.SaveJson(backgammonPlayerData);
                        }

                    }
                    else
                    {
                        // On the opponent's turn the hit piece is the client's, so it goes to the
                        // client's own bar list, chosen by host status.
                        if (RecieveWsCommand.isClientHost())
                        {
                            BarState[0].Add(SegmentsState[toSegment][SegmentsState[toSegment].Count - 1]);
                            UpdateBarSegmentsPositions(BarState[0], 0);
                        }
                        else
                        {
                            BarState[1].Add(SegmentsState[toSegment][SegmentsState[toSegment].Count - 1]);
                            UpdateBarSegmentsPositions(BarState[1], 1);
                        }
                        // The hit-by-opponent tutorial follows the same show-once pattern, with
                        // its own saved flag.
                        if (!GameData.GetPlayerDataInstance().FinishedHitByOpponentTutorial)
                        {
                            InGameTutorial inGameTutorial = GameObject.FindGameObjectWithTag("InGameTutorial").GetComponent<InGameTutorial>();
                            inGameTutorial.ShowHitByOpponentTutorial();
                            BackgammonJsonData backgammonPlayerData = GameData.GetPlayerDataInstance();
                            backgammonPlayerData.FinishedHitByOpponentTutorial = true;
                            GameData.SaveJson(backgammonPlayerData);
                        }

                    }
                    // The hit piece leaves the destination list only after it has been added to a
                    // bar, so the moving piece is appended below onto a point the hit piece has
                    // left.
                    SegmentsState[toSegment].Remove(SegmentsState[toSegment][SegmentsState[toSegment].Count - 1]);
                    PlayMohrehOutSoundEffect();
                }
            }
        }
        // A negative destination means the opponent moved past segment 0. For example, from
        // segment 2 with 5 steps gives -3, which becomes 26, the opponent's pile.
        if (toSegment < 0)
        {
            // Move Mohreh to outside;toSegment = 26
            toSegment = 26;
        }
        // Bear-off destinations: 25 only counts on the client's turn and 26 only on the
        // opponent's. Both refresh through UpdateOutsideBar, which also hides the piece.
        if (IsClientTurn && toSegment == 25)
        {
            // Add Client Mohreh to client outside state;toSegment = 25
            OutsideState[0].Add(mohreh);
            UpdateOutsideBar();
        }
        else if (!IsClientTurn && toSegment == 26)
        {
            // Add Opp Mohreh to Opp outside State
            OutsideState[1].Add(mohreh);
            UpdateOutsideBar();
        }
        else if (IsClientTurn && toSegment == 24)
        {
            // Move Client Mohreh To Bar; toSegment = 24;
            if (RecieveWsCommand.isClientHost())
            {
                // A client piece onto its own bar. As with a bar source, the list comes from host
                // status, and the bar is laid out immediately.
                BarState[0].Add(mohreh);
                UpdateBarSegmentsPositions(BarState[0], 0);
            }
            else
            {
                BarState[1].Add(mohreh);
                UpdateBarSegmentsPositions(BarState[1], 1);
            }
        }
        else
        {
            // Add Mohreh to target segment
            DebugPrint.print("toSegment " + toSegment.ToString());
            // Any other destination is used as a point index, so it must be 0-23 by this point or
            // the array access throws.
            SegmentsState[toSegment].Add(mohreh);
        }

        // Update first Segment

        if (fromSegment == 24)
        {
            // The source is laid out again after the lists change, so the remaining pieces restack
            // with the new count and close the gap.
            if (IsClientTurn)
            {
                if (isOppMohrehFromUndoAction)
                {
                    // Update Opp Bar Segment
                    if (RecieveWsCommand.isClientHost())
                    {
                        UpdateBarSegmentsPositions(BarState[1], 1);
                    }
                    else
                    {
                        UpdateBarSegmentsPositions(BarState[0], 0);
                    }
                }
                else
                {
                    // Update Client Bar Segment
                    if (RecieveWsCommand.isClientHost())
                    {
                        UpdateBarSegmentsPositions(BarState[0], 0);
                    }
                    else
                    {
                        UpdateBarSegmentsPositions(BarState[1], 1);
                    }
                }
            }
            else
            {
                // Update Opp Bar Segment
                if (RecieveWsCommand.isClientHost())
                {
                    UpdateBarSegmentsPositions(BarState[1], 1);
                }
                else
                {
                    UpdateBarSegmentsPositions(BarState[0], 0);
                }
            }
        }
        else
        {
            // A piece leaving the outside pile only needs the icon row redrawn.
            if (fromSegment == 25)
            {
                // New Update Outside
                UpdateOutsideBar();
            }
            else
            {
                UpdateSegmentPositions(SegmentsState[fromSegment], fromSegment);
            }
        }

        // Update Second Segment
        if (toSegment < 24)
        {
            // Destination layout for points only. Outside piles were already handled by
            // UpdateOutsideBar, and bar destinations by UpdateBarSegmentsPositions above.
            UpdateSegmentPositions(SegmentsState[toSegment], toSegment);
        }
        // Client moves also advance the in-game and first-time tutorials. Both are looked up by
        // tag on every move.
        if (IsClientTurn)
        {
            GameObject.FindGameObjectWithTag("InGameTutorial").GetComponent<InGameTutorial>().HideAllInGameTutorial("moveMohreh");
            GameObject.FindGameObjectWithTag("InGameTutorial").GetComponent<InGameTutorial>().CheckForFinalPartTutorialPartsHappening();
            if (GameData.GetPlayerDataInstance().FinishedTutorial == false || PrepareMainMenu.AreWeInTutorialInSetting == true)
            {
                GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>().PlayTutorial("move mohreh");
            }
        }
        // Debug dump of the undo history after each new client move; undo replays are skipped.
        if (inGameRules.undoActionList.Count > 0 && IsClientTurn == true && isFromUndoAction == false)
        {
            for (int i = 0; i < inGameRules.undoActionList.Count; i++)
            {
                DebugPrint.print(" undoActionList " + i.ToString());
                DebugPrint.print(" StartSegment " + inGameRules.undoActionList[i].StartSegment.ToString());
                DebugPrint.print(" FinalSegment " + inGameRules.undoActionList[i].FinalSegment.ToString());
                DebugPrint.print(" DiceId " + inGameRules.undoActionList[i].DiceId.ToString());
                DebugPrint.print(" HitOpponent " + inGameRules.undoActionList[i].HitOpponent.ToString());
                DebugPrint.print(" Mohreh.Id " + inGameRules.undoActionList[i].MohrehId.ToString());
            }
        }
    }

    /// <summary>
    /// Lays out one point's pieces from its list. Piece i gets the MohrehUtils position for
    /// "&lt;segmentId&gt;_&lt;i&gt;" while the point holds five or fewer, and
    /// "&lt;segmentId&gt;_&lt;i&gt;_&lt;count&gt;" for 6 to 15. For example, the sixth of six
    /// pieces on segment 10 uses "10_5_6". Stacks over 15 are left where they are. Each placed
    /// piece becomes its parent's last child, so higher pieces draw over lower ones.
    /// </summary>
    public void UpdateSegmentPositions(List<Mohreh> segment, int segmentId)
    {
        for (int i = 0; i < segment.Count; i++)
        {
            // Count is the same for every i, so one branch of the ladder applies to the whole
            // stack.
            if (segment.Count <= 5)
            {
                // Set Mohreh position to position[x][y].x position[x][y].y
                (mohrehList[segment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString()).X, mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString()).Y);
                // The parent is matched by its object name. Pieces currently under TutorialCanvas
                // keep their sibling order, and renaming that object changes which pieces get
                // reordered.
                if (!mohrehList[segment[i].Id].transform.parent.name.Equals("TutorialCanvas"))
                {
                    mohrehList[segment[i].Id].transform.SetAsLastSibling();
                }
            }
            else
            {
                if (segment.Count == 6)
                {
                    (mohrehList[segment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_6").X, mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_6").Y);
                    if (!mohrehList[segment[i].Id].transform.parent.name.Equals("TutorialCanvas"))
                    {
                        mohrehList[segment[i].Id].transform.SetAsLastSibling();
                    }
                }
                else
                {
                    if (segment.Count == 7)
                    {
                        (mohrehList[segment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_7").X, mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_7").Y);
                        if (!mohrehList[segment[i].Id].transform.parent.name.Equals("TutorialCanvas"))
                        {
                            mohrehList[segment[i].Id].transform.SetAsLastSibling();
                        }
                    }
                    else
                    {
                        if (segment.Count == 8)
                        {
                            (mohrehList[segment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_8").X, mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_8").Y);
                            if (!mohrehList[segment[i].Id].transform.parent.name.Equals("TutorialCanvas"))
                            {
                                mohrehList[segment[i].Id].transform.SetAsLastSibling();
                            }
                        }
                        else
                        {
                            if (segment.Count == 9)
                            {
                                (mohrehList[segment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_9").X, mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_9").Y);
                                if (!mohrehList[segment[i].Id].transform.parent.name.Equals("TutorialCanvas"))
                                {
                                    mohrehList[segment[i].Id].transform.SetAsLastSibling();
                                }
                            }
                            else
                            {
                                if (segment.Count == 10)
                                {
                                    (mohrehList[segment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_10").X, mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_10").Y);
                                    if (!mohrehList[segment[i].Id].transform.parent.name.Equals("TutorialCanvas"))
                                    {
                                        mohrehList[segment[i].Id].transform.SetAsLastSibling();
                                    }
                                }
                                else
                                {
                                    if (segment.Count == 11)
                                    {
                                        (mohrehList[segment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_11").X, mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_11").Y);
                                        if (!mohrehList[segment[i].Id].transform.parent.name.Equals("TutorialCanvas"))
                                        {
                                            mohrehList[segment[i].Id].transform.SetAsLastSibling();
                                        }
                                    }
                                    else
                                    {
                                        if (segment.Count == 12)
                                        {
                                            (mohrehList[segment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_12").X, mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_12").Y);
                                            if (!mohrehList[segment[i].Id].transform.parent.name.Equals("TutorialCanvas"))
                                            {
                                                mohrehList[segment[i].Id].transform.SetAsLastSibling();
                                            }
                                        }
                                        else
                                        {
                                            if (segment.Count == 13)
                                            {
                                                (mohrehList[segment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_13").X, mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_13").Y);
                                                if (!mohrehList[segment[i].Id].transform.parent.name.Equals("TutorialCanvas"))
                                                {
                                                    mohrehList[segment[i].Id].transform.SetAsLastSibling();
                                                }
                                            }
                                            else
                                            {
                                                if (segment.Count == 14)
                                                {
                                                    (mohrehList[segment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_14").X, mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_14").Y);
                                                    if (!mohrehList[segment[i].Id].transform.parent.name.Equals("TutorialCanvas"))
                                                    {
                                                        mohrehList[segment[i].Id].transform.SetAsLastSibling();
                                                    }
                                                }
                                                else
                                                {
                                                    if (segment.Count == 15)
                                                    {
                                                        (mohrehList[segment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_15").X, mohrehUtils.GetMohreh(segmentId.ToString() + "_" + i.ToString() + "_15").Y);
                                                        if (!mohrehList[segment[i].Id].transform.parent.name.Equals("TutorialCanvas"))
                                                        {
                                                            mohrehList[segment[i].Id].transform.SetAsLastSibling();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the RectTransforms straight to the positions a server snapshot describes, using the
    /// same key scheme as UpdateSegmentsState. It also hides every piece the snapshot lists as
    /// outside. The static lists are not touched, so the model and the screen only agree if the
    /// same snapshot was loaded into both.
    /// </summary>
    public void UpdateCurrentBoardSegments(JsonData jsonData, bool isHost)
    {
        JsonData points = jsonData["match"]["currentGame"]["state"]["points"];
        for (int i = 0; i < 24; i++)
        {
            for (int j = 0; j < points[i].Count; j++)
            {
                // Zero-based piece index, computed the same way as in UpdateSegmentsState.
                int mohrehId = int.Parse(points[i][j]["id"].ToString()) - 1;
                if (points[i].Count <= 5)
                {
                    (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString()).X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString()).Y);
                }
                else
                {
                    if (points[i].Count == 6)
                    {
                        (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_6").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_6").Y);
                    }
                    else
                    {
                        if (points[i].Count == 7)
                        {
                            (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_7").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_7").Y);
                        }
                        else
                        {
                            if (points[i].Count == 8)
                            {
                                (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_8").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_8").Y);
                            }
                            else
                            {
                                if (points[i].Count == 9)
                                {
                                    (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_9").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_9").Y);
                                }
                                else
                                {
                                    if (points[i].Count == 10)
                                    {
                                        (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_10").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_10").Y);
                                    }
                                    else
                                    {
                                        if (points[i].Count == 11)
                                        {
                                            (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_11").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_11").Y);
                                        }
                                        else
                                        {
                                            if (points[i].Count == 12)
                                            {
                                                (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_12").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_12").Y);
                                            }
                                            else
                                            {
                                                if (points[i].Count == 13)
                                                {
                                                    (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_13").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_13").Y);
                                                }
                                                else
                                                {
                                                    if (points[i].Count == 14)
                                                    {
                                                        (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_14").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_14").Y);
                                                    }
                                                    else
                                                    {
                                                        if (points[i].Count == 15)
                                                        {
                                                            (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_15").X, mohrehUtils.GetMohreh(ConvertServerIndexToClient(i, isHost).ToString() + "_" + j.ToString() + "_15").Y);
                                                        }
                                                        else
                                                        {
                                                            // Do nothing
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }
        JsonData bar = jsonData["match"]["currentGame"]["state"]["bar"];
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < bar[i].Count; j++)
            {
                int mohrehId = int.Parse(bar[i][j]["id"].ToString()) - 1;
                // Bar stacks use "bar_client_<j>" for index 0 and "bar_opponent_<j>" for index 1.
                // Stacks of 6 to 15 append "_<count>", and anything larger is left unmoved.
                if (bar[i].Count <= 5)
                {
                    if (i == 0)
                    {
                        (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + j.ToString()).X, mohrehUtils.GetMohreh("bar_client_" + j.ToString()).Y);
                    }
                    else if (i == 1)
                    {
                        (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + j.ToString()).X, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString()).Y);
                    }
                }
                else
                {
                    if (bar[i].Count == 6)
                    {
                        if (i == 0)
                        {
                            (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_6").X, mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_6").Y);
                        }
                        else if (i == 1)
                        {
                            (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_6").X, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_6").Y);
                        }
                    }
                    else
                    {
                        if (bar[i].Count == 7)
                        {
                            if (i == 0)
                            {
                                (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_7").X, mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_7").Y);
                            }
                            else if (i == 1)
                            {
                                (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_7").X, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_7").Y);
                            }
                        }
                        else
                        {
                            if (bar[i].Count == 8)
                            {
                                if (i == 0)
                                {
                                    (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_8").X, mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_8").Y);
                                }
                                else if (i == 1)
                                {
                                    (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_8").X, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_8").Y);
                                }
                            }
                            else
                            {
                                if (bar[i].Count == 9)
                                {
                                    if (i == 0)
                                    {
                                        (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_9").X, mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_9").Y);
                                    }
                                    else if (i == 1)
                                    {
                                        (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_9").X, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_9").Y);
                                    }
                                }
                                else
                                {
                                    if (bar[i].Count == 10)
                                    {
                                        if (i == 0)
                                        {
                                            (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_10").X, mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_10").Y);
                                        }
                                        else if (i == 1)
                                        {
                                            (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_10").X, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_10").Y);
                                        }
                                    }
                                    else
                                    {
                                        if (bar[i].Count == 11)
                                        {
                                            if (i == 0)
                                            {
                                                (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_11").X, mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_11").Y);
                                            }
                                            else if (i == 1)
                                            {
                                                (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_11").X, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_11").Y);
                                            }
                                        }
                                        else
                                        {
                                            if (bar[i].Count == 12)
                                            {
                                                if (i == 0)
                                                {
                                                    (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_12").X, mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_12").Y);
                                                }
                                                else if (i == 1)
                                                {
                                                    (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_12").X, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_12").Y);
                                                }
                                            }
                                            else
                                            {
                                                if (bar[i].Count == 13)
                                                {
                                                    if (i == 0)
                                                    {
                                                        (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_13").X, mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_13").Y);
                                                    }
                                                    else if (i == 1)
                                                    {
                                                        (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_13").X, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_13").Y);
                                                    }
                                                }
                                                else
                                                {
                                                    if (bar[i].Count == 14)
                                                    {
                                                        if (i == 0)
                                                        {
                                                            (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_14").X, mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_14").Y);
                                                        }
                                                        else if (i == 1)
                                                        {
                                                            (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_14").X, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_14").Y);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (bar[i].Count == 15)
                                                        {
                                                            if (i == 0)
                                                            {
                                                                (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_15").X, mohrehUtils.GetMohreh("bar_client_" + j.ToString() + "_15").Y);
                                                            }
                                                            else if (i == 1)
                                                            {
                                                                (mohrehList[mohrehId]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_15").X, mohrehUtils.GetMohreh("bar_opponent_" + j.ToString() + "_15").Y);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Do nothing
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }
        // Borne-off pieces are only hidden here. The outside icon rows are left for
        // UpdateOutsideBar.
        JsonData outside = jsonData["match"]["currentGame"]["state"]["outside"];
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < outside[i].Count; j++)
            {
                int mohrehId = int.Parse(outside[i][j]["id"].ToString()) - 1;
                mohrehList[mohrehId].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Lays out one bar list. barType 0 uses "bar_client_&lt;i&gt;" keys and 1 uses
    /// "bar_opponent_&lt;i&gt;", with "_&lt;count&gt;" appended once the list holds 6 to 15. For
    /// example, the second of seven pieces with barType 1 reads "bar_opponent_1_7". Other barType
    /// values, or longer lists, leave pieces unmoved, and no sibling reordering is done.
    /// </summary>
    public void UpdateBarSegmentsPositions(List<Mohreh> barSegment, int barType)
    {
        for (int i = 0; i < barSegment.Count; i++)
        {
            if (barSegment.Count <= 5)
            {
                if (barType == 0)
                {
                    (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + i.ToString()).X, mohrehUtils.GetMohreh("bar_client_" + i.ToString()).Y);
                }
                else if (barType == 1)
                {
                    (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + i.ToString()).X, mohrehUtils.GetMohreh("bar_opponent_" + i.ToString()).Y);
                }
            }
            else
            {
                if (barSegment.Count == 6)
                {
                    if (barType == 0)
                    {
                        (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_6").X, mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_6").Y);
                    }
                    else if (barType == 1)
                    {
                        (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_6").X, mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_6").Y);
                    }
                }
                else
                {
                    if (barSegment.Count == 7)
                    {
                        if (barType == 0)
                        {
                            (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_7").X, mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_7").Y);
                        }
                        else if (barType == 1)
                        {
                            (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_7").X, mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_7").Y);
                        }
                    }
                    else
                    {
                        if (barSegment.Count == 8)
                        {
                            if (barType == 0)
                            {
                                (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_8").X, mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_8").Y);
                            }
                            else if (barType == 1)
                            {
                                (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_8").X, mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_8").Y);
                            }
                        }
                        else
                        {
                            if (barSegment.Count == 9)
                            {
                                if (barType == 0)
                                {
                                    (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_9").X, mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_9").Y);
                                }
                                else if (barType == 1)
                                {
                                    (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_9").X, mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_9").Y);
                                }
                            }
                            else
                            {
                                if (barSegment.Count == 10)
                                {
                                    if (barType == 0)
                                    {
                                        (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_10").X, mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_10").Y);
                                    }
                                    else if (barType == 1)
                                    {
                                        (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_10").X, mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_10").Y);
                                    }
                                }
                                else
                                {
                                    if (barSegment.Count == 11)
                                    {
                                        if (barType == 0)
                                        {
                                            (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_11").X, mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_11").Y);
                                        }
                                        else if (barType == 1)
                                        {
                                            (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_11").X, mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_11").Y);
                                        }
                                    }
                                    else
                                    {
                                        if (barSegment.Count == 12)
                                        {
                                            if (barType == 0)
                                            {
                                                (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_12").X, mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_12").Y);
                                            }
                                            else if (barType == 1)
                                            {
                                                (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_12").X, mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_12").Y);
                                            }
                                        }
                                        else
                                        {
                                            if (barSegment.Count == 13)
                                            {
                                                if (barType == 0)
                                                {
                                                    (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_13").X, mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_13").Y);
                                                }
                                                else if (barType == 1)
                                                {
                                                    (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_13").X, mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_13").Y);
                                                }
                                            }
                                            else
                                            {
                                                if (barSegment.Count == 14)
                                                {
                                                    if (barType == 0)
                                                    {
                                                        (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_14").X, mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_14").Y);
                                                    }
                                                    else if (barType == 1)
                                                    {
                                                        (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_14").X, mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_14").Y);
                                                    }
                                                }
                                                else
                                                {
                                                    if (barSegment.Count == 15)
                                                    {

                                                        if (barType == 0)
                                                        {
                                                            (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_15").X, mohrehUtils.GetMohreh("bar_client_" + i.ToString() + "_15").Y);
                                                        }
                                                        else if (barType == 1)
                                                        {
                                                            (mohrehList[barSegment[i].Id]).localPosition = new Vector2(mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_15").X, mohrehUtils.GetMohreh("bar_opponent_" + i.ToString() + "_15").Y);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Do nothing
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads a piece's segment from where its RectTransform sits, through BoardSegments, not from
    /// the static lists. It is only accurate after the piece has been laid out. Callers here treat
    /// 24 as a bar position and ignore -1.
    /// </summary>
    public int getMohrehSegmentNumberById(int mohrehId)
    {
        return boardSegments.GetPointBoardSegmentsId(mohrehList[mohrehId].localPosition);
    }

    /// <summary>
    /// Decides whether the local player may move a piece from startSegmentId to finalSegmentId with
    /// one unused die, in client coordinates where the player moves upward, 24 is its bar and 25
    /// its outside pile. When the move is allowed and isCheckForHintCircles is false, the die is
    /// consumed: marked used, one copy of its number removed from RemainedMovesList, and its index
    /// stored on the newest undo entry. With isCheckForHintCircles true, nothing is written, so
    /// hint code can probe moves freely.
    /// </summary>
    public bool CanMohrehMove(int startSegmentId, int finalSegmentId, bool isCheckForHintCircles = false)//dice done , but not optimal
    {
        // Colour follows host status: the host plays white and the other player black.
        MohrehType mohrehType;
        if (RecieveWsCommand.isClientHost())
        {
            mohrehType = MohrehType.white;
        }
        else
        {
            mohrehType = MohrehType.black;
        }
        // Board start: the move must go forward, from a lower to a higher index.
        if (startSegmentId < 24)
        {
            // Logics for move mohreh inside board!
            if (finalSegmentId > startSegmentId)
            {
                // validMoveByDice can still be cleared by the home-board order check below, so a
                // matching die does not guarantee acceptance.
                bool validMoveByDice = false;
                int diceId = -1;
                // Die search. A normal move needs an unused die exactly equal to the distance, and
                // the last such die in the list wins. Bearing off (final 25) accepts any unused
                // die of at least final - start - 1, and the smallest such die wins. For example,
                // from segment 20 the need is 4; with an unused 6 then 5, the 6 is taken first and
                // the 5 replaces it.
                for (int i = 0; i < InGameRules.DicesInfo.Count; i++)
                {
                    if (finalSegmentId == 25)
                    {
                        // Once a candidate exists, a later die replaces it only if it is smaller,
                        // still large enough, and unused.
                        if (diceId != -1)
                        {
                            if (InGameRules.DicesInfo[i].DiceNumber < InGameRules.DicesInfo[diceId].DiceNumber)
                            {
                                if (InGameRules.DicesInfo[i].DiceNumber >= ((finalSegmentId - startSegmentId - 1)))
                                {
                                    if (InGameRules.DicesInfo[i].DiceUsed == false)
                                    {
                                        diceId = i;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // First candidate. validMoveByDice is only set here, so later
                            // replacements keep it true.
                            if ((finalSegmentId - startSegmentId - 1) <= InGameRules.DicesInfo[i].DiceNumber)
                            {
                                if (InGameRules.DicesInfo[i].DiceUsed == false)
                                {
                                    validMoveByDice = true;
                                    diceId = i;
                                }
                            }
                        }
                    }
                    else
                    {
                        if ((finalSegmentId - startSegmentId) == InGameRules.DicesInfo[i].DiceNumber)
                        {
                            if (InGameRules.DicesInfo[i].DiceUsed == false)
                            {
                                validMoveByDice = true;
                                diceId = i;
                            }
                        }
                    }
                }
                // GreatDiceNumber is written before the destination is checked, so a refused move
                // can still change it. A board move always stores its die, e.g. a 3 from 5 to 8
                // gives 3 > 2. A bear-off stores it only on overshoot, e.g. a 4 from segment 21
                // where 3 is needed, and -1 when the die is exact.
                if (diceId != -1)
                {
                    if (!isCheckForHintCircles)
                    {
                        if (InGameRules.DicesInfo[diceId].DiceNumber > finalSegmentId - startSegmentId - 1)
                        {
                            GreatDiceNumber = InGameRules.DicesInfo[diceId].DiceNumber;
                        }
                        else
                        {
                            GreatDiceNumber = -1;
                        }
                    }
                }
                if (validMoveByDice)
                {
                    // Home-board order check. It applies only when every local piece is home and
                    // the piece starts on 18-23, and it forces large dice onto the lowest occupied
                    // home segments first.
                    if (allMohrehInHome() && startSegmentId > 17)
                    {
                        // Maps each segment to the first local piece found there whose
                        // MoveAndTouch is enabled. The map therefore reflects the last
                        // CorrectMoveAndTouchFunctionForPieces pass, not the lists.
                        Dictionary<int, int> notedSegmentsAndMohreh = new Dictionary<int, int>();
                        // The piece range is picked by the numeric value of the local MohrehType:
                        // 0 scans pieces 0-14, anything else 15-29.
                        if ((int)mohrehType == 0)
                        {
                            for (int i = 0; i < 15; i++)
                            {
                                if (mohrehList[i].GetComponent<MoveAndTouch>().enabled)
                                {
                                    int segmentId = boardSegments.GetPointBoardSegmentsId(mohrehList[i].transform.localPosition);
                                    if (!notedSegmentsAndMohreh.ContainsKey(segmentId))
                                    {
                                        notedSegmentsAndMohreh.Add(segmentId, i);
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int i = 15; i < 30; i++)
                            {
                                if (mohrehList[i].GetComponent<MoveAndTouch>().enabled)
                                {
                                    int segmentId = boardSegments.GetPointBoardSegmentsId(mohrehList[i].transform.localPosition);

                                    if (!notedSegmentsAndMohreh.ContainsKey(segmentId))
                                    {
                                        notedSegmentsAndMohreh.Add(segmentId, i);
                                    }
                                }
                            }
                        }
                        // With a 6, the piece must start on 18 or on the lowest noted segment. For
                        // example, with noted {19, 21}, 19 passes because 18 is not noted, and 21
                        // fails because 19 is.
                        if (InGameRules.DicesInfo[diceId].DiceNumber == 6)
                        {
                            if (startSegmentId != 18 &&
                                 !(startSegmentId == 19 && !notedSegmentsAndMohreh.ContainsKey(18)) &&
                                 !(startSegmentId == 20 && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)) &&
                                 !(startSegmentId == 21 && !notedSegmentsAndMohreh.ContainsKey(20) && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)) &&
                                 !(startSegmentId == 22 && !notedSegmentsAndMohreh.ContainsKey(21) && !notedSegmentsAndMohreh.ContainsKey(20) && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)) &&
                                 !(startSegmentId == 23 && !notedSegmentsAndMohreh.ContainsKey(22) && !notedSegmentsAndMohreh.ContainsKey(21) && !notedSegmentsAndMohreh.ContainsKey(20) && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)))
                            {
                                DebugPrint.print("Can Not move : priority is not by this mohreh and dice!");
                                validMoveByDice = false;
                            }
                        }
                        else if (InGameRules.DicesInfo[diceId].DiceNumber == 5)
                        {
                            // With a 5, starts on 18 and 19 always pass, and 20-23 pass only if no
                            // lower home segment from 18 up is noted. For example, noted {18, 22}
                            // refuses 22.
                            if (startSegmentId != 18 &&
                                 startSegmentId != 19 &&
                                  !(startSegmentId == 20 && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)) &&
                                  !(startSegmentId == 21 && !notedSegmentsAndMohreh.ContainsKey(20) && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)) &&
                                  !(startSegmentId == 22 && !notedSegmentsAndMohreh.ContainsKey(21) && !notedSegmentsAndMohreh.ContainsKey(20) && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)) &&
                                  !(startSegmentId == 23 && !notedSegmentsAndMohreh.ContainsKey(22) && !notedSegmentsAndMohreh.ContainsKey(21) && !notedSegmentsAndMohreh.ContainsKey(20) && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)))
                            {
                                DebugPrint.print("Can Not move : priority is not by this mohreh and dice!");
                                validMoveByDice = false;
                            }
                        }
                        else if (InGameRules.DicesInfo[diceId].DiceNumber == 4)
                        {
                            // With a 4, starts 18-20 always pass, and 21-23 pass only when every
                            // lower home segment down to 18 is unnoted.
                            if (startSegmentId != 18 &&
                                 startSegmentId != 19 &&
                                 startSegmentId != 20 &&
                                 !(startSegmentId == 21 && !notedSegmentsAndMohreh.ContainsKey(20) && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)) &&
                                 !(startSegmentId == 22 && !notedSegmentsAndMohreh.ContainsKey(21) && !notedSegmentsAndMohreh.ContainsKey(20) && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)) &&
                                 !(startSegmentId == 23 && !notedSegmentsAndMohreh.ContainsKey(22) && !notedSegmentsAndMohreh.ContainsKey(21) && !notedSegmentsAndMohreh.ContainsKey(20) && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)))
                            {
                                DebugPrint.print("Can Not move : priority is not by this mohreh and dice!");
                                validMoveByDice = false;
                            }
                        }
                        else if (InGameRules.DicesInfo[diceId].DiceNumber == 3)
                        {
                            // With a 3, starts 18-21 always pass, and 22 or 23 need all lower home
                            // segments unnoted.
                            if (startSegmentId != 18 &&
                                 startSegmentId != 19 &&
                                 startSegmentId != 20 &&
                                 startSegmentId != 21 &&
                                 !(startSegmentId == 22 && !notedSegmentsAndMohreh.ContainsKey(21) && !notedSegmentsAndMohreh.ContainsKey(20) && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)) &&
                                 !(startSegmentId == 23 && !notedSegmentsAndMohreh.ContainsKey(22) && !notedSegmentsAndMohreh.ContainsKey(21) && !notedSegmentsAndMohreh.ContainsKey(20) && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)))
                            {
                                DebugPrint.print("Can Not move : priority is not by this mohreh and dice!");
                                validMoveByDice = false;
                            }
                        }
                        else if (InGameRules.DicesInfo[diceId].DiceNumber == 2)
                        {
                            // With a 2, starts 18-22 always pass, and 23 needs 18-22 all unnoted.
                            // A die of 1 has no branch, so it is never restricted here.
                            if (startSegmentId != 18 &&
                                 startSegmentId != 19 &&
                                 startSegmentId != 20 &&
                                 startSegmentId != 21 &&
                                 startSegmentId != 22 &&
                                 !(startSegmentId == 23 && !notedSegmentsAndMohreh.ContainsKey(22) && !notedSegmentsAndMohreh.ContainsKey(21) && !notedSegmentsAndMohreh.ContainsKey(20) && !notedSegmentsAndMohreh.ContainsKey(19) && !notedSegmentsAndMohreh.ContainsKey(18)))
                            {
                                DebugPrint.print("Can Not move : priority is not by this mohreh and dice!");
                                validMoveByDice = false;
                            }
                        }
                    }
                }
                // Point destinations: an empty point, one's own colour, or a single opposing piece
                // (a hit) are allowed; two or more opposing pieces block. Colour is read from the
                // bottom piece, finalSegment[0].
                if (validMoveByDice == true)
                {
                    if (finalSegmentId < 24)
                    {
                        List<Mohreh> finalSegment = SegmentsState[finalSegmentId];
                        if (finalSegment.Count > 0)
                        {
                            if (mohrehType == finalSegment[0].MohrehColorType)
                            {
                                if (!isCheckForHintCircles)
                                {
                                    // RemainedMovesList.Remove drops only the first matching
                                    // number, so if that number is listed twice, one copy stays
                                    // for the next move.
                                    InGameRules.DicesInfo[diceId].DiceUsed = true;
                                    inGameRules.RemainedMovesList.Remove(InGameRules.DicesInfo[diceId].DiceNumber);
                                    print("consumed diceId  = " + diceId);
                                    // Stores which die paid for the move on the newest undo entry.
                                    // That entry must already exist, since an empty list makes
                                    // this index -1 and throws.
                                    inGameRules.undoActionList[inGameRules.undoActionList.Count - 1].DiceId = diceId;
                                    inGameRules.DicesPrint();
                                }
                                return true;
                            }
                            else
                            {
                                if (finalSegment.Count == 1)
                                {
                                    if (!isCheckForHintCircles)
                                    {
                                        InGameRules.DicesInfo[diceId].DiceUsed = true;
                                        inGameRules.RemainedMovesList.Remove(InGameRules.DicesInfo[diceId].DiceNumber);
                                        print("consumed diceId  = " + diceId);
                                        inGameRules.undoActionList[inGameRules.undoActionList.Count - 1].DiceId = diceId;
                                        inGameRules.DicesPrint();
                                    }
                                    return true;
                                }
                                else
                                {
                                    DebugPrint.print("Dont Move - There is more than one opponent mohreh here " + mohrehType.ToString() + " " + finalSegment[0].MohrehColorType.ToString());
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            if (!isCheckForHintCircles)
                            {
                                InGameRules.DicesInfo[diceId].DiceUsed = true;
                                inGameRules.RemainedMovesList.Remove(InGameRules.DicesInfo[diceId].DiceNumber);
                                print("consumed diceId  = " + diceId);
                                inGameRules.undoActionList[inGameRules.undoActionList.Count - 1].DiceId = diceId;
                                inGameRules.DicesPrint();
                            }
                            return true;
                        }
                    }
                    else
                    {
                        // Off-board destinations: only 25, and only once every local piece is
                        // home, is accepted; 24 and 26 are refused.
                        if (allMohrehInHome() && finalSegmentId > 24)
                        {
                            if (finalSegmentId == 25)
                            {
                                if (!isCheckForHintCircles)
                                {
                                    InGameRules.DicesInfo[diceId].DiceUsed = true;
                                    inGameRules.RemainedMovesList.Remove(InGameRules.DicesInfo[diceId].DiceNumber);
                                    print("consumed diceId  = " + diceId);
                                    inGameRules.undoActionList[inGameRules.undoActionList.Count - 1].DiceId = diceId;
                                    inGameRules.DicesPrint();
                                }
                                return true;
                            }
                            else
                            {
                                DebugPrint.print("cant move mohreh to opponent's outside!");
                                return false;
                            }
                        }
                        else
                        {
                            DebugPrint.print("cant move mohreh to outside yet finalSegmentId :: :: :: " + finalSegmentId.ToString());
                            return false;
                        }
                    }
                }
                else
                {
                    DebugPrint.print("Dont Move - !validMoveByDice");
                    return false;
                }
            }
            else
            {
                DebugPrint.print("Dont Move - finalSegmentId <= startSegmentId");
                return false;
            }
        }
        else
        {
            // Bar entry: the die must equal finalSegmentId + 1, so segment 0 needs a 1 and segment
            // 5 a 6, and the first unused match is taken. The destination rules then match board
            // moves, and no home-board order check applies.
            if (startSegmentId == 24)
            {
                // Logics for bar exit
                bool validMoveByDice = false;
                int diceId = -1;
                for (int i = 0; i < InGameRules.DicesInfo.Count; i++)
                {
                    if ((finalSegmentId + 1) == InGameRules.DicesInfo[i].DiceNumber)
                    {
                        if (InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            validMoveByDice = true;
                            diceId = i;
                            break;
                        }
                    }
                }
                if (validMoveByDice == true)
                {
                    List<Mohreh> finalSegment = SegmentsState[finalSegmentId];
                    if (finalSegment.Count > 0)
                    {
                        if (mohrehType == finalSegment[0].MohrehColorType)
                        {
                            if (!isCheckForHintCircles)
                            {
                                InGameRules.DicesInfo[diceId].DiceUsed = true;
                                inGameRules.RemainedMovesList.Remove(InGameRules.DicesInfo[diceId].DiceNumber);
                                print("consumed diceId  = " + diceId);
                                inGameRules.undoActionList[inGameRules.undoActionList.Count - 1].DiceId = diceId;
                                inGameRules.DicesPrint();
                            }
                            return true;
                        }
                        else
                        {
                            if (finalSegment.Count == 1)
                            {
                                if (!isCheckForHintCircles)
                                {
                                    InGameRules.DicesInfo[diceId].DiceUsed = true;
                                    inGameRules.RemainedMovesList.Remove(InGameRules.DicesInfo[diceId].DiceNumber);
                                    print("consumed diceId  = " + diceId);
                                    inGameRules.undoActionList[inGameRules.undoActionList.Count - 1].DiceId = diceId;
                                    inGameRules.DicesPrint();
                                }
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (!isCheckForHintCircles)
                        {
                            InGameRules.DicesInfo[diceId].DiceUsed = true;
                            inGameRules.RemainedMovesList.Remove(InGameRules.DicesInfo[diceId].DiceNumber);
                            print("consumed diceId  = " + diceId);
                            inGameRules.undoActionList[inGameRules.undoActionList.Count - 1].DiceId = diceId;
                            inGameRules.DicesPrint();
                        }
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // Any other start, including the local outside pile 25, cannot be moved.
                return false;
            }
        }
    }

    /// <summary>
    /// True when none of the local player's 15 pieces (0-14 for the host, 15-29 otherwise) is
    /// active on a segment below 18. Inactive pieces, which UpdateOutsideBar hides after a
    /// bear-off, and pieces whose lookup gives -1 are ignored. The lookup uses screen position, so
    /// it reflects the last layout.
    /// </summary>
    public bool allMohrehInHome()
    {
        if (RecieveWsCommand.isClientHost() == true)
        {

            for (int i = 0; i < 15; i++)
            {
                if (getMohrehSegmentNumberById(i) < 18 && getMohrehSegmentNumberById(i) != -1 && mohrehList[i].gameObject.activeSelf == true)
                {
                    return false;
                }
            }
        }
        else
        {
            for (int i = 15; i < 30; i++)
            {
                if (getMohrehSegmentNumberById(i) < 18 && getMohrehSegmentNumberById(i) != -1 && mohrehList[i].gameObject.activeSelf == true)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Turns off touch handling on all 30 pieces without hiding them.
    /// </summary>
    public void DisableAllMohrehForRematch()
    {
        for (int i = 0; i < 30; i++)
        {
            mohrehList[i].GetComponent<MoveAndTouch>().enabled = false;
        }
    }

    /// <summary>
    /// Recomputes which pieces the local player may drag, and which hint circles show, from the
    /// static lists and the unused dice. Only the top piece of each stack is enabled. Once every
    /// local piece is home, only the pieces allowed by the home-board order for some unused die
    /// stay on. A piece on the local bar overrides all this and becomes the only draggable piece.
    /// Opponent pieces, and all pieces off the client's turn, are disabled. CasualMove then
    /// refreshes its own hints.
    /// </summary>
    public void CorrectMoveAndTouchFunctionForPieces(bool isHost)//dice done , but not optimal
    {
        // notedSegmentsAndMohreh maps a segment to its top local piece. Each segment is added at
        // most once, because only the top piece qualifies.
        bool clientHasMohrehInBar = false; int barMohrehId = -1;
        DeactiveAllHints();
        Dictionary<int, int> notedSegmentsAndMohreh = new Dictionary<int, int>();
        if (IsClientTurn == true)
        {
            DebugPrint.print("CorrectMoveAndTouchFunctionForPieces");
            // The host's pieces are 0-14 and its bar is BarState[0]. The non-host branch mirrors
            // this with 15-29 and BarState[1].
            if (isHost == true)
            {
                for (int i = 0; i < 15; i++)
                {
                    if (mohrehList[i].gameObject.activeSelf == true)
                    {
                        // The segment is taken from screen position, and anything 24 or above is
                        // handled as being on the bar.
                        int segmentId = boardSegments.GetPointBoardSegmentsId(mohrehList[i].transform.localPosition);
                        if (segmentId < 24)
                        {
                            try
                            {
                                // A piece is enabled only if it is the last, topmost entry of its
                                // segment list. An empty list makes the index -1 throw; the
                                // exception is caught and sent to GameAnalytics so the remaining
                                // pieces are still processed.
                                if (SegmentsState[segmentId][SegmentsState[segmentId].Count - 1].Id != i)
                                {
                                    mohrehList[i].GetComponent<MoveAndTouch>().enabled = false;
                                }
                                else
                                {
                                    mohrehList[i].GetComponent<MoveAndTouch>().enabled = true;
                                    notedSegmentsAndMohreh.Add(segmentId, i);
                                }
                            }
                            catch (Exception e)
                            {
                                GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "Move error: CorrectMoveAndTouchFunctionForPieces line 1722: SegmentsState[segmentId].Count < 0 " + e.ToString());

                            }

                        }
                        else
                        {
                            try
                            {
                                // Only the top piece of the local bar can move, and its id is kept
                                // for the bar override below.
                                if (BarState[0][BarState[0].Count - 1].Id != i)
                                {
                                    mohrehList[i].GetComponent<MoveAndTouch>().enabled = false;
                                }
                                else
                                {
                                    mohrehList[i].GetComponent<MoveAndTouch>().enabled = true;
                                    clientHasMohrehInBar = true;
                                    barMohrehId = i;
                                }
                            }
                            catch (Exception e)
                            {
                                GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "Move error: CorrectMoveAndTouchFunctionForPieces line 1744: BarState[0].Count < 0 " + e.ToString());
                            }
                        }
                    }
                }

                // Home-board mode: every local piece is disabled, then each unused die re-enables
                // the top pieces it may move and lights their hint circles. Dice only ever enable,
                // so the result is the union over all unused dice, e.g. an unused 6 and 1
                // together.
                if (allMohrehInHome() == true)
                {
                    for (int i = 0; i < 15; i++)
                    {
                        mohrehList[i].GetComponent<MoveAndTouch>().enabled = false;
                    }
                    for (int i = 0; i < InGameRules.DicesInfo.Count; i++)
                    {
                        // A 6 enables only the lowest occupied home segment. For example, top
                        // pieces on 20 and 22 enable just 20.
                        if (InGameRules.DicesInfo[i].DiceNumber == 6 && InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            if (notedSegmentsAndMohreh.ContainsKey(18))
                            {
                                mohrehList[notedSegmentsAndMohreh[18]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[18].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(19))
                            {
                                mohrehList[notedSegmentsAndMohreh[19]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[19].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(20))
                            {
                                mohrehList[notedSegmentsAndMohreh[20]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[20].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(21))
                            {
                                mohrehList[notedSegmentsAndMohreh[21]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[21].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(22))
                            {
                                mohrehList[notedSegmentsAndMohreh[22]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[22].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(23))
                            {
                                mohrehList[notedSegmentsAndMohreh[23]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[23].SetActive(true);
                            }
                        }
                        else if (InGameRules.DicesInfo[i].DiceNumber == 5 && InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            // A 5 enables 18 and 19 when they are occupied. When 19 is empty it
                            // falls back to the lowest of 20-23, but only if 18 was empty too. For
                            // example, {20, 22} enables 20, while {18, 22} enables only 18.
                            bool isHalfMoveAvialble = false;
                            if (notedSegmentsAndMohreh.ContainsKey(18))
                            {
                                mohrehList[notedSegmentsAndMohreh[18]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[18].SetActive(true);
                                isHalfMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(19))
                            {
                                mohrehList[notedSegmentsAndMohreh[19]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[19].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(20) && !isHalfMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[20]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[20].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(21) && !isHalfMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[21]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[21].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(22) && !isHalfMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[22]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[22].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(23) && !isHalfMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[23]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[23].SetActive(true);
                            }
                        }
                        else if (InGameRules.DicesInfo[i].DiceNumber == 4 && InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            // A 4 enables each of 18, 19 and 20 that is occupied. If 20 is empty,
                            // the lowest of 21-23 is added only when 18 and 19 are both empty.
                            bool isOneAndThreeMoveAvialble = false;
                            if (notedSegmentsAndMohreh.ContainsKey(18))
                            {
                                mohrehList[notedSegmentsAndMohreh[18]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[18].SetActive(true);
                                isOneAndThreeMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(19))
                            {
                                mohrehList[notedSegmentsAndMohreh[19]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[19].SetActive(true);
                                isOneAndThreeMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(20))
                            {
                                mohrehList[notedSegmentsAndMohreh[20]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[20].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(21) && !isOneAndThreeMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[21]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[21].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(22) && !isOneAndThreeMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[22]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[22].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(23) && !isOneAndThreeMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[23]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[23].SetActive(true);
                            }
                        }
                        else if (InGameRules.DicesInfo[i].DiceNumber == 3 && InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            // A 3 enables each occupied segment from 18 to 21. If 21 is empty, the
                            // lowest of 22-23 is added only when 18-20 are all empty.
                            bool isThreeMoveAvialble = false;
                            if (notedSegmentsAndMohreh.ContainsKey(18))
                            {
                                mohrehList[notedSegmentsAndMohreh[18]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[18].SetActive(true);
                                isThreeMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(19))
                            {
                                mohrehList[notedSegmentsAndMohreh[19]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[19].SetActive(true);
                                isThreeMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(20))
                            {
                                mohrehList[notedSegmentsAndMohreh[20]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[20].SetActive(true);

                                isThreeMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(21))
                            {
                                mohrehList[notedSegmentsAndMohreh[21]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[21].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(22) && !isThreeMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[22]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[22].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(23) && !isThreeMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[23]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[23].SetActive(true);
                            }
                        }
                        else if (InGameRules.DicesInfo[i].DiceNumber == 2 && InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            // A 2 enables each occupied segment from 18 to 22. If 22 is empty, 23
                            // is added only when 18-21 are all empty.
                            bool isTwoMoveAvialble = false;
                            if (notedSegmentsAndMohreh.ContainsKey(18))
                            {
                                mohrehList[notedSegmentsAndMohreh[18]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[18].SetActive(true);
                                isTwoMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(19))
                            {
                                mohrehList[notedSegmentsAndMohreh[19]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[19].SetActive(true);
                                isTwoMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(20))
                            {
                                mohrehList[notedSegmentsAndMohreh[20]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[20].SetActive(true);
                                isTwoMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(21))
                            {
                                mohrehList[notedSegmentsAndMohreh[21]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[21].SetActive(true);
                                isTwoMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(22))
                            {
                                mohrehList[notedSegmentsAndMohreh[22]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[22].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(23) && !isTwoMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[23]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[23].SetActive(true);
                            }
                        }
                        else if (InGameRules.DicesInfo[i].DiceNumber == 1 && InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            // A 1 may move any home top piece, so every occupied segment 18-23 is
                            // enabled.
                            if (notedSegmentsAndMohreh.ContainsKey(18))
                            {
                                mohrehList[notedSegmentsAndMohreh[18]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[18].SetActive(true);
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(19))
                            {
                                mohrehList[notedSegmentsAndMohreh[19]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[19].SetActive(true);
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(20))
                            {
                                mohrehList[notedSegmentsAndMohreh[20]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[20].SetActive(true);
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(21))
                            {
                                mohrehList[notedSegmentsAndMohreh[21]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[21].SetActive(true);
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(22))
                            {
                                mohrehList[notedSegmentsAndMohreh[22]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[22].SetActive(true);
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(23))
                            {
                                mohrehList[notedSegmentsAndMohreh[23]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[23].SetActive(true);
                            }
                        }
                    }

                }
                // For the host, pieces 15-29 are the opponent's, so none of them can be dragged.
                for (int i = 15; i < 30; i++)// all opp pieces unused
                {
                    mohrehList[i].GetComponent<MoveAndTouch>().enabled = false;
                }
                // A piece on the bar must enter first: every hint is cleared, only hint 24 is lit,
                // and every other local piece is disabled, overriding the home-board result.
                // barMohrehId is always set together with the flag, so it is a valid index here.
                if (clientHasMohrehInBar == true)
                {
                    DebugPrint.print("clientHasMohrehInBar = true mohreh bar MoveAndTouch enable ? : " + mohrehList[barMohrehId].GetComponent<MoveAndTouch>().enabled.ToString());
                    mohrehList[barMohrehId].GetComponent<MoveAndTouch>().enabled = true;
                    DeactiveAllHints();
                    hintCircleImages[24].SetActive(true);
                    for (int i = 0; i < 15; i++)
                    {
                        if (i != barMohrehId)
                        {
                            mohrehList[i].GetComponent<MoveAndTouch>().enabled = false;
                        }
                    }
                }
            }
            else
            {
                // Non-host branch: the same steps over pieces 15-29, with BarState[1] as the local
                // bar.
                for (int i = 15; i < 30; i++)
                {
                    if (mohrehList[i].gameObject.activeSelf == true)
                    {
                        int mohrehSegment = boardSegments.GetPointBoardSegmentsId(mohrehList[i].transform.localPosition);
                        if (mohrehSegment < 24)
                        {
                            try
                            {
                                // Top-of-stack test as in the host branch; an empty list throws,
                                // and the catch reports it to GameAnalytics.
                                if (SegmentsState[mohrehSegment][SegmentsState[mohrehSegment].Count - 1].Id != i)
                                {
                                    mohrehList[i].GetComponent<MoveAndTouch>().enabled = false;
                                }
                                else
                                {
                                    mohrehList[i].GetComponent<MoveAndTouch>().enabled = true;
                                    notedSegmentsAndMohreh.Add(mohrehSegment, i);
                                }
                            }
                            catch (Exception e)
                            {
                                GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "Move error: CorrectMoveAndTouchFunctionForPieces line 2033: SegmentsState[segmentId].Count < 0 " + e.ToString());
                            }
                        }
                        else
                        {
                            try
                            {
                                // Only the top of BarState[1] may move, because that list holds
                                // the non-host's hit pieces.
                                if (BarState[1][BarState[1].Count - 1].Id != i)
                                {
                                    mohrehList[i].GetComponent<MoveAndTouch>().enabled = false;
                                }
                                else
                                {
                                    mohrehList[i].GetComponent<MoveAndTouch>().enabled = true;
                                    clientHasMohrehInBar = true;
                                    barMohrehId = i;
                                }
                            }
                            catch (Exception e)
                            {
                                GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, "Move error: CorrectMoveAndTouchFunctionForPieces line 2051: BarState[1].Count < 0 " + e.ToString());

                            }
                        }
                    }
                }

                // Home-board rules as in the host branch, applied to pieces 15-29 and the same
                // noted segments.
                if (allMohrehInHome() == true)
                {
                    for (int i = 15; i < 30; i++)
                    {
                        mohrehList[i].GetComponent<MoveAndTouch>().enabled = false;
                    }
                    for (int i = 0; i < InGameRules.DicesInfo.Count; i++)
                    {
                        // A 6 again takes only the lowest occupied home segment. For example,
                        // pieces on 21 and 23 enable only 21.
                        if (InGameRules.DicesInfo[i].DiceNumber == 6 && InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            if (notedSegmentsAndMohreh.ContainsKey(18))
                            {
                                mohrehList[notedSegmentsAndMohreh[18]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[18].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(19))
                            {
                                mohrehList[notedSegmentsAndMohreh[19]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[19].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(20))
                            {
                                mohrehList[notedSegmentsAndMohreh[20]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[20].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(21))
                            {
                                mohrehList[notedSegmentsAndMohreh[21]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[21].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(22))
                            {
                                mohrehList[notedSegmentsAndMohreh[22]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[22].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(23))
                            {
                                mohrehList[notedSegmentsAndMohreh[23]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[23].SetActive(true);
                            }
                        }
                        else if (InGameRules.DicesInfo[i].DiceNumber == 5 && InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            // With a 5: for example, occupied {19, 23} enables 19; 23 is not
                            // reached, because the else-if chain stops once 19 matches.
                            bool isHalfMoveAvialble = false;
                            if (notedSegmentsAndMohreh.ContainsKey(18))
                            {
                                mohrehList[notedSegmentsAndMohreh[18]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[18].SetActive(true);
                                isHalfMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(19))
                            {
                                mohrehList[notedSegmentsAndMohreh[19]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[19].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(20) && !isHalfMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[20]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[20].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(21) && !isHalfMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[21]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[21].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(22) && !isHalfMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[22]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[22].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(23) && !isHalfMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[23]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[23].SetActive(true);
                            }
                        }
                        else if (InGameRules.DicesInfo[i].DiceNumber == 4 && InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            // With a 4: for example, occupied {19, 22} enables 19 and sets the
                            // flag, so 22 stays off even though 20 and 21 are empty.
                            bool isOneAndThreeMoveAvialble = false;
                            if (notedSegmentsAndMohreh.ContainsKey(18))
                            {
                                mohrehList[notedSegmentsAndMohreh[18]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[18].SetActive(true);
                                isOneAndThreeMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(19))
                            {
                                mohrehList[notedSegmentsAndMohreh[19]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[19].SetActive(true);
                                isOneAndThreeMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(20))
                            {
                                mohrehList[notedSegmentsAndMohreh[20]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[20].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(21) && !isOneAndThreeMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[21]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[21].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(22) && !isOneAndThreeMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[22]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[22].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(23) && !isOneAndThreeMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[23]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[23].SetActive(true);
                            }
                        }
                        else if (InGameRules.DicesInfo[i].DiceNumber == 3 && InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            // With a 3: for example, occupied {22, 23} enables only 22, the
                            // lowest, since 18-21 are all empty.
                            bool isThreeMoveAvialble = false;
                            if (notedSegmentsAndMohreh.ContainsKey(18))
                            {
                                mohrehList[notedSegmentsAndMohreh[18]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[18].SetActive(true);
                                isThreeMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(19))
                            {
                                mohrehList[notedSegmentsAndMohreh[19]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[19].SetActive(true);
                                isThreeMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(20))
                            {
                                mohrehList[notedSegmentsAndMohreh[20]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[20].SetActive(true);

                                isThreeMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(21))
                            {
                                mohrehList[notedSegmentsAndMohreh[21]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[21].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(22) && !isThreeMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[22]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[22].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(23) && !isThreeMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[23]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[23].SetActive(true);
                            }
                        }
                        else if (InGameRules.DicesInfo[i].DiceNumber == 2 && InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            // With a 2: for example, occupied {23} alone enables 23, because none
                            // of 18-22 is occupied.
                            bool isTwoMoveAvialble = false;

                            if (notedSegmentsAndMohreh.ContainsKey(18))
                            {
                                mohrehList[notedSegmentsAndMohreh[18]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[18].SetActive(true);
                                isTwoMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(19))
                            {
                                mohrehList[notedSegmentsAndMohreh[19]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[19].SetActive(true);
                                isTwoMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(20))
                            {
                                mohrehList[notedSegmentsAndMohreh[20]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[20].SetActive(true);
                                isTwoMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(21))
                            {
                                mohrehList[notedSegmentsAndMohreh[21]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[21].SetActive(true);
                                isTwoMoveAvialble = true;
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(22))
                            {
                                mohrehList[notedSegmentsAndMohreh[22]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[22].SetActive(true);
                            }
                            else if (notedSegmentsAndMohreh.ContainsKey(23) && !isTwoMoveAvialble)
                            {
                                mohrehList[notedSegmentsAndMohreh[23]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[23].SetActive(true);
                            }
                        }
                        else if (InGameRules.DicesInfo[i].DiceNumber == 1 && InGameRules.DicesInfo[i].DiceUsed == false)
                        {
                            // A 1 enables every occupied home segment, as in the host branch.
                            if (notedSegmentsAndMohreh.ContainsKey(18))
                            {
                                mohrehList[notedSegmentsAndMohreh[18]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[18].SetActive(true);
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(19))
                            {
                                mohrehList[notedSegmentsAndMohreh[19]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[19].SetActive(true);
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(20))
                            {
                                mohrehList[notedSegmentsAndMohreh[20]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[20].SetActive(true);
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(21))
                            {
                                mohrehList[notedSegmentsAndMohreh[21]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[21].SetActive(true);
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(22))
                            {
                                mohrehList[notedSegmentsAndMohreh[22]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[22].SetActive(true);
                            }
                            if (notedSegmentsAndMohreh.ContainsKey(23))
                            {
                                mohrehList[notedSegmentsAndMohreh[23]].GetComponent<MoveAndTouch>().enabled = true;
                                hintCircleImages[23].SetActive(true);
                            }
                        }
                    }
                }
                // For a non-host, pieces 0-14 are the host's, which is the opponent here.
                for (int i = 0; i < 15; i++)// all opp pieces unused
                {
                    mohrehList[i].GetComponent<MoveAndTouch>().enabled = false;
                }
                if (clientHasMohrehInBar == true)
                {

                    DebugPrint.print("clientHasMohrehInBar = true mohreh bar MoveAndTouch enable ? : " + mohrehList[barMohrehId].GetComponent<MoveAndTouch>().enabled.ToString());
                    mohrehList[barMohrehId].GetComponent<MoveAndTouch>().enabled = true;
                    DeactiveAllHints();
                    hintCircleImages[24].SetActive(true);

                    for (int i = 15; i < 30; i++)
                    {
                        if (i != barMohrehId)
                        {
                            mohrehList[i].GetComponent<MoveAndTouch>().enabled = false;
                        }
                    }
                }
            }
        }
        else
        {
            // Off the client's turn nothing is draggable.
            for (int i = 0; i < 30; i++)
            {
                mohrehList[i].GetComponent<MoveAndTouch>().enabled = false;
            }
        }
        // CasualMove refreshes its hint circles and dice hints after the touch states are final,
        // on both players' turns.
        casualMove.CorrectHintCircles();
        casualMove.CorrectDicesHint();
    }

    /// <summary>
    /// Maps a server point index to this client's orientation. The host sees it mirrored as |i -
    /// 23|, so 0 becomes 23 and 5 becomes 18; the other player keeps the index. For 0-23 the host
    /// mapping is its own inverse.
    /// </summary>
    public int ConvertServerIndexToClient(int segmentId, bool isHost)
    {
        if (isHost == true)
        {
            return Math.Abs(segmentId - 23);
        }
        else
        {
            return segmentId;
        }
    }

    /// <summary>
    /// Stores the server's opponent move list and restarts the replay at the first entry. It must
    /// run before MoveOpponentMohrehAfterAnimation, which reads Count without a null check.
    /// </summary>
    public void SetOpponentMovesData(JsonData movesData)
    {
        opponentMovesData = movesData;
        opponentMovesIndex = 0;
    }

    /// <summary>
    /// Replays the next stored opponent move. It reads the piece's segment from its screen
    /// position, takes the top piece of that segment (or of the opponent's bar when the reading is
    /// 24), and moves it steps segments downward through MoveMohreh. If the piece stays on the
    /// board, its end animation plays. If it was borne off, the next piece's Animator is enabled,
    /// or after the last move the lock is released, held turn-start data is replayed, and StartTurn
    /// is sent. Calls past the end of the list do nothing.
    /// </summary>
    public void MoveOpponentMohrehAfterAnimation()
    {
        DebugPrint.print("88888888888 MoveOpponentMohrehAfterAnimation");
        if (opponentMovesIndex < opponentMovesData.Count)
        {
            // Each move entry carries a 1-based piece.id and a step count.
            int mohrehId = int.Parse(opponentMovesData[opponentMovesIndex]["piece"]["id"].ToString()) - 1;
            int steps = int.Parse(opponentMovesData[opponentMovesIndex]["steps"].ToString());
            int startSegmentNumber = getMohrehSegmentNumberById(mohrehId);
            Mohreh opponentMohreh;
            // A reading of 24 means the piece sits on a bar; the opponent's bar is BarState[1] for
            // a host and BarState[0] otherwise.
            if (startSegmentNumber == 24)
            {
                // Mohreh is in Bar
                if (RecieveWsCommand.isClientHost())
                {
                    opponentMohreh = BarState[1][BarState[1].Count - 1];
                }
                else
                {
                    opponentMohreh = BarState[0][BarState[0].Count - 1];
                }
            }
            else
            {
                // The moved Mohreh is the top of the source stack, not looked up by id.
                opponentMohreh = SegmentsState[startSegmentNumber][SegmentsState[startSegmentNumber].Count - 1];
            }
            PlayMoveMohrehSoundEffect();
            // Opponent pieces move toward lower client indices, and MoveMohreh turns a negative
            // result into the opponent's outside pile. For example, 3 - 5 = -2.
            MoveMohreh(opponentMohreh, startSegmentNumber, startSegmentNumber - steps);
            // The index advances before the animation or the end-of-replay steps below, so they
            // already see the next move.
            opponentMovesIndex += 1;
            // activeSelf is false after a bear-off, because UpdateOutsideBar has hidden the piece.
            if (mohrehList[mohrehId].gameObject.activeSelf)
            {
                mohrehList[mohrehId].GetComponent<Animator>().enabled = true;
                mohrehList[mohrehId].GetComponent<Animator>().Play("MohrehMoveEndAnimation");
            }
            else
            {
                // A hidden piece cannot play its end animation, so the next move's piece gets its
                // Animator enabled from here instead.
                if (opponentMovesIndex < opponentMovesData.Count)
                {
                    int mohrehIndex = int.Parse(opponentMovesData[opponentMovesIndex]["piece"]["id"].ToString()) - 1;
                    print("MOHREH OUT NEXT MOHREH ID " + mohrehIndex);
                    mohrehList[mohrehIndex].GetComponent<Animator>().enabled = true;
                }
                else
                {
                    GameObject recieveWsCommandGameObject = GameObject.FindGameObjectWithTag("WebSocket");
                    RecieveWsCommand recieveWsCommand = recieveWsCommandGameObject.GetComponent<RecieveWsCommand>();
                    // The lock is released first, then the turn-start data held during the replay
                    // is passed to EventTurnStart.
                    lockForOpponentMovesAnimation = false;
                    if (lockedEventTurnStartData != null)
                    {
                        DebugPrint.print("EventTurnStart(recieveWsCommand.lockedEventTurnStartData)");
                        recieveWsCommand.EventTurnStart(lockedEventTurnStartData);
                    }
                    DebugPrint.print("lockForOpponentMovesAnimation = false");
                    print("MOHREH OUT before turnStart");

                    // StartTurn is only sent while the socket is open, so a dropped connection
                    // skips it.
                    if (WebSocketTest.GetWebSocketInstance().ReadyState == WebSocketSharp.WebSocketState.Open)
                    {
                        SendWsCommand.StartTurn();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Switches off the Animator on all 30 pieces.
    /// </summary>
    public void DisableAllMohrehAnimators()
    {
        for (int i = 0; i < 30; i++)
        {
            mohrehList[i].GetComponent<Animator>().enabled = false;
        }
    }

    /// <summary>
    /// True when all 15 of the local player's pieces are inactive, which happens as
    /// UpdateOutsideBar hides borne-off pieces. The range is 0-14 for the host and 15-29 otherwise.
    /// </summary>
    public bool AllClientMohrehIsOut()
    {
        if (RecieveWsCommand.isClientHost() == true)
        {
            for (int i = 0; i < 15; i++)
            {
                if (mohrehList[i].gameObject.activeSelf == true)
                {
                    return false;
                }
            }
        }
        else
        {
            for (int i = 15; i < 30; i++)
            {
                if (mohrehList[i].gameObject.activeSelf == true)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Invokes OnGameStart. With no subscribers the event is null, and the resulting
    /// NullReferenceException is caught and logged. A NullReferenceException thrown inside a
    /// handler is caught the same way and stops the handlers after it.
    /// </summary>
    public void RunOnGameStartEvent()
    {
        try
        {
            OnGameStart();
        }
        catch (NullReferenceException e)
        {
            DebugPrint.print("OnGameStart Event is null , check at PrepareStartGame :: " + e.Message);
        }
    }

    /// <summary>
    /// Fills the in-game header for the local player: name and level with localized fonts, and a
    /// piece sample in white for the host or black otherwise. The avatar is shown and downloaded
    /// only for a non-zero id present in PrepareAvatarShop.AvatarImageURLs, and hidden in every
    /// other case.
    /// </summary>
    public void SetClientRoomData(string username, string levelNumber, int avatarId, bool isHost)
    {
        ClientUserNameText.text = username;
        LocalizationSystem.instance.SetLocalizedFont(ClientUserNameText);
        ClientLevelNumberText.text = levelNumber;
        LocalizationSystem.instance.SetLocalizedFont(ClientLevelNumberText);
        // The level text size is set to 12 after its font is localized.
        LocalizationSystem.instance.SetLocalizedFontSize(ClientLevelNumberText, 12);
        if (isHost)
        {
            ClientMohrehSampleImage.sprite = SmallMohrehInWhiteSprite;
            if (avatarId != 0)
            {
                if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()))
                {
                    ClientAvatarImage.gameObject.SetActive(true);
                    // The same id keys the version lookup, so AvatarImageVersions must hold every
                    // id that AvatarImageURLs does, or the indexer throws.
                    spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()], ClientAvatarImage, 0f, PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()]);
                }
                else
                {
                    ClientAvatarImage.gameObject.SetActive(false);
                }
            }
            else
            {
                ClientAvatarImage.gameObject.SetActive(false);
            }
        }
        else
        {
            ClientMohrehSampleImage.sprite = SmallMohrehInBlackSprite;
            if (avatarId != 0)
            {
                if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()))
                {
                    ClientAvatarImage.gameObject.SetActive(true);
                    spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()], ClientAvatarImage, 0f, PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()]);
                }
                else
                {
                    ClientAvatarImage.gameObject.SetActive(false);
                }
            }
            else
            {
                ClientAvatarImage.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opponent header. Its piece sample is the reverse of the local one: black when the local
    /// player is host. The avatar rules are the same as for the local header.
    /// </summary>
    public void SetOpponentRoomData(string username, string levelNumber, int avatarId, bool isHost)
    {
        OpponentUserNameText.text = username;
        LocalizationSystem.instance.SetLocalizedFont(OpponentUserNameText);
        OpponentLevelNumberText.text = levelNumber; LocalizationSystem.instance.SetLocalizedFont(OpponentLevelNumberText);
        LocalizationSystem.instance.SetLocalizedFontSize(OpponentLevelNumberText, 12);
        if (isHost)
        {
            OpponentMohrehSampleImage.sprite = SmallMohrehInBlackSprite;
        }
        else
        {
            OpponentMohrehSampleImage.sprite = SmallMohrehInWhiteSprite;
        }
        if (avatarId != 0)
        {
            if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()))
            {
                OpponentAvatarImage.gameObject.SetActive(true);
                spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()], OpponentAvatarImage, 0f, PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()]);
            }
            else
            {
                OpponentAvatarImage.gameObject.SetActive(false);
            }
        }
        else
        {
            OpponentAvatarImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the match stake text in the header with a localized font.
    /// </summary>
    public void SetUpCoinData(string coinForMatch)
    {
        CoinForMatchText.text = coinForMatch;
        LocalizationSystem.instance.SetLocalizedFont(CoinForMatchText);
    }

    /// <summary>
    /// Local player's card on the VS screen; the avatar follows the same id and URL rules as the
    /// header.
    /// </summary>
    public void SetClientInfo(string username, string levelNumber, int avatarId)
    {
        ClientUserNameTextVs.text = username;
        LocalizationSystem.instance.SetLocalizedFont(ClientUserNameTextVs);
        ClientLevelTextVs.text = levelNumber;
        LocalizationSystem.instance.SetLocalizedFont(ClientLevelTextVs);
        if (avatarId != 0)
        {
            if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(avatarId.ToString()))
            {
                ClientAvatarImageVS.gameObject.SetActive(true);
                spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[avatarId.ToString()], ClientAvatarImageVS, 0f, PrepareAvatarShop.AvatarImageVersions[avatarId.ToString()]);
            }
            else
            {
                ClientAvatarImageVS.gameObject.SetActive(false);
            }
        }
        else
        {
            ClientAvatarImageVS.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the found opponent on the VS screen and hides the radar and the cancel button, so the
    /// search can no longer be cancelled from this screen.
    /// </summary>
    public void SetVsCanvasUiData(string opponentUsername, string opponentLevelNumber, int opponentAvatarId, string coinCount)
    {
        OpponentInfoBackgroundImage.gameObject.SetActive(true);
        OpponentInfoLevelIconImage.gameObject.SetActive(true);
        OpponentUserNameTextVs.text = opponentUsername;
        LocalizationSystem.instance.SetLocalizedFont(OpponentUserNameTextVs);
        OpponentLevelTextVs.text = opponentLevelNumber;
        LocalizationSystem.instance.SetLocalizedFont(OpponentLevelTextVs);
        if (opponentAvatarId != 0)
        {
            if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(opponentAvatarId.ToString()))
            {
                OpponentAvatarImageVs.gameObject.SetActive(true);
                spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[opponentAvatarId.ToString()], OpponentAvatarImageVs, 0f, PrepareAvatarShop.AvatarImageVersions[opponentAvatarId.ToString()]);
            }
            else
            {
                OpponentAvatarImageVs.gameObject.SetActive(false);
            }
        }
        else
        {
            OpponentAvatarImageVs.gameObject.SetActive(false);
        }
        RadarImage.SetActive(false);
        CancelButtonVs.gameObject.SetActive(false);

    }

    /// <summary>
    /// Sets the robot description on the VS screen. Its font call passes the same extra options as
    /// the other long texts here.
    /// </summary>
    public void SetVsRobotDescription(string robotDescription)
    {
        RobotDescriptionText.text = robotDescription;
        LocalizationSystem.instance.SetLocalizedFont(RobotDescriptionText, null, false, true);
    }

    /// <summary>
    /// Switches the VS status image to the found sprite and shows the given caption.
    /// </summary>
    public void SetVsStatusImageToFound(string foundText)
    {
        StatusImageVs.sprite = foundSprite;
        VsStatusText.text = foundText;
        LocalizationSystem.instance.SetLocalizedFont(VsStatusText);
    }

    /// <summary>
    /// Switches the VS status image back to the searching sprite; the caption is left as is.
    /// </summary>
    public void SetVsStatusImageToSearching()
    {
        StatusImageVs.sprite = searchingSprite;
    }

    public void HideVsCancelButton()
    {
        CancelButtonVs.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pip counts arrive as ready text and are shown without formatting.
    /// </summary>
    public void SetPipTexts(string clientPip, string opponentPip)
    {
        ClientPipText.text = clientPip;
        OpponentPipText.text = opponentPip;
    }

    /// <summary>
    /// Starts the local timer animation from the beginning at the current speed and hides the
    /// opponent's timer, so only one timer runs.
    /// </summary>
    public void ActiveClientTurnTimer()
    {
        ClientTurnTimer.SetActive(true);
        ClientTurnTimer.GetComponent<Animator>().SetFloat("Multiply", turnTimerAnimationMultiplier);
        ClientTurnTimer.GetComponent<Animator>().Play("TurnTimerAnimation", -1, 0);
        OpponentTurnTimer.SetActive(false);
    }

    /// <summary>
    /// Resumes the local timer part-way through a turn. normalizedTime = 1 - remaining / (60 /
    /// multiplier); for example, a multiplier of 2 with 15 seconds left gives 1 - 15/30 = 0.5. The
    /// opponent's timer is not hidden here.
    /// </summary>
    public void ActiveAndSetClientTurnTimer(int remainedTimeInSecond, bool isTimeExtend)
    {
        ClientTurnTimer.SetActive(true);
        ClientTurnTimer.GetComponent<Animator>().SetFloat("Multiply", turnTimerAnimationMultiplier);
        // The divisor is a float because the multiplier is, so the int seconds are divided in
        // floating point rather than truncated.
        float normalizedTime = 1 - (remainedTimeInSecond / (60 / turnTimerAnimationMultiplier));
        DebugPrint.print("remainedTurnTime ActiveAndSetClientTurnTimer remainedTimeInSecond " + remainedTimeInSecond.ToString() + " isTimeExtend " + isTimeExtend.ToString());
        DebugPrint.print("remainedTurnTime normalizedTime " + normalizedTime.ToString());
        // isTimeExtend chooses the extended-time animation state, at the same normalized start
        // point.
        if (isTimeExtend)
        {
            ClientTurnTimer.GetComponent<Animator>().Play("TurnExtendTimerAnimation", -1, normalizedTime);

        }
        else
        {
            ClientTurnTimer.GetComponent<Animator>().Play("TurnTimerAnimation", -1, normalizedTime);
        }
    }

    public void DeactiveClientTurnTimer()
    {
        ClientTurnTimer.SetActive(false);
    }

    public void DeactiveOpponentTurnTimer()
    {
        OpponentTurnTimer.SetActive(false);
    }

    /// <summary>
    /// Starts the opponent's timer from the beginning and hides the local one.
    /// </summary>
    public void ActiveOpponentTurnTimer()
    {
        OpponentTurnTimer.SetActive(true);
        OpponentTurnTimer.GetComponent<Animator>().SetFloat("Multiply", turnTimerAnimationMultiplier);
        OpponentTurnTimer.GetComponent<Animator>().Play("OppTurnTimerAnimation", -1, 0);
        ClientTurnTimer.SetActive(false);
    }

    /// <summary>
    /// Same normalizedTime formula as the local version, using the opponent's animation states.
    /// </summary>
    public void ActiveAndSetOpponentTurnTimer(int remainedTimeInSecond, bool isTimeExtend)
    {
        OpponentTurnTimer.SetActive(true);
        OpponentTurnTimer.GetComponent<Animator>().SetFloat("Multiply", turnTimerAnimationMultiplier);
        float normalizedTime = 1 - (remainedTimeInSecond / (60 / turnTimerAnimationMultiplier));
        if (isTimeExtend)
        {
            OpponentTurnTimer.GetComponent<Animator>().Play("OppExtendTurnTimerAnimation", -1, normalizedTime);

        }
        else
        {
            OpponentTurnTimer.GetComponent<Animator>().Play("OppTurnTimerAnimation", -1, normalizedTime);
        }
    }

    public void DeactiveLoading()
    {
        LoadingGameObject.SetActive(false);
    }

    public void ActiveLoading()
    {
        LoadingGameObject.SetActive(true);
    }

    /// <summary>
    /// Writes to the first RTLTextMeshPro found under the loading object, then applies the
    /// localized font.
    /// </summary>
    public void SetLoadingTextWithRtlFix(string text)
    {

        LoadingGameObject.GetComponentInChildren<RTLTextMeshPro>().text = text;
        LocalizationSystem.instance.SetLocalizedFont(LoadingGameObject.GetComponentInChildren<RTLTextMeshPro>());

    }

    public void DeActiveChatCanvas()
    {
        chatCanvasGameObject.SetActive(false);
    }

    /// <summary>
    /// Counts rematchTimeout down one second at a time, then makes the rematch button
    /// non-interactable and stops its Animator. A value of 0 or less disables it at once, because
    /// the loop never yields.
    /// </summary>
    public IEnumerator WaitToDisableRematchButton(int rematchTimeout)
    {
        DebugPrint.print("WaitToDisableRematchButton");
        while (rematchTimeout > 0)
        {
            rematchTimeout--;
            yield return new WaitForSeconds(1);
        }
        RematchButton.interactable = false;
        RematchButton.gameObject.GetComponent<Animator>().enabled = false;
        DebugPrint.print("after WaitToDisableRematchButton");
    }

    /// <summary>
    /// Stops the running rematch timeout if one was started. The field is not cleared afterwards.
    /// </summary>
    public void CheckRematchButtonCoroutineToBeNull()
    {
        if (RematchButtonCoroutine != null)
        {
            StopCoroutine(RematchButtonCoroutine);
        }
    }

    /// <summary>
    /// Stores the new balance for the after-game menu as a double and closes the coin pack popup.
    /// </summary>
    public void UpdateUserCoinAfterInGamePurchase(int updatedCoinNumber)
    {
        DebugPrint.print("UpdateUserCoinAfterInGamePurchase " + updatedCoinNumber.ToString());
        AfterGameMenuUserCoinNumber = updatedCoinNumber;
        CoinPackPopupGameObject.SetActive(false);
    }

    public void ActiveCoinPackPopupGameObject()
    {
        CoinPackPopupGameObject.SetActive(true);
    }

    /// <summary>
    /// Rewires the after-game back button by ad mode. "none", the editor, or the ItunesMarketName
    /// market go straight to MainScene. "force" and "noForce" request their ad zone now and show it
    /// on click. Any other mode leaves the current listeners in place. RemoveAllListeners clears
    /// only listeners added from code, not ones set in the Inspector.
    /// </summary>
    public void InitVideoAdInAfterGameMenu(string showAdType)
    {
        PrepareTapsell prepareTapsell = GameObject.FindGameObjectWithTag("Tapsell").GetComponent<PrepareTapsell>();
        Button backToMenuButton = BackToMenuGameObject.GetComponent<Button>();
        if (showAdType.Equals("none") || UnityEngine.Application.isEditor == true || WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
        {
            ChangeScene changeScene = GameObject.FindGameObjectWithTag("ChangeScene").GetComponent<ChangeScene>();
            backToMenuButton.onClick.RemoveAllListeners();
            backToMenuButton.onClick.AddListener(delegate () { changeScene.StartSceneLoading("MainScene"); });
        }
        else
        {
            if (showAdType.Equals("force"))
            {
                DebugPrint.print("InitVideoAdInAfterGameMenu force");
                // The same zone name is used for the request here and for Show in the click
                // handler.
                prepareTapsell.Request(PrepareTapsell.AgmForceVideoAdZoneName);
                backToMenuButton.onClick.RemoveAllListeners();
                backToMenuButton.onClick.AddListener(delegate () { prepareTapsell.Show(PrepareTapsell.AgmForceVideoAdZoneName); });
            }
            else if (showAdType.Equals("noForce"))
            {
                DebugPrint.print("InitVideoAdInAfterGameMenu noForce");
                prepareTapsell.Request(PrepareTapsell.AgmNoForceVideoAdZoneName);
                backToMenuButton.onClick.RemoveAllListeners();
                backToMenuButton.onClick.AddListener(delegate () { prepareTapsell.Show(PrepareTapsell.AgmNoForceVideoAdZoneName); });
            }
        }
    }

    /// <summary>
    /// Fills the XP breakdown rows. Each number gets the localized "leaderboard_xp" word and a
    /// trailing space. The score array and both text arrays must be at least as long as the
    /// description array.
    /// </summary>
    public void SetAfterGameMenuXpDetailsUI(string[] xpDetailsDescription, string[] xpDetailsScoreNumber, string xpDetailsTotalSumDescription, string xpDetailsTotalSumNumber)
    {
        for (int i = 0; i < xpDetailsDescription.Length; i++)
        {
            AfterGameMenuXpDetailsScoreDescriptionText[i].text = xpDetailsDescription[i];
            LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuXpDetailsScoreDescriptionText[i]);
            AfterGameMenuXpDetailsScoreNumberText[i].text = xpDetailsScoreNumber[i] + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
            LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuXpDetailsScoreNumberText[i]);
        }

        AfterGameMenuXpDetailsSumDescriptionText.text = xpDetailsTotalSumDescription;
        LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuXpDetailsSumDescriptionText);
        AfterGameMenuXpDetailsSumNumberText.text = xpDetailsTotalSumNumber + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp") + " ";
        LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuXpDetailsSumNumberText);
    }

    /// <summary>
    /// Switches the after-game button layout. "top" uses the upper share button, with 165.8-wide
    /// rematch and back buttons at x ±92.5. "bottom_center" uses the lower share button, with
    /// small-sprite 144.2-wide buttons at x ±152. The ItunesMarketName market returns before any
    /// change, and other strings change nothing.
    /// </summary>
    public void SetShareButtonPositionInUI(string position)
    {
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
        {
            return;
        }
        if (position.Equals("top"))
        {
            ShareButtonUpGameObject.SetActive(true);
            ShareButtonDownGameObject.SetActive(false);

            RematchButton.GetComponent<RectTransform>().sizeDelta = new Vector2(165.8333f, 38.33333f);
            BackToMenuGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(165.8333f, 38.33333f);

            RematchButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(92.5f, -125.0f);
            BackToMenuGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-92.5f, -125.0f);
        }
        else if (position.Equals("bottom_center"))
        {
            ShareButtonUpGameObject.SetActive(false);
            ShareButtonDownGameObject.SetActive(true);

            RematchButton.GetComponent<Image>().sprite = RematchButtonSmallSprite;
            BackToMenuGameObject.GetComponent<Image>().sprite = BackToMenuButtonSmallSprite;

            RematchButton.GetComponent<RectTransform>().sizeDelta = new Vector2(144.1667f, 38.33333f);
            BackToMenuGameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(144.1667f, 38.33333f);

            RematchButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(152, -125.0f);
            BackToMenuGameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(-152, -125.0f);
        }
    }

    /// <summary>
    /// Fills the after-game menu for a finished match. Everything is first set to defaults: silver
    /// rings, no crowns, share listeners removed, bottom_center layout, XP UI visible. Then "win",
    /// or any other gameResult, fills the winner or loser view, and mode and market rules may hide
    /// rematch and share. Numeric strings go through Double.Parse, int.Parse and float.Parse, so
    /// malformed text throws partway through. It also sends a profile request and starts the
    /// rematch timeout.
    /// </summary>
    public void SetAfterGameMenuUiData(string gameResult, string matchPrize, string matchBet, string clientUserName, int clientAvatarId, string opponentUserName, int opponentAvatarId, int rematchTimeout, string march, string gameStatusText, string matchCoin, string userCoinNumber, string matchMode, string matchScore, int userMatchCount, string shareTextAGM, string xpDetailsOtherScoresSumNumber, int totalXpSumNumber)
    {
        InGameSettingPopupGameObject.SetActive(false);
        // Level music is muted here. HideVsCanvas sets it back to 0.2 when the next game starts
        // while it is still playing.
        levelAudioSource.volume = 0;
        BackToMainMenuButtonTitle.text = LocalizationSystem.instance.GetLocalizedText("agm_back_to_main");
        LocalizationSystem.instance.SetLocalizedFont(BackToMainMenuButtonTitle);
        ShareButtonTitle.text = LocalizationSystem.instance.GetLocalizedText("agm_share");
        LocalizationSystem.instance.SetLocalizedFont(ShareButtonTitle);
        RematchButtonTitle.text = LocalizationSystem.instance.GetLocalizedText("agm_play_again");
        LocalizationSystem.instance.SetLocalizedFont(RematchButtonTitle);
        XPOfMatchBackground.GetComponent<Animator>().enabled = true;
        SingleXPIcons.gameObject.SetActive(true);
        Topbar.gameObject.SetActive(true);
        CoinOfMatchBackground.gameObject.SetActive(true);
        GameStatusText.gameObject.SetActive(false);
        MarchMultiplyToast.gameObject.SetActive(false);

        InGameXPsToast.gameObject.SetActive(true);
        ClientCrownGameObject.SetActive(false);
        ClientRingImage.sprite = SilverRingSprite;
        OppCrownGameObject.SetActive(false);
        OppRingImage.sprite = SilverRingSprite;
        TurnTimeOutText.gameObject.SetActive(false);
        // Listeners are cleared before the result branches add TakeScreenShotAndShare, so repeated
        // calls do not stack share handlers.
        ShareButtonUpGameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        ShareButtonDownGameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        // Default layout; losses, early players and restricted modes switch to "top" further down.
        SetShareButtonPositionInUI("bottom_center");
        XpListButton.SetActive(true);
        AfterGameMenuXpDetailsMarchStatusText.gameObject.SetActive(false);
        AfterGameMenuXpDetailsMarchMultiplyNumberText.gameObject.SetActive(false);
        XpListPopupGameObject.SetActive(false);
        // The ItunesMarketName market gets fixed English button titles and no XP list button.
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
        {
            BackToMainMenuButtonTitle.text = "Main Menu";
            ShareButtonTitle.text = "Share";
            RematchButtonTitle.text = "Rematch";
            XpListButton.SetActive(false);
        }
        // Players with fewer than 4 matches get no share button at all.
        if (userMatchCount < 4)
        {
            SetShareButtonPositionInUI("top");
            ShareButtonDownGameObject.SetActive(false);
            ShareButtonUpGameObject.SetActive(false);
        }

        // A profile request is sent each time the menu is filled, with the app version and bundle
        // code.
        SendWsCommand.GetProfile(UnityEngine.Application.version, BundleVersionController.BundleVersionCode);
        specialOfferController.rematchButtonOnClickTriggered = false;
        // Double.Parse follows the device's current culture, so the decimal separator in these
        // strings must match it.
        AfterGameMenuMatchCoin = Double.Parse(matchCoin);
        AfterGameMenuUserCoinNumber = Double.Parse(userCoinNumber);
        if (gameResult.Equals("win"))
        {
            if (PrepareMainMenu.AreWeInTutorialInSetting == false)
            {
                // Win analytics log the bet as currency gained, tagged with the English name for
                // PlayRandom.RoomId. This is skipped in the tutorial started from settings, and
                // Firebase and Flurry only log in release builds.
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Source, AnalyticEvents.GameCurrency, float.Parse(matchBet), "matchWin", PrepareMainMenu.EnglishName[PlayRandom.RoomId]);

                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    Firebase.Analytics.FirebaseAnalytics.LogEvent(
                            Firebase.Analytics.FirebaseAnalytics.EventEarnVirtualCurrency,
                            Firebase.Analytics.FirebaseAnalytics.ParameterVirtualCurrencyName,
                            float.Parse(matchBet)
                    );
                }

                if (WebSocketTest.IsRelease)
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("value", float.Parse(matchBet).ToString());
                    FlurrySDK.Flurry.LogEvent("SourceCoin", param);
                }
            }
            // With no XP earned, or in high restriction mode, the XP and coin parts of the win
            // view are hidden.
            if (totalXpSumNumber <= 0|| GPlayEnglishController.GplayRestrictionMode.Equals(GPlayEnglishController.HighRestrictionMode))
            {
                SingleXPIcons.gameObject.SetActive(false);
                XpListButton.gameObject.SetActive(false);
                Topbar.gameObject.SetActive(false);
                XPOfMatchBackground.gameObject.SetActive(false);
                CoinOfMatchBackground.gameObject.SetActive(false);
                InGameXPsToast.gameObject.SetActive(false);
            }
            if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
            {
                GameResultTitleTextAfter.text = LocalizationSystem.instance.GetLocalizedText("agm_win");
            }
            else
            {
                GameResultTitleTextAfter.text = "YOU WIN";
            }
            LocalizationSystem.instance.SetLocalizedFont(GameResultTitleTextAfter);
            // A positive prize gets a plus sign, so "50" shows as "+50"; zero or negative text is
            // shown unchanged.
            if (int.Parse(matchPrize) > 0)
            {
                CoinNumberTextAfter.text = "+" + matchPrize;
            }
            else
            {
                CoinNumberTextAfter.text = matchPrize;
            }
            LocalizationSystem.instance.SetLocalizedFont(CoinNumberTextAfter);
            if (GameData.GetPlayerDataInstance().PlaySoundEffect == true)
            {
                AfterGameAudioSource.clip = AfterGameWinnerAudioClip;
                AfterGameAudioSource.Play();
            }
            ClientRingImage.sprite = GoldRingSprite;
            ClientCrownGameObject.SetActive(true);
            // march pairs with the gammoned text and x2, and black_march with backgammoned and x3.
            // Each sets its badge sprite and its colour for the XP details and the toast. Every
            // win branch attaches the screenshot share to both share buttons.
            if (march.Equals("march"))
            {
                ScreenShotBadgeGameObject.transform.Find("BadgeImage").GetComponent<Image>().sprite = LocalizationSystem.instance.GetLocalizedSprite("Sprites/AfterGameMenuPopup/mars");
                // Fixed RGBA colours: blue for march here and red for black_march below, applied
                // to both XP detail texts.
                Color32 targetColor = new Color32(56, 187, 241, 255);
                AfterGameMenuXpDetailsMarchStatusText.gameObject.SetActive(true);
                AfterGameMenuXpDetailsMarchStatusText.color = targetColor;
                AfterGameMenuXpDetailsMarchStatusText.text = LocalizationSystem.instance.GetLocalizedText("agm_xp_details_gammoned");
                LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuXpDetailsMarchStatusText);
                AfterGameMenuXpDetailsMarchMultiplyNumberText.gameObject.SetActive(true);
                AfterGameMenuXpDetailsMarchMultiplyNumberText.text = "x2";
                LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuXpDetailsMarchMultiplyNumberText);
                AfterGameMenuXpDetailsMarchMultiplyNumberText.color = targetColor;

                MarchMultiplyToast.gameObject.SetActive(true);
                if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
                {
                    MarchMultiplyToastTitle.text = LocalizationSystem.instance.GetLocalizedText("agm_you_gammoned");
                    LocalizationSystem.instance.SetLocalizedFont(MarchMultiplyToastTitle);
                    MarchMultiplyToastNumber.text = "x 2";
                    LocalizationSystem.instance.SetLocalizedFont(MarchMultiplyToastNumber);
                }
                else
                {
                    MarchMultiplyToastTitle.text = "Gammoned";
                    MarchMultiplyToastNumber.text = "x 2";
                }
                ShareButtonUpGameObject.GetComponent<Button>().onClick.AddListener(delegate () { TakeScreenShotAndShare(shareTextAGM); });
                ShareButtonDownGameObject.GetComponent<Button>().onClick.AddListener(delegate () { TakeScreenShotAndShare(shareTextAGM); });
            }
            else if (march.Equals("black_march"))
            {
                ScreenShotBadgeGameObject.transform.Find("BadgeImage").GetComponent<Image>().sprite = LocalizationSystem.instance.GetLocalizedSprite("Sprites/AfterGameMenuPopup/siah mars");
                Color32 targetColor = new Color32(255, 73, 43, 255);
                AfterGameMenuXpDetailsMarchStatusText.gameObject.SetActive(true);
                AfterGameMenuXpDetailsMarchStatusText.color = targetColor;
                AfterGameMenuXpDetailsMarchStatusText.text = LocalizationSystem.instance.GetLocalizedText("agm_xp_details_backgammoned");
                LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuXpDetailsMarchStatusText);
                AfterGameMenuXpDetailsMarchMultiplyNumberText.gameObject.SetActive(true);
                AfterGameMenuXpDetailsMarchMultiplyNumberText.text = "x3";
                LocalizationSystem.instance.SetLocalizedFont(AfterGameMenuXpDetailsMarchMultiplyNumberText);
                AfterGameMenuXpDetailsMarchMultiplyNumberText.color = targetColor;

                MarchMultiplyToast.gameObject.SetActive(true);
                if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
                {
                    MarchMultiplyToastTitle.text = LocalizationSystem.instance.GetLocalizedText("agm_you_backgammoned");
                    LocalizationSystem.instance.SetLocalizedFont(MarchMultiplyToastTitle);
                    MarchMultiplyToastNumber.text = "x 3";
                    LocalizationSystem.instance.SetLocalizedFont(MarchMultiplyToastNumber);
                }
                else
                {
                    MarchMultiplyToastTitle.text = "Backgammoned";
                    MarchMultiplyToastNumber.text = "x 3";
                }
                ShareButtonUpGameObject.GetComponent<Button>().onClick.AddListener(delegate () { TakeScreenShotAndShare(shareTextAGM); });
                ShareButtonDownGameObject.GetComponent<Button>().onClick.AddListener(delegate () { TakeScreenShotAndShare(shareTextAGM); });
            }
            else
            {
                // A plain win gets its own badge sprite and no multiply texts or toast.
                ScreenShotBadgeGameObject.transform.Find("BadgeImage").GetComponent<Image>().sprite = LocalizationSystem.instance.GetLocalizedSprite("Sprites/AfterGameMenuPopup/raghib");
                ShareButtonUpGameObject.GetComponent<Button>().onClick.AddListener(delegate () { TakeScreenShotAndShare(shareTextAGM); });
                ShareButtonDownGameObject.GetComponent<Button>().onClick.AddListener(delegate () { TakeScreenShotAndShare(shareTextAGM); });
            }

            GameStatusText.gameObject.SetActive(true);
            GameStatusText.text = gameStatusText;
            LocalizationSystem.instance.SetLocalizedFont(GameStatusText);
            // The rematch Animator stays off after a win and is switched on after a loss.
            RematchButton.gameObject.GetComponent<Animator>().enabled = false;
        }
        else
        {
            DebugPrint.print("devtrace : Agm goes to LOOSE state");
            // A loss never offers sharing: the top layout is used and both share buttons are
            // hidden.
            SetShareButtonPositionInUI("top");
            ShareButtonUpGameObject.SetActive(false);
            ShareButtonDownGameObject.SetActive(false);
            CoinOfMatchBackground.gameObject.SetActive(false);
            if (PrepareMainMenu.AreWeInTutorialInSetting == false)
            {
                // Loss analytics log the bet as currency spent, under the same tutorial and
                // release-build conditions as a win.
                GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, AnalyticEvents.GameCurrency, float.Parse(matchBet), "matchlose", PrepareMainMenu.EnglishName[PlayRandom.RoomId]);
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    Firebase.Analytics.FirebaseAnalytics.LogEvent(
        Firebase.Analytics.FirebaseAnalytics.EventSpendVirtualCurrency,
        Firebase.Analytics.FirebaseAnalytics.ParameterVirtualCurrencyName,
        float.Parse(matchBet)
);
                }
                if (WebSocketTest.IsRelease)
                {
                    Dictionary<string, string> param = new Dictionary<string, string>();
                    param.Add("value", float.Parse(matchBet).ToString());
                    FlurrySDK.Flurry.LogEvent("SinkCoin", param);
                }
            }
            if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
            {
                GameResultTitleTextAfter.text = LocalizationSystem.instance.GetLocalizedText("agm_loose");
            }
            else
            {
                GameResultTitleTextAfter.text = "YOU LOST";
            }
            LocalizationSystem.instance.SetLocalizedFont(GameResultTitleTextAfter);
            // A loss shows the bet with a minus sign, e.g. "100" as "-100", whatever matchPrize
            // says.
            CoinNumberTextAfter.text = "-" + matchBet;
            LocalizationSystem.instance.SetLocalizedFont(CoinNumberTextAfter);
            if (GameData.GetPlayerDataInstance().PlaySoundEffect == true)
            {
                AfterGameAudioSource.clip = AfterGameLooserAudioClip;
                AfterGameAudioSource.Play();
            }
            OppRingImage.sprite = GoldRingSprite;
            OppCrownGameObject.SetActive(true);
            // On a loss, the result title is replaced with the gammoned or backgammoned text when
            // march says so.
            if (march.Equals("march"))
            {
                DebugPrint.print("Opponent does blackmarch");
                if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
                {
                    GameResultTitleTextAfter.text = LocalizationSystem.instance.GetLocalizedText("agm_you_are_gammoned");
                    LocalizationSystem.instance.SetLocalizedFont(GameResultTitleTextAfter);
                }
                else
                {
                    GameResultTitleTextAfter.text = "YOU ARE GAMMONED";
                }
            }
            else if (march.Equals("black_march"))
            {

                DebugPrint.print("Opponent does march");
                if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
                {
                    GameResultTitleTextAfter.text = LocalizationSystem.instance.GetLocalizedText("agm_you_are_backgammoned");
                    LocalizationSystem.instance.SetLocalizedFont(GameResultTitleTextAfter);
                }
                else
                {
                    GameResultTitleTextAfter.text = "YOU ARE BACKGAMMONED";
                }
            }

            GameStatusText.gameObject.SetActive(true);
            GameStatusText.text = gameStatusText;
            LocalizationSystem.instance.SetLocalizedFont(GameStatusText);
            // With no XP, the icons, list button and top bar are hidden and the XP background's
            // Animator is stopped, but the background stays. High restriction mode, just below,
            // hides it as well.
            if (totalXpSumNumber <= 0)
            {
                DebugPrint.print("devtrace : xp < 1   " + totalXpSumNumber);
                SingleXPIcons.gameObject.SetActive(false);
                DebugPrint.print("devtrace : SingleXPIcons deactivated ");
                XpListButton.gameObject.SetActive(false);
                DebugPrint.print("devtrace xp button is Deactive shode");
                Topbar.gameObject.SetActive(false);
                DebugPrint.print("devtrace topbar button is Deactive shode");
                XPOfMatchBackground.GetComponent<Animator>().enabled = false;
                InGameXPsToast.gameObject.SetActive(false);
            }
            if (GPlayEnglishController.GplayRestrictionMode.Equals(GPlayEnglishController.HighRestrictionMode))
            {
                SingleXPIcons.gameObject.SetActive(false);
                XpListButton.gameObject.SetActive(false);
                Topbar.gameObject.SetActive(false);
                XPOfMatchBackground.gameObject.SetActive(false);
                CoinOfMatchBackground.gameObject.SetActive(false);
                InGameXPsToast.gameObject.SetActive(false);
            }
            RematchButton.gameObject.GetComponent<Animator>().enabled = true;
        }
        // Tutorial modes, the ItunesMarketName market and high restriction mode get no rematch or
        // share button. The back button is centred by setting x to 0 and keeping y.
        if (matchMode.Equals("tutorial") || matchMode.Equals("tutorialSkip") || WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName) || GPlayEnglishController.GplayRestrictionMode.Equals(GPlayEnglishController.HighRestrictionMode))
        {
            RematchButton.gameObject.SetActive(false);
            SetShareButtonPositionInUI("top");
            ShareButtonUpGameObject.SetActive(false);
            ShareButtonDownGameObject.SetActive(false);
            BackToMenuGameObject.GetComponent<RectTransform>().localPosition = new Vector2(0, BackToMenuGameObject.GetComponent<RectTransform>().localPosition.y);
        }
        // The other-scores XP toast also gets a plus sign when its value is positive.
        if (int.Parse(xpDetailsOtherScoresSumNumber) > 0)
        {
            InGameXPsToastNumber.GetComponent<RTLTextMeshPro>().text = "+" + xpDetailsOtherScoresSumNumber;
        }
        else
        {
            InGameXPsToastNumber.GetComponent<RTLTextMeshPro>().text = xpDetailsOtherScoresSumNumber;
        }
        LocalizationSystem.instance.SetLocalizedFont(InGameXPsToastNumber.GetComponent<RTLTextMeshPro>());
        // The rematch button becomes clickable again. The returned handle lets
        // CheckRematchButtonCoroutineToBeNull stop the timeout.
        RematchButton.interactable = true;
        RematchButtonCoroutine = StartCoroutine(WaitToDisableRematchButton(rematchTimeout));
        ClientUserNameTextAfter.text = clientUserName;
        LocalizationSystem.instance.SetLocalizedFont(ClientUserNameTextAfter);
        // Avatars are only replaced for a known non-zero id; otherwise the image from an earlier
        // match stays.
        if (clientAvatarId != 0)
        {
            if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(clientAvatarId.ToString()))
            {
                spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[clientAvatarId.ToString()], ClientAvatarImageAfter, 0f, PrepareAvatarShop.AvatarImageVersions[clientAvatarId.ToString()]);
            }
        }
        OpponentUserNameTextAfter.text = opponentUserName;
        LocalizationSystem.instance.SetLocalizedFont(OpponentUserNameTextAfter);
        if (opponentAvatarId != 0)
        {
            if (PrepareAvatarShop.AvatarImageURLs.ContainsKey(opponentAvatarId.ToString()))
            {
                spriteDownloadController.GetImageWithUrl(PrepareAvatarShop.AvatarImageURLs[opponentAvatarId.ToString()], OpponentAvatarImageAfter, 0f, PrepareAvatarShop.AvatarImageVersions[opponentAvatarId.ToString()]);
            }
        }
        AfterGameScoreText.text = matchScore;
        LocalizationSystem.instance.SetLocalizedFont(AfterGameScoreText);

    }

    /// <summary>
    /// Sets the waiting popup's description with a localized font.
    /// </summary>
    public void SetWaitingForRequestAnswerPopUpDescription(string description)
    {
        WaitingForRequestAnswerPopUpDescriptionText.text = description;
        LocalizationSystem.instance.SetLocalizedFont(WaitingForRequestAnswerPopUpDescriptionText);
    }

    /// <summary>
    /// Turns off the Button component on the opponent's 15 pieces: 15-29 for the host, 0-14
    /// otherwise. PrepareForRematch turns them back on.
    /// </summary>
    public void DeactiveOpponentMohrehButton()
    {
        if (RecieveWsCommand.isClientHost() == true)
        {
            for (int i = 15; i < 30; i++)
            {
                mohrehList[i].GetComponent<Button>().enabled = false;
            }
        }
        else
        {
            for (int i = 0; i < 15; i++)
            {
                mohrehList[i].GetComponent<Button>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Returns false as soon as any hint circle is visible. Otherwise it returns true only if
    /// InGameRules.remainedMoves is above 0; for example, 2 remaining moves with no lit hint gives
    /// true.
    /// </summary>
    public bool IsSpecialCaseHappening()
    {
        for (int i = 0; i < hintCircleImages.Length; i++)
        {
            if (hintCircleImages[i].activeSelf == true)
            {
                return false;
            }
        }
        if (inGameRules.remainedMoves > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plays only when the player's sound-effect setting is on.
    /// </summary>
    public void PlayMoveMohrehSoundEffect()
    {
        if (GameData.GetPlayerDataInstance().PlaySoundEffect == true)
        {
            pieceMoveAudioSource.Play();
        }
    }

    /// <summary>
    /// Same setting check as the move sound, for a piece leaving the board or being hit.
    /// </summary>
    public void PlayMohrehOutSoundEffect()
    {
        if (GameData.GetPlayerDataInstance().PlaySoundEffect == true)
        {
            pieceOutAudioSource.Play();
        }
    }

    /// <summary>
    /// These popup helpers only switch their object on; nothing in this class hides these popups.
    /// </summary>
    public void ActiveNoMovePopup()
    {
        NoMovePopupGameObject.SetActive(true);
    }

    public void ActiveFirstNoMovePopup()
    {
        FirstNoMovePopupGameObject.SetActive(true);
    }

    public void ActiveOpponentTurnPopup()
    {
        OpponentTurnPopupGameObject.SetActive(true);
    }

    public void ActiveSpecialCasePopup()
    {
        SpecialCasePopupGameObject.SetActive(true);
    }

    public void ActiveTurnTimerPopup()
    {
        TurnTimerPopupGameObject.SetActive(true);
    }

    /// <summary>
    /// The text goes to the first RTLTextMeshPro under the popup.
    /// </summary>
    public void ActiveHitAndRunPopup(string text)
    {
        HitAndRunPopupGameObject.SetActive(true);
        HitAndRunPopupGameObject.GetComponentInChildren<RTLTextMeshPro>().text = text;
        LocalizationSystem.instance.SetLocalizedFont(HitAndRunPopupGameObject.GetComponentInChildren<RTLTextMeshPro>());
    }

    /// <summary>
    /// Adds HideVsCanvas to the static OnGameStart. Each call adds another subscription, so pair it
    /// with RemoveHideVsCanvasToEvent.
    /// </summary>
    public void AddHideVsCanvasToEvent()
    {
        OnGameStart += HideVsCanvas;
    }

    public void RemoveHideVsCanvasToEvent()
    {
        OnGameStart -= HideVsCanvas;
    }

    public void ShowVsCanvas()
    {
        VsCanvas.SetActive(true);
    }

    /// <summary>
    /// Leaves the VS screen and starts the board. Outside the ItunesMarketName market the non-host
    /// sees the opponent-turn popup. The board intro plays, and level music starts or, if it is
    /// already playing, is set to 0.2 and rewound. The turn timer popup appears once on the third
    /// play, and the double-button tutorial once while that button is active; each flag is saved
    /// right away.
    /// </summary>
    public void HideVsCanvas()
    {
        VsCanvas.SetActive(false);
        if (!RecieveWsCommand.isClientHost() && !WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
        {
            ActiveOpponentTurnPopup();
        }
        mainBoardAnimator.Play("BoardAnimation");
        if (GameData.GetPlayerDataInstance().PlayMusic == true)
        {
            if (!levelAudioSource.isPlaying)
            {
                levelAudioSource.Play();
            }
            else
            {
                levelAudioSource.volume = 0.2f;
                levelAudioSource.time = 0;
            }
        }
        if (GameData.GetPlayerDataInstance().PlayCount == 3 && GameData.GetPlayerDataInstance().FinishedTurnTimerTutorial == false)
        {
            ActiveTurnTimerPopup();
            BackgammonJsonData backgammonPlayerData = GameData.GetPlayerDataInstance();
            backgammonPlayerData.FinishedTurnTimerTutorial = true;
            GameData.SaveJson(backgammonPlayerData);
        }
        //check is doubleButton active
        if (inGameRules.IsDoubleButtonActive())
        {
            BackgammonJsonData backgammonPlayerData = GameData.GetPlayerDataInstance();
            if (backgammonPlayerData.FinishedDoubleButtonTutorial == false)
            {
                inGameRules.ShowDoubleTutorial();
                backgammonPlayerData.FinishedDoubleButtonTutorial = true;
                GameData.SaveJson(backgammonPlayerData);
            }
        }

    }

    /// <summary>
    /// Uses activeSelf, so a VsCanvas under an inactive parent still counts as enabled.
    /// </summary>
    public bool VsCanvasIsEnable()
    {
        if (VsCanvas.activeSelf)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Logs the cancel to GameAnalytics every time, and to Firebase and Flurry in release builds,
    /// before asking the server to cancel the search.
    /// </summary>
    public void CancelPlayRandomButtonListener()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("vsCancelCount");

        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(
                "vsCancelCount"
            );
        }

        if (WebSocketTest.IsRelease)
        {
            FlurrySDK.Flurry.LogEvent("vsCancelCount");
        }
        SendWsCommand.CancelPlayRandom();
    }

    /// <summary>
    /// Sends the leave request first, then shows the loading overlay with the dice image in place
    /// of the wifi image and a leaving text, then logs analytics.
    /// </summary>
    public void LeaveMatchButtonListener()
    {
        SendWsCommand.LeaveMatch();
        LoadingGameObject.SetActive(true);
        LoadingGameObject.transform.Find("WifiImage").GetComponent<CanvasGroup>().alpha = 0;
        LoadingGameObject.transform.Find("DiceImage").GetComponent<CanvasGroup>().alpha = 1;
        if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
        {
            LoadingGameObject.GetComponentInChildren<RTLTextMeshPro>().text = LocalizationSystem.instance.GetLocalizedText("loading_leaving");
            LocalizationSystem.instance.SetLocalizedFont(LoadingGameObject.GetComponentInChildren<RTLTextMeshPro>());
        }
        else
        {
            LoadingGameObject.GetComponentInChildren<RTLTextMeshPro>().text = "Leaving the game ...";
        }
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LeaveMatchButton");

        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent(
                "LeaveMatchButton");
        }

        if (WebSocketTest.IsRelease)
        {
            FlurrySDK.Flurry.LogEvent("LeaveMatchButton");
        }

    }

    /// <summary>
    /// Shows the after-game canvas and plays a timeline by result. "win" with march or black_march
    /// plays MarchTimeline, other wins WinTimeline, and "loose" LooseTimeline. The title gets a
    /// winner or loser font material from Resources, using an English-specific path for English.
    /// Any other result only shows the canvas. The double popup is hidden in every case.
    /// </summary>
    public void ShowAfterGameMenu(string gameResult, string march)
    {
        AfterGameMenuCanvas.SetActive(true);

        // The PlayableDirector is found by the AfterGameMenu tag, not through a serialized field.
        PlayableDirector playableDirector = GameObject.FindWithTag("AfterGameMenu").GetComponent<PlayableDirector>();
        if (gameResult.Equals("win"))
        {
            if (march.Equals("march") || march.Equals("black_march"))
            {
                playableDirector.Play(MarchTimeline);
            }
            else
            {
                playableDirector.Play(WinTimeline);
            }
            if (LocalizationSystem.instance.currentLanguage == LocalizationSystem.Language.English)
            {
                Material winMaterial = Resources.Load("Materials/en/AGM Winner Font Style", typeof(Material)) as Material;
                GameResultTitleTextAfter.fontSharedMaterial = winMaterial;
            }
            else
            {
                Material winMaterial = Resources.Load("Materials/AGM Winner Font Style", typeof(Material)) as Material;
                GameResultTitleTextAfter.fontSharedMaterial = winMaterial;
            }
        }
        else if (gameResult.Equals("loose"))
        {
            playableDirector.Play(LooseTimeline);
            if (LocalizationSystem.instance.currentLanguage == LocalizationSystem.Language.English)
            {
                Material loseMaterial = Resources.Load("Materials/en/AGM Looser Font Style", typeof(Material)) as Material;
                GameResultTitleTextAfter.fontSharedMaterial = loseMaterial;
            }
            else
            {
                Material loseMaterial = Resources.Load("Materials/AGM Looser Font Style", typeof(Material)) as Material;
                GameResultTitleTextAfter.fontSharedMaterial = loseMaterial;
            }

        }

        inGameRules.HideDoublePopup();
    }

    public void DisableAfterGameMenu()
    {
        AfterGameMenuCanvas.SetActive(false);
    }

    /// <summary>
    /// Like VsCanvasIsEnable, this uses activeSelf.
    /// </summary>
    public bool IsAfterGameMenuEnable()
    {
        if (AfterGameMenuCanvas.activeSelf)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Switches on the pulse Animator of every hint circle for the tutorial.
    /// </summary>
    public void playHintAnimationForTutorial()
    {
        DebugPrint.print(" ++ playHintAnimationForTutorial " + hintCircleImages.Length.ToString());
        for (int i = 0; i < hintCircleImages.Length; i++)
        {
            DebugPrint.print("playHintAnimationForTutorial " + i.ToString());
            hintCircleImages[i].GetComponent<Animator>().enabled = true;
        }
    }

    /// <summary>
    /// Stops the pulse and resets each circle's scale, so a circle stopped mid-pulse is not left
    /// scaled.
    /// </summary>
    public void stopHintAnimationForTutorial()
    {
        for (int i = 0; i < hintCircleImages.Length; i++)
        {
            hintCircleImages[i].GetComponent<Animator>().enabled = false;
            hintCircleImages[i].transform.localScale = new Vector3(1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Shows the XP gained as "+&lt;score&gt; &lt;localized xp word&gt;". The text is found by the
    /// child path ScorePopupBackgroundImage/ScoreText.
    /// </summary>
    public void ShowScorePopup(string score)
    {
        ScorePopupGameObject.SetActive(true);
        RTLTextMeshPro popScoreText = ScorePopupGameObject.transform.Find("ScorePopupBackgroundImage").Find("ScoreText").GetComponent<RTLTextMeshPro>();
        popScoreText.text = "+" + score + " " + LocalizationSystem.instance.GetLocalizedText("leaderboard_xp");
        LocalizationSystem.instance.SetLocalizedFont(popScoreText);
    }

    /// <summary>
    /// Fills the coin pack popup from PrepareCoinShop.coinPackages, so an unknown packageName
    /// throws. Once any store prices are loaded, the price comes from that dictionary with
    /// PrepareCoinShop.CurrencyUnit; otherwise from the package's own price and the localized
    /// currency word. The purchase button goes through Purchaser for the GlobalGooglePlayMarketName
    /// market and through InAppStore otherwise.
    /// </summary>
    public void SetInGameCoinShopPopupData(string packageName)
    {
        CoinPackPopupCoinNumberText.text = PrepareCoinShop.coinPackages[packageName].CoinNumber + " " + LocalizationSystem.instance.GetLocalizedText("shop_coin") + " ";
        LocalizationSystem.instance.SetLocalizedFont(CoinPackPopupCoinNumberText, null, false, true);
        if (Purchaser.GooglePlayIAPProductPricesDictionary.Count > 0)
        {
            CoinPackPopupPriceText.text = Purchaser.GooglePlayIAPProductPricesDictionary[Purchaser.GooglePlayIAPProductIdsDictionary[packageName]] + " " + PrepareCoinShop.CurrencyUnit + " ";
        }
        else
        {
            CoinPackPopupPriceText.text = PrepareCoinShop.coinPackages[packageName].Price + " " + LocalizationSystem.instance.GetLocalizedText("shop_currency") + " ";
        }
        LocalizationSystem.instance.SetLocalizedFont(CoinPackPopupPriceText);
        CoinPackPopupDescriptionText.text = LocalizationSystem.instance.GetLocalizedText("agm_purchase_popup_description_1") + PrepareCoinShop.coinPackages[packageName].Title + LocalizationSystem.instance.GetLocalizedText("agm_purchase_popup_description_2");
        LocalizationSystem.instance.SetLocalizedFont(CoinPackPopupDescriptionText);

        CoinPackPopupPurchaseButton.onClick.RemoveAllListeners();
        // Icons are only switched on here, so an icon shown for an earlier package stays on.
        CoinPackIconGameObjects[PrepareCoinShop.coinPackages[packageName].Id].SetActive(true);

        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            CoinPackPopupPurchaseButton.onClick.AddListener(delegate () { GameObject.FindGameObjectWithTag("IAP").GetComponent<Purchaser>().BuyConsumable(Purchaser.GooglePlayIAPProductIdsDictionary[packageName]); });
        }
        else
        {
            CoinPackPopupPurchaseButton.onClick.AddListener(delegate () { GameObject.FindGameObjectWithTag("IAP").GetComponent<InAppStore>().InGamePurchaseProductAction(packageName); });
        }
    }

    /// <summary>
    /// Localized text with the coin amount is used only outside the ItunesMarketName market and
    /// when GplayRestrictionMode is the string "null"; otherwise a fixed English sentence is shown.
    /// </summary>
    public void SetLeaveMatchPopupUIData(string coin)
    {
        if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName) && GPlayEnglishController.GplayRestrictionMode.Equals("null"))
        {
            leaveMatchPopupDescriptionText.text = LocalizationSystem.instance.GetLocalizedText("in_game_setting_exit_popup_1") + coin + LocalizationSystem.instance.GetLocalizedText("in_game_setting_exit_popup_2");
            LocalizationSystem.instance.SetLocalizedFont(leaveMatchPopupDescriptionText, null, false, true);
        }
        else
        {
            leaveMatchPopupDescriptionText.text = "Are you sure to resign the game?";
            LocalizationSystem.instance.SetLocalizedFont(leaveMatchPopupDescriptionText, null, false, true);
        }
    }

    public void ShowTurnExtendPopUp()
    {
        TurnExtendPopUpGameObject.SetActive(true);
    }

    public void HideTurnExtendPopUp()
    {
        TurnExtendPopUpGameObject.SetActive(false);
    }

    /// <summary>
    /// Waits 3 seconds, shows the chat onboarding popup, and saves its flag at that moment so it
    /// only appears once.
    /// </summary>
    IEnumerator ShowChatButtonTutorialWithDelay()
    {
        yield return new WaitForSeconds(3);
        chatOnBoardingPopupGameObject.SetActive(true);
        BackgammonJsonData backgammonPlayerData = GameData.GetPlayerDataInstance();
        backgammonPlayerData.FinishedChatButtonTutorial = true;
        GameData.SaveJson(backgammonPlayerData);
    }

    /// <summary>
    /// Shows the chat button. The delayed chat tutorial runs only if it has not been finished yet
    /// and the drag-for-small-dice tutorial has.
    /// </summary>
    public void ShowChatButton()
    {
        chatButtonGameObject.SetActive(true);
        BackgammonJsonData backgammonPlayerData = GameData.GetPlayerDataInstance();
        if (backgammonPlayerData.FinishedChatButtonTutorial == false && backgammonPlayerData.FinishedDragForSmallDiceTutorial == true)
        {
            StartCoroutine(ShowChatButtonTutorialWithDelay());
        }
    }

    public void ShowChatToggleInSetting()
    {
        chatToggleInSettingGameObject.SetActive(true);
    }

    public void ShowOpponentNotFoundPopup()
    {
        OpponentNotFoundGameObject.SetActive(true);
    }
    public void HideOpponentNotFoundPopup()
    {
        OpponentNotFoundGameObject.SetActive(false);
    }

    /// <summary>
    /// Logs the share, shows the badge, and makes the after-game canvas invisible and
    /// non-interactive so the capture shows the board with the badge. It hides both dice, then
    /// captures in TakeSSAndShare.
    /// </summary>
    public void TakeScreenShotAndShare(string description)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("agmShareToFriend");

        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("agmShareToFriend");
        }

        if (WebSocketTest.IsRelease)
        {
            FlurrySDK.Flurry.LogEvent("agmShareToFriend");
        }

        ScreenShotBadgeGameObject.SetActive(true);
        CanvasGroup agmCanvas = AfterGameMenuCanvas.GetComponent<CanvasGroup>();
        agmCanvas.interactable = false;
        agmCanvas.alpha = 0;

        inGameRules.HideOpponentDices();
        inGameRules.HideClientDices();
        StartCoroutine(TakeSSAndShare(description));

    }

    /// <summary>
    /// Waits for the end of the frame so ReadPixels reads the fully rendered screen, then copies it
    /// into an RGB24 texture. The PNG is written to one fixed file in the temporary cache,
    /// overwritten on each share, and the texture is freed. The share dialog opens with a fixed
    /// subject and the given text, then the canvas and badge are restored and the rematch button is
    /// disabled.
    /// </summary>
    private IEnumerator TakeSSAndShare(string description)
    {
        yield return new WaitForEndOfFrame();
        Texture2D ss = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        ss.Apply();

        string filePath = Path.Combine(Application.temporaryCachePath, "shared img.png");
        File.WriteAllBytes(filePath, ss.EncodeToPNG());

        // To avoid memory leaks
        Destroy(ss);

        new NativeShare().AddFile(filePath)
            .SetSubject("تخته باز")
            .SetText(description)
            .Share();

        CanvasGroup agmCanvas = AfterGameMenuCanvas.GetComponent<CanvasGroup>();
        agmCanvas.interactable = true;
        agmCanvas.alpha = 1;
        ScreenShotBadgeGameObject.SetActive(false);

        RematchButton.interactable = false;
        RematchButton.gameObject.GetComponent<Animator>().enabled = false;
    }

    /// <summary>
    /// Maps the turn timeout string to the timer speed: "63" 1.0, "43" 1.5, "33" 2.0, "23" 3.0,
    /// "18" 4.0, anything else 1.0. The timer methods divide 60 by this value, so "43" gives a
    /// 40-second span in normalizedTime.
    /// </summary>
    public void SetTurnTimerAnimationMultiplier(string turnTimeOut)
    {
        DebugPrint.print("SetTurnTimerAnimationMultiplier " + turnTimeOut);
        switch (turnTimeOut)
        {
            case "63":
                turnTimerAnimationMultiplier = 1.0f;

                break;

            case "43":
                turnTimerAnimationMultiplier = 1.5f;

                break;

            case "33":
                turnTimerAnimationMultiplier = 2.0f;

                break;

            case "23":
                turnTimerAnimationMultiplier = 3.0f;

                break;

            case "18":
                turnTimerAnimationMultiplier = 4.0f;

                break;

            default:
                turnTimerAnimationMultiplier = 1.0f;

                break;
        }
    }

    /// <summary>
    /// Plays the VS music only when the player's music setting is on.
    /// </summary>
    public void PlayVsMusic()
    {
        if (GameData.GetPlayerDataInstance().PlayMusic == true)
        {
            VsMusicAudioSource.Play();
        }
    }

    /// <summary>
    /// Finds the helper components by tag, taking the first match, and replaces the static lists
    /// with fresh empty ones. Because the lists are static, this discards any state left by an
    /// earlier instance.
    /// </summary>
    private void Awake()
    {
        // FindGameObjectsWithTag(...)[0] throws if nothing carries the tag, so these objects must
        // be in the scene when this Awake runs.
        mohrehUtils = GameObject.FindGameObjectsWithTag("BoardSegments")[0].GetComponent<MohrehUtils>();
        boardSegments = GameObject.FindGameObjectsWithTag("BoardSegments")[0].GetComponent<BoardSegments>();
        correctOutSideSprites = GameObject.FindGameObjectsWithTag("CorrectOutside")[0].GetComponent<CorrectOutSideSprites>();
        casualMove = GameObject.FindGameObjectsWithTag("CasualMove")[0].GetComponent<CasualMove>();
        inGameRules = GameObject.FindGameObjectsWithTag("InGameRules")[0].GetComponent<InGameRules>();
        specialOfferController = GameObject.FindGameObjectWithTag("SpecialOfferController").GetComponent<SpecialOfferController>();
        spriteDownloadController = GameObject.FindGameObjectWithTag("SpriteDownloadController").GetComponent<SpriteDownloadController>();

        // The lists are created here because the field initializers only allocate arrays of null
        // entries.
        for (int i = 0; i < 24; i++)
        {
            SegmentsState[i] = new List<Mohreh>();
        }
        for (int i = 0; i < 2; i++)
        {
            BarState[i] = new List<Mohreh>();
            OutsideState[i] = new List<Mohreh>();
        }
    }

    // Start is called before the first frame update
    private void Start()
    {

        // In the ItunesMarketName market the VS cancel button is hidden from the start.
        DebugPrint.print("CanUseFireBase :: " + PrepareMainMenu.CanUseFireBase);
        if(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
        {
            HideVsCancelButton();
        }
        LocalizationSystem.instance.SetLocalizedFont(ClientPipText);
        LocalizationSystem.instance.SetLocalizedFont(OpponentPipText);

        // On screens at least 2:1 after rounding to two places, every listed CanvasScaler's match
        // is set to ratio * 0.408 / 2.17. For example, 2340x1080 gives 2.1667 and about 0.407;
        // narrower screens keep the Inspector value.
        double ratio = ((double)Screen.width / (double)Screen.height);
        if (Math.Round(ratio, 2) >= 2.0)
        {
            DebugPrint.print("Math.Round(ratio, 2) >= 2f");
            for (int i = 0; i < Canvases.Length; i++)
            {
                Canvases[i].GetComponent<CanvasScaler>().matchWidthOrHeight = (float)ratio * 0.408f / 2.17f;
            }
        }
    }
}
