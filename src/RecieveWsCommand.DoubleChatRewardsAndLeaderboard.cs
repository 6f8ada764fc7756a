/*
 * Handles server replies and pushed events that arrive over the WebSocket for the match double
 * offer, chat, reward claims, tutorial skipping, turn extension, update checks, name changes and
 * leaderboards. Each handler receives the already-parsed LitJson reply and branches on its
 * "result" flag, compared case-insensitively against "true". On success it finds the relevant
 * scene component by tag and pushes the parsed values into it. Many handlers also report coin
 * gains to analytics and call SendWsCommand.GetProfile so the profile held on the client is
 * refreshed. Most failure branches share one pattern: on "No player found" the socket logs in
 * again, and an unreadable errorMessage is reported as a critical error in release builds.
 */
using System;
using System.Collections.Generic;
using FlurrySDK;
using GameAnalyticsSDK;
using UnityEngine;
using WebSocketSharp;
using Firebase.Analytics;
using Assets.SimpleAndroidNotifications;

public partial class RecieveWsCommand : MonoBehaviour {

	#region DOUBLE 
	/// <summary>
	/// Applies the server's reply to a double offer during a match; the double value and match
	/// prize come from match.currentGame.
	/// </summary>
	public void ResponseDoubleAnswer(LitJson.JsonData jsonData)
	{
		// prepareStartGame is looked up once and then reused, while inGameRules below is found
		// again on every call.
		if (prepareStartGame == null)
			prepareStartGame = GameObject.FindGameObjectWithTag ("StartGame").GetComponent<PrepareStartGame>();

		// This tag lookup runs on every call, so it uses whichever InGameRules object is in the
		// scene at that moment.
		inGameRules = GameObject.FindGameObjectWithTag ("InGameRules").GetComponent<InGameRules> ();
		
		// Only the literal text true passes this check, in any letter case; every other value goes
		// to the error branch.
		if (jsonData["result"].ToString().ToLower().Equals("true"))
		{
			string response = jsonData["response"].ToString();
			DebugPrint.print("response " + response);
			// When response is "doubleAgain", the double loading indicator and the double button
			// are left as they are. The match prize is still refreshed below in both cases.
			if (!response.Equals("doubleAgain"))
			{
				inGameRules.HideDoubleLoading();
				int realDoubleValue = int.Parse(jsonData["match"]["currentGame"]["double"].ToString());
				DebugPrint.print(" ResponseDoubleAnswer doubleNumber " + realDoubleValue);
				inGameRules.ChangeDoubleButtonState(EnumList.GameState.RecieveDouble,realDoubleValue);
			}
			// The prize is passed on as the raw string; SetUpCoinData is left to format it.
			string matchPrize = jsonData["match"]["currentGame"]["matchPrize"].ToString();
			prepareStartGame.SetUpCoinData(matchPrize);
		}
		else 
		{
			// Reading errorMessage can throw when the reply has no such field; the catch turns
			// that into a log line and, in release builds, a critical analytics error.
			try
			{
				if (jsonData["errorMessage"].Equals("No player found"))
				{
					DebugPrint.print("No player found try to login from LoginInGame()");
					GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().LoginInGame();
				}
			}
			catch (Exception ex)
			{
				DebugPrint.print("errorMessage does not exist in answer ResponseDoubleAnswer");
				// GameAnalytics and Flurry errors are only sent in release builds, so development
				// runs leave no trace in analytics.
				if (WebSocketTest.IsRelease)
				{
					GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer ResponseDoubleAnswer");
					Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer ResponseDoubleAnswer", "RecieveWsCommand");
				}
			}
		}
	}
	#endregion

	#region CHAT 
	/// <summary>
	/// Confirms a chat message the local player sent. The message number and pack id are echoed
	/// back and shown as the player's own chat.
	/// </summary>
	public void ChatMessageAnswer(LitJson.JsonData jsonData)
	{
		if (jsonData["result"].ToString().ToLower().Equals("true"))
		{
			// When chat is turned off, a successful reply is dropped silently and no field of the
			// reply is parsed.
			if (ChatPopupController.ChatIsEnable)
			{
				int messageNumber = int.Parse(jsonData["message"].ToString());
				int packId = int.Parse(jsonData["packId"].ToString());
				GameObject.FindGameObjectWithTag("ChatAction").GetComponent<ChatAction>().SetClientChat(messageNumber,packId);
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
			catch (Exception ex)
			{
				DebugPrint.print("errorMessage does not exist in answer ChatMessageAnswer");
				if (WebSocketTest.IsRelease)
				{
					GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer ChatMessageAnswer");
					Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer ChatMessageAnswer", "RecieveWsCommand");
				}
			}
		}
	}

	/// <summary>
	/// Handles a chat message pushed by the opponent, with no result check. It reads "newMessage",
	/// not the "message" field used for the player's own replies.
	/// </summary>
	public void EventChatMessage(LitJson.JsonData jsonData)
	{
		if (ChatPopupController.ChatIsEnable)
		{
			int messageNumber = int.Parse(jsonData["newMessage"].ToString());
			int packId = int.Parse(jsonData["packId"].ToString());
			GameObject.FindGameObjectWithTag("ChatAction").GetComponent<ChatAction>().SetOpponentChat(messageNumber,packId);
		}
	}
	#endregion

	/// <summary>
	/// Dispatches a successful reward claim on its "reward" type string. A type with no matching
	/// branch does nothing on success. The coin-logging steps repeat in each branch: GameAnalytics
	/// always records a currency source event, Firebase only when it is enabled and the build is
	/// release, and Flurry only in release builds.
	/// </summary>
	public void ClaimRewardAnswer(LitJson.JsonData jsonData)
	{
		if (jsonData["result"].ToString().ToLower().Equals("true"))
		{
			prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
			// Each branch converts jsonData["reward"] to a string again, so every type string is
			// compared with exact case.
			if (jsonData["reward"].ToString().Equals("dailyCoin"))
			{
				// rewardCoins stays null when the reply has no coin amount. The button, the
				// animations and the profile refresh still run, and the null value is passed to
				// ShowDailyCoinNumberAnimation.
				string rewardCoins = null;
				if (jsonData["rewardCoins"] != null)
				{
					rewardCoins = jsonData["rewardCoins"].ToString();
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, float.Parse(rewardCoins), "Dailycoin" , "Dailycoin");
					// Firebase receives the amount as a float, so "150" is logged as 150.
					if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
						FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,FirebaseAnalytics.ParameterVirtualCurrencyName,float.Parse(rewardCoins)); 								
					if (WebSocketTest.IsRelease)
					{
						Dictionary<string, string> parameters = new Dictionary<string, string>();
						// The amount goes through float.Parse and back to a string, so "150" is
						// sent to Flurry as "150". The videoAd, adWatch, spinnerSecondRoll, asset
						// and league branches pass the raw string instead.
						parameters.Add("value", float.Parse(rewardCoins) + "");
                        Flurry.LogEvent("SourceCoin", parameters);
					}
				}
				// The daily-coin button is disabled before the animations start, so the same
				// reward cannot be claimed again while they play.
				prepareMainMenu.DisableDailyCoinButton();
				prepareMainMenu.ShowDailyCoinAnimation();
				prepareMainMenu.ShowDailyCoinNumberAnimation(rewardCoins);
				// After a claim the coin balance shown is brought up to date by requesting the
				// whole profile again, not by adding the reward locally.
				SendWsCommand.GetProfile(Application.version,BundleVersionController.BundleVersionCode);
				// The daily coin is now claimed, so the pending local reminder for it is
				// cancelled.
				GameObject.FindGameObjectWithTag("LocalNotification").GetComponent<LocalNotification>().Cancel(LocalNotification.DailyCoinCoinNotificationId);
			} 
			else if (jsonData["reward"].ToString().Equals("dailyCoin2x"))
			{
				// Unlike dailyCoin, this branch runs the animations and closes the 2x popup only
				// when a coin amount is present. The profile refresh below runs in either case.
				string rewardCoins = null;
				if (jsonData["rewardCoins"] != null)
				{
					rewardCoins = jsonData["rewardCoins"].ToString();
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, float.Parse(rewardCoins), "Dailycoin" , "Dailycoin"); 
					if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
						FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,FirebaseAnalytics.ParameterVirtualCurrencyName,float.Parse(rewardCoins)); 					
					if (WebSocketTest.IsRelease)
					{
						Dictionary<string, string> parameters = new Dictionary<string, string>();
						parameters.Add("value", float.Parse(rewardCoins) + "");
                        Flurry.LogEvent("SourceCoin", parameters);
					}
					// The animations run before the popup is hidden, the same order the 2x flow
					// uses for its result.
					prepareMainMenu.ShowDailyCoinAnimation();
					prepareMainMenu.ShowDailyCoinNumberAnimation(rewardCoins);
					prepareMainMenu.HideDailyCoin2xPopup();
				}
				SendWsCommand.GetProfile(Application.version,BundleVersionController.BundleVersionCode);
			} 
			else if (jsonData["reward"].ToString().Equals("levelUp2x"))
			{
				// Only the analytics depend on rewardCoins being present; the balance update below
				// does not.
				if (jsonData["rewardCoins"] != null)
				{
					string rewardCoins = jsonData["rewardCoins"].ToString();
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, float.Parse(rewardCoins), "LevelUP" , "LevelUP"); 
					if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
						FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,FirebaseAnalytics.ParameterVirtualCurrencyName,float.Parse(rewardCoins)); 	
					if (WebSocketTest.IsRelease)
					{
						Dictionary<string, string> parameters = new Dictionary<string, string>();
						parameters.Add("value",float.Parse(rewardCoins) + "");
                        Flurry.LogEvent("SourceCoin", parameters);
					}
				}

				// This branch sets the shown balance directly from playerCoin and does not request
				// the profile.
				double realCoins = double.Parse(jsonData["playerCoin"].ToString());
				prepareMainMenu.ChangeUserCoin(realCoins);
				PrepareLevelUp prepareLevelUp = GameObject.FindGameObjectWithTag("LevelUp").GetComponent<PrepareLevelUp>();
				prepareLevelUp.EnableLevelUp2xResultPopup();
				// After the 2x result popup is shown, the server is asked to reset the level-up
				// state.
				prepareLevelUp.CallServerForResetLevelUp();
			}
			else if (jsonData["reward"].ToString().Equals("videoAd"))
			{
				// rewardCoins is required here; there is no null guard, unlike the dailyCoin,
				// dailyCoin2x, levelUp2x and league branches.
				string rewardCoins = jsonData["rewardCoins"].ToString();
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, float.Parse(rewardCoins), "VideoAd" , "tapsell"); 	
				if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,FirebaseAnalytics.ParameterVirtualCurrencyName,float.Parse(rewardCoins)); 	
				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					// The raw reward string is sent to Flurry without float reformatting.
					parameters.Add("value", rewardCoins);
                    Flurry.LogEvent("SourceCoin", parameters);
				}
				prepareMainMenu.EnableVideoAdPopup();
				prepareMainMenu.SetVideoAdPopupInfo(rewardCoins);
				SendWsCommand.GetProfile(Application.version,BundleVersionController.BundleVersionCode);
			}
			else if (jsonData["reward"].ToString().Equals("adWatch"))
			{
				string rewardCoins = jsonData["rewardCoins"].ToString();
				DebugPrint.print("InitStepByStepVideoAdPopupUI rewardCoins " + rewardCoins);
				// currentStep is zero-based as it is used here: the event name adds one to it,
				// while the waterfall animation gets the value unchanged.
				int currentStepValue = int.Parse(jsonData["currentStep"].ToString());
				// For example, currentStep 0 gives the event name "adWatch1videoad1" and
				// currentStep 2 gives "adWatch1videoad3".
				string currentName = "adWatch1videoad" + (currentStepValue + 1);
				GameObject.FindGameObjectWithTag ("StepByStepVideoAd").GetComponent<TamashaeeVideoAdController> ().WaterfallCoinsAnimation (currentStepValue);
				// The waterfall animation above plays even when the step pays nothing. Only a
				// reward above 0, such as "20", is logged to analytics.
				if (float.Parse(rewardCoins) > 0)
				{
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, float.Parse(rewardCoins), "VideoAd" , currentName); 
					if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
						FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,FirebaseAnalytics.ParameterVirtualCurrencyName,float.Parse(rewardCoins)); 	
					if (WebSocketTest.IsRelease)
					{
						Dictionary<string, string> parameters = new Dictionary<string, string>();
						parameters.Add("value", rewardCoins);
                        Flurry.LogEvent("SourceCoin", parameters);
					}	
				}
				// The profile refresh runs whether or not this step paid coins.
				SendWsCommand.GetProfile(Application.version,BundleVersionController.BundleVersionCode);
			}
			else if (jsonData["reward"].ToString().Equals("spinnerSecondRoll"))	
			{
				// This branch only logs analytics. It shows no popup and does not refresh the
				// profile.
				string rewardCoins = jsonData["rewardCoins"].ToString();
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, float.Parse(rewardCoins), "spinner2xVideoAd" , "tapsell"); 	
				if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,FirebaseAnalytics.ParameterVirtualCurrencyName,float.Parse(rewardCoins)); 	
				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("value", rewardCoins);
                    Flurry.LogEvent("SourceCoin", parameters);
				}
			}
			else if (jsonData["reward"].ToString().Equals("asset"))
			{
				// The coin gain for this type is logged under the AssetBundle category, and the
				// profile is then refreshed.
				string rewardCoins = jsonData["rewardCoins"].ToString();
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, float.Parse(rewardCoins), "AssetBundle" , "AssetBundle"); 	
				if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,FirebaseAnalytics.ParameterVirtualCurrencyName,float.Parse(rewardCoins)); 	
				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("value", rewardCoins);
					Flurry.LogEvent("SourceCoin", parameters);
				}	
				SendWsCommand.GetProfile(Application.version,BundleVersionController.BundleVersionCode);
			}
			else if (jsonData["reward"].ToString().Equals("league"))
			{
				// Analytics are logged only when a coin amount is present. The claim animation,
				// the profile refresh and hiding the loading indicator run in either case.
				if (jsonData["rewardCoins"] != null)
				{
					string rewardCoins = jsonData["rewardCoins"].ToString();
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, float.Parse(rewardCoins), "Leaderboard" , "reward"); 	
					if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
						FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,FirebaseAnalytics.ParameterVirtualCurrencyName,float.Parse(rewardCoins)); 	
					if (WebSocketTest.IsRelease)
					{
						Dictionary<string, string> parameters = new Dictionary<string, string>();
						parameters.Add("value", rewardCoins);
						Flurry.LogEvent("SourceCoin", parameters);
					}				
				}
				// The claim animation starts before the profile request, and the leaderboard
				// loading indicator is hidden only after that request has been sent.
				NewLeaderboardController newLeaderboardController = GameObject.FindGameObjectWithTag("NewLeaderboard").GetComponent<NewLeaderboardController>();
				newLeaderboardController.RunClaimRewardAnimationAndHidePopup();
				SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
				newLeaderboardController.HideLoading();
			}
		}
		else 
		{
			// The same recovery as the other handlers: a missing player triggers a fresh login,
			// and an unreadable errorMessage is logged.
			try
			{
				if (jsonData["errorMessage"].Equals("No player found"))
				{
					DebugPrint.print("No player found try to login from LoginInGame()");
					GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().LoginInGame();
				}
			}
			catch (Exception ex)
			{
				DebugPrint.print("errorMessage does not exist in answer ClaimRewardAnswer");
				if (WebSocketTest.IsRelease)
				{
					GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer ClaimRewardAnswer");
					Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer ClaimRewardAnswer", "RecieveWsCommand");
				}
			}
		}
	}

	/// <summary>
	/// Marks every tutorial stage as finished plus the skipped flag, so all of those stages count
	/// as done afterwards.
	/// </summary>
	public void SkipTutorialAnswer(LitJson.JsonData jsonData)
	{
		if (jsonData["result"].ToString().ToLower().Equals("true"))
		{
			// The player data instance is changed in place and then written back with
			// GameData.SaveJson.
			BackgammonJsonData jsonObject = GameData.GetPlayerDataInstance();
			jsonObject.FinishedHitOpponentMohrehTutorial = true;
			jsonObject.FinishedHitByOpponentTutorial = true;
			jsonObject.FinishedEndGameExactPlaceTutorial = true;
			jsonObject.FinishedEndGameGreaterPlaceTutorial = true;
			jsonObject.FinishedEndGameLessPlaceTutorial = true;
			jsonObject.SkippedTutorial = true;
			// The flags are saved before the scene loading and the tutorial object are turned off,
			// so they are stored before the UI changes.
			GameData.SaveJson(jsonObject);
			GameObject.Find ("ReconnectGameObject").GetComponent<ReconnectWebSocket> ().DisableCurrentScenesLoading ();
			GameObject.FindGameObjectWithTag("Tutorial").GetComponent<Tutorial>().DisableTutorialGameObject();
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
			catch (Exception ex)
			{
				DebugPrint.print("errorMessage does not exist in answer SkipTutorialAnswer");
				if (WebSocketTest.IsRelease)
				{
					GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer SkipTutorialAnswer");
					Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer SkipTutorialAnswer", "RecieveWsCommand");
				}
			}
		}
	}

	/// <summary>
	/// Shows the turn-extend popup when the server announces a turn extension, with no result
	/// check.
	/// </summary>
	public void EventTurnExtendAnswer(LitJson.JsonData jsonData)
	{
		// When the current market is the iTunes market, the event is ignored and no popup appears.
		if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName)) {
			return;
		}
			
		// This handler and ResponseDoubleAnswer share the same cached prepareStartGame field.
		if (prepareStartGame == null)
			prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
		
		prepareStartGame.ShowTurnExtendPopUp();		
	}

	/// <summary>
	/// Queues an update popup through PopupsOrderController instead of showing it at once, so it
	/// appears in the order that controller keeps. A failed reply queues nothing.
	/// </summary>
	public void CheckUpdateAnswer(LitJson.JsonData jsonData)
	{
		PrepareMainMenu prepareMainMenu = GameObject.FindGameObjectWithTag ("MainMenuInfo").GetComponent<PrepareMainMenu> ();
		PopupsOrderController popupsOrderController = GameObject.FindGameObjectWithTag ("PopupsOrderController").GetComponent<PopupsOrderController> ();
		if (jsonData["result"].ToString().ToLower().Equals("true"))
		{
			if (jsonData["blackList"].ToString().ToLower().Equals("true"))
			{
				// A blackList value of true queues the blocking variant; ShowUpdatePopup gets true
				// as its second argument.
				popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.UpdateBlock, () => {
						prepareMainMenu.ShowUpdatePopup(jsonData["message"].ToString(),true);
				});
			}
			else 
			{
				// The lambda captures jsonData and reads "message" only when the controller runs
				// it, not when the popup is queued.
				popupsOrderController.AddPopup(PopupsOrderController.PopupForOrderName.UpdateNotBlock, () => {
						prepareMainMenu.ShowUpdatePopup(jsonData["message"].ToString(),false);
				});
			}
		}
	}


	/// <summary>
	/// Handles the reply to a name change. On success it updates the profile screen, stores a flag
	/// and logs a design event. On failure it shows the server's error text and logs when the limit
	/// was reached.
	/// </summary>
	public void ChangeNameAnswer(LitJson.JsonData jsonData)
	{
		DebugPrint.print("ChangeNameAnswer");
		if (jsonData["result"].ToString().ToLower().Equals("true"))
		{
			GameObject.FindGameObjectWithTag("ProfileInfo").GetComponent<PrepareProfileCanvas>().UpdateSceneAfterChangeName();
		
			BackgammonJsonData jsonObject = GameData.GetPlayerDataInstance();
			jsonObject.ChangedNameForEnterLeaderboard = true;
			GameData.SaveJson(jsonObject);
			GameAnalytics.NewDesignEvent("editUserNameDoneCount");
			if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
				FirebaseAnalytics.LogEvent("editUserNameDoneCount");
			if (WebSocketTest.IsRelease)
				Flurry.LogEvent("editUserNameDoneCount");
		} 
		else
		{
			// errorMessage is read outside the try, so only the errorCode lookup below is covered
			// by the catch.
			GameObject.FindGameObjectWithTag("ProfileInfo").GetComponent<PrepareProfileCanvas>().UpdateChangeNameStatusText(jsonData["errorMessage"].ToString());
			// The denied-limit event is logged only when errorCode is exactly "maxLimit". When
			// errorCode cannot be read, the catch only prints a debug line.
			try
			{
				if (jsonData["errorCode"].ToString().Equals("maxLimit")) {
					GameAnalytics.NewDesignEvent("editUsernameDenied3timeLimitCount");
					if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
						FirebaseAnalytics.LogEvent("editUsernameDenied3timeLimitCount");
					if (WebSocketTest.IsRelease)
						Flurry.LogEvent("editUsernameDenied3timeLimitCount");
				}
			}
			catch (Exception ex)
			{
				DebugPrint.print("ChangeNameAnswer: errorCode is not in answer!");
			}
		}
	}

	/// <summary>
	/// Fills one of two leaderboard UIs from the reply. Each entry's rank is its position in the
	/// server's array plus one, so the first entry becomes rank 1. A failed reply is ignored.
	/// </summary>
	public void LeaderboardAnswer(LitJson.JsonData jsonData)
	{
		DebugPrint.print("LeaderboardAnswer");
			if (jsonData["result"].ToString().ToLower() == "true")
			{
				// The older Leaderboard layout is used on the global Google Play market or when
				// the deprecated board has been switched on. Every other case uses
				// NewLeaderboardController and the nested "leaderboard" section of the reply.
				if(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName) || Leaderboard.LeaderboardSwitchedToDeprecatedOne)
				{
					Leaderboard leaderboardController = GameObject.FindGameObjectWithTag("Leaderboard").GetComponent<Leaderboard>();
					leaderboardController.RemoveAllLeaderboardButtonListeners();
					leaderboardController.ClearLeaderboard();
					// The old layout reads three flat lists under board: weekly, monthly and
					// allTime.
					List<LeaderboardItem> weeklyLeaderboardItem = new List<LeaderboardItem>();
					List<LeaderboardItem> monthlyLeaderboardItem = new List<LeaderboardItem>();
					List<LeaderboardItem> allTimeLeaderboardItem = new List<LeaderboardItem>();
					// Each entry needs name, avatar, xp and levelNumber. The avatar must parse as
					// an int, or int.Parse throws.
					for (int i = 0; i < jsonData["board"]["weekly"].Count; i++)
						weeklyLeaderboardItem.Add(new LeaderboardItem(jsonData["board"]["weekly"][i]["name"].ToString(), int.Parse(jsonData["board"]["weekly"][i]["avatar"].ToString()), i + 1, jsonData["board"]["weekly"][i]["xp"].ToString(),jsonData["board"]["weekly"][i]["levelNumber"].ToString()));
					for (int i = 0; i < jsonData["board"]["monthly"].Count; i++)
						monthlyLeaderboardItem.Add(new LeaderboardItem(jsonData["board"]["monthly"][i]["name"].ToString(), int.Parse(jsonData["board"]["monthly"][i]["avatar"].ToString()), i + 1, jsonData["board"]["monthly"][i]["xp"].ToString(),jsonData["board"]["monthly"][i]["levelNumber"].ToString()));
					for (int i = 0; i < jsonData["board"]["allTime"].Count; i++)
						allTimeLeaderboardItem.Add(new LeaderboardItem(jsonData["board"]["allTime"][i]["name"].ToString(), int.Parse(jsonData["board"]["allTime"][i]["avatar"].ToString()), i + 1, jsonData["board"]["allTime"][i]["xp"].ToString(),jsonData["board"]["allTime"][i]["levelNumber"].ToString()));
					leaderboardController.SetLeaderboardWeeklyData(weeklyLeaderboardItem);
					leaderboardController.SetLeaderboardMonthlyData(monthlyLeaderboardItem);	
					leaderboardController.SetLeaderboardAlltimeData(allTimeLeaderboardItem);
					// The player's own weekly, monthly and allTime values are passed as JsonData
					// nodes, not parsed here.
					leaderboardController.FillClientInfoInLeaderboard(jsonData["player"]["name"].ToString(), int.Parse(jsonData["player"]["avatar"].ToString()), jsonData["player"]["levelNumber"].ToString(), jsonData["player"]["weekly"], jsonData["player"]["monthly"], jsonData["player"]["allTime"]);
				}
				else 
				{
					// The new layout reads leaderboard.board.board for the general, state and
					// league lists, and leaderboard.board for allTime.
					NewLeaderboardController newLeaderboardController = GameObject.FindGameObjectWithTag("NewLeaderboard").GetComponent<NewLeaderboardController>();
					PrepareProfileCanvas profileController = GameObject.FindGameObjectWithTag("ProfileInfo").GetComponent<PrepareProfileCanvas>();
					newLeaderboardController.ClearLeaderboard();
					List<LeaderboardItem> generalLeaderboardItem = new List<LeaderboardItem>();
					// Only the general and league lists are turned into LeaderboardItem lists at
					// this point; the state list is built further down, and only when the player
					// has a state.
					for (int i = 0; i < jsonData["leaderboard"]["board"]["board"]["general"].Count; i++)
						generalLeaderboardItem.Add(new LeaderboardItem(jsonData["leaderboard"]["board"]["board"]["general"][i]["name"].ToString(), int.Parse(jsonData["leaderboard"]["board"]["board"]["general"][i]["avatar"].ToString()), i + 1, jsonData["leaderboard"]["board"]["board"]["general"][i]["xp"].ToString(),jsonData["leaderboard"]["board"]["board"]["general"][i]["levelNumber"].ToString()));
					List<LeaderboardItem> leagueLeaderboardItem = new List<LeaderboardItem>();
					for (int i = 0; i < jsonData["leaderboard"]["board"]["board"]["league"].Count; i++)
						leagueLeaderboardItem.Add(new LeaderboardItem(jsonData["leaderboard"]["board"]["board"]["league"][i]["name"].ToString(), int.Parse(jsonData["leaderboard"]["board"]["board"]["league"][i]["avatar"].ToString()), i + 1, jsonData["leaderboard"]["board"]["board"]["league"][i]["xp"].ToString(),jsonData["leaderboard"]["board"]["board"]["league"][i]["levelNumber"].ToString()));
					// The raw tab nodes are also handed to SetLeaderboardsData, alongside the item
					// lists built above.
					LitJson.JsonData generalTab = jsonData["leaderboard"]["board"]["board"]["general"];
					LitJson.JsonData stateTab = jsonData["leaderboard"]["board"]["board"]["state"];
					LitJson.JsonData leagueTab = jsonData["leaderboard"]["board"]["board"]["league"];
					LitJson.JsonData allTimeTab = jsonData["leaderboard"]["board"]["allTime"];

					// When showOnboarding is false, both tooltip flags are marked shown. The data
					// is saved only if at least one of them was still unset.
					if (jsonData["leaderboard"]["showOnboarding"].ToString().ToLower().Equals("false"))
					{
						// GameData.GetPlayerDataInstance is called for each check; a null instance
						// skips the flag update.
						if (GameData.GetPlayerDataInstance() != null && (!GameData.GetPlayerDataInstance().NewLeaderboardUserDetailTooltipShown || !GameData.GetPlayerDataInstance().NewLeaderboardGhavaninTooltipShown))
						{
							BackgammonJsonData gameData = GameData.GetPlayerDataInstance();
							gameData.NewLeaderboardUserDetailTooltipShown = true;
							gameData.NewLeaderboardGhavaninTooltipShown = true;
							GameData.SaveJson(gameData);
						}
					}
					else 
					{
						// Otherwise both flags are reset to false, but only when both were true.
						// If just one was set, they are left as they are.
						if ( GameData.GetPlayerDataInstance() != null && GameData.GetPlayerDataInstance().NewLeaderboardUserDetailTooltipShown && GameData.GetPlayerDataInstance().NewLeaderboardGhavaninTooltipShown)
						{
							BackgammonJsonData gameData = GameData.GetPlayerDataInstance();
							gameData.NewLeaderboardUserDetailTooltipShown = false;
							gameData.NewLeaderboardGhavaninTooltipShown = false;
							GameData.SaveJson(gameData);
						}
					}

					// The league name is read from the top-level player node, while the client row
					// below reads from leaderboard.player.
					newLeaderboardController.SetUserLeague(jsonData["player"]["league"].ToString());
					newLeaderboardController.SetLeaderboardsData(generalTab, stateTab, leagueTab, allTimeTab);
					newLeaderboardController.SetLeaderboardSarasariData(generalLeaderboardItem);
					newLeaderboardController.SetLeaderboardLeagueData(leagueLeaderboardItem);
					// The state names keep the server's order. That order matters because the
					// player's state number indexes into this array.
					string[] ostansArr = new string[jsonData["leaderboard"]["states"].Count];
					for (int i = 0; i < jsonData["leaderboard"]["states"].Count; i++)
						ostansArr[i] = jsonData["leaderboard"]["states"][i].ToString();
					newLeaderboardController.SetOstansArray(ostansArr);
					newLeaderboardController.SetOstaniConfirmText(jsonData["state"]["registerText"].ToString());
					profileController.SetMedalsTitleText(jsonData["leaderboard"]["medalTitleText"].ToString());


					// state.state is 1-based, and 0 means the player has not chosen a state.
					int ostan = int.Parse(jsonData["state"]["state"].ToString());
					// With 0, the state tab is marked off and the profile shows "none". The lock
					// flag comes from boardDetails.stateLocked.
					if(ostan == 0)
					{
						newLeaderboardController.SetStateInfo(false);
						profileController.SetStateStatus("none",true,jsonData["leaderboard"]["board"]["boardDetails"]["stateLocked"].ToString().ToLower().Equals("true") ? true : false);
					}
					else
					{
						newLeaderboardController.SetStateInfo(true);
						List<LeaderboardItem> itemList = new List<LeaderboardItem> ();
						for (int i = 0; i < jsonData["leaderboard"]["board"]["board"]["state"].Count; i++)
							itemList.Add (new LeaderboardItem (jsonData ["leaderboard"] ["board"] ["board"] ["state"] [i] ["name"].ToString (), int.Parse (jsonData ["leaderboard"] ["board"] ["board"] ["state"] [i] ["avatar"].ToString ()), i + 1, jsonData ["leaderboard"] ["board"] ["board"] ["state"] [i] ["xp"].ToString (), jsonData ["leaderboard"] ["board"] ["board"] ["state"] [i] ["levelNumber"].ToString ()));
						newLeaderboardController.SetLeaderboardOstaniData (itemList);
						// The array is 0-based, so state 3 selects ostansArr[2]. Whether the
						// player can change state comes from canChange, together with the server's
						// changeText.
						profileController.SetStateStatus(ostansArr[ostan - 1],jsonData["state"]["canChange"].ToString().ToLower().Equals("true") ? true : false,false,jsonData["state"]["changeText"].ToString());
					}
						

					// The general, state and league values for the player are passed on as
					// JsonData nodes, not parsed here.
					newLeaderboardController.FillClientInfoInLeaderboard(
						jsonData["leaderboard"]["player"]["name"].ToString(),
						int.Parse(jsonData["leaderboard"]["player"]["avatar"].ToString()),jsonData["leaderboard"]["player"]["levelNumber"].ToString(),
						jsonData["leaderboard"]["player"]["general"],
						jsonData["leaderboard"]["player"]["state"],
						jsonData["leaderboard"]["player"]["league"]);
					// The UI is initialised last, after every list and the player row have been
					// set.
					newLeaderboardController.InitNewLeaderboardUI(jsonData["leaderboard"]);
				}
			}
	}

	/// <summary>
	/// Handles confirmation that the player's leaderboard state was saved. A failed reply is
	/// ignored.
	/// </summary>
	public void SetLeaderboardStateAnswer(LitJson.JsonData jsonData)
	{
		DebugPrint.print("SetLeaderboardStateAnswer");
		if (jsonData["result"].ToString().ToLower() == "true")
		{
			NewLeaderboardController newLeaderboardController = GameObject.FindGameObjectWithTag("NewLeaderboard").GetComponent<NewLeaderboardController>();
			// The first-time state choice flag is set before the profile is requested again, so
			// the refreshed profile includes the new state.
			newLeaderboardController.EnableFirstTimeOstanChooseFlag();
			SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
		}
	}
}
