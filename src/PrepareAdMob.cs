/*
 * Sends a rewarded video request for a named zone to Appodeal or Tapsell Plus, depending on the
 * player's preferred ad service. It falls back from one network to the other and asks
 * PrepareTapsell to request a new ad when nothing can be shown. Start must run first, because it
 * finds the PrepareTapsell component that every show path uses for the loading indicator, requests
 * and event callbacks. Each show attempt enables loading and sets the shared static
 * PrepareTapsell.playingVideoAd flag before the ad network is called.
 */
using System;
using UnityEngine;
using TapsellPlusSDK;
using Firebase.Analytics;

public class PrepareAdMob : MonoBehaviour
{  
    public static string freeCoinUnitId = "YOUR_ADMOB_FREE_COIN_UNIT_ID";
    public static string spinner2xUnitId = "YOUR_ADMOB_SPINNER_2X_UNIT_ID";
    public static string dailyCoin2xUnitId = "YOUR_ADMOB_DAILY_COIN_2X_UNIT_ID";
    public static string levelUp2xUnitId = "YOUR_ADMOB_LEVEL_UP_2X_UNIT_ID";
    public static string agmForceVideoAdUnitId = "YOUR_ADMOB_AGM_FORCE_VIDEO_UNIT_ID";
    public static string agmNoForceVideoAdUnitId = "YOUR_ADMOB_AGM_NO_FORCE_VIDEO_UNIT_ID";

    /// <summary>
    /// Set by ShowAd on every call, before any network is tried; it stays null until the first
    /// call.
    /// </summary>
    public static string CurrentActiveZoneName = null;

    private PrepareTapsell prepareTapsell;

    // Start is called before the first frame update
    void Start()
    {
        // The scene needs an object tagged Tapsell that carries PrepareTapsell; otherwise this
        // line throws, and later show calls fail on the null field.
        prepareTapsell = GameObject.FindGameObjectWithTag("Tapsell").GetComponent<PrepareTapsell>();

        // start initializing player data first
        GameData.GetPlayerDataInstance();
    }

    /// <summary>
    /// The first match wins. An unknown name returns null, and a null zoneName throws because
    /// Equals is called on it.
    /// </summary>
    public string ConvertAdMobZoneNameToZoneId(string zoneName)
    {
        if (zoneName.Equals(PrepareTapsell.FreeCoinZoneName))
        {
            return freeCoinUnitId;
        }

        if (zoneName.Equals(PrepareTapsell.Spinner2xZoneName))
        {
            return spinner2xUnitId;
        }

        if (zoneName.Equals(PrepareTapsell.DailyCoin2xZoneName))
        {
            return dailyCoin2xUnitId;
        }

        if (zoneName.Equals(PrepareTapsell.LevelUp2xZoneName))
        {
            return levelUp2xUnitId;
        }

        if (zoneName.Equals(PrepareTapsell.AgmForceVideoAdZoneName))
        {
            return agmForceVideoAdUnitId;
        }

        if (zoneName.Equals(PrepareTapsell.AgmNoForceVideoAdZoneName))
        {
            return agmNoForceVideoAdUnitId;
        }

        return null;
    }

    /// <summary>
    /// Returns true only when Appodeal has a rewarded video ready and show was called. Otherwise,
    /// with a non-null zoneName, it asks PrepareTapsell to request that zone again; ShowTapsellAd
    /// passes null so its fallback does not trigger a request.
    /// </summary>
    public bool ShowAppodealAd(string zoneName = null)
    {
        if (AppodealAds.Unity.Api.Appodeal.canShow(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO))
        {
            DebugPrint.print("before show appodeal loading active = true");
            prepareTapsell.EnableLoading();

            PrepareTapsell.playingVideoAd = true;

            // The Appodeal placement depends on which market name is current.
            if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
            {
                AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO, PrepareTapsell.OriginsAppodealPlacement);
            }
            else
            {
                AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO, PrepareTapsell.TakhtebaazAppodealPlacement);
            }

            return true;
        }

        // load again
        if (zoneName != null)
        {
            prepareTapsell.Request(zoneName);
        }

        return false;
    }

    /// <summary>
    /// Shows the Tapsell response stored in PrepareTapsell.TapsellResponseId; ShowAd calls this
    /// only when that response belongs to the requested zone.
    /// </summary>
    public void ShowTapsellAd()
    {
        DebugPrint.print("before show tapsell loading active = true");
        prepareTapsell.EnableLoading();

        PrepareTapsell.playingVideoAd = true;
        TapsellPlus.ShowRewardedVideoAd(
            PrepareTapsell.TapsellResponseId,
            (TapsellPlusAdModel tapsellPlusAdModel) =>
            {
                Debug.Log("onOpenAd " + tapsellPlusAdModel.zoneId);
                prepareTapsell.TakhtebazOnVideoAdOpen(tapsellPlusAdModel.zoneId);
            },
            (TapsellPlusAdModel tapsellPlusAdModel) =>
            {
                Debug.Log("onReward " + tapsellPlusAdModel.zoneId);
                prepareTapsell.TakhtebazOnVideoAdReward(tapsellPlusAdModel.zoneId);
            },
            (TapsellPlusAdModel tapsellPlusAdModel) =>
            {
                Debug.Log("onCloseAd " + tapsellPlusAdModel.zoneId);
                prepareTapsell.TakhtebazOnVideoAdClose(tapsellPlusAdModel.zoneId);
            },
            (TapsellPlusErrorModel error) =>
            {
                Debug.Log("onError " + error.errorMessage);

                // Only the TapsellAppodeal preference falls back to Appodeal; any other preference
                // reports the Tapsell error directly.
                if (!GameData.GetPlayerDataInstance().PreferredAdService.Equals(WebSocketTest.TapsellAppodealAdServiceName))
                {
                    prepareTapsell.TakhtebazOnVideoAdError(error.zoneId, error.errorMessage);
                    return;
                }

                DebugPrint.print("tapsell error, show appodeal now");
                if (!ShowAppodealAd(null))
                {
                    prepareTapsell.TakhtebazOnVideoAdError(error.zoneId, "Appodeal Rewarded Video Show Failed");
                }
            });
    }

    public void ShowAd(string zoneName)
    {
        CurrentActiveZoneName = zoneName;

        // A preferred service that matches none of these branches does nothing beyond recording
        // the zone name.
        if (GameData.GetPlayerDataInstance().PreferredAdService.Equals(WebSocketTest.AppodealAdServiceName))
        {
            ShowAppodealAd(zoneName);
        }
        else if(GameData.GetPlayerDataInstance().PreferredAdService.Equals(WebSocketTest.AdMobAppodealTapsellAdServiceName))
        {
            // show appodeal first and then tapsell
            if (!ShowAppodealAd(zoneName))
            {
                // A stored Tapsell response is used only if it was loaded for this zone; otherwise
                // a fresh one is requested.
                if (PrepareTapsell.TapsellResponseId != null && PrepareTapsell.TapsellResponseIdRelatedZoneId.Equals(zoneName))
                {
                    ShowTapsellAd();
                }
                else
                {
                    prepareTapsell.Request(zoneName);
                }
            }
        }
        else if(GameData.GetPlayerDataInstance().PreferredAdService.Equals(WebSocketTest.TapsellAppodealAdServiceName))
        {
            // Tapsell comes first here. With a response stored for zone X, ShowAd(X) shows
            // Tapsell, while ShowAd(Y) tries Appodeal and requests Y if Appodeal is not ready.
            if (PrepareTapsell.TapsellResponseId != null && PrepareTapsell.TapsellResponseIdRelatedZoneId.Equals(zoneName))
            {
                ShowTapsellAd();
            }
            else if (ShowAppodealAd(zoneName))
            {
                // appodeal was shown
            }
            else
            {
                prepareTapsell.Request(zoneName);
            }
        }
    }
}
