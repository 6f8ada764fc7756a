/*
 * Records user interactions as analytics events and sends each one to up to three services:
 * GameAnalytics as a design event, Firebase Analytics, and Flurry. Every public method sends its
 * GameAnalytics event first, with no flag check. Firebase calls happen only when both
 * PrepareMainMenu.CanUseFireBase and WebSocketTest.IsRelease are true, and Flurry calls are
 * reached only when WebSocketTest.IsRelease is true. One interaction is spelled differently per
 * service: colon-separated GameAnalytics ids, Firebase names with underscores in place of the
 * colons, and for many groups a shared Flurry event name with a single "step" parameter. Static
 * flags on other classes choose between old and new event ids at call time. The methods read no
 * instance state and keep none between calls.
 */
using GameAnalyticsSDK;
using Firebase.Analytics;
using FlurrySDK;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour, so instances exist only when the component is attached to a GameObject. No
/// method reads an instance field, so any instance sends the same events.
/// </summary>
public class AnalyticEvents : MonoBehaviour
{
  /// <summary>
  /// Static and neither const nor readonly, so any code can reassign it and all readers see the new
  /// value. No method in this class reads it.
  /// </summary>
  public static string GameCurrency = "Coin";

  public void CoinShopTapCountGAEvent()
  {
    // Called before any flag is checked, so GameAnalytics gets this event even when IsRelease is
    // false. Only the Firebase and Flurry calls below are gated.
    GameAnalytics.NewDesignEvent("coinShopTapCount");
    // Firebase needs both flags. With IsRelease true and CanUseFireBase false, this call is
    // skipped, but the Flurry call below still runs.
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("coinShopTapCount");
    // Gated on IsRelease alone, so Flurry's delivery does not depend on the Firebase flag.
    if (WebSocketTest.IsRelease)
      Flurry.LogEvent("coinShopTapCount");
  }

  /// <summary>
  /// Same three-service pattern as the tap counter above; only the event id differs.
  /// </summary>
  public void EnterCoinShopCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("enterCoinShopCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("enterCoinShopCount");
    if (WebSocketTest.IsRelease)
      Flurry.LogEvent("enterCoinShopCount");
  }

  /// <summary>
  /// The id is spelled "coinshop" in lower case, unlike "coinShop" in the two methods above, so the
  /// services store it as a separate event name.
  /// </summary>
  public void CoinShopInProfileTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("coinshopInProfileTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("coinshopInProfileTapCount");
    if (WebSocketTest.IsRelease)
      Flurry.LogEvent("coinshopInProfileTapCount");
  }

  public void ProfileIconTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("profileIconTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("profileIconTapCount");
    if (WebSocketTest.IsRelease)
      Flurry.LogEvent("profileIconTapCount");
  }

  /// <summary>
  /// With the flag false, GameAnalytics gets "dailycoin:clicked", Firebase gets "dailyCoin_clicked"
  /// and Flurry gets event "dailycoin" with step "clicked". With the flag true and IsRelease true,
  /// GameAnalytics gets "dailycoin:new:clicked", Flurry gets step "new:clicked", and Firebase gets
  /// nothing.
  /// </summary>
  public void DailyCoinTapCountGAEvent()
  {
    // The static flag is read on every call, so a change to it takes effect on the next tap. When
    // it is false, the original dailycoin ids go to all enabled services. When it is true, a "new"
    // level is added and Firebase is skipped.
    if (!TamashaeeVideoAdController.NewDailyPopupEnabled)
    {
      // GameAnalytics splits design event ids at the colons into hierarchy levels, so this id is
      // filed under dailycoin with the sub-level clicked.
      GameAnalytics.NewDesignEvent("dailycoin:clicked");
      if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        FirebaseAnalytics.LogEvent("dailyCoin_clicked");
      if (WebSocketTest.IsRelease)
      {
        // All daily coin steps share the single Flurry event name "dailycoin" and differ only in
        // the step value. A new dictionary is built on every call.
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("step", "clicked");
        Flurry.LogEvent("dailycoin", dictionary);
      }
    }
    else
    {
      // Sent before the release check, so GameAnalytics gets this id even when the return below
      // skips Flurry.
      GameAnalytics.NewDesignEvent("dailycoin:new:clicked");
      // The early return only skips the Flurry call that follows. The result matches the if-block
      // form used in the other branch.
      if (!WebSocketTest.IsRelease)
        return;
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      dictionary.Add("step", "new:clicked");
      Flurry.LogEvent("dailycoin", dictionary);
    }
  }

  /// <summary>
  /// Has no old-popup branch. It sends the "new:rewarded" step whatever NewDailyPopupEnabled holds,
  /// and it never calls Firebase.
  /// </summary>
  public void NewDailyCoinNormalClaimTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("dailycoin:new:rewarded");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "new:rewarded");
    Flurry.LogEvent("dailycoin", dictionary);
  }

  public void DailyCoinClosePopupGAEvent()
  {
    // The same method gives different ids depending on the flag: the old branch records this
    // action as "firstRewarded", the new branch as "new:closed".
    if (!TamashaeeVideoAdController.NewDailyPopupEnabled)
    {
      GameAnalytics.NewDesignEvent("dailycoin:firstRewarded");
      if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        FirebaseAnalytics.LogEvent("dailycoin_firstRewarded");
      if (WebSocketTest.IsRelease)
      {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("step", "firstRewarded");
        Flurry.LogEvent("dailycoin", dictionary);
      }
    }
    else
    {
      // The new branch, like the other new-popup branches, sends nothing to Firebase.
      GameAnalytics.NewDesignEvent("dailycoin:new:closed");
      if (!WebSocketTest.IsRelease)
        return;
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      dictionary.Add("step", "new:closed");
      Flurry.LogEvent("dailycoin", dictionary);
    }
  }

  /// <summary>
  /// Splits on the same flag as the other daily coin methods. The old branch fills all three
  /// services, and the new branch fills only GameAnalytics and Flurry.
  /// </summary>
  public void DailyCoinVideoAdGAEvent()
  {
    if (!TamashaeeVideoAdController.NewDailyPopupEnabled)
    {
      GameAnalytics.NewDesignEvent("dailycoin:videoAd:clicked");
      if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        FirebaseAnalytics.LogEvent("dailycoin_videoAd_clicked");
      if (WebSocketTest.IsRelease)
      {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        dictionary.Add("step", "videoAd:clicked");
        Flurry.LogEvent("dailycoin", dictionary);
      }
    }
    else
    {
      // Example: with the flag true and IsRelease true, GameAnalytics gets
      // "dailycoin:new:videoAd:clicked" and Flurry gets event "dailycoin" with step
      // "new:videoAd:clicked".
      GameAnalytics.NewDesignEvent("dailycoin:new:videoAd:clicked");
      if (!WebSocketTest.IsRelease)
        return;
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      dictionary.Add("step", "new:videoAd:clicked");
      Flurry.LogEvent("dailycoin", dictionary);
    }
  }

  /// <summary>
  /// Uses the negated check with an early return. It behaves the same as the if-block form in the
  /// first methods, because Flurry is the last call.
  /// </summary>
  public void FreeCoinTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("freeCoinTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("freeCoinTapCount");
    // Returning here skips only Flurry. The GameAnalytics and Firebase calls above have already
    // run.
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("freeCoinTapCount");
  }

  /// <summary>
  /// Chooses between a flat counter id and a VideoAd-grouped id, based on the player data's task
  /// bar flag.
  /// </summary>
  public void VideoAdTapCountGAEvent()
  {
    // Fetches the player data instance on each call, so a changed IsNewTaskBarEnabled applies to
    // the next tap. GetPlayerDataInstance must return a non-null object, because its member is
    // read directly.
    if (!GameData.GetPlayerDataInstance().IsNewTaskBarEnabled)
    {
      GameAnalytics.NewDesignEvent("videoAdTapCount");
      if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        FirebaseAnalytics.LogEvent("videoAdTapCount");
      if (!WebSocketTest.IsRelease)
        return;
      Flurry.LogEvent("videoAdTapCount");
    }
    else
    {
      // In the task bar variant, the tap is filed under the VideoAd Flurry event with step
      // shopClicked. TamashaeeButtonTapCountGAEvent and TamashaeeCloseButtonTapCountGAEvent use
      // the same event name with other steps. No Firebase call is made in this branch.
      GameAnalytics.NewDesignEvent("VideoAd:shopClicked");
      if (!WebSocketTest.IsRelease)
        return;
      Dictionary<string, string> dictionary = new Dictionary<string, string>();
      dictionary.Add("step", "shopClicked");
      Flurry.LogEvent("VideoAd", dictionary);
    }
  }

  /// <summary>
  /// Which event is sent depends on the current market, not on anything the caller passes.
  /// </summary>
  public void TelegramInFreeCoinTapCountGAEvent()
  {
    // string.Equals compares ordinally and case-sensitively, and CurrentMarketName must be
    // non-null because Equals is called on it. If the market differs from the global Google Play
    // name, the Telegram event goes to all enabled services. If it matches, only a Facebook
    // GameAnalytics event is sent, with no Firebase or Flurry call.
    if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
    {
      GameAnalytics.NewDesignEvent("TelegramInFreeCoinTapCount");
      if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        FirebaseAnalytics.LogEvent("TelegramInFreeCoinTapCount");
      if (!WebSocketTest.IsRelease)
        return;
      Flurry.LogEvent("TelegramInFreeCoinTapCount");
    }
    else
      GameAnalytics.NewDesignEvent("FacebookInFreeCoinTapCount");
  }

  /// <summary>
  /// Has no market check, unlike the Telegram method above, so the Instagram event is sent on every
  /// market.
  /// </summary>
  public void InstagramInFreeCoinTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("InstagramInFreeCoinTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("InstagramInFreeCoinTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("InstagramInFreeCoinTapCount");
  }

  /// <summary>
  /// Both spinner methods share the Flurry event "spinner" and put everything after that prefix
  /// into the step.
  /// </summary>
  public void Spinner2xPopupCloseTapCountGAEvent()
  {
    // Example: this id becomes Flurry event "spinner" with step "2ndPopup:closedPopup", and
    // Firebase gets "spinner_2ndPopup_closedPopup".
    GameAnalytics.NewDesignEvent("spinner:2ndPopup:closedPopup");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("spinner_2ndPopup_closedPopup");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "2ndPopup:closedPopup");
    Flurry.LogEvent("spinner", dictionary);
  }

  public void Spinner2xPopupTapOnVideoAdButtonCountGAEvent()
  {
    // Four levels deep in GameAnalytics. Flurry keeps the first as the event name and the
    // remaining three as the step.
    GameAnalytics.NewDesignEvent("spinner:2ndPopup:videoAd:clicked");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("spinner_2ndPopup_videoAd_clicked");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "2ndPopup:videoAd:clicked");
    Flurry.LogEvent("spinner", dictionary);
  }

  /// <summary>
  /// Plain counter: the same id is used for all three services, with no parameters.
  /// </summary>
  public void WelcomeButtonTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("welcomeButtonTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("welcomeButtonTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("welcomeButtonTapCount");
  }

  public void TutorialPopupShowGAEvent()
  {
    GameAnalytics.NewDesignEvent("tutorialPopupShow");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("tutorialPopupShow");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("tutorialPopupShow");
  }

  public void LeaderboardShareToFriendTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("leaderboardShareToFriend");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("leaderboardShareToFriend");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("leaderboardShareToFriend");
  }

  /// <summary>
  /// The Flurry event is "Login" with step "Welcome:clicked", so the login sources can be told
  /// apart only by the step value.
  /// </summary>
  public void LoginInWelcomeTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("Login:Welcome:clicked");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("Login_Welcome_clicked");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "Welcome:clicked");
    Flurry.LogEvent("Login", dictionary);
  }

  /// <summary>
  /// Unlike the Welcome login method above, this one never calls Firebase. Flurry gets event Login
  /// with step Profile:clicked.
  /// </summary>
  public void LoginInProfileTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("Login:Profile:clicked");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "Profile:clicked");
    Flurry.LogEvent("Login", dictionary);
  }

  /// <summary>
  /// Uses the same step value as the profile login, so only the Flurry event name ("Register"
  /// versus "Login") separates the two taps. Firebase is not called.
  /// </summary>
  public void RegisterInProfileTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("Register:Profile:clicked");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "Profile:clicked");
    Flurry.LogEvent("Register", dictionary);
  }

  /// <summary>
  /// Plain three-service counter. The id is the same string for every service.
  /// </summary>
  public void ReconnectInternetPopupTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("reconnectInternetPopupTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("reconnectInternetPopupTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("reconnectInternetPopupTapCount");
  }

  public void SettingInGameTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("settingInGameTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("settingInGameTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("settingInGameTapCount");
  }

  /// <summary>
  /// Firebase gets the underscore form, but Flurry below gets the colon form with no step
  /// parameter.
  /// </summary>
  public void RatingCommentPopupYes()
  {
    GameAnalytics.NewDesignEvent("Rating:CommentPopup:Yes");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("Rating_CommentPopup_Yes");
    if (!WebSocketTest.IsRelease)
      return;
    // Flurry receives the full colon id as its event name, unlike the grouped step style used for
    // dailycoin or inviteFriend.
    Flurry.LogEvent("Rating:CommentPopup:Yes");
  }

  public void RatingSupportPopupYes()
  {
    GameAnalytics.NewDesignEvent("Rating:Support:Yes");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("Rating_Support_Yes");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("Rating:Support:Yes");
  }

  /// <summary>
  /// The GameAnalytics id is "agm:returnMain:clicked", and Firebase gets "agm_returnMain_clicked".
  /// </summary>
  public void AfterGameMenuCloseCount()
  {
    GameAnalytics.NewDesignEvent("agm:returnMain:clicked");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("agm_returnMain_clicked");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "clicked");
    // Only the last level, "clicked", goes into the step. The Flurry event name keeps
    // "agm:returnMain", a different split from the spinner and levelup groups.
    Flurry.LogEvent("agm:returnMain", dictionary);
  }

  /// <summary>
  /// The event name is built at call time by appending sectionName to "beforeShopScene_". For
  /// example, "coins" gives "beforeShopScene_coins", and the same string is used for all three
  /// services. A null sectionName adds nothing to the prefix. Each distinct section value creates
  /// its own event name.
  /// </summary>
  public void BeforeShopScene(string sectionName)
  {
    GameAnalytics.NewDesignEvent("beforeShopScene_" + sectionName);
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("beforeShopScene_" + sectionName);
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("beforeShopScene_" + sectionName);
  }

  /// <summary>
  /// Plain counter. The "agm" prefix is shared with the purchase counter below.
  /// </summary>
  public void CloseInGameShopPopup()
  {
    GameAnalytics.NewDesignEvent("agmCoinPackClose");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("agmCoinPackClose");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("agmCoinPackClose");
  }

  /// <summary>
  /// Plain counter that pairs with CloseInGameShopPopup under the same prefix.
  /// </summary>
  public void HitPurchaseInInGameCoinShopPopup()
  {
    GameAnalytics.NewDesignEvent("agmCoinPackBuy");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("agmCoinPackBuy");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("agmCoinPackBuy");
  }

  /// <summary>
  /// The skip and learn counters below are separate flat events rather than steps of one grouped
  /// event.
  /// </summary>
  public void TutorialPopUpSkipTapCount()
  {
    GameAnalytics.NewDesignEvent("tutorialPopUpSkipTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("tutorialPopUpSkipTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("tutorialPopUpSkipTapCount");
  }

  public void TutorialPopUpLearnTapCount()
  {
    GameAnalytics.NewDesignEvent("tutorialPopUpLearnTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("tutorialPopUpLearnTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("tutorialPopUpLearnTapCount");
  }

  public void AvatarShopOpenedFromProfileTapCount()
  {
    GameAnalytics.NewDesignEvent("avatarShopOpenedFromProfile");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("avatarShopOpenedFromProfile");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("avatarShopOpenedFromProfile");
  }

  public void AvatarShopTabOpenedCount()
  {
    GameAnalytics.NewDesignEvent("avatarShopTabOpened");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("avatarShopTabOpened");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("avatarShopTabOpened");
  }

  /// <summary>
  /// The ids are filed under the chat group, and Flurry gets the full colon id as its event name.
  /// </summary>
  public void StickerShopTabOpenedCount()
  {
    GameAnalytics.NewDesignEvent("chat:chatShop:opened");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("chat_chatShop_opened");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("chat:chatShop:opened");
  }

  /// <summary>
  /// Spelled "SettingInMainTap" in every service, distinct from settingInGameTapCount above.
  /// </summary>
  public void SettingInMainTapCount()
  {
    GameAnalytics.NewDesignEvent("SettingInMainTap");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("SettingInMainTap");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("SettingInMainTap");
  }

  /// <summary>
  /// Uses the Rating group ids, with Flurry getting the colon form and no parameters, as in the two
  /// Rating methods above.
  /// </summary>
  public void RatingCloseTapCount()
  {
    GameAnalytics.NewDesignEvent("Rating:Close");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("Rating_Close");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("Rating:Close");
  }

  /// <summary>
  /// The menu name becomes a prefix of one event name shared by all three services.
  /// </summary>
  public void MenuBackButtonTapCount(string menuName)
  {
    // Example: "Shop" yields "ShopMenuBackButtonTapCount". Each distinct menuName therefore
    // creates a separate event id rather than a parameter value.
    GameAnalytics.NewDesignEvent(menuName + "MenuBackButtonTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent(menuName + "MenuBackButtonTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent(menuName + "MenuBackButtonTapCount");
  }

  public void EditUserNameTapCount()
  {
    GameAnalytics.NewDesignEvent("editUserNameTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("editUserNameTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("editUserNameTapCount");
  }

  /// <summary>
  /// The Yes, No and Show counters for the board screen exit popup are three flat events with no
  /// shared Flurry grouping.
  /// </summary>
  public void ExitBoardscreenPopupYesTapCount()
  {
    GameAnalytics.NewDesignEvent("exitBoardscreenPopupYesTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("exitBoardscreenPopupYesTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("exitBoardscreenPopupYesTapCount");
  }

  public void ExitBoardscreenPopupNoTapCount()
  {
    GameAnalytics.NewDesignEvent("exitBoardscreenPopupNoTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("exitBoardscreenPopupNoTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("exitBoardscreenPopupNoTapCount");
  }

  /// <summary>
  /// This id uses "BoardScreen" with a capital S, while the Yes and No ids above use "Boardscreen",
  /// so the names do not share a common prefix.
  /// </summary>
  public void ExitBoardScreenPopupShowCount()
  {
    GameAnalytics.NewDesignEvent("exitBoardScreenPopupShowCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("exitBoardScreenPopupShowCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("exitBoardScreenPopupShowCount");
  }

  /// <summary>
  /// The main screen exit counters differ from their method names, because the ids include "Popup"
  /// in every service.
  /// </summary>
  public void ExitMainscreenYesTapCount()
  {
    GameAnalytics.NewDesignEvent("exitMainscreenPopupYesTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("exitMainscreenPopupYesTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("exitMainscreenPopupYesTapCount");
  }

  public void ExitMainscreenNoTapCount()
  {
    GameAnalytics.NewDesignEvent("exitMainscreenPopupNoTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("exitMainscreenPopupNoTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("exitMainscreenPopupNoTapCount");
  }

  /// <summary>
  /// Flurry gets event "levelup" with step "videoAd:clicked", the same grouping that
  /// LevelUpClosePopupTapCount uses with step "closed".
  /// </summary>
  public void LevelUpVideoAdButtonTapCount()
  {
    GameAnalytics.NewDesignEvent("levelup:videoAd:clicked");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("levelup_videoAd_clicked");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "videoAd:clicked");
    Flurry.LogEvent("levelup", dictionary);
  }

  public void LevelUpClosePopupTapCount()
  {
    GameAnalytics.NewDesignEvent("levelup:closed");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("levelup_closed");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "closed");
    Flurry.LogEvent("levelup", dictionary);
  }

  /// <summary>
  /// Flurry gets the colon id as its event name, the same as the chat shop method above.
  /// </summary>
  public void InGameChatPopupOpenedCount()
  {
    GameAnalytics.NewDesignEvent("chat:inGame:opened");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("chat_inGame_opened");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("chat:inGame:opened");
  }

  /// <summary>
  /// All the inviteFriend methods share the Flurry event "inviteFriend" and differ only in step, so
  /// their counts can be compared within that one event.
  /// </summary>
  public void InviteFriendOpenSharePopup()
  {
    GameAnalytics.NewDesignEvent("inviteFriend:socialList:opened");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("inviteFriend_socialList_opened");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "socialList:opened");
    Flurry.LogEvent("inviteFriend", dictionary);
  }

  /// <summary>
  /// Closing the social list maps to step "socialList:close", the counterpart of
  /// "socialList:opened" above.
  /// </summary>
  public void InviteFriendShareInviteCodePopupExitButtonTapCount()
  {
    GameAnalytics.NewDesignEvent("inviteFriend:socialList:close");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("inviteFriend_socialList_close");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "socialList:close");
    Flurry.LogEvent("inviteFriend", dictionary);
  }

  /// <summary>
  /// Opening the invite code entry is recorded as step "enterInviteCode:opened".
  /// </summary>
  public void InviteFriendEnterCodeButtonTapCount()
  {
    GameAnalytics.NewDesignEvent("inviteFriend:enterInviteCode:opened");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("inviteFriend_enterInviteCode_opened");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "enterInviteCode:opened");
    Flurry.LogEvent("inviteFriend", dictionary);
  }

  /// <summary>
  /// The step "enterInviteCode:rewardPopup:claim" keeps three levels after the group name.
  /// </summary>
  public void InviteFriendRewardPopupClaimButtonTapCount()
  {
    GameAnalytics.NewDesignEvent("inviteFriend:enterInviteCode:rewardPopup:claim");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("inviteFriend_enterInviteCode_rewardPopup_claim");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "enterInviteCode:rewardPopup:claim");
    Flurry.LogEvent("inviteFriend", dictionary);
  }

  /// <summary>
  /// The counterpart close step for the invite code popup is "enterInviteCode:close".
  /// </summary>
  public void InviteFriendEnterInviteCodePopupCloseTapCount()
  {
    GameAnalytics.NewDesignEvent("inviteFriend:enterInviteCode:close");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("inviteFriend_enterInviteCode_close");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "enterInviteCode:close");
    Flurry.LogEvent("inviteFriend", dictionary);
  }

  /// <summary>
  /// Filed under a congratulationsPopup level, and the step keeps both remaining levels.
  /// </summary>
  public void InviteFriendReturnToInviteButtonTapCount()
  {
    GameAnalytics.NewDesignEvent("inviteFriend:congratulationsPopup:returnToInviteFriend");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("inviteFriend_congratulationsPopup_returnToInviteFriend");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "congratulationsPopup:returnToInviteFriend");
    Flurry.LogEvent("inviteFriend", dictionary);
  }

  /// <summary>
  /// Top-level open of the invite feature. Its step is just "opened".
  /// </summary>
  public void InviteFriendButtonTapCount()
  {
    GameAnalytics.NewDesignEvent("inviteFriend:opened");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("inviteFriend_opened");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "opened");
    Flurry.LogEvent("inviteFriend", dictionary);
  }

  /// <summary>
  /// Sends only to GameAnalytics, with no flag checks, so the result is the same whatever IsRelease
  /// and CanUseFireBase hold.
  /// </summary>
  public void GoogleRatingPopupTapYesCount()
  {
    GameAnalytics.NewDesignEvent("GooglePlayRating:CommentPopup:Yes");
  }

  /// <summary>
  /// Counterpart of the Yes tap, and likewise sent only to GameAnalytics.
  /// </summary>
  public void GoogleRatingPopupTapNoCount()
  {
    GameAnalytics.NewDesignEvent("GooglePlayRating:CommentPopup:No");
  }

  /// <summary>
  /// Shares the Register Flurry event with RegisterInProfileTapCountGAEvent, and the step
  /// "SaveGamePopup:clicked" tells the two apart. Unlike that method, this one also logs to
  /// Firebase.
  /// </summary>
  public void TapLegacyRegisterInRegisterPopupGAEvent()
  {
    GameAnalytics.NewDesignEvent("Register:SaveGamePopup:clicked");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("Register_SaveGamePopup_clicked");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "SaveGamePopup:clicked");
    Flurry.LogEvent("Register", dictionary);
  }

  /// <summary>
  /// The GPGAccount methods share one Flurry event. The step names the screen the tap came from:
  /// SaveGamePopup, Profile or Welcome.
  /// </summary>
  public void TapGPGInRegisterPopupGAEvent()
  {
    GameAnalytics.NewDesignEvent("GPGAccount:SaveGamePopup:clicked");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("GPGAccount_SaveGamePopup_clicked");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "SaveGamePopup:clicked");
    Flurry.LogEvent("GPGAccount", dictionary);
  }

  /// <summary>
  /// Its step "Profile:clicked" equals the step of the Login and Register profile taps, so only the
  /// event name "GPGAccount" separates them.
  /// </summary>
  public void TapGPGInAccountInformationPopupGAEvent()
  {
    GameAnalytics.NewDesignEvent("GPGAccount:Profile:clicked");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("GPGAccount_Profile_clicked");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "Profile:clicked");
    Flurry.LogEvent("GPGAccount", dictionary);
  }

  /// <summary>
  /// Same step value as LoginInWelcomeTapCountGAEvent, under the GPGAccount event instead of Login.
  /// </summary>
  public void TapGPGInWelcomeGAEvent()
  {
    GameAnalytics.NewDesignEvent("GPGAccount:Welcome:clicked");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("GPGAccount_Welcome_clicked");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "Welcome:clicked");
    Flurry.LogEvent("GPGAccount", dictionary);
  }

  /// <summary>
  /// Plain three-service counter.
  /// </summary>
  public void VideoAdAnotherOneTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("videoAdAnotherOneTapCount");
    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
      FirebaseAnalytics.LogEvent("videoAdAnotherOneTapCount");
    if (!WebSocketTest.IsRelease)
      return;
    Flurry.LogEvent("videoAdAnotherOneTapCount");
  }

  /// <summary>
  /// Records the main-screen entry into the VideoAd group with step mainClicked. Firebase is not
  /// called.
  /// </summary>
  public void TamashaeeButtonTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("VideoAd:mainClicked");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "mainClicked");
    Flurry.LogEvent("VideoAd", dictionary);
  }

  /// <summary>
  /// Records the close under the same VideoAd Flurry event with step closed, alongside mainClicked
  /// and shopClicked. Firebase is not called.
  /// </summary>
  public void TamashaeeCloseButtonTapCountGAEvent()
  {
    GameAnalytics.NewDesignEvent("VideoAd:closed");
    if (!WebSocketTest.IsRelease)
      return;
    Dictionary<string, string> dictionary = new Dictionary<string, string>();
    dictionary.Add("step", "closed");
    Flurry.LogEvent("VideoAd", dictionary);
  }
}
