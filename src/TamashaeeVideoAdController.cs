/*
 * Runs a stepped rewarded-video panel, together with the free-coin, daily-coin and
 * spinner-reminder buttons that open parts of it. Start must run first: it fills
 * VideoStepsStatesDictionary from each step's children, wires every step's watch buttons, finds
 * prepareTapsell by tag and pools 10 coin objects. After that, InitStepByStepVideoAdPopupUI takes
 * per-step state and reward strings plus two remaining-time values. It then shows one child state
 * per step, points the entry buttons at either the step popup or the reset popup, and starts
 * countdown coroutines. The countdowns share timerIsRunning, timerState and three coroutine
 * handles, and each one calls SendWsCommand.GetProfile when it reaches zero.
 * WaterfallCoinsAnimation borrows the pooled coins, flies them from a step's position to a
 * collected-coins icon, and returns them to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using RTLTMPro;
using Firebase.Analytics;
using GameAnalyticsSDK;
using DG.Tweening;

public class TamashaeeVideoAdController : MonoBehaviour
{

    /// <summary>
    /// Only one of the two bars is meant to be visible; ChangeBottomTaskBarToOldOne hides the new
    /// bar and shows the old one.
    /// </summary>
    [SerializeField] private GameObject newButtomNavigationBarGameObject;
    [SerializeField] private GameObject oldButtomNavigationBarGameObject;

    [Header("New Taskbar")]
    [SerializeField] private GameObject timerGameObject;
    [SerializeField] private RTLTextMeshPro timerText;
    [SerializeField] private GameObject bubbleBadge;
    [SerializeField] private Button jayezeTamashaeeButton;
    [SerializeField] private Animator jayezeTamashaeeClapperAnimator;
    [SerializeField] private GameObject jayezeTamashaeelight;

    [Header("Canvas")]
    [SerializeField] private GameObject jayezeTamashaeeCanvasGameObject;

    [Header("Step By Step Video Ad Popup")]
    [SerializeField] private GameObject stepByStepPopupGameObject;
    [SerializeField] RTLTextMeshPro titleText;
    [SerializeField] RTLTextMeshPro descriptionText;
    [SerializeField] RTLTextMeshPro downPopupDescriptionText;
    [SerializeField] private GameObject popupTimerGameObject;
    [SerializeField] private RTLTextMeshPro popupTimerText;
    /// <summary>
    /// These three arrays are read with the same index for each step, so both button arrays need at
    /// least as many entries as VideoStepsTransformArray.
    /// </summary>
    [SerializeField] private Transform[] VideoStepsTransformArray;
    [SerializeField] private Button[] VideoStepsWatchButtonArray;
    [SerializeField] private Button[] VideoStepsWatchIconButtonArray;
    /// <summary>
    /// Key is the step index and the value holds that step's child objects in child order;
    /// InitStepByStepVideoAdPopupUI activates exactly one of them to show the step's state.
    /// </summary>
    private Dictionary<int, GameObject[]> VideoStepsStatesDictionary = new Dictionary<int, GameObject[]>();
    private Dictionary<int, GameObject[]> TogetherFourVideoStatesDictionary = new Dictionary<int, GameObject[]>();
    private Dictionary<int, GameObject[]> TogetherThreeVideoStatesDictionary = new Dictionary<int, GameObject[]>();
    /// <summary>
    /// Filled in Start with four localized texts, one per step slot.
    /// </summary>
    private string[] watchedVideoNumber = new string[4];

    [Header("Animation refrences")]
    [SerializeField] private GameObject animatedCoinPrefab;
    [SerializeField] private Transform CoinsParentTransform;
    [SerializeField] private GameObject collectedCoinsGameobject;
    /// <summary>
    /// Pool of inactive coin objects; PrepareCoins fills it, and WaterfallCoinsAnimation dequeues
    /// each coin and enqueues it again when that coin's tween sequence completes.
    /// </summary>
    private Queue<GameObject> coinsQueue = new Queue<GameObject>();
    int justWatchedStepId = -1;

    [Header("Reset Popup")]
    [SerializeField] GameObject resetPopupGameObject;
    [SerializeField] RTLTextMeshPro resetPopupTitle1Text;
    [SerializeField] RTLTextMeshPro resetPopupTitle2Text;
    [SerializeField] RTLTextMeshPro resetPopupTimerText;
    [SerializeField] GameObject resetSadIconImage;
    [SerializeField] GameObject resetHappyIconImage;


    /// <summary>
    /// Shared by all three countdown coroutines: set true when any of them starts, cleared when one
    /// finishes or a Stop method runs. Init starts new countdowns only while it is false.
    /// </summary>
    bool timerIsRunning = false;

    /// <summary>
    /// Handles kept so StopRunningTamashaeeTimers and StopResetPopupTimer can end the countdowns
    /// early.
    /// </summary>
    Coroutine taskbarCoroutine;
    Coroutine popupCoroutine;
    Coroutine resetPopupCoroutine;

    /// <summary>
    /// Records which set of countdowns is current; starts as Reset, and any switch stops both sets
    /// before new ones may start.
    /// </summary>
    private enum TimerState { Reset, Watch }
    private TimerState timerState = TimerState.Reset;

    [Header("Daily Coin Popup")]
    [SerializeField] RTLTextMeshPro newDailyTitleText;
    [SerializeField] RTLTextMeshPro newDailyDescriptionText;
    [SerializeField] RTLTextMeshPro newDailyNormalReward;
    [SerializeField] RTLTextMeshPro newDailyVideoAdReward;
    [SerializeField] private Button oldDailyCoinButton;
    [SerializeField] private Button newDailyCoinButton;
    [SerializeField] private GameObject oldDailyCoinPopupGameObject;
    [SerializeField] GameObject newDailyCoinPopupGameObject;

    [Header("Spinner Icon")]
    [SerializeField] private Button secondSpinnerRollIconButton;
    [SerializeField] private GameObject SpinnerCanvasGameObject;

    [Header("FreeCoin")]
    [SerializeField] private Button freeCoinVideoButton;
    [SerializeField] private Button freeCoinVideoIconButton;
    [SerializeField] private GameObject freeCoinVideoButtonSeperatorGameObjct;
    [SerializeField] private GameObject freeCoinVideoButtonCoinGameObjct;
    [SerializeField] private GameObject freeCoinVideoButtonNormalTextGameObject;
    [SerializeField] private GameObject freeCoinVideoButtonTamashaeeTextGameObject;

    /// <summary>
    /// Read by ShowDailyCoinPopup to choose which daily popup the two daily buttons open.
    /// </summary>
    public static bool NewDailyPopupEnabled = false;

    /// <summary>
    /// Assigned in Start from the object tagged "Tapsell"; the button lambdas read this field at
    /// click time, so it only has to be set before the first click.
    /// </summary>
    PrepareTapsell prepareTapsell;

    /// <summary>
    /// VideoAdStepReward and isVideoAdStepActive are parallel per-step arrays, and "1" marks a
    /// finished step. isVideoAdStepActive must be non-empty, because its last element is read, and
    /// it must not be longer than the dictionary. The buttons are wired to the step popup first;
    /// the timeout and all-watched branches below replace that wiring. Finally the method chooses
    /// reset-countdown mode, idle mode or watch-countdown mode.
    /// </summary>
    public void InitStepByStepVideoAdPopupUI(
                        string title,
                        string description,
                        string downPopupDescription,
                        string resetPopupTitle1,
                        string resetPopupTitle2,
                        string[] VideoAdStepReward,
                        string[] isVideoAdStepActive,
                        int watchRemainedTimer,
                        int ResetRemainedTimer)
    {

        bool isAllVideosWatched = false;

        titleText.text = title;
        descriptionText.text = description;
        downPopupDescriptionText.text = downPopupDescription;

        resetPopupTitle1Text.text = resetPopupTitle1;
        resetPopupTitle2Text.text = resetPopupTitle2;

        // Default wiring; the later branches call RemoveAllListeners again before swapping in the
        // reset popup.
        jayezeTamashaeeButton.onClick.RemoveAllListeners();
        jayezeTamashaeeButton.onClick.AddListener(() => { EnableStepByStepPopup(); });

        freeCoinVideoButton.onClick.RemoveAllListeners();
        freeCoinVideoButton.onClick.AddListener(() => { EnableStepByStepPopup(); });
        freeCoinVideoButton.onClick.AddListener(() => { prepareTapsell.Request(PrepareTapsell.TamashaeeVideoAdZoneName); });

        freeCoinVideoIconButton.onClick.RemoveAllListeners();
        freeCoinVideoIconButton.onClick.AddListener(() => { EnableStepByStepPopup(); });
        freeCoinVideoIconButton.onClick.AddListener(() => { prepareTapsell.Request(PrepareTapsell.TamashaeeVideoAdZoneName); });

        InitFreeCoinVideoAdUI();

        int tempTargetId = -1;

        // A non-zero watch time means the steps can still be played, so every step's visual state
        // is refreshed; otherwise the reset path below runs.
        if (watchRemainedTimer != 0)
        {

            for (int videoStepIndex = 0; videoStepIndex < isVideoAdStepActive.Length; videoStepIndex++)
            {

                // An unfinished step. It shows child [0] in a two-child layout; in a three-child
                // layout it shows either the current-target state [1] or the locked state [0].
                if (isVideoAdStepActive[videoStepIndex].Equals("0"))
                {
                    if (VideoStepsStatesDictionary[videoStepIndex].Length == 2)
                    {
                        VideoStepsStatesDictionary[videoStepIndex][0].SetActive(true);
                        VideoStepsStatesDictionary[videoStepIndex][1].SetActive(false);

                        VideoStepsStatesDictionary[videoStepIndex][0].transform.Find("WatchButton").
                        Find("CoinCountText").GetComponent<RTLTextMeshPro>().text = "+" + VideoAdStepReward[videoStepIndex];
                    }
                    else
                    {
                        // tempTargetId becomes the first unfinished step. For example, with states
                        // {"1","0","0","0"} and three-child layouts, step 0 shows [2], step 1
                        // shows [1], and steps 2 and 3 show [0].
                        if (tempTargetId == videoStepIndex || tempTargetId == -1)
                        {

                            VideoStepsStatesDictionary[videoStepIndex][0].SetActive(false);
                            VideoStepsStatesDictionary[videoStepIndex][1].SetActive(true);
                            VideoStepsStatesDictionary[videoStepIndex][2].SetActive(false);

                            VideoStepsStatesDictionary[videoStepIndex][1].transform.Find("WatchButton").
                            Find("CoinCountText").GetComponent<RTLTextMeshPro>().text = "+" + VideoAdStepReward[videoStepIndex];
                        }
                        else
                        {
                            VideoStepsStatesDictionary[videoStepIndex][0].SetActive(true);
                            VideoStepsStatesDictionary[videoStepIndex][1].SetActive(false);
                            VideoStepsStatesDictionary[videoStepIndex][2].SetActive(false);

                            VideoStepsStatesDictionary[videoStepIndex][0].transform.Find("WatchButton").
                            Find("CoinCountText").GetComponent<RTLTextMeshPro>().text = "+" + VideoAdStepReward[videoStepIndex];
                        }
                    }

                    // Set only after the visuals, so the first unfinished step still matches the
                    // -1 test above and becomes the target.
                    if (tempTargetId == -1)
                    {
                        tempTargetId = videoStepIndex;
                    }

                }
                else
                {

                    // A finished step shows its last state child: [1] for two children, [2] for
                    // three. Its reward text is written into that child's WatchButton.
                    if (VideoStepsStatesDictionary[videoStepIndex].Length == 2)
                    {
                        VideoStepsStatesDictionary[videoStepIndex][0].SetActive(false);
                        VideoStepsStatesDictionary[videoStepIndex][1].SetActive(true);

                        VideoStepsStatesDictionary[videoStepIndex][1].transform.Find("WatchButton").
                        Find("CoinCountText").GetComponent<RTLTextMeshPro>().text = "+" + VideoAdStepReward[videoStepIndex];
                    }
                    else
                    {
                        VideoStepsStatesDictionary[videoStepIndex][0].SetActive(false);
                        VideoStepsStatesDictionary[videoStepIndex][1].SetActive(false);
                        VideoStepsStatesDictionary[videoStepIndex][2].SetActive(true);

                        VideoStepsStatesDictionary[videoStepIndex][2].transform.Find("WatchButton").
                        Find("CoinCountText").GetComponent<RTLTextMeshPro>().text = "+" + VideoAdStepReward[videoStepIndex];
                    }
                }
            }

            // The clapper animation and light stay on only while steps can be played; both reset
            // branches turn them off.
            jayezeTamashaeeClapperAnimator.enabled = true;
            jayezeTamashaeelight.SetActive(true);
        }
        else
        {
            // Watch time has run out: every entry button now opens the reset popup and logs the
            // timeExpired event.
            DebugPrint.print("InitStepByStepVideoAdPopupUI watchRemainedTimer == 0 change listener");
            jayezeTamashaeeButton.onClick.RemoveAllListeners();
            jayezeTamashaeeButton.onClick.AddListener(() => { EnableResetPopup(); });
            jayezeTamashaeeButton.onClick.AddListener(() => { TimeExpiredForVideosAnalyticTag(); });


            freeCoinVideoButton.onClick.RemoveAllListeners();
            freeCoinVideoButton.onClick.AddListener(() => { EnableResetPopup(); });
            freeCoinVideoButton.onClick.AddListener(() => { TimeExpiredForVideosAnalyticTag(); });


            freeCoinVideoIconButton.onClick.RemoveAllListeners();
            freeCoinVideoIconButton.onClick.AddListener(() => { EnableResetPopup(); });
            freeCoinVideoIconButton.onClick.AddListener(() => { TimeExpiredForVideosAnalyticTag(); });


            resetSadIconImage.SetActive(true);

            // When the step popup is open, the reset popup is raised alongside it; the step popup
            // is left open here, unlike in the all-watched branch.
            if (stepByStepPopupGameObject.activeInHierarchy)
            {
                resetPopupGameObject.SetActive(true);
            }


            timerGameObject.SetActive(false);
            jayezeTamashaeeClapperAnimator.enabled = false;
            jayezeTamashaeelight.SetActive(false);
        }

        // A finished last step means the whole sequence is done. This check runs after the
        // watch-time branch, so its listeners and happy icon take priority even when the watch
        // time is also zero.
        if (isVideoAdStepActive[isVideoAdStepActive.Length - 1].Equals("1"))
        {
            isAllVideosWatched = true;

            DebugPrint.print("InitStepByStepVideoAdPopupUI all videos watched change listener");
            jayezeTamashaeeButton.onClick.RemoveAllListeners();
            jayezeTamashaeeButton.onClick.AddListener(() => { EnableResetPopup(); });
            jayezeTamashaeeButton.onClick.AddListener(() => { NoVideoAdRemainingAnalyticTag(); });

            freeCoinVideoButton.onClick.RemoveAllListeners();
            freeCoinVideoButton.onClick.AddListener(() => { EnableResetPopup(); });
            freeCoinVideoButton.onClick.AddListener(() => { NoVideoAdRemainingAnalyticTag(); });


            freeCoinVideoIconButton.onClick.RemoveAllListeners();
            freeCoinVideoIconButton.onClick.AddListener(() => { EnableResetPopup(); });
            freeCoinVideoIconButton.onClick.AddListener(() => { NoVideoAdRemainingAnalyticTag(); });

            resetHappyIconImage.SetActive(true);
            resetSadIconImage.SetActive(false);

            // The step popup is swapped for the reset popup so an open panel moves straight to the
            // finished view.
            if (stepByStepPopupGameObject.activeInHierarchy)
            {
                stepByStepPopupGameObject.SetActive(false);
                resetPopupGameObject.SetActive(true);
            }

            timerGameObject.SetActive(false);
            jayezeTamashaeeClapperAnimator.enabled = false;
            jayezeTamashaeelight.SetActive(false);
        }



        // In both reset cases only the reset countdown runs, and the method returns before any
        // watch timers are touched.
        if (watchRemainedTimer == 0 || isAllVideosWatched)
        {


            // The stops happen only on a state change. Because timerState starts as Reset, the
            // first reset-mode call stops nothing.
            if (timerState != TimerState.Reset)
            {
                timerState = TimerState.Reset;
                StopRunningTamashaeeTimers();
                StopResetPopupTimer();
            }


            // When a countdown is already running in the same state, it keeps counting from its
            // own value and the new ResetRemainedTimer is ignored.
            if (!timerIsRunning)
            {
                int remainedTimerForParameter = ResetRemainedTimer;
                // fromResetPopup is true, so when this countdown ends it also closes the canvas
                // and both popups if the reset popup is showing.
                resetPopupCoroutine = StartCoroutine(TimerCountDown(remainedTimerForParameter, resetPopupTimerText, true));
            }

            bubbleBadge.SetActive(false);



            return;
        }

        // When the two remaining times are equal, no countdown starts: the description text
        // replaces the popup timer and the badge is shown. The timer state and any running
        // coroutines are left as they are.
        if (watchRemainedTimer == ResetRemainedTimer)
        {
            DebugPrint.print("InitStepByStepVideoAdPopupUI ResetRemainedTimer watch:" + watchRemainedTimer + " reset:" + ResetRemainedTimer);
            downPopupDescriptionText.gameObject.SetActive(true);
            popupTimerGameObject.SetActive(false);

            bubbleBadge.SetActive(true);

            return;
        }

        DebugPrint.print("InitStepByStepVideoAdPopupUI watchRemainedTimer watch:" + watchRemainedTimer + " reset:" + ResetRemainedTimer);
        // Switching into the Watch state stops any watch or reset coroutine first, including on
        // the first entry into Watch.
        if (timerState != TimerState.Watch)
        {
            timerState = TimerState.Watch;
            StopRunningTamashaeeTimers();
            StopResetPopupTimer();
        }

        // Both coroutines start from the same value: the taskbar one shows only numbers and the
        // popup one shows localized units. Each sets timerIsRunning.
        if (!timerIsRunning)
        {
            int remainedTimerForParameter = watchRemainedTimer;
            taskbarCoroutine = StartCoroutine(TimerCountDownJustNumber(remainedTimerForParameter, timerText));
            popupCoroutine = StartCoroutine(TimerCountDown(remainedTimerForParameter, popupTimerText));
        }

        timerGameObject.SetActive(true);
        downPopupDescriptionText.gameObject.SetActive(false);
        popupTimerGameObject.SetActive(true);
        bubbleBadge.SetActive(false);
    }

    /// <summary>
    /// Copies the four server texts into the new daily popup's labels; it does not change which
    /// popup the buttons open.
    /// </summary>
    public void InitDailyCoinPopup(string title, string description, string normalReward, string videoAdReward)
    {
        newDailyTitleText.text = title;
        newDailyDescriptionText.text = description;

        newDailyNormalReward.text = normalReward;
        newDailyVideoAdReward.text = videoAdReward;
    }

    public void SendClaimReward()
    {
        // Sends the "adWatch" reward claim over the socket command helper.
        SendWsCommand.ClaimReward("adWatch");
    }

    /// <summary>
    /// Picks the largest non-zero unit and shows it with the next one: days with hours, hours with
    /// minutes, otherwise minutes with seconds. For example, 1 day 3 hours uses the day branch. The
    /// closing key depends on fromResetPopup. It returns "" only when the taskbar timerText field
    /// is inactive and firstValue is false.
    /// </summary>
    public string GetTimerText(int timeDays, int timeHours, int timeMinutes, int timeSeconds, bool fromResetPopup = false, bool firstValue = false)
    {
        if (timeDays > 0)
        {
            if (timerText.gameObject.activeInHierarchy || firstValue)
            {
                if (!fromResetPopup)
                {
                    return (timeDays + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer1")) + timeHours + LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee_hour_timer") + LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee1_popup_timer_2");
                }
                else
                {
                    return (timeDays + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer1")) + timeHours + LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee_hour_timer") + LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee_finished_popup_timer");
                }
            }
        }
        else if (timeHours > 0)
        {
            if (timerText.gameObject.activeInHierarchy || firstValue)
            {
                if (!fromResetPopup)
                {
                    return (timeHours + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer1")) + timeMinutes + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer3") + LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee1_popup_timer_2");
                }
                else
                {
                    return (timeHours + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer1")) + timeMinutes + LocalizationSystem.instance.GetLocalizedText("vitrin_day_hour_minute_timer3") + LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee_finished_popup_timer");
                }
            }
        }
        else
        {
            if (timerText.gameObject.activeInHierarchy || firstValue)
            {
                if (!fromResetPopup)
                {
                    return (timeMinutes + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer2")) + timeSeconds + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer3") + LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee1_popup_timer_2");
                }
                else
                {
                    return (timeMinutes + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer2")) + timeSeconds + LocalizationSystem.instance.GetLocalizedText("vitrin_hour_minute_second_timer3") + LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee_finished_popup_timer");
                }
            }
        }
        return "";
    }

    /// <summary>
    /// The timerText parameter hides the field of the same name, so the label written here is the
    /// one passed in. A time of zero or less skips the loop and goes straight to GetProfile.
    /// </summary>
    public IEnumerator TimerCountDown(int time, RTLTextMeshPro timerText, bool fromResetPopup = false)
    {
        timerIsRunning = true;
        LocalizationSystem.instance.SetLocalizedFont(timerText);

        // Splits seconds into units. For example, 90061 gives days 1, hours 25 - 24 = 1, minutes
        // 1501 - 60 - 1440 = 1, and seconds 90061 - 60 - 3600 - 86400 = 1.
        int timeDays = time / 60 / 60 / 24;
        int timeHours = time / 60 / 60 - (timeDays * 24);
        int timeMinutes = time / 60 - (timeHours * 60) - (timeDays * 24 * 60);
        int timeSeconds = time - (timeMinutes * 60) - (timeHours * 60 * 60) - (timeDays * 24 * 60 * 60);

        timerText.text = "";
        string timerTextStr;

        // Each pass shows the current value, waits one second, decrements and recomputes. After
        // the wait, the label is written only while it is active in the hierarchy.
        while (time > 0)
        {
            timerText.text = GetTimerText(timeDays, timeHours, timeMinutes, timeSeconds, fromResetPopup, true);

            yield return new WaitForSeconds(1f);
            time--;

            timeDays = time / 60 / 60 / 24;
            timeHours = time / 60 / 60 - (timeDays * 24);
            timeMinutes = time / 60 - (timeHours * 60) - (timeDays * 24 * 60);
            timeSeconds = time - (timeMinutes * 60) - (timeHours * 60 * 60) - (timeDays * 24 * 60 * 60);

            timerTextStr = GetTimerText(timeDays, timeHours, timeMinutes, timeSeconds, fromResetPopup, true);

            if (timerText.gameObject.activeInHierarchy)
            {
                timerText.text = timerTextStr;
            }
        }

        // Runs only when the countdown reaches zero, not when it is stopped: it asks for a fresh
        // profile and clears the shared running flag.
        SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
        timerIsRunning = false;

        // Only the reset countdown closes the panel, and only if the reset popup is visible at
        // that moment.
        if (fromResetPopup)
        {
            if (resetPopupGameObject.activeInHierarchy)
            {
                jayezeTamashaeeCanvasGameObject.SetActive(false);
                resetPopupGameObject.SetActive(false);
                stepByStepPopupGameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Digits are not zero-padded, so 5 minutes 3 seconds gives "5:3", and the day form drops
    /// seconds (1 day 2 hours 7 minutes gives "1:2:7").
    /// </summary>
    public string GetOnlyNumberTimerText(int timeDays, int timeHours, int timeMinutes, int timeSeconds, bool firstValue = false)
    {
        if (timeDays > 0)
        {
            if (timerText.gameObject.activeInHierarchy || firstValue)
            {
                return timeDays + ":" + timeHours + ":" + timeMinutes;
            }
        }
        else if (timeHours > 0)
        {
            if (timerText.gameObject.activeInHierarchy || firstValue)
            {
                return timeHours + ":" + timeMinutes + ":" + timeSeconds;
            }
        }
        else
        {
            if (timerText.gameObject.activeInHierarchy || firstValue)
            {
                return timeMinutes + ":" + timeSeconds;
            }
        }
        return "";
    }

    /// <summary>
    /// Same loop as TimerCountDown, but it uses number-only text. Only the first draw passes
    /// firstValue; later ticks depend on the taskbar label being active, which is also the
    /// condition for writing them.
    /// </summary>
    public IEnumerator TimerCountDownJustNumber(int time, RTLTextMeshPro timerText)
    {
        timerIsRunning = true;
        DebugPrint.print("TimerCountDownJustNumber " + time);
        LocalizationSystem.instance.SetLocalizedFont(timerText);

        int timeDays = time / 60 / 60 / 24;
        int timeHours = time / 60 / 60 - (timeDays * 24);
        int timeMinutes = time / 60 - (timeHours * 60) - (timeDays * 24 * 60);
        int timeSeconds = time - (timeMinutes * 60) - (timeHours * 60 * 60) - (timeDays * 24 * 60 * 60);

        timerText.text = "";
        string timerTextStr;

        while (time > 0)
        {
            timerText.text = GetOnlyNumberTimerText(timeDays, timeHours, timeMinutes, timeSeconds, true);

            yield return new WaitForSeconds(1f);
            time--;

            DebugPrint.print("TimerCountDownJustNumber " + time + " " + timeDays + " " + timeHours + " " + timeMinutes + " " + timeSeconds);
            timeDays = time / 60 / 60 / 24;
            timeHours = time / 60 / 60 - (timeDays * 24);
            timeMinutes = time / 60 - (timeHours * 60) - (timeDays * 24 * 60);
            timeSeconds = time - (timeMinutes * 60) - (timeHours * 60 * 60) - (timeDays * 24 * 60 * 60);

            timerTextStr = GetOnlyNumberTimerText(timeDays, timeHours, timeMinutes, timeSeconds);

            if (timerText.gameObject.activeInHierarchy)
            {
                timerText.text = timerTextStr;
            }


        }

        SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
        timerIsRunning = false;


    }



    /// <summary>
    /// The popup countdown is stopped only inside the taskbar check, because both are started
    /// together in watch mode.
    /// </summary>
    public void StopRunningTamashaeeTimers()
    {
        if (taskbarCoroutine != null)
        {
            StopCoroutine(taskbarCoroutine);
            timerIsRunning = false;

            if (popupCoroutine != null)
            {
                StopCoroutine(popupCoroutine);
            }
        }
    }

    /// <summary>
    /// Clears the shared flag as well, so the next Init call may start new countdowns.
    /// </summary>
    public void StopResetPopupTimer()
    {
        if (resetPopupCoroutine != null)
        {
            StopCoroutine(resetPopupCoroutine);
            timerIsRunning = false;
        }
    }


    /// <summary>
    /// Called from Start before any Init call. It fills the dictionary and adds listeners without
    /// removing earlier ones, so each extra call adds another set of listeners to the same buttons.
    /// </summary>
    public void InitStepByStepVideoAdPopupReferences()
    {
        for (int toggleGroupIndex = 0; toggleGroupIndex < VideoStepsTransformArray.Length; toggleGroupIndex++)
        {
            VideoStepsStatesDictionary[toggleGroupIndex] = new GameObject[VideoStepsTransformArray[toggleGroupIndex].childCount];
            for (int toggleButtonIndex = 0; toggleButtonIndex < VideoStepsTransformArray[toggleGroupIndex].childCount; toggleButtonIndex++)
            {
                VideoStepsStatesDictionary[toggleGroupIndex][toggleButtonIndex] = VideoStepsTransformArray[toggleGroupIndex].GetChild(toggleButtonIndex).gameObject;
                DebugPrint.print("InitStepByStepVideoAdPopupReferences " + toggleGroupIndex + " " + toggleButtonIndex + " " + VideoStepsStatesDictionary[toggleGroupIndex][toggleButtonIndex]);
            }

            // A per-iteration copy is needed because the C# for-loop variable is shared by every
            // closure; without it, every button would report the final index.
            int currentButtonIndex = toggleGroupIndex;


            VideoStepsWatchButtonArray[toggleGroupIndex].onClick.AddListener(() => { prepareTapsell.Show(PrepareTapsell.TamashaeeVideoAdZoneName); });
            // The ad helper gets a 1-based step number, while the analytics call below takes the
            // 0-based index and adds one itself.
            VideoStepsWatchButtonArray[toggleGroupIndex].onClick.AddListener(() => { prepareTapsell.SetTamashaeeVideoNumber(currentButtonIndex + 1); });
            VideoStepsWatchButtonArray[toggleGroupIndex].onClick.AddListener(() => { WatchVideoClickAnalyticTag(currentButtonIndex); });


            VideoStepsWatchIconButtonArray[toggleGroupIndex].onClick.AddListener(() => { prepareTapsell.Show(PrepareTapsell.TamashaeeVideoAdZoneName); });
            VideoStepsWatchIconButtonArray[toggleGroupIndex].onClick.AddListener(() => { prepareTapsell.SetTamashaeeVideoNumber(currentButtonIndex + 1); });
            VideoStepsWatchIconButtonArray[toggleGroupIndex].onClick.AddListener(() => { WatchVideoClickAnalyticTag(currentButtonIndex); });
        }


    }

    /// <summary>
    /// Does nothing when the old bar is already active, so it is harmless to call more than once.
    /// </summary>
    public void ChangeBottomTaskBarToOldOne()
    {
        if (!oldButtomNavigationBarGameObject.activeInHierarchy)
        {
            newButtomNavigationBarGameObject.SetActive(false);
            oldButtomNavigationBarGameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the canvas together with the step popup, but only if the popup is not already shown.
    /// </summary>
    public void EnableStepByStepPopup()
    {
        if (!stepByStepPopupGameObject.activeInHierarchy)
        {
            jayezeTamashaeeCanvasGameObject.SetActive(true);
            stepByStepPopupGameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the canvas with the reset popup and hides the step popup, so only one of the two
    /// popups shows at a time.
    /// </summary>
    public void EnableResetPopup()
    {
        if (!resetPopupGameObject.activeInHierarchy)
        {
            jayezeTamashaeeCanvasGameObject.SetActive(true);
            resetPopupGameObject.SetActive(true);
            stepByStepPopupGameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Both daily buttons are rewired to open the same popup: the new one when NewDailyPopupEnabled
    /// is set, otherwise the old one.
    /// </summary>
    public void ShowDailyCoinPopup()
    {

        if (NewDailyPopupEnabled)
        {
            newDailyCoinButton.onClick.RemoveAllListeners();
            newDailyCoinButton.onClick.AddListener(() => { newDailyCoinPopupGameObject.SetActive(true); });

            oldDailyCoinButton.onClick.RemoveAllListeners();
            oldDailyCoinButton.onClick.AddListener(() => { newDailyCoinPopupGameObject.SetActive(true); });
            return;
        }

        newDailyCoinButton.onClick.RemoveAllListeners();
        newDailyCoinButton.onClick.AddListener(() => { oldDailyCoinPopupGameObject.SetActive(true); });

        oldDailyCoinButton.onClick.RemoveAllListeners();
        oldDailyCoinButton.onClick.AddListener(() => { oldDailyCoinPopupGameObject.SetActive(true); });
    }

    /// <summary>
    /// The GameAnalytics event is always sent; Flurry gets it only in release builds. For example,
    /// index 1 gives "VideoAd:video2:clicked".
    /// </summary>
    public void WatchVideoClickAnalyticTag(int index)
    {
        GameAnalytics.NewDesignEvent("VideoAd:video" + (index + 1) + ":clicked");

        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "video" + (index + 1) + ":clicked");
            FlurrySDK.Flurry.LogEvent("VideoAd", parameters);
        }
    }

    /// <summary>
    /// Logs the all-watched event when an entry button is pressed after every step is finished.
    /// </summary>
    public void NoVideoAdRemainingAnalyticTag()
    {
        GameAnalytics.NewDesignEvent("VideoAd:NoVideosRemaining");

        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "NoVideosRemaining");
            FlurrySDK.Flurry.LogEvent("VideoAd", parameters);
        }
    }

    /// <summary>
    /// Logs the timeout event when an entry button is pressed after the watch time reached zero.
    /// </summary>
    public void TimeExpiredForVideosAnalyticTag()
    {
        GameAnalytics.NewDesignEvent("VideoAd:timeExpired");

        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "timeExpired");
            FlurrySDK.Flurry.LogEvent("VideoAd", parameters);
        }
    }

    /// <summary>
    /// Logs a click on the second-spin reminder icon to both analytics services.
    /// </summary>
    public void SecondSpinnerRollOnClickAnalyticTag()
    {
        GameAnalytics.NewDesignEvent("spinner:2ndTurnReminderClicked");

        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("step", "2ndTurnReminderClicked");
            FlurrySDK.Flurry.LogEvent("spinner", parameters);
        }
    }


    /// <summary>
    /// Shows the icon only while the spinner canvas is hidden. On click it runs the caller's
    /// action, requests the spinner ad zone and logs the click, in that order.
    /// </summary>
    public void EnableSecondSpinnerReminderIcon(System.Action action)
    {
        if (!SpinnerCanvasGameObject.activeInHierarchy)
        {
            secondSpinnerRollIconButton.gameObject.SetActive(true);

            secondSpinnerRollIconButton.onClick.RemoveAllListeners();
            secondSpinnerRollIconButton.onClick.AddListener(() => { action(); });
            secondSpinnerRollIconButton.onClick.AddListener(() => { prepareTapsell.Request(PrepareTapsell.Spinner2xZoneName); });
            secondSpinnerRollIconButton.onClick.AddListener(() => { SecondSpinnerRollOnClickAnalyticTag(); });
        }
    }

    /// <summary>
    /// Hides the icon; its listeners stay until the next call to EnableSecondSpinnerReminderIcon.
    /// </summary>
    public void DisableSecondSpinnerReminderIcon()
    {
        secondSpinnerRollIconButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaves only freeCoinVideoButtonTamashaeeTextGameObject visible on the free-coin button,
    /// hiding the coin, separator and normal text.
    /// </summary>
    public void InitFreeCoinVideoAdUI()
    {
        freeCoinVideoButtonCoinGameObjct.SetActive(false);
        freeCoinVideoButtonSeperatorGameObjct.SetActive(false);
        freeCoinVideoButtonNormalTextGameObject.SetActive(false);
        freeCoinVideoButtonTamashaeeTextGameObject.SetActive(true);
    }


    /// <summary>
    /// Each coin is created inactive at half scale under CoinsParentTransform and queued for reuse.
    /// </summary>
    private void PrepareCoins(int coinCount)
    {

        for (int i = 0; i < coinCount; i++)
        {
            GameObject preparedCoin = Instantiate(animatedCoinPrefab);
            preparedCoin.transform.SetParent(CoinsParentTransform);
            preparedCoin.transform.localScale = new Vector2(.5f, .5f);
            preparedCoin.SetActive(false);

            coinsQueue.Enqueue(preparedCoin);
        }
    }

    /// <summary>
    /// clapperId 0 to 3 picks the start position; any other value leaves it at the zero vector. The
    /// destination depends on whether the free-coin button is active, and the collected icon is
    /// moved there too.
    /// </summary>
    public void WaterfallCoinsAnimation(int clapperId)
    {

        Vector3 targetClapperPos = new Vector3();


        Vector2 collecedCoinTargetPosition = new Vector2();

        CoinsParentTransform.gameObject.SetActive(true);

        if (freeCoinVideoButton.gameObject.activeInHierarchy)
        {
            collecedCoinTargetPosition = new Vector2(-280.65f, 181.42f);
            collectedCoinsGameobject.transform.localPosition = new Vector2(-280.65f, 181.42f);
        }
        else
        {
            collecedCoinTargetPosition = new Vector2(197.38f, 184.98f);
            collectedCoinsGameobject.transform.localPosition = new Vector2(197.38f, 184.98f);
        }

        switch (clapperId)
        {
            case 0:
                targetClapperPos = new Vector2(-186f, -30f);
                break;
            case 1:
                targetClapperPos = new Vector2(-60f, -10f);
                break;
            case 2:
                targetClapperPos = new Vector2(80, -4f);
                break;
            case 3:
                targetClapperPos = new Vector2(223, -7.5f);
                break;
        }

        // The count is captured up front because coins rejoin the queue in their OnComplete
        // handlers. If the pool is empty, nothing animates and the parent stays active.
        int coinsQueueCount = coinsQueue.Count;
        for (int i = 0; i < coinsQueueCount; i++)
        {
            float time = 1f;

            GameObject coinReadyToAnimate = coinsQueue.Dequeue();
            coinReadyToAnimate.SetActive(true);
            coinReadyToAnimate.transform.localPosition = targetClapperPos;

            // Copied so each completion handler knows whether it belongs to the last coin.
            int index = i;
            Sequence s = DOTween.Sequence();

            // Coin i waits i * 0.1 s, then moves for one second. For example, coin 3 leaves at 0.3
            // s and arrives at 1.3 s.
            s.Append(
                coinReadyToAnimate.transform.DOLocalMove(collecedCoinTargetPosition, time)
                .SetDelay(i * 0.1f).SetEase(Ease.InSine)
            );

            // The fade starts at 90% of the flight: for coin 3 that is 1.2 s, lasting 1/7 s.
            s.Insert(i * .1f + (time * .9f), coinReadyToAnimate.GetComponent<Image>().DOFade(0, time / 7));
            // Makes the collected icon fully opaque at the one-second mark of each sequence.
            s.Insert(time, collectedCoinsGameobject.GetComponent<Image>().DOFade(1, 0));
            // On arrival the collected icon pulses to 0.57 scale and back to 0.5, once per coin.
            s.Insert(i * .1f + time,
                    collectedCoinsGameobject.transform.DOScale(.57f, 0.015f).SetEase(Ease.InOutSine)
                    .OnComplete(() =>
                        {
                            collectedCoinsGameobject.transform.DOScale(.5f, 0.015f).SetEase(Ease.InOutSine);
                        })

            );


            // The coin is hidden, its alpha restored to 1 for the next run, and it goes back to
            // the pool.
            s.OnComplete(() =>
            {
                coinReadyToAnimate.SetActive(false);
                coinReadyToAnimate.GetComponent<Image>().DOFade(1, 0);
                coinsQueue.Enqueue(coinReadyToAnimate);


                // The last coin has the longest delay, so its completion ends the effect: the
                // parent is hidden and the collected icon turned transparent.
                if (index == coinsQueueCount - 1)
                {
                    CoinsParentTransform.gameObject.SetActive(false);
                    collectedCoinsGameobject.GetComponent<Image>().DOFade(0, 0);
                }
            });
        }
    }

    /// <summary>
    /// References must be built here before any Init call uses VideoStepsStatesDictionary. The old
    /// taskbar is forced only for the Google Play market name.
    /// </summary>
    void Start()
    {
        InitStepByStepVideoAdPopupReferences();

        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            ChangeBottomTaskBarToOldOne();
        }

        watchedVideoNumber[0] = LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee2_popup_button_2_1");
        watchedVideoNumber[1] = LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee2_popup_button_2_2");
        watchedVideoNumber[2] = LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee2_popup_button_2_3");
        watchedVideoNumber[3] = LocalizationSystem.instance.GetLocalizedText("jayeze_tamashaee2_popup_button_2_4");

        prepareTapsell = GameObject.FindGameObjectWithTag("Tapsell").GetComponent<PrepareTapsell>();

        PrepareCoins(10);
    }
}
