/*
 * Plays rewarded video ads for the game and hides which ad provider is used behind a set of
 * logical zone names such as freeCoin or levelUp2x. The player's PreferredAdService chooses the
 * provider: Request preloads an ad and Show plays it through Tapsell Plus or Adivery, or hands it
 * to the PrepareAdMob component. Callbacks from Tapsell, Adivery and Appodeal all lead into the
 * Takhtebaz handlers, which accept either a Tapsell zone id or a zone name. These handlers log
 * analytics, hide or show the loading overlay, grant the reward or return to the main menu, and
 * request the next ad. Rewards that need the server go through a coroutine that waits for an open
 * WebSocket before it sends the claim. Start must run before Show, because it initializes the
 * chosen SDKs and finds PrepareAdMob. The Tapsell response, the Adivery zone name and
 * playingVideoAd are static, so all instances share them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;
using TapsellPlusSDK;
using GameAnalyticsSDK;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using AppodealAds.Unity.Api;

/// <summary>
/// Implements Appodeal's rewarded video listener so that InitAppodeal can register this component
/// directly; the Appodeal callbacks are the methods ending in "Appodeal" near the end of the class.
/// </summary>
public class PrepareTapsell : MonoBehaviour, AppodealAds.Unity.Common.IRewardedVideoAdListener
{
    /// <summary>
    /// The app key that InitTapsell passes to TapsellPlus.Initialize.
    /// </summary>
    private string TAPSELLPLUS_KEY = "YOUR_TAPSELLPLUS_KEY";

    /// <summary>
    /// The app id that InitAdivery passes to Adivery.Configure.
    /// </summary>
    private string adiveryKey = "YOUR_ADIVERY_APP_ID";

    /// <summary>
    /// Tapsell zone ids. Request maps zone names to these ids. The handlers also compare against
    /// them, because Tapsell's show callbacks report tapsellPlusAdModel.zoneId, not the logical
    /// zone name.
    /// </summary>
    private string freeCoinZoneId = "TAPSELL_FREE_COIN_ZONE_ID";
    private string spinner2XZoneId = "TAPSELL_SPINNER_2X_ZONE_ID";
    /// <summary>
    /// Only the literal name "unlockRoom" reaches this id, and only on the Tapsell path. The
    /// Adivery mapping has no entry for it, and none of the result handlers test for it.
    /// </summary>
    private string unlockRoomZoneId = "TAPSELL_UNLOCK_ROOM_ZONE_ID";
    private string dailyCoin2XZoneId = "TAPSELL_DAILY_COIN_2X_ZONE_ID";
    private string levelUp2XZoneId = "TAPSELL_LEVEL_UP_2X_ZONE_ID";
    private string agmForceVideoAdZoneId = "TAPSELL_AGM_FORCE_VIDEO_AD_ZONE_ID";
    private string agmNoForceVideoAdZoneId = "TAPSELL_AGM_NO_FORCE_VIDEO_AD_ZONE_ID";
    private string tamashaeeVideoAdZoneId = "TAPSELL_TAMASHAEE_VIDEO_AD_ZONE_ID";

    // Adivery
    private string adiveryFreeCoinZoneId = "ADIVERY_FREE_COIN_PLACEMENT_ID";
    /// <summary>
    /// Adivery placement ids are looked up only from zone names, in Request and Show. The handlers
    /// never compare against them, because Adivery results are routed by
    /// currentAdiveryActiveZoneName instead.
    /// </summary>
    private string adiverySpinner2XZoneId = "ADIVERY_SPINNER_2X_PLACEMENT_ID";
    private string adiveryDailyCoin2XZoneId = "ADIVERY_DAILY_COIN_2X_PLACEMENT_ID";
    private string adiveryLevelUp2XZoneId = "ADIVERY_LEVEL_UP_2X_PLACEMENT_ID";
    private string adiveryAgmForceVideoAdZoneId = "ADIVERY_AGM_FORCE_VIDEO_AD_PLACEMENT_ID";
    private string adiveryAgmNoForceVideoAdZoneId = "ADIVERY_AGM_NO_FORCE_VIDEO_AD_PLACEMENT_ID";
    private string adiveryTamashaeeVideoAdZoneId = "ADIVERY_TAMASHAEE_VIDEO_AD_PLACEMENT_ID";

    /// <summary>
    /// Only one Tapsell response is kept, for the whole app. A later successful request for any
    /// zone replaces it, and any request error sets it back to null, even if another zone's
    /// response was ready.
    /// </summary>
    public static string TapsellResponseId = null;
    /// <summary>
    /// Holds the logical zone name of the request, not the Tapsell zone id. Show compares it with
    /// its own zoneName argument to decide whether the stored response can be played.
    /// </summary>
    public static string TapsellResponseIdRelatedZoneId = null;

    /// <summary>
    /// Logical zone names used by callers and by the server reward claims. Every handler branch
    /// accepts either one of these names or the matching Tapsell zone id.
    /// </summary>
    public static string FreeCoinZoneName = "freeCoin";
    public static string Spinner2xZoneName = "spinnerSecondRoll";
    public static string DailyCoin2xZoneName = "dailyCoin2x";
    public static string LevelUp2xZoneName = "levelUp2x";
    public static string AgmForceVideoAdZoneName = "agmForceVideoAd";
    public static string AgmNoForceVideoAdZoneName = "agmNoForceVideoAd";
    public static string TamashaeeVideoAdZoneName = "tamashaee";

    /// <summary>
    /// Overlay shown while an ad is playing or a reward is being claimed. Show turns it on, and the
    /// reward, error and close handlers turn it off, or back on when a reward claim or scene change
    /// follows.
    /// </summary>
    [SerializeField]
    private GameObject loadingGameObject;

    [Header("Exit popup native ad elements")]
    [SerializeField]
    private GameObject nativeAdGameObject;
    [SerializeField]
    private RTLTextMeshPro titleText;
    [SerializeField]
    private RTLTextMeshPro descriptionText;
    [SerializeField]
    private Image iconImage;
    [SerializeField]
    private Image bannerImage;

    public static string TakhtebaazAppodealPlacement = "default";
    public static string OriginsAppodealPlacement = "defaultOrigin";

    /// <summary>
    /// Taken in Start from the same GameObject. Show's final branch calls it, so Show must not run
    /// before Start.
    /// </summary>
    PrepareAdMob prepareAdMob;

    /// <summary>
    /// Shared flag that Show sets before playing a Tapsell or Adivery ad. The reward and close
    /// handlers clear it. The error handler clears it only when it receives a non-empty zone id.
    /// </summary>
    public static bool playingVideoAd = false;

    /// <summary>
    /// Set from outside through SetTamashaeeVideoNumber and placed into analytics event names. For
    /// example, with 3 the open event is "VideoAd:video3:started".
    /// </summary>
    private int tamashaeeCurrentVideoNumber;
    /// <summary>
    /// Lets the close handler for the tamashaee zone know that a reward was already handled. The
    /// tamashaee reward paths set it to true. Opening a tamashaee video and starting an Adivery
    /// show reset it to false.
    /// </summary>
    private bool rewardedVideoSkipCloseVideoEvent;

    /// <summary>
    /// Preloads a rewarded ad for a zone name with the preferred provider. Adivery-only players get
    /// an Adivery placement. Appodeal-only players get an Appodeal cache. Every other preference
    /// gets a Tapsell request, plus an Appodeal cache unless the preference is Tapsell alone.
    /// </summary>
    public void Request(string zoneName)
    {
        // Unlike Start, this method does not check for null, so player data must already be loaded
        // when Request is called.
        BackgammonJsonData data = GameData.GetPlayerDataInstance();

        // start adivery
        if (data.PreferredAdService.Equals(WebSocketTest.AdiveryAdServiceName))
        {
            // Zone names with no Adivery placement, "unlockRoom" included, leave zoneId null. That
            // null is then passed to PrepareRewardedAd.
            string zoneId = null;

            if (zoneName.Equals(FreeCoinZoneName))
            {
                zoneId = adiveryFreeCoinZoneId;
            }
            else if (zoneName.Equals(Spinner2xZoneName))
            {
                zoneId = adiverySpinner2XZoneId;

            }
            else if (zoneName.Equals(DailyCoin2xZoneName))
            {
                zoneId = adiveryDailyCoin2XZoneId;

            }
            else if (zoneName.Equals(LevelUp2xZoneName))
            {
                zoneId = adiveryLevelUp2XZoneId;
            }
            else if (zoneName.Equals(AgmForceVideoAdZoneName))
            {
                zoneId = adiveryAgmForceVideoAdZoneId;
            }
            else if (zoneName.Equals(AgmNoForceVideoAdZoneName))
            {
                zoneId = adiveryAgmNoForceVideoAdZoneId;
            }
            else if (zoneName.Equals(TamashaeeVideoAdZoneName))
            {
                zoneId = adiveryTamashaeeVideoAdZoneId;
            }

            // Only prepares the placement. Show later checks IsLoaded, and if the ad is not ready
            // it does nothing.
            AdiveryUnity.Adivery.PrepareRewardedAd(zoneId);
        }
        else if (!data.PreferredAdService.Equals(WebSocketTest.AppodealAdServiceName))
        {
            // start tapsell
            string zoneId = null;

            // This Tapsell branch also runs for the combined preferences that include Appodeal or
            // AdMob, because it excludes only Adivery and Appodeal-only. A name with no match here
            // leaves zoneId null.
            if (zoneName.Equals(FreeCoinZoneName))
            {
                zoneId = freeCoinZoneId;
            }
            else if (zoneName.Equals("unlockRoom"))
            {
                zoneId = unlockRoomZoneId;
            }
            else if (zoneName.Equals(Spinner2xZoneName))
            {
                zoneId = spinner2XZoneId;
            }
            else if (zoneName.Equals(DailyCoin2xZoneName))
            {
                zoneId = dailyCoin2XZoneId;
            }
            else if (zoneName.Equals(LevelUp2xZoneName))
            {
                zoneId = levelUp2XZoneId;
            }
            else if (zoneName.Equals(AgmForceVideoAdZoneName))
            {
                zoneId = agmForceVideoAdZoneId;
            }
            else if (zoneName.Equals(AgmNoForceVideoAdZoneName))
            {
                zoneId = agmNoForceVideoAdZoneId;
            }
            else if (zoneName.Equals(TamashaeeVideoAdZoneName))
            {
                zoneId = tamashaeeVideoAdZoneId;
            }
            // The callback records the logical name, not zoneId. For example,
            // Request("dailyCoin2x") stores "dailyCoin2x", which Show("dailyCoin2x") then matches.
            string _zoneName = zoneName;
            // The callbacks run whenever Tapsell answers. Until the success callback has stored a
            // response id, Show cannot play this zone.
            TapsellPlus.RequestRewardedVideoAd(zoneId,
                            (tapsellPlusAdModel) => {
                                Debug.Log("tapsell on response " + tapsellPlusAdModel.responseId);
                                TapsellResponseId = tapsellPlusAdModel.responseId;
                                TapsellResponseIdRelatedZoneId = _zoneName;
                            },
                error => {
                    Debug.Log("tapsell Error " + error.message);
                    TapsellResponseId = null;
                    TapsellResponseIdRelatedZoneId = null;

                });

            // Combined preferences also cache an Appodeal rewarded video. Auto-caching is turned
            // off in InitAppodeal, so this call is the only thing that loads one.
            if (!data.PreferredAdService.Equals(WebSocketTest.TapsellAdServiceName))
            {
                // start appodeal
                Appodeal.cache(Appodeal.REWARDED_VIDEO);
            }
            // end appodeal
        }
        else {
            // start appodeal
            Appodeal.cache(Appodeal.REWARDED_VIDEO);
            // end appodeal
        }
        // end tapsell
    }

    /// <summary>
    /// Plays the ad for a zone name. Tapsell needs a stored response for that same zone. Adivery
    /// needs a loaded placement. Every other preference is passed to prepareAdMob.ShowAd, and the
    /// Appodeal results of that path come back through PrepareAdMob.CurrentActiveZoneName.
    /// </summary>
    public void Show(string zoneName)
    {
        BackgammonJsonData data = GameData.GetPlayerDataInstance();

        // start tapsell
        if (data.PreferredAdService.Equals(WebSocketTest.TapsellAdServiceName))
        {
            // With no response, or a response for another zone, this call only starts a request
            // and returns without showing anything, so the caller has to call Show again later.
            // The null check comes first, so the zone name is read only when a response exists.
            if (TapsellResponseId == null || !TapsellResponseIdRelatedZoneId.Equals(zoneName))
            {
                Request(zoneName);
                return;
            }

            // Loading is shown before the SDK call. Each of the four callbacks below leads into a
            // handler that hides it again or turns it on for a follow-up.
            loadingGameObject.SetActive(true);

            playingVideoAd = true;

            // All four callbacks pass Tapsell's zone id, so the handlers must match Tapsell zone
            // ids as well as zone names.
            TapsellPlus.ShowRewardedVideoAd(TapsellResponseId,
                                    (tapsellPlusAdModel) => {
                                        Debug.Log("onOpenAd " + tapsellPlusAdModel.zoneId);
                                        TakhtebazOnVideoAdOpen(tapsellPlusAdModel.zoneId);
                                    },
                                    (tapsellPlusAdModel) => {
                                        Debug.Log("onReward " + tapsellPlusAdModel.zoneId);
                                        TakhtebazOnVideoAdReward(tapsellPlusAdModel.zoneId);
                                    },
                                    (tapsellPlusAdModel) => {
                                        Debug.Log("onCloseAd " + tapsellPlusAdModel.zoneId);
                                        TakhtebazOnVideoAdClose(tapsellPlusAdModel.zoneId);
                                    },
                                    error => {
                                        Debug.Log("onError " + error.errorMessage);
                                        TakhtebazOnVideoAdError(error.zoneId, error.errorMessage);
                                    }
            );
        }
        // end tapsell
        else if (data.PreferredAdService.Equals(WebSocketTest.AdiveryAdServiceName ))
        {
            // start adivery
            currentAdiveryActiveZoneName = zoneName;
            // The zone name has just been stored in the static currentAdiveryActiveZoneName.
            // Adivery's close and error callbacks carry no logical name, and they use that field
            // to route the result.
            string zoneId = null;

            if (zoneName.Equals(FreeCoinZoneName))
            {
                zoneId = adiveryFreeCoinZoneId;
            }
            else if (zoneName.Equals(Spinner2xZoneName))
            {
                zoneId = adiverySpinner2XZoneId;

            }
            else if (zoneName.Equals(DailyCoin2xZoneName))
            {
                zoneId = adiveryDailyCoin2XZoneId;

            }
            else if (zoneName.Equals(LevelUp2xZoneName))
            {
                zoneId = adiveryLevelUp2XZoneId;
            }
            else if (zoneName.Equals(AgmForceVideoAdZoneName))
            {
                zoneId = adiveryAgmForceVideoAdZoneId;
            }
            else if (zoneName.Equals(AgmNoForceVideoAdZoneName))
            {
                zoneId = adiveryAgmNoForceVideoAdZoneId;
            }
            else if (zoneName.Equals(TamashaeeVideoAdZoneName))
            {
                zoneId = adiveryTamashaeeVideoAdZoneId;
            }

            // If the placement is not loaded yet, nothing happens: no request is made, no loading
            // is shown and playingVideoAd is not set.
            if (AdiveryUnity.Adivery.IsLoaded(zoneId))
            {
                // Cleared before each Adivery show so that an earlier tamashaee reward cannot keep
                // the overlay up after this ad closes.
                rewardedVideoSkipCloseVideoEvent = false;

                loadingGameObject.SetActive(true);

                playingVideoAd = true;

                // After this call, the outcome arrives through OnRewardedClosedAdivery or
                // OnErrorAdivery.
                AdiveryUnity.Adivery.Show(zoneId);
            }
            // end adivery
        }
        else
        {
            // start admob
            prepareAdMob.ShowAd(zoneName);
            // end admob
        }
    }

    /// <summary>
    /// Only turns the overlay on. It is turned off by the reward, error and close handlers.
    /// </summary>
    public void EnableLoading()
    {
        loadingGameObject.SetActive(true);
    }

    /// <summary>
    /// Sends the server claim for a rewarded zone once the WebSocket is usable, then requests a
    /// fresh ad for that zone. The coroutine ends only through one of the five matching branches.
    /// </summary>
    IEnumerator ClaimVideoAdRewardCoroutine(string videoAdType)
    {
        while (true)
        {
            // Waits half a second before every check, including the first, so a claim reaches the
            // server at least 0.5 s after the reward.
            yield return new WaitForSeconds(0.5f);

            // While there is no socket instance, or the socket is not Open, the loop keeps polling
            // and nothing is sent.
            if (WebSocketTest.GetWebSocketInstance() != null)
            {
                if (WebSocketTest.GetWebSocketInstance().ReadyState == WebSocketSharp.WebSocketState.Open)
                {
                    // Free coin and tamashaee send the server reward names "videoAd" and
                    // "adWatch". The spinner and daily zones send their own zone names.
                    if (videoAdType.Equals(FreeCoinZoneName))
                    {
                        SendWsCommand.ClaimReward("videoAd");

                        // get new ad
                        Request(FreeCoinZoneName);

                        yield break;
                    }
                    else if (videoAdType.Equals(TamashaeeVideoAdZoneName))
                    {
                        SendWsCommand.ClaimReward("adWatch");
                        // get new ad
                        Request(TamashaeeVideoAdZoneName);
                        yield break;
                    }
                    else if (videoAdType.Equals(Spinner2xZoneName))
                    {
                        SendWsCommand.ClaimReward(Spinner2xZoneName);
                        // get new ad
                        Request(Spinner2xZoneName);
                        yield break;
                    }
                    else if (videoAdType.Equals(DailyCoin2xZoneName))
                    {
                        SendWsCommand.ClaimReward(DailyCoin2xZoneName);
                        // get new ad
                        Request(DailyCoin2xZoneName);
                        yield break;
                    }
                    else if (videoAdType.Equals(LevelUp2xZoneName))
                    {
                        // Level up leaves the loop and sends its claim after it. The result is the
                        // same as in the other branches: one claim and one new request.
                        break;
                    }
                }
            }
        }

        // Reached only through the level-up break above.
        SendWsCommand.ClaimReward(LevelUp2xZoneName);
        // get new ad
        Request(LevelUp2xZoneName);
    }

    /// <summary>
    /// Starts the tamashaee reward claim from outside the ad callbacks. It does the same work as
    /// the tamashaee branch of TakhtebazOnVideoAdReward, without first clearing playingVideoAd.
    /// </summary>
    public void ClaimRewardTamashaee()
    {
        loadingGameObject.SetActive(true);

        // Set so that a close event arriving after this reward turns the overlay back on instead
        // of leaving it hidden during the claim.
        rewardedVideoSkipCloseVideoEvent = true;

        // game analytics
        GameAnalytics.NewDesignEvent("VideoAd:video" + tamashaeeCurrentVideoNumber + ":rewarded");
        // Flurry events are sent only in release builds. GameAnalytics events are sent in every
        // build.
        if (WebSocketTest.IsRelease)
        {
            // flurry
            Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "video"+tamashaeeCurrentVideoNumber+":rewarded" }
                };
            FlurrySDK.Flurry.LogEvent("VideoAd", flurryData);
        }

        // The claim waits for an open socket. Loading stays visible until something else hides it.
        StartCoroutine(ClaimVideoAdRewardCoroutine(TamashaeeVideoAdZoneName));
    }

    /// <summary>
    /// Called after a completed video. zoneId is a Tapsell zone id on the Tapsell path and a zone
    /// name on the Adivery and Appodeal paths. Free coin, level up, daily coin and tamashaee claim
    /// the reward through the coroutine. The spinner resets its UI locally. The after-game zones
    /// return to the main menu.
    /// </summary>
    public void TakhtebazOnVideoAdReward(string zoneId)
    {
        Debug.Log("tapsell onReward " + zoneId);

        // Cleared and loading hidden before the branches run. The tamashaee and after-game
        // branches turn loading back on for their follow-up work.
        playingVideoAd = false;

        // disable loading
        loadingGameObject.SetActive(false);

        // The coroutine requests the next free coin ad after the claim is sent, so this branch
        // does not request one itself.
        if (zoneId.Equals(freeCoinZoneId) || zoneId.Equals(FreeCoinZoneName))
        {
            // game analytics
            GameAnalytics.NewDesignEvent("videoAdCompletedCount");
            // Firebase logging needs both PrepareMainMenu.CanUseFireBase and a release build.
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("videoAdCompletedCount");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                FlurrySDK.Flurry.LogEvent("videoAdCompletedCount");
            }

            // send websocket command
            StartCoroutine(ClaimVideoAdRewardCoroutine(FreeCoinZoneName));
        }
        else if (zoneId.Equals(spinner2XZoneId) || zoneId.Equals(Spinner2xZoneName))
        {
            // game analytics
            GameAnalytics.NewDesignEvent("spinner:2ndPopup:videoAd:rewarded:complete");
            // The spinner branch makes no server claim and requests no new ad. Instead it reopens
            // the spinner popup, hides the 2x popup, resets the spinner and hides the reminder
            // icon. Objects tagged MainMenuInfo, SpinnerController and StepByStepVideoAd must
            // exist in the active scene.
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("spinner_2ndPopup_videoAd_rewarded_complete");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "2ndPopup:videoAd:rewarded:complete" }
                };
                FlurrySDK.Flurry.LogEvent("spinner", flurryData);
            }

            // enable popup
            GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>().EnableSpinnerPopup();
            // controller
            SpinnerController mainController = GameObject.FindGameObjectWithTag("SpinnerController").GetComponent<SpinnerController>();
            // disable 2nd spin popup
            mainController.HideSpinner2XVideoAdPopup();
            // reset spinner
            mainController.ResetSpinnerForAnotherSpin();

            // disable ad icon
            GameObject.FindGameObjectWithTag("StepByStepVideoAd").GetComponent<TamashaeeVideoAdController>().DisableSecondSpinnerReminderIcon();
        }
        else if (zoneId.Equals(levelUp2XZoneId) || zoneId.Equals(LevelUp2xZoneName))
        {
            // game analytics
            GameAnalytics.NewDesignEvent("levelup:videoAd:rewarded");
            // After the analytics, the level-up reward is claimed through the coroutine, which
            // also requests the next level-up ad.
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("levelup_videoAd_rewarded");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:rewarded" }
                };
                FlurrySDK.Flurry.LogEvent("levelup", flurryData);
            }

            // claim reward
            StartCoroutine(ClaimVideoAdRewardCoroutine(LevelUp2xZoneName));
        }
        else if (zoneId.Equals(dailyCoin2XZoneId) || zoneId.Equals(DailyCoin2xZoneName))
        {
            // The new daily popup uses event names with "new" in them and sends no Firebase event.
            // The older popup logs to all three services.
            if (!TamashaeeVideoAdController.NewDailyPopupEnabled)
            {
                // game analytics
                GameAnalytics.NewDesignEvent("dailycoin:videoAd:rewarded");
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    // firebase
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("dailycoin_videoAd_rewarded");
                }
                if (WebSocketTest.IsRelease)
                {
                    // flurry
                    Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:rewarded" }
                };
                    FlurrySDK.Flurry.LogEvent("dailycoin", flurryData);
                }
            }
            else
            {
                // game analytics
                GameAnalytics.NewDesignEvent("dailycoin:new:videoAd:rewarded");
                if (WebSocketTest.IsRelease)
                {
                    // flurry
                    Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "new:videoAd:rewarded" }
                };
                    FlurrySDK.Flurry.LogEvent("dailycoin", flurryData);
                }
            }
            // claim reward
            StartCoroutine(ClaimVideoAdRewardCoroutine(DailyCoin2xZoneName));
        }
        else if (zoneId.Equals(tamashaeeVideoAdZoneId) || zoneId.Equals(TamashaeeVideoAdZoneName))
        {
                // Loading goes back on right after the hide above, because the tamashaee claim is
                // still pending.
                loadingGameObject.SetActive(true);

                // Marks the reward as handled, so the close event that follows keeps the overlay
                // on.
                rewardedVideoSkipCloseVideoEvent = true;

                // game analytics
                GameAnalytics.NewDesignEvent("VideoAd:video" + tamashaeeCurrentVideoNumber + ":rewarded");
                if (WebSocketTest.IsRelease)
                {
                    // flurry
                    Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "video"+tamashaeeCurrentVideoNumber+":rewarded" }
                };
                    FlurrySDK.Flurry.LogEvent("VideoAd", flurryData);
                }

                // The coroutine claims the reward under the name "adWatch" and then requests the
                // next tamashaee ad.
                StartCoroutine(ClaimVideoAdRewardCoroutine(TamashaeeVideoAdZoneName));
        }
        else if (zoneId.Equals(agmNoForceVideoAdZoneId) || zoneId.Equals(agmForceVideoAdZoneId) || zoneId.Equals(AgmForceVideoAdZoneName) || zoneId.Equals(AgmNoForceVideoAdZoneName))
        {
            // return to main menu
            if (SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName))
            {
                // Acts only in the game scene while the after-game menu is open. In any other
                // state, a reward for the after-game zones is ignored after the analytics-free
                // checks.
                if (GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>().IsAfterGameMenuEnable())
                {
                    // game analytics
                    GameAnalytics.NewDesignEvent("agm:returnMain:videoAd:rewarded");
                    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                    {
                        // firebase
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("agm_returnMain_videoAd_rewarded");
                    }
                    if (WebSocketTest.IsRelease)
                    {
                        // flurry
                        Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:rewarded" }
                };
                        FlurrySDK.Flurry.LogEvent("agm:returnMain", flurryData);
                    }

                    // Loading stays on while ChangeScene loads MainScene, so the player cannot
                    // interact during the switch.
                    loadingGameObject.SetActive(true);
                    GameObject.FindGameObjectWithTag("ChangeScene").GetComponent<ChangeScene>().StartSceneLoading("MainScene");
                }

            }
        }
    }

    /// <summary>
    /// Shared failure handler for every provider. It requests a replacement ad for the zone, logs
    /// the error for most zones and returns to the main menu for the after-game zones. errorMessage
    /// is only logged.
    /// </summary>
    public void TakhtebazOnVideoAdError(string zoneId, string errorMessage = null)
    {
        Debug.Log("tapsell onError " + zoneId + " " + errorMessage);

        // A null or empty zone returns before anything else, which leaves playingVideoAd and the
        // loading overlay unchanged. This happens when the Adivery zone name was never set.
        if (string.IsNullOrEmpty(zoneId)) return;

        playingVideoAd = false;

        // disable loading
        loadingGameObject.SetActive(false);

        // The free coin and tamashaee branches only request a new ad and log no analytics.
        if (zoneId.Equals(freeCoinZoneId) || zoneId.Equals(FreeCoinZoneName))
        {
            // get new ad
            Request(FreeCoinZoneName);
        }
        else if (zoneId.Equals(spinner2XZoneId) || zoneId.Equals(Spinner2xZoneName))
        {
            // get new ad
            Request(Spinner2xZoneName);
            // game analytics
            GameAnalytics.NewDesignEvent("spinner:2ndPopup:videoAd:error");
            // The request for a new ad runs before the analytics, so a failing analytics call
            // cannot stop the retry.
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("spinner_2ndPopup_videoAd_error");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "2ndPopup:videoAd:error" }
                };
                FlurrySDK.Flurry.LogEvent("spinner", flurryData);
            }

        }
        else if (zoneId.Equals(dailyCoin2XZoneId) || zoneId.Equals(DailyCoin2xZoneName))
        {
            // get new ad
            Request(DailyCoin2xZoneName);
            // game analytics
            GameAnalytics.NewDesignEvent("dailycoin:videoAd:error");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("dailycoin_videoAd_error");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:error" }
                };
                FlurrySDK.Flurry.LogEvent("dailycoin", flurryData);
            }
        }
        else if (zoneId.Equals(tamashaeeVideoAdZoneId) || zoneId.Equals(TamashaeeVideoAdZoneName))
        {
            // get new ad
            Request(TamashaeeVideoAdZoneName);
        }
        else if (zoneId.Equals(levelUp2XZoneId) || zoneId.Equals(LevelUp2xZoneName))
        {
            // get new ad
            Request(LevelUp2xZoneName);
            // game analytics
            GameAnalytics.NewDesignEvent("levelup:videoAd:error");
            // Same pattern as the spinner and daily branches: request again, then log
            // "levelup:videoAd:error".
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("levelup_videoAd_error");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:error" }
                };
                FlurrySDK.Flurry.LogEvent("levelup", flurryData);
            }
        }
        else if (zoneId.Equals(agmNoForceVideoAdZoneId) || zoneId.Equals(agmForceVideoAdZoneId) || zoneId.Equals(AgmForceVideoAdZoneName) || zoneId.Equals(AgmNoForceVideoAdZoneName))
        {
            // return to main menu
            if (SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName))
            {
                // A failed after-game video still sends the player to the main menu, the same as a
                // reward does, but only in the game scene with the after-game menu open.
                if (GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>().IsAfterGameMenuEnable())
                {
                    // game analytics
                    GameAnalytics.NewDesignEvent("agm:returnMain:videoAd:error");
                    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                    {
                        // firebase
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("agm_returnMain_videoAd_error");
                    }
                    if (WebSocketTest.IsRelease)
                    {
                        // flurry
                        Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:error" }
                };
                        FlurrySDK.Flurry.LogEvent("agm:returnMain", flurryData);
                    }

                    // Loading is turned back on just after being hidden, to cover the scene load.
                    loadingGameObject.SetActive(true);
                    GameObject.FindGameObjectWithTag("ChangeScene").GetComponent<ChangeScene>().StartSceneLoading("MainScene");
                }
            }
        }
    }

    /// <summary>
    /// Called when a video is closed. Appodeal and Adivery call it only when no reward was earned.
    /// Tapsell calls it for every closed ad, so a rewarded Tapsell ad reaches both this handler and
    /// the reward handler.
    /// </summary>
    public void TakhtebazOnVideoAdClose(string zoneId)
    {
        Debug.Log("tapsell onCloseAd " + zoneId);

        playingVideoAd = false;

        // disable loading
        loadingGameObject.SetActive(false);

        // Only the no-force after-game zone returns to the menu on close. The force zone moves on
        // only through the reward or error handlers.
        if (zoneId.Equals(agmNoForceVideoAdZoneId) || zoneId.Equals(AgmNoForceVideoAdZoneName))
        {
            // return to main menu
            if (SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName))
            {
                // Requires the object tagged StartGame in the game scene.
                if (GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>().IsAfterGameMenuEnable())
                {
                    // game analytics
                    GameAnalytics.NewDesignEvent("agm:returnMain:videoAd:closed");
                    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                    {
                        // firebase
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("agm_returnMain_videoAd_closed");
                    }
                    if (WebSocketTest.IsRelease)
                    {
                        // flurry
                        Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:closed" }
                };
                        FlurrySDK.Flurry.LogEvent("agm:returnMain", flurryData);
                    }

                    loadingGameObject.SetActive(true);
                    GameObject.FindGameObjectWithTag("ChangeScene").GetComponent<ChangeScene>().StartSceneLoading("MainScene");
                }
            }
        }
        else if (zoneId.Equals(dailyCoin2XZoneId) || zoneId.Equals(DailyCoin2xZoneName))
        {
            // get new ad
            Request(DailyCoin2xZoneName);
            // game analytics
            GameAnalytics.NewDesignEvent("dailycoin:videoAd:closed");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("dailycoin_videoAd_closed");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:closed" }
                };
                FlurrySDK.Flurry.LogEvent("dailycoin", flurryData);
            }
        }
        else if (zoneId.Equals(tamashaeeVideoAdZoneId) || zoneId.Equals(TamashaeeVideoAdZoneName))
        {
            // get new ad
            Request(TamashaeeVideoAdZoneName);
            // If the tamashaee reward was handled first, its claim is still running. Loading goes
            // back on and the flag is reset, so the next close behaves normally.
            if (rewardedVideoSkipCloseVideoEvent)
            {
                // Undoes the hide at the top of this method for this one case.
                loadingGameObject.SetActive(true);
                rewardedVideoSkipCloseVideoEvent = false;
            }
        }
        else if (zoneId.Equals(levelUp2XZoneId) || zoneId.Equals(LevelUp2xZoneName))
        {
            // get new ad
            Request(LevelUp2xZoneName);
            // game analytics
            GameAnalytics.NewDesignEvent("levelup:videoAd:closed");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("levelup_videoAd_closed");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:closed" }
                };
                FlurrySDK.Flurry.LogEvent("levelup", flurryData);
            }
        }
        else if (zoneId.Equals(spinner2XZoneId) || zoneId.Equals(Spinner2xZoneName))
        {
            // get new ad
            Request(Spinner2xZoneName);
            // game analytics
            GameAnalytics.NewDesignEvent("spinner:2ndPopup:videoAd:closed");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("spinner_2ndPopup_videoAd_closed");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "2ndPopup:videoAd:closed" }
                };
                FlurrySDK.Flurry.LogEvent("spinner", flurryData);
            }
        }
        else if (zoneId.Equals(freeCoinZoneId) || zoneId.Equals(FreeCoinZoneName))
        {
            // get new ad
            Request(FreeCoinZoneName);
        }
    }

    /// <summary>
    /// Logs analytics only. It changes neither loading nor playingVideoAd. Tapsell and Appodeal
    /// call it, and Adivery does not.
    /// </summary>
    public void TakhtebazOnVideoAdOpen(string zoneId)
    {
        Debug.Log("tapsell onOpenAd " + zoneId);

        // The no-force and force after-game zones are logged with different suffixes so they can
        // be told apart in the analytics.
        if (zoneId.Equals(agmNoForceVideoAdZoneId) || zoneId.Equals(AgmNoForceVideoAdZoneName))
        {
            // game analytics
            GameAnalytics.NewDesignEvent("agm:returnMain:videoAd:started:noForce");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("agm_returnMain_videoAd_started_noForce");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:started:noForce" }
                };
                FlurrySDK.Flurry.LogEvent("agm:returnMain", flurryData);
            }

        }
        else if (zoneId.Equals(agmForceVideoAdZoneId) || zoneId.Equals(AgmForceVideoAdZoneName))
        {
            // game analytics
            GameAnalytics.NewDesignEvent("agm:returnMain:videoAd:started:force");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("agm_returnMain_videoAd_started_force");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:started:force" }
                };
                FlurrySDK.Flurry.LogEvent("agm:returnMain", flurryData);
            }

        }
        else if (zoneId.Equals(dailyCoin2XZoneId) || zoneId.Equals(DailyCoin2xZoneName))
        {
            // Uses the same popup switch as the daily reward branch, so open and reward events
            // share the same name family.
            if (!TamashaeeVideoAdController.NewDailyPopupEnabled)
            {
                // game analytics
                GameAnalytics.NewDesignEvent("dailycoin:videoAd:started");
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    // firebase
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("dailycoin_videoAd_started");
                }
                if (WebSocketTest.IsRelease)
                {
                    // flurry
                    Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:started" }
                };
                    FlurrySDK.Flurry.LogEvent("dailycoin", flurryData);
                }

            }
            else
            {
                // game analytics
                GameAnalytics.NewDesignEvent("dailycoin:new:videoAd:started");
                if (WebSocketTest.IsRelease)
                {
                    // flurry
                    Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "new:videoAd:started" }
                };
                    FlurrySDK.Flurry.LogEvent("dailycoin", flurryData);
                }
            }
        }
        else if (zoneId.Equals(tamashaeeVideoAdZoneId) || zoneId.Equals(TamashaeeVideoAdZoneName))
        {
            // game analytics
            GameAnalytics.NewDesignEvent("VideoAd:video" + tamashaeeCurrentVideoNumber + ":started");
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "video"+tamashaeeCurrentVideoNumber+":started" }
                };
                FlurrySDK.Flurry.LogEvent("VideoAd", flurryData);
            }

            // Reset on each tamashaee open, so a flag left over from an earlier video cannot
            // affect this video's close.
            rewardedVideoSkipCloseVideoEvent = false;
        }
        else if (zoneId.Equals(levelUp2XZoneId) || zoneId.Equals(LevelUp2xZoneName))
        {
            // game analytics
            GameAnalytics.NewDesignEvent("levelup:videoAd:started");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("levelup_videoAd_started");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "videoAd:started" }
                };
                FlurrySDK.Flurry.LogEvent("levelup", flurryData);
            }
        }
        else if (zoneId.Equals(spinner2XZoneId) || zoneId.Equals(Spinner2xZoneName))
        {
            // game analytics
            GameAnalytics.NewDesignEvent("spinner:2ndPopup:videoAd:started");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // firebase
                Firebase.Analytics.FirebaseAnalytics.LogEvent("spinner_2ndPopup_videoAd_started");
            }
            if (WebSocketTest.IsRelease)
            {
                // flurry
                Dictionary<string, string> flurryData = new Dictionary<string, string> {
                    { "step", "2ndPopup:videoAd:started" }
                };
                FlurrySDK.Flurry.LogEvent("spinner", flurryData);
            }
        }
    }

    /// <summary>
    /// Finds PrepareAdMob, then initializes providers according to the player's preference. Tapsell
    /// gets Tapsell. The two combined Appodeal preferences get Appodeal and Tapsell. Appodeal gets
    /// Appodeal. Adivery gets Adivery. Any other value initializes nothing here.
    /// </summary>
    void Start()
    {
        // Must run before Show can reach its PrepareAdMob branch.
        prepareAdMob = gameObject.GetComponent<PrepareAdMob>();
        BackgammonJsonData data = GameData.GetPlayerDataInstance();
        // With no player data yet, no SDK is initialized for this instance.
        if (data != null)
        {

            // tapsell/admob
            if (data.PreferredAdService.Equals(WebSocketTest.TapsellAdServiceName))
            {
                InitTapsell();

            }
            else if (data.PreferredAdService.Equals(WebSocketTest.AdMobAppodealTapsellAdServiceName) || data.PreferredAdService.Equals(WebSocketTest.TapsellAppodealAdServiceName))
            {
                // Appodeal is initialized before Tapsell. InitTapsell may do nothing outside the
                // main scene, while Appodeal is initialized in any scene.
                InitAppodeal();
                InitTapsell();
            }
            else if (data.PreferredAdService.Equals(WebSocketTest.AppodealAdServiceName)) {
                DebugPrint.print("just appodeal");
                // Appodeal alone. Request will only cache an Appodeal video for this preference.
                InitAppodeal();
            }
            else if (data.PreferredAdService.Equals(WebSocketTest.AdiveryAdServiceName))
            {
                DebugPrint.print("just Adivery");
                // Adivery alone. InitAdivery skips a second setup on the same instance.
                InitAdivery();
                
            }
        }
    }

    /// <summary>
    /// Initializes Tapsell Plus, but only when the active scene is the main scene. Tapsell requests
    /// made elsewhere depend on it having been initialized there.
    /// </summary>
    public void InitTapsell()
    {
        // Outside the main scene this method does nothing.
        if (SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName)){
            DebugPrint.print("prepare adService tapsell : ");
            TapsellPlus.Initialize(TAPSELLPLUS_KEY,
                 (adNetworkName) =>
                 {
                     Debug.Log(adNetworkName + " Initialized Successfully.");
                 },
                 error =>
                 {
                     Debug.Log(error.ToString());
                 });

            // Set right after Initialize, before any request made through Request.
            TapsellPlus.SetGdprConsent(true);
        }
    }
    /// <summary>
    /// Sets up Appodeal for rewarded video only and registers this component as its rewarded-video
    /// listener.
    /// </summary>
    public void InitAppodeal()
    {
        DebugPrint.print("prepare adService Appodeal : ");
        Appodeal.setTesting(false);
        // Rewarded video is the only ad type initialized, matching the rewarded-video cache calls
        // in Request.
        Appodeal.initialize("YOUR_APPODEAL_APP_KEY", Appodeal.REWARDED_VIDEO, true);
        // Routes Appodeal's rewarded events to the callback methods below.
        Appodeal.setRewardedVideoCallbacks(this);
        // With auto-cache off, a video is loaded only when Request calls Appodeal.cache. Each
        // handler that requests a new ad therefore also triggers the next Appodeal load.
        Appodeal.setAutoCache(Appodeal.REWARDED_VIDEO, false);
        // Turns off Appodeal's own logging. DebugPrint still reports the callbacks below.
        Appodeal.setLogLevel(Appodeal.LogLevel.None);
    }

    /// <summary>
    /// Load results are only logged here. Failures do not trigger a retry.
    /// </summary>
    public void onRewardedVideoLoadedAppodeal(bool isPrecache)
    {
        // Called when rewarded video is loaded
        DebugPrint.print("Appodeal Video loaded");
    }
    public void onRewardedVideoFailedToLoadAppodeal()
    {
        // Called when rewarded video failed to load
        DebugPrint.print("Appodeal Video failed");
    }
    /// <summary>
    /// A show failure is treated like any other ad error for the zone name held by
    /// PrepareAdMob.CurrentActiveZoneName.
    /// </summary>
    public void onRewardedVideoShowFailedAppodeal()
    {
        // Called when rewarded video failed to show
        DebugPrint.print("Appodeal Video show failed");
        Dispatcher.Dispatcher.Instance.Invoke(() =>
        {
            // If that name is null or empty, the error handler returns at once.
            TakhtebazOnVideoAdError(PrepareAdMob.CurrentActiveZoneName, "Appodeal Rewarded Video Show Failed");
        });
    }
    /// <summary>
    /// Routes the open event through the Dispatcher, like the other Appodeal results handled here.
    /// </summary>
    public void onRewardedVideoShownAppodeal()
    {
        // Called when rewarded video has been opened
        DebugPrint.print("Appodeal Video shown");
        Dispatcher.Dispatcher.Instance.Invoke(() =>
        {
            TakhtebazOnVideoAdOpen(PrepareAdMob.CurrentActiveZoneName);
        });
    }
    public void onRewardedVideoClickedAppodeal()
    {
        // Called when rewarded video has been clicked
        DebugPrint.print("Appodeal Video clicked");
    }
    /// <summary>
    /// A finished video is handled by onRewardedVideoFinishedAppodeal. So the close handler runs
    /// only for unfinished ones, which keeps close and reward from both firing for one Appodeal
    /// video.
    /// </summary>
    public void onRewardedVideoClosedAppodeal(bool finished)
    {
        // Called when rewarded video has been closed
        DebugPrint.print("Appodeal Video closed");
        // When finished is true, nothing is done here, and the reward callback takes over.
        if (!finished)
        {
            Dispatcher.Dispatcher.Instance.Invoke(() =>
            {
                TakhtebazOnVideoAdClose(PrepareAdMob.CurrentActiveZoneName);
            });
        }
    }

    /// <summary>
    /// Grants the reward for PrepareAdMob.CurrentActiveZoneName. amount and name from Appodeal are
    /// only logged.
    /// </summary>
    public void onRewardedVideoFinishedAppodeal(double amount, string name)
    {
        // Called when rewarded video has been watched to the end
        DebugPrint.print("Appodeal Reward: " + amount + " " + name);
        Dispatcher.Dispatcher.Instance.Invoke(() =>
        {
            // The zone name is read when the queued action runs, not when this callback fires.
            TakhtebazOnVideoAdReward(PrepareAdMob.CurrentActiveZoneName);
        });
    }

    /// <summary>
    /// Expiry is only logged. No new cache is requested.
    /// </summary>
    public void onRewardedVideoExpiredAppodeal() { 
        // Called when rewarded video has been expired
        DebugPrint.print("Appodeal Video expired");
    }

    /// <summary>
    /// Call this before showing a tamashaee video so that its open and reward events carry the
    /// right number.
    /// </summary>
    public void SetTamashaeeVideoNumber(int number)
    {
        tamashaeeCurrentVideoNumber = number;
    }

    /// <summary>
    /// Configures Adivery once per instance and subscribes to its error, rewarded-loaded and
    /// rewarded-closed events.
    /// </summary>
    public void InitAdivery()
    {
        // The flag is kept per instance, while currentAdiveryActiveZoneName is static and shared.
        if (!adiveryInitialized)
        {
            AdiveryUnity.Adivery.Configure(adiveryKey);
            AdiveryUnity.Adivery.SetLoggingEnabled(false);
            // Only three events are subscribed. There is no open event, so Adivery videos log no
            // "started" analytics, and whether a reward was earned is decided in the close event.
            AdiveryUnity.AdiveryListener adiveryListener = new AdiveryUnity.AdiveryListener();

            adiveryListener.OnError += OnErrorAdivery;
            adiveryListener.OnRewardedAdLoaded += OnRewardedLoadedAdivery;
            adiveryListener.OnRewardedAdClosed += OnRewardedClosedAdivery;

            // The listener must be registered before Show plays an Adivery ad, or its close and
            // error results are not delivered here.
            AdiveryUnity.Adivery.AddListener(adiveryListener);
            adiveryInitialized = true;
        }
    }
    /// <summary>
    /// Loading only logs. Show checks IsLoaded when it is called.
    /// </summary>
    public void OnRewardedLoadedAdivery(object caller, string placementId)
    {
        DebugPrint.print("Adivery loaded");
    }

    /// <summary>
    /// Chooses between reward and close, so each Adivery ad reaches only one of the two handlers.
    /// </summary>
    public void OnRewardedClosedAdivery(object caller, AdiveryUnity.AdiveryReward reward)
    {
        // A rewarded close goes to the reward handler. That handler clears loading and, for the
        // tamashaee zone, sets the flag the close path would check.
        if (reward.IsRewarded)
        {
            DebugPrint.print("Adivery Rewarded");
            Dispatcher.Dispatcher.Instance.Invoke(() =>
            {
                TakhtebazOnVideoAdReward(currentAdiveryActiveZoneName);
            });
        }
        else
        {
            DebugPrint.print("Adivery closed NOT Rewarded");
            Dispatcher.Dispatcher.Instance.Invoke(() =>
            {
                TakhtebazOnVideoAdClose(currentAdiveryActiveZoneName);
            });
        }
    }

    /// <summary>
    /// args.PlacementId is only logged. Routing uses the zone name stored by Show, which is null if
    /// Show never reached the Adivery branch, and the error handler then returns early.
    /// </summary>
    public void OnErrorAdivery(object caller, AdiveryUnity.AdiveryError args)
    {
        DebugPrint.print("Adivery placement: " + args.PlacementId + " error: " + args.Reason);
        // Unlike the close callback, this call is not queued through the Dispatcher.
        TakhtebazOnVideoAdError(currentAdiveryActiveZoneName);
    }

    /// <summary>
    /// Static, so the latest Adivery Show on any instance decides where that instance's close and
    /// error results go.
    /// </summary>
    private static string currentAdiveryActiveZoneName = null;

    /// <summary>
    /// Set only by InitAdivery, after the listener has been added.
    /// </summary>
    bool adiveryInitialized = false;
}
