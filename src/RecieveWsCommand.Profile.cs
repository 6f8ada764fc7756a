/*
 * Processes the server's profile reply. On success it branches on the active scene. In the main
 * scene it reads the player fields, updates saved player data through
 * GameData.GetPlayerDataInstance and SaveJson, and configures the menu, shop, leaderboard,
 * notifications, ads and analytics, queuing popups in PopupsOrderController and showing them at
 * the end. In the game scene it only refreshes the coin count and the in-game coin shop key for
 * the current room. After either branch, and for any other scene, it syncs the spinner flag and
 * restores, loads or clears the special offer. A failed reply starts a new login when the error
 * says no player exists.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GameAnalyticsSDK;
using LitJson;
using Doozy.Engine;
using Firebase.Analytics;
using Firebase.Crashlytics;
using Firebase.Messaging;
using FlurrySDK;
using GoogleMobileAds.Ump.Api;
using TMPro;
using UnityEngine;
using Assets.SimpleAndroidNotifications;
using ArabicSupport;
using Google.Play.Review;
using RTLTMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LogType = Firebase.Crashlytics.LogType;
using Random = UnityEngine.Random;
using ArabicFixerTool;
using Tapsell;

public partial class RecieveWsCommand : MonoBehaviour
{
    public void GetProfileAnswer(JsonData jsonData)
    {
        // The result is compared as lowercase text, so "true", "True" and a JSON boolean true all
        // pass; any other value goes to the error branch at the end of the method.
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {
            DebugPrint.print("GetProfileAnswer");
            // The scene name is read once. The main and game branches below exclude each other;
            // any other scene skips both but still reaches the spinner and special offer handling
            // further down.
            bool isMainScene = SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName);
            bool isGameScene = SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName);

            // Maintenance is announced only in the main scene and never on the iTunes market
            // build. ShowPopup is called here straight after queuing, separately from the call at
            // the end of the main-scene branch.
            if (isMainScene && jsonData["maintenance"]["on"].ToString().ToLower().Equals("true") &&
                !WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
            {
                PopupsOrderController popupsOrderController = GameObject.FindGameObjectWithTag("PopupsOrderController")
                    .GetComponent<PopupsOrderController>();
                popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.Maintenance,
                    () =>
                    {
                        // The lambda reads title, description and end from jsonData when the
                        // controller invokes it, not when it is queued. It uses the
                        // prepareMainMenu field, which the main-scene branch below reassigns.
                        prepareMainMenu.ShowMaintenancePopup(jsonData["maintenance"]["title"].ToString(),
                            jsonData["maintenance"]["description"].ToString(), jsonData["maintenance"]["end"].ToString());
                    });
                popupsOrderController.ShowPopup();
            }

            // Shop packages are processed for every scene, before any main-scene setup.
            if (jsonData["getShopPackages"] != null)
            {
                GetShopPackagesAnswer(jsonData["getShopPackages"]);
            }

            if (isMainScene)
            {
                // prepareMainMenu and _prepareProfileCanvas are fields that are reassigned on
                // every reply, so later calls and queued callbacks use objects from the current
                // scene. Both order controllers are taken from the same tagged object.
                prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
                _prepareProfileCanvas =
                    GameObject.FindGameObjectWithTag("ProfileInfo").GetComponent<PrepareProfileCanvas>();
                PopupsOrderController popupsOrderController = GameObject.FindGameObjectWithTag("PopupsOrderController")
                    .GetComponent<PopupsOrderController>();
                TooltipsOrderController tooltipsOrderController = GameObject.FindGameObjectWithTag("PopupsOrderController")
                    .GetComponent<TooltipsOrderController>();


                // All player values are read before any UI is touched. The two float fields use
                // float.Parse, which follows the device culture. matchCount, itemsShopLevel and
                // levelNumber must be integer strings, or the handler throws here with nothing yet
                // applied.
                string username = jsonData["player"]["name"].ToString();
                string levelNumber = jsonData["player"]["levelNumber"].ToString();
                float levelParameter = float.Parse(jsonData["player"]["levelParameter"].ToString());
                float maxLevelParameter = float.Parse(jsonData["player"]["maxLevelParameter"].ToString());
                string coinNumber = jsonData["player"]["coin"].ToString();
                int matchCount = int.Parse(jsonData["player"]["matchCount"].ToString());
                int itemsShopLevel = int.Parse(jsonData["itemsShopLevel"].ToString());
                int levelNumberInt = int.Parse(levelNumber);
                string uniquePlayerId = jsonData["player"]["id"].ToString();

                // The server's player id becomes the Flurry user id only in release builds.
                if (WebSocketTest.IsRelease)
                {
                    Flurry.SetUserId(uniquePlayerId);
                }


                // On the global Google Play build, gprating selects the restriction mode. The
                // value "null" becomes the literal string "null", "low" and "high" map to the
                // controller constants, and any other value keeps the previous static mode. The
                // mode is saved, and then the matching action runs, e.g. "low" calls
                // LowRestrictionGPlayAction. Later checks treat the string "null" as no
                // restriction.
                if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
                {
                    if (jsonData["gprating"].ToString().Equals("null"))
                    {
                        GPlayEnglishController.GplayRestrictionMode = "null";
                    }
                    else if (jsonData["gprating"].ToString().Equals("low"))
                    {
                        GPlayEnglishController.GplayRestrictionMode = GPlayEnglishController.LowRestrictionMode;
                    }
                    else if (jsonData["gprating"].ToString().Equals("high"))
                    {
                        GPlayEnglishController.GplayRestrictionMode = GPlayEnglishController.HighRestrictionMode;
                    }

                    BackgammonJsonData backgammonData = GameData.GetPlayerDataInstance();
                    backgammonData.GplayRestrictionMode = GPlayEnglishController.GplayRestrictionMode;
                    GameData.SaveJson(backgammonData);

                    if (GPlayEnglishController.GplayRestrictionMode.Equals(GPlayEnglishController.LowRestrictionMode))
                    {
                        GameObject.FindGameObjectWithTag("GplayEnglishController").GetComponent<GPlayEnglishController>()
                            .LowRestrictionGPlayAction();
                    }
                    else if (GPlayEnglishController.GplayRestrictionMode.Equals(GPlayEnglishController.HighRestrictionMode))
                    {
                        GameObject.FindGameObjectWithTag("GplayEnglishController").GetComponent<GPlayEnglishController>()
                            .HighRestrictionGPlayAction();
                    }
                }
                
                // If checkUpdate.link is missing or unreadable, it is reported to GameAnalytics in
                // release builds and otherwise ignored. UpdateLink then keeps its earlier value,
                // and the update handling below still runs.
                try
                {
                    PrepareMainMenu.UpdateLink = jsonData["checkUpdate"]["link"].ToString();
                }
                catch (Exception e)
                {
                    if (WebSocketTest.IsRelease)
                    {
                        GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "GetProfileAnswer checkUpdate link not exist! 1932: " + e.ToString());
                    }
                }
                // CheckUpdateAnswer receives the whole checkUpdate object. The settings screen is
                // then fed separately: the text, a needUpdate flag derived from the same result
                // field, and coinValue parsed as a double.
                CheckUpdateAnswer(jsonData["checkUpdate"]);

                bool needUpdate = false;
                if (jsonData["checkUpdate"]["result"].ToString().ToLower().Equals("true"))
                {
                    needUpdate = true;
                }

                prepareMainMenu.SetUpdateInSetting(jsonData["checkUpdate"]["updateTextInSetting"].ToString(),
                    needUpdate,
                    double.Parse(jsonData["checkUpdate"]["coinValue"].ToString()));

                // Example: levelNumber 12 with itemsShopLevel 10 unlocks the items shop and shows
                // the avatar button, plus notification icons until FinishedAvatarShopOnBoarding is
                // set. Level 9 locks the shop and hides the button.
                if (levelNumberInt >= itemsShopLevel)
                {
                    GameObject.FindGameObjectWithTag("ShopController").GetComponent<ShopController>()
                        .SetItemsShopIsLocked(false);
                    prepareMainMenu.ShowAvatarButtonInProfile();

                    if (!GameData.GetPlayerDataInstance().FinishedAvatarShopOnBoarding)
                    {
                        prepareMainMenu.ShowAvatarNotificationIcons();
                    }
                }
                else
                {
                    GameObject.FindGameObjectWithTag("ShopController").GetComponent<ShopController>()
                        .SetItemsShopIsLocked(true);
                    prepareMainMenu.HideAvatarButtonInProfile();
                }

                // With more than two matches played, both the turn timer tutorial and the undo
                // tutorial are marked finished. Each flag is saved only while it is still false,
                // so a player who already has both causes no write.
                if (matchCount > 2)
                {
                    BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
                    if (!GameData.GetPlayerDataInstance().FinishedTurnTimerTutorial)
                    {
                        backgammonJsonData.FinishedTurnTimerTutorial = true;
                        GameData.SaveJson(backgammonJsonData);
                    }

                    if (!GameData.GetPlayerDataInstance().FinishedUndoButtonTutorial)
                    {
                        backgammonJsonData.FinishedUndoButtonTutorial = true;
                        GameData.SaveJson(backgammonJsonData);
                    }
                }

                // A positive usernameChange count sets ChangedNameForEnterLeaderboard once.
                // Nothing in this handler sets the saved flag back to false.
                if (int.Parse(jsonData["player"]["usernameChange"].ToString()) > 0 &&
                    !GameData.GetPlayerDataInstance().ChangedNameForEnterLeaderboard)
                {
                    BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
                    backgammonJsonData.ChangedNameForEnterLeaderboard = true;
                    GameData.SaveJson(backgammonJsonData);
                }

                // spinner, dailyCoin and videoAd are tested against 0 below, while showComment and
                // showRegister act only on exactly 1. All five must be integer strings.
                int spinnerCount = int.Parse(jsonData["player"]["spinner"].ToString());
                int dailyCoin = int.Parse(jsonData["player"]["dailyCoin"].ToString());
                int videoAd = int.Parse(jsonData["player"]["videoAd"].ToString());
                int showComment = int.Parse(jsonData["player"]["showComment"].ToString());
                int showRegister = int.Parse(jsonData["player"]["showRegister"].ToString());

                // Outside global Google Play, leaderboard.switchLeaderBoard sets the static
                // LeaderboardSwitchedToDeprecatedOne. On global Google Play the static keeps
                // whatever value it already had.
                if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
                {
                    if (jsonData["leaderboard"]["switchLeaderBoard"].ToString().ToLower().Equals("true"))
                    {
                        Leaderboard.LeaderboardSwitchedToDeprecatedOne = true;
                    }
                    else
                    {
                        Leaderboard.LeaderboardSwitchedToDeprecatedOne = false;
                    }
                }

                // The unlock level comes from the top-level leaderBoardLevel for global Google
                // Play or the switched board, and from the league board details otherwise. It is
                // compared with the player level further down.
                int leaderboardUnlockLevel;
                if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName) ||
                    Leaderboard.LeaderboardSwitchedToDeprecatedOne)
                {
                    leaderboardUnlockLevel = int.Parse(jsonData["leaderBoardLevel"].ToString());
                }
                else
                {
                    leaderboardUnlockLevel = int.Parse(jsonData["leaderboard"]["board"]["boardDetails"]["leagueUnlockLevel"].ToString());
                }

                int avatar = int.Parse(jsonData["player"]["avatar"].ToString());

                // The dictionary is emptied before refilling so that Add does not throw on keys
                // left from an earlier reply. Every value is stored as a string, and the two
                // floats are formatted with ToString.
                ClientProfileInfo.Clear();
                if (ClientProfileInfo.Count == 0)
                {
                    ClientProfileInfo.Add("username", username);
                    ClientProfileInfo.Add("levelNumber", levelNumber);
                    ClientProfileInfo.Add("levelParameter", levelParameter.ToString());
                    ClientProfileInfo.Add("maxLevelParameter", maxLevelParameter.ToString());
                    ClientProfileInfo.Add("coinNumber", coinNumber);
                    ClientProfileInfo.Add("avatar", jsonData["player"]["avatar"].ToString());
                    ClientProfileInfo.Add("matchCount", matchCount.ToString());
                }

                _clientUsername = username;

                prepareMainMenu.SetProfileInfoInMainMenu(username, levelNumber, coinNumber, levelParameter,
                    maxLevelParameter, avatar);

                // The first spinner popup needs spins left, MainSceneTutorial set, a non-iTunes
                // market and the "null" restriction mode. With no spins left and the newSpinner
                // segment outside global Google Play, a reminder icon instead offers the second
                // spinner when playerSecondSpinner is non-zero, and is disabled when it is zero.
                // The second argument to getSpinnerAnswer tells the two calls apart.
                if (spinnerCount != 0 && GameData.GetPlayerDataInstance().MainSceneTutorial &&
                    !WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName) &&
                    GPlayEnglishController.GplayRestrictionMode.Equals("null"))
                {
                    popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.Spinner, () =>
                    {
                        getSpinnerAnswer(jsonData["getSpinner"], false);
                    });
                }
                else if (spinnerCount == 0 && GameData.GetPlayerDataInstance().MainSceneTutorial &&
                         !WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName) &&
                         GPlayEnglishController.GplayRestrictionMode.Equals("null") &&
                         !WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName) &&
                         jsonData["getSpinner"] != null &&
                         jsonData["getSpinner"]["segment"].ToString().Equals("newSpinner"))

                {
                    int secondSpinnerCount = int.Parse(jsonData["getSpinner"]["playerSecondSpinner"].ToString());
                    TamashaeeVideoAdController stepByStepVideoAdController = GameObject.FindGameObjectWithTag("StepByStepVideoAd")
                        .GetComponent<TamashaeeVideoAdController>();
                    if (secondSpinnerCount != 0)
                    {
                        stepByStepVideoAdController.EnableSecondSpinnerReminderIcon(() =>
                        {
                            getSpinnerAnswer(jsonData["getSpinner"], true);
                        });
                    }
                    else
                    {
                        stepByStepVideoAdController.DisableSecondSpinnerReminderIcon();
                    }
                }

                // The daily spinner local notification is cancelled once the spinner has been
                // claimed or any restriction mode other than "null" is active. Otherwise it is
                // scheduled.
                if (jsonData["player"]["claimedSpinner"].ToString().ToLower().Equals("true") ||
                    !GPlayEnglishController.GplayRestrictionMode.Equals("null"))
                {
                    GameObject.FindGameObjectWithTag("LocalNotification")
                        .GetComponent<Assets.SimpleAndroidNotifications.LocalNotification>().CancelSpinnerDailyNotif();
                }
                else
                {
                    GameObject.FindGameObjectWithTag("LocalNotification")
                        .GetComponent<Assets.SimpleAndroidNotifications.LocalNotification>().SetSpinnerDailyLocalNotif();
                }



                // Only the first entry of newAssets.assets is offered, and only while the menu has
                // no spinner enabled. Its URL is baseUrl joined to the file path. id and version
                // are parsed inside the callback, so a bad number fails when the popup runs, not
                // here.
                if (jsonData["newAssets"]["assets"].Count > 0 &&
                    GameData.GetPlayerDataInstance().MainSceneTutorial && !prepareMainMenu.SpinnerIsEnable() &&
                    !WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
                {
                    popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.AssetBundlePopup, () =>
                    {
                        GameObject.FindGameObjectWithTag("AssetBundle").GetComponent<AssetBundle>().GetAssetBundle(
                            jsonData["baseUrl"].ToString() + jsonData["newAssets"]["assets"][0]["file"].ToString(),
                            jsonData["newAssets"]["assets"][0]["objectName"].ToString(),
                            true,
                            int.Parse(jsonData["newAssets"]["assets"][0]["id"].ToString()),
                            jsonData["newAssets"]["assets"][0]["isForce"].ToString(),
                            uint.Parse(jsonData["newAssets"]["assets"][0]["version"].ToString()));
                    });
                }

                // The daily coin button and its reminder are always switched together. iTunes and
                // high restriction force both off even when dailyCoin is non-zero.
                if (dailyCoin != 0 && !WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName) &&
                    !GPlayEnglishController.GplayRestrictionMode.Equals(GPlayEnglishController.HighRestrictionMode))
                {
                    prepareMainMenu.EnableDailyCoinButton();
                    GameObject.FindGameObjectWithTag("LocalNotification")
                        .GetComponent<Assets.SimpleAndroidNotifications.LocalNotification>().SetDailyCoinDailyLocalNotif();
                }
                else
                {
                    prepareMainMenu.DisableDailyCoinButton();
                    GameObject.FindGameObjectWithTag("LocalNotification")
                        .GetComponent<Assets.SimpleAndroidNotifications.LocalNotification>().CancelDailyCoinDailyNotif();
                }

                // When the new task bar is enabled, this code leaves the video ad buttons
                // untouched. Otherwise videoAd 0 disables them and any other value enables them.
                if (videoAd == 0 && !GameData.GetPlayerDataInstance().IsNewTaskBarEnabled)
                {
                    prepareMainMenu.DisableVideoAdButtons();
                }
                else if (!GameData.GetPlayerDataInstance().IsNewTaskBarEnabled)
                {
                    prepareMainMenu.EnableVideoAdButtons();
                }

                // The rating popup differs by market. Outside global Google Play it shows the
                // Bazaar comment popup and passes a second callback that calls ResetShowComment.
                // Global Google Play shows the feedback popup with no second callback.
                if (showComment == 1)
                {
                    if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
                    {
                        popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.Rating, () =>
                            {
                                prepareMainMenu.ShowCommentInBazaarPopup();
                            },
                            () => { SendWsCommand.ResetShowComment(); });
                    }
                    else
                    {
                        popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.Rating, () =>
                        {
                            prepareMainMenu.ShowGoogleFeedbackPopup();
                        });
                    }
                }

                // A showRegister of 1 queues the register popup with ResetShowRegister as its
                // second callback. Any other value removes a register popup still queued from an
                // earlier reply.
                if (showRegister == 1)
                {
                    popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.RegisterPopup, () =>
                        {
                            prepareMainMenu.ShowRegisterPopup();
                        },
                        () => { SendWsCommand.ResetShowRegister(); });
                }
                else
                {
                    if (popupsOrderController.ContainsPopup(PopupsOrderController.PopupForOrderName.RegisterPopup))
                    {
                        popupsOrderController.RemovePopup(PopupsOrderController.PopupForOrderName.RegisterPopup);
                    }
                }

                // The level-up popup is queued only when the reply carries a levelUp object. That
                // object is passed to EventPlayerLevelUp when the popup runs.
                if (jsonData["player"]["levelUp"] != null && GameData.GetPlayerDataInstance().MainSceneTutorial &&
                    !WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName) &&
                    !GPlayEnglishController.GplayRestrictionMode.Equals(GPlayEnglishController.HighRestrictionMode))
                {
                    popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.LevelUp, () =>
                    {
                        EventPlayerLevelUp(jsonData["player"]["levelUp"]);
                    });
                }

                // The email is stored in PlayGamesController. ShowEmailInProfile gets true only
                // when getFreeOffers succeeded and the claimed flag of its offer at index 2 is
                // true.
                if (jsonData["player"]["email"] != null)
                {
                    string email = jsonData["player"]["email"].ToString();
                    PlayGamesController.AlreadyRegisteredUserEmail = email;
                    if (jsonData["getFreeOffers"] != null && jsonData["getFreeOffers"]["result"].ToString().ToLower().Equals("true"))
                    {
                        if (jsonData["getFreeOffers"]["offers"][2]["claimed"].ToString().ToLower().Equals("true"))
                        {
                            prepareMainMenu.ShowEmailInProfile(email, true);
                        }
                        else
                        {
                            prepareMainMenu.ShowEmailInProfile(email, false);
                        }
                    }
                    else
                    {
                        prepareMainMenu.ShowEmailInProfile(email, false);
                    }
                }

                // The whole reply is handed to the profile canvas, which reads its own fields from
                // it.
                _prepareProfileCanvas.SetProfileSceneData(jsonData);

                // Example: level 8 with unlock level 8 saves LeaderboardUnlocked once. Below the
                // unlock level, or when already unlocked, the else branch sets the not-available
                // text: the number for global Google Play or the switched board, and the server's
                // unlockText otherwise.
                if (int.Parse(levelNumber) >= leaderboardUnlockLevel &&
                    !GameData.GetPlayerDataInstance().LeaderboardUnlocked)
                {
                    BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
                    backgammonJsonData.LeaderboardUnlocked = true;
                    GameData.SaveJson(backgammonJsonData);
                }
                else
                {
                    Leaderboard leaderboard = GameObject.FindGameObjectWithTag("Leaderboard").GetComponent<Leaderboard>();
                    if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName) ||
                        Leaderboard.LeaderboardSwitchedToDeprecatedOne)
                    {
                        leaderboard.SetLeaderboardNotAvailablePopupText(leaderboardUnlockLevel);
                    }
                    else
                    {
                        leaderboard.SetLeaderboardNotAvailablePopupText(jsonData["leaderboard"]["unlockText"].ToString());
                    }
                }


                DebugPrint.print("LeaderboardUnlocked " + GameData.GetPlayerDataInstance().LeaderboardUnlocked.ToString());
                // An unlocked leaderboard on global Google Play or the switched board is fetched
                // with a separate GetLeaderboard command. Otherwise, outside global Google Play,
                // the league board is built straight from this reply's medals, league and
                // leaderboard data.
                if (GameData.GetPlayerDataInstance().LeaderboardUnlocked &&
                    (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName) ||
                     jsonData["leaderboard"]["switchLeaderBoard"].ToString().ToLower().Equals("true")))
                {
                    DebugPrint.print("send leaderboard command");
                    SendWsCommand.GetLeaderboard();
                }
                else
                {
                    if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
                    {
                        _prepareProfileCanvas.SetNewLeaderboardStatus(jsonData["medals"],
                            jsonData["player"]["league"].ToString());
                        LeaderboardAnswer(jsonData);
                    }
                }

                // Flurry properties are always sent. When CanUseFireBase is set, Firebase
                // properties are sent now together with a remote config fetch. Otherwise a
                // deferred action is stored only if none is pending, so the level and offer of the
                // first held reply are kept.
                prepareMainMenu.SendPropertiesToFlurry(levelNumber, jsonData["specialOffer"]);
                if (PrepareMainMenu.CanUseFireBase)
                {
                    DebugPrint.print("getprofile firebase true send properties");
                    prepareMainMenu.SendPropertiesToFirebase(levelNumber, jsonData["specialOffer"]);
                    prepareMainMenu.RemoteConfigFetchData();
                }
                else
                {
                    if (prepareMainMenu.SendPropertiesToFirebaseAction == null)
                    {
                        DebugPrint.print("getprofile firebase FALSE hold properties");
                        prepareMainMenu.SendPropertiesToFirebaseAction = () =>
                        {
                            prepareMainMenu.SendPropertiesToFirebase(levelNumber, jsonData["specialOffer"]);
                        };
                    }
                }

                // Example: server splash version 5 against saved version 4 updates the saved
                // version and clears the cached image for that URL so the new splash is fetched.
                // The splash is requested and its URL saved on every reply, and one SaveJson
                // writes both values.
                BackgammonJsonData data = GameData.GetPlayerDataInstance();
                int getSplashVersion = int.Parse(jsonData["cdn"]["splash"]["version"].ToString());
                string getSplashUrl = jsonData["cdn"]["splash"]["url"].ToString();
                DebugPrint.print("getprofile splashVersion " + getSplashVersion + " splashUrl " + getSplashUrl);
                if (getSplashVersion > data.SplashVersion)
                {
                    DebugPrint.print("getprofile splashVersion " + getSplashVersion + " > backgammonData.SplashVersion " +
                                     data.SplashVersion);
                    data.SplashVersion = getSplashVersion;
                    GameObject.FindGameObjectWithTag("SpriteDownloadController").GetComponent<SpriteDownloadController>()
                        .ClearCacheForSpecificImage(getSplashUrl);
                }

                prepareMainMenu.GetSplashScreen(getSplashUrl);
                data.SplashURL = getSplashUrl;
                GameData.SaveJson(data);

                // The vitrin list, like getAssets below, is skipped on iTunes and under high
                // restriction.
                if (jsonData["newAssets"]["vitrin"].Count > 0 &&
                    !WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName) &&
                    !GPlayEnglishController.GplayRestrictionMode.Equals(GPlayEnglishController.HighRestrictionMode))
                {
                    GetVitrinAnswer(jsonData["newAssets"]["vitrin"]);
                }

                // Only these three market builds ask the server for the last order.
                if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName) ||
                    WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName) ||
                    WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName))
                {
                    SendWsCommand.CheckLastOrder();
                }

                if (jsonData["getAssets"] != null &&
                    !WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName) &&
                    !GPlayEnglishController.GplayRestrictionMode.Equals(GPlayEnglishController.HighRestrictionMode))
                {
                    GetAssetsAnswer(jsonData["getAssets"]);
                }

                // The remaining optional sections are each passed to their own handler when
                // present. getFreeOffers reaches its handler after its offer at index 2 was
                // already read for the email display.
                if (jsonData["getRooms"] != null)
                {
                    GetRoomDataAnswer(jsonData["getRooms"]);
                }

                if (jsonData["getCustomDimensions"] != null)
                {
                    GetCustomDimensionsAnswer(jsonData["getCustomDimensions"]);
                }

                if (jsonData["getFreeOffers"] != null)
                {
                    GetFreeOffersAnswer(jsonData["getFreeOffers"]);
                }

                if (jsonData["getInvitation"] != null)
                {
                    getInvitation(jsonData["getInvitation"]);
                }

                // The support type and link are applied to settings first. The cancel calls run
                // after the spinner and daily coin reminders were scheduled above. A "false" for
                // enableLocalNotification calls CancelAll, and a "false" for
                // enableSpinnerNotification cancels the spinner notifications.
                if (jsonData["support"] != null)
                {
                    prepareMainMenu.SetSupportInSettingFunctionality(jsonData["support"]["type"].ToString(),
                        jsonData["support"]["link"].ToString());

                    if (jsonData["support"]["enableLocalNotification"].ToString().ToLower().Equals("false"))
                    {
                        GameObject.FindGameObjectWithTag("LocalNotification")
                            .GetComponent<Assets.SimpleAndroidNotifications.LocalNotification>().CancelAll();
                    }

                    if (jsonData["support"]["enableSpinnerNotification"].ToString().ToLower().Equals("false"))
                    {
                        GameObject.FindGameObjectWithTag("LocalNotification")
                            .GetComponent<Assets.SimpleAndroidNotifications.LocalNotification>().CancelAllSpinnerNotifs();
                    }
                }

                if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName) && jsonData["adWatch"] != null)
                {
                    GetAdWatch(jsonData["adWatch"]);
                }

                // Global Google Play or a dailyType of oldDaily selects the old daily popup, and
                // any other dailyType enables the new one. Both paths refresh the
                // tamashaeeVideoAdController field and call ShowDailyCoinPopup, so only the static
                // flag differs.
                if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName) ||
                    jsonData["dailyType"].ToString().Equals("oldDaily"))
                {
                    TamashaeeVideoAdController.NewDailyPopupEnabled = false;
                    tamashaeeVideoAdController = GameObject.FindGameObjectWithTag("StepByStepVideoAd")
                        .GetComponent<TamashaeeVideoAdController>();
                    tamashaeeVideoAdController.ShowDailyCoinPopup();
                }
                else
                {
                    TamashaeeVideoAdController.NewDailyPopupEnabled = true;
                    tamashaeeVideoAdController = GameObject.FindGameObjectWithTag("StepByStepVideoAd")
                        .GetComponent<TamashaeeVideoAdController>();
                    tamashaeeVideoAdController.ShowDailyCoinPopup();
                }
                



                // When adService differs from the saved preference, the new value is saved first.
                // SDKs are then started by name: Tapsell alone, Appodeal then Tapsell for either
                // combined name, Appodeal alone, or Adivery alone. An unmatched name is saved but
                // starts nothing.
                if (!jsonData["adService"].Equals(GameData.GetPlayerDataInstance().PreferredAdService))
                {
                    PrepareTapsell prepareTapsell = GameObject.FindGameObjectWithTag("Tapsell")
                        .GetComponent<PrepareTapsell>();
                    var prepareAdMob = prepareTapsell.gameObject.GetComponent<PrepareAdMob>();
                    DebugPrint.print("adService " + jsonData["adService"]);
                    BackgammonJsonData backgammonData = GameData.GetPlayerDataInstance();
                    backgammonData.PreferredAdService = jsonData["adService"].ToString();
                    DebugPrint.print("PreferredAdService getProfile " + backgammonData.PreferredAdService);
                    GameData.SaveJson(backgammonData);
                    if (backgammonData.PreferredAdService.Equals(WebSocketTest.TapsellAdServiceName))
                    {
                        prepareTapsell.InitTapsell();
                    }
                    else if (backgammonData.PreferredAdService.Equals(WebSocketTest.AdMobAppodealTapsellAdServiceName) ||
                             backgammonData.PreferredAdService.Equals(WebSocketTest.TapsellAppodealAdServiceName))
                    {
                        prepareTapsell.InitAppodeal();
                        prepareTapsell.InitTapsell();
                    }
                    else if (backgammonData.PreferredAdService.Equals(WebSocketTest.AppodealAdServiceName))
                    {
                        DebugPrint.print("just appodeal");
                        prepareTapsell.InitAppodeal();
                    }
                    else if (backgammonData.PreferredAdService.Equals(WebSocketTest.AdiveryAdServiceName))
                    {
                        DebugPrint.print("just adivery");
                        prepareTapsell.InitAdivery();
                    }
                }

                // A stored Firebase message queues a notification popup built from its saved
                // title, button text, task, link, description and reward type.
                if (GameData.GetFirebaseMessageDataInstance() != null)
                {
                    FirebaseMessageData firebaseMessageData = GameData.GetFirebaseMessageDataInstance();
                    popupsOrderController.AddPopup(
                        PopupsOrderController.PopupForOrderName.FirebaseNotification, () =>
                        {
                            prepareMainMenu.SetNotificationPopupUI(
                                firebaseMessageData.Title,
                                firebaseMessageData.ButtonText,
                                firebaseMessageData.Task,
                                firebaseMessageData.Link,
                                firebaseMessageData.Description,
                                firebaseMessageData.RewardType);
                        });
                }

                // The popups queued during this reply are shown from here, and the tooltips after
                // them.
                popupsOrderController.ShowPopup();
                tooltipsOrderController.ShowTooltip();
            }
            else if (isGameScene)
            {
                // In the game scene the start-game component is looked up once and then reused
                // from the field.
                if (prepareStartGame == null)
                {
                    prepareStartGame = GameObject.FindGameObjectWithTag("StartGame")
                        .GetComponent<PrepareStartGame>();
                }

                int coinNumber = int.Parse(jsonData["player"]["coin"].ToString());
                prepareStartGame.UpdateUserCoinAfterInGamePurchase(coinNumber);


                // Linear search for the current room in PrepareMainMenu._roomId; -1 means not
                // found and skips the coin pack update. The index found is used directly in
                // getRooms.rooms, so both lists must share one order: RoomId at _roomId[2] reads
                // rooms[2].agmCoinPack.
                int roomIndex = -1;
                for (int i = 0; i < PrepareMainMenu._roomId.Length; i++)
                {
                    if (PrepareMainMenu._roomId[i] == PlayRandom.RoomId)
                    {
                        roomIndex = i;
                        break;
                    }
                }

                DebugPrint.print("GetProfileAnswer roomId : " + PlayRandom.RoomId + " index " + roomIndex);
                if (roomIndex != -1)
                {
                    string agmCoinPackKey = jsonData["getRooms"]["rooms"][roomIndex]["agmCoinPack"].ToString();
                    prepareStartGame.SetInGameCoinShopPopupData(agmCoinPackKey);
                }
            }

            // The spinner flag is synced for every scene, and the saved data is written only when
            // it changes. bool.Parse accepts True or False in any letter case. An unreadable value
            // is reported in release builds and otherwise skipped.
            try
            {
                bool isSpinnerEnable = bool.Parse(jsonData["enableSpinner"].ToString());
                BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();
                if (backgammonJsonData.isSpinnerEnable != isSpinnerEnable)
                {
                    backgammonJsonData.isSpinnerEnable = isSpinnerEnable;
                    GameData.SaveJson(backgammonJsonData);
                }

                if (!isSpinnerEnable)
                {
                    GameObject.FindGameObjectWithTag("LocalNotification")
                        .GetComponent<Assets.SimpleAndroidNotifications.LocalNotification>().CancelAllSpinnerNotifs();
                }
            }
            catch (Exception e)
            {
                if (WebSocketTest.IsRelease)
                {
                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical,
                        "GetProfile :  enableSpinner is Not in getProfile !  2242 " + e.ToString());
                }
            }

            // The special offer block runs for every scene, but only when specialOffer.result is
            // true.
            if (jsonData["specialOffer"]["result"].ToString().ToLower().Equals("true"))
            {
                SpecialPackModel specialPackModel = SpecialOfferController.GetSpecialOfferModelDataInstance();

                int remainedTime = 0;
                // A non-integer remainedTime is reported in release builds and leaves remainedTime
                // at 0. That sends the flow into the no-time-left branch below.
                if (!int.TryParse(jsonData["specialOffer"]["remainedTime"].ToString(), out remainedTime))
                {
                    if (WebSocketTest.IsRelease)
                    {
                        GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical,
                            "GetProfile : specialOffer.remainedTime is NOT an Integer 2001 ");
                        Flurry.OnError("GetProfile : ",
                            "specialOffer.remainedTime is NOT an Integer 2001 ", "RecieveWsCommand");
                    }
                }

                // Whether the current offer is enabled is read from offersStates, keyed by the
                // lastOffer name when the server sends one and by the saved model's
                // CurrentOfferName otherwise. With neither, it stays "false".
                string lastOfferCurrentIsEnabled = "false";
                DebugPrint.print("last offer  :: " + (jsonData["specialOffer"]["lastOffer"] == null ||
                                 jsonData["specialOffer"]["lastOffer"].ToString().ToLower().Equals("null")));
                if (jsonData["specialOffer"]["lastOffer"] != null &&
                    !jsonData["specialOffer"]["lastOffer"].ToString().ToLower().Equals("null"))
                {
                    lastOfferCurrentIsEnabled = jsonData["specialOffer"]["offersStates"][
                        jsonData["specialOffer"]["lastOffer"]["currentOfferName"].ToString()].ToString().ToLower();
                    DebugPrint.print("specialoffer1 setting isCurrentSpecialOfferEnabled " +
                                     lastOfferCurrentIsEnabled);
                }
                else
                {
                    if (specialPackModel != null)
                    {
                        lastOfferCurrentIsEnabled = jsonData["specialOffer"]["offersStates"][
                            specialPackModel.CurrentOfferName].ToString().ToLower();
                    }
                }

                if (lastOfferCurrentIsEnabled.Equals("true"))
                {
                    // Offer with time left. For a bundle offer, bundleIds is split on underscores,
                    // so "a_b" becomes two ids. A new model is saved when none exists or its
                    // OfferId differs from the server's offerId.
                    if (remainedTime != 0)
                    {
                        DebugPrint.print("specialoffer1 remainedTime != 0");
                        if (jsonData["specialOffer"]["lastOffer"] != null)
                        {
                            JsonData jsonDataTmp = jsonData["specialOffer"]["lastOffer"];
                            string[] bundleId = null;
                            string bundle = jsonDataTmp["bundleIds"].ToString();
                            if (jsonDataTmp["offerType"].ToString().Equals("bundle") && bundle != null)
                            {
                                bundleId = bundle.Split('_');
                            }

                            if (specialPackModel == null || specialPackModel.OfferId == null ||
                                !specialPackModel.OfferId.Equals(jsonDataTmp["offerId"].ToString()))
                            {
                                SpecialOfferController.SaveSpecialOfferDataJson(new SpecialPackModel(
                                    jsonDataTmp["offerId"].ToString(),
                                    jsonDataTmp["currentOfferName"].ToString(),
                                    jsonDataTmp["productName"].ToString(),
                                    jsonDataTmp["showTime"].ToString(),
                                    jsonDataTmp["initPrice"].ToString(),
                                    jsonDataTmp["currentPrice"].ToString(),
                                    jsonDataTmp["discountPercent"].ToString(),
                                    jsonDataTmp["timeRemained"].ToString(),
                                    jsonDataTmp["offerType"].ToString(),
                                    jsonDataTmp["coinValue"].ToString(),
                                    jsonDataTmp["bundleText"] == null
                                        ? null
                                        : jsonDataTmp["bundleText"].ToString(),
                                    jsonDataTmp["bundleType"] == null
                                        ? null
                                        : jsonDataTmp["bundleType"].ToString(),
                                    bundleId,
                                    jsonDataTmp["sureToCloseOffer"].ToString(),
                                    jsonDataTmp["assetIndex"].ToString(),
                                    jsonDataTmp["notifEnabled"].ToString(),
                                    jsonDataTmp["boxLabelText"].ToString()));
                                specialPackModel = SpecialOfferController.GetSpecialOfferModelDataInstance();
                            }

                            // data1 is read again from storage, so Started is set on the saved
                            // copy, including a model saved just above.
                            if (specialPackModel != null && !specialPackModel.Started)
                            {
                                SpecialPackModel data1 = SpecialOfferController.GetSpecialOfferModelDataInstance();
                                data1.Started = true;
                                SpecialOfferController.SaveSpecialOfferDataJson(data1);
                            }

                            DebugPrint.print("specialoffer1 lastOffer != null " +
                                             jsonData["specialOffer"]["lastOffer"]["currentOfferName"] + " " +
                                             jsonData["specialOffer"]["lastOffer"]["offerType"] + " " +
                                             jsonData["specialOffer"]["lastOffer"]["assetIndex"]);
                            // specialAssets is indexed by offer name, offer type and assetIndex.
                            // Element 0 is passed as the first argument and element 1 is parsed as
                            // the uint version, with true and remainedTime in between. This branch
                            // does not call DisableCurrentScenesLoading itself.
                            GameObject.FindGameObjectWithTag("AssetBundle").GetComponent<AssetBundle>()
                                .GetSpecialOfferAssetBundle(
                                    jsonData["specialOffer"]["specialAssets"][
                                            jsonData["specialOffer"]["lastOffer"]["currentOfferName"].ToString()][
                                            jsonData["specialOffer"]["lastOffer"]["offerType"].ToString()][
                                            int.Parse(jsonData["specialOffer"]["lastOffer"]["assetIndex"].ToString())][0]
                                        .ToString(),
                                    true,
                                    remainedTime,
                                    uint.Parse(jsonData["specialOffer"]["specialAssets"][
                                            jsonData["specialOffer"]["lastOffer"]["currentOfferName"].ToString()][
                                            jsonData["specialOffer"]["lastOffer"]["offerType"].ToString()][
                                            int.Parse(jsonData["specialOffer"]["lastOffer"]["assetIndex"].ToString())][1]
                                        .ToString()));
                        }
                    }
                    else
                    {
                        // No time left. A saved offer that has started, or whose OfferId equals
                        // lastEndedOfferId, is cleared and all offers are hidden. Otherwise its
                        // asset bundle is requested with false and remainedTime, and
                        // CheckForShowSpecialOfferEvent(false) runs.
                        if (specialPackModel != null)
                        {
                            SpecialOfferController specialOfferController =
                                GameObject.FindGameObjectWithTag("SpecialOfferController").GetComponent<SpecialOfferController>();
                            try
                            {
                                if (specialPackModel.Started || jsonData["specialOffer"]
                                    ["lastEndedOfferId"].ToString().Equals(specialPackModel.OfferId))
                                {
                                    DebugPrint.print("DropSpecialOfferDataJson specialoffer");
                                    SpecialOfferController.ClearSpecialOfferDataJson();
                                    specialOfferController.HideAllSpecialOffers();
                                }
                                else
                                {
                                    GameObject.FindGameObjectWithTag("AssetBundle").GetComponent<AssetBundle>()
                                        .GetSpecialOfferAssetBundle(
                                            jsonData["specialOffer"]["specialAssets"][
                                                specialPackModel.CurrentOfferName][
                                                specialPackModel.OfferType][
                                                int.Parse(specialPackModel.AssetIndex)][0].ToString(),
                                            false,
                                            remainedTime,
                                            uint.Parse(jsonData["specialOffer"]["specialAssets"][
                                                    specialPackModel.CurrentOfferName][
                                                        specialPackModel.OfferType][
                                                        int.Parse(specialPackModel.AssetIndex)][1]
                                                    .ToString()));

                                    specialOfferController.CheckForShowSpecialOfferEvent(false);
                                }
                            }
                            catch (KeyNotFoundException e)
                            {
                                // A key missing from specialAssets or from the reply is reported
                                // in release builds and always written to the Unity log.
                                if (WebSocketTest.IsRelease)
                                {
                                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical,
                                        "GetProfile : key does not exist in jsonData 2045 " + e.ToString());
                                    Flurry.OnError("GetProfile : ",
                                        "key does not exist in jsonData 2045 " + e.ToString(), "RecieveWsCommand");
                                }

                                Debug.Log("GetProfile key does not exist in jsonData 2045 + " + e.ToString());

                            }
                            // Every path without time left ends by calling
                            // DisableCurrentScenesLoading on the reconnect object, including after
                            // a caught KeyNotFoundException.
                            GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>()
                                .DisableCurrentScenesLoading();
                        }
                        else
                        {
                            GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>()
                                .DisableCurrentScenesLoading();
                        }
                    }
                }
                else
                {
                    GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>()
                        .DisableCurrentScenesLoading();
                }
            }
            else
            {
                // A false specialOffer.result also ends scene loading through the reconnect
                // object.
                GameObject.Find("ReconnectGameObject").GetComponent<ReconnectWebSocket>().DisableCurrentScenesLoading();
            }
        }
        else
        {
            // A failed reply calls LoginInGame only when errorMessage matches "No player found".
            // An exception while reading it is reported in release builds and printed; nothing
            // else is attempted here.
            try
            {
                if (jsonData["errorMessage"].Equals("No player found"))
                {
                    DebugPrint.print("No player found try to login from LoginInGame()");
                    GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().LoginInGame();
                }
            }
            catch (Exception e)
            {
                DebugPrint.print("errorMessage does not exist in answer GetProfileAnswer");
                if (WebSocketTest.IsRelease)
                {
                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical,
                        "Dispatcher : errorMessage does not exist in answer GetProfileAnswer");
                    Flurry.OnError("Dispatcher : ",
                        "errorMessage does not exist in answer GetProfileAnswer", "RecieveWsCommand");
                }
            }
        }
    }
}
