/*
 * Handles the server's answers and pushed events for email registration and login, asset and
 * showcase downloads, competition leaderboards, rematch negotiation and free-coin claims. Each
 * handler takes a LitJson JsonData, finds the scene objects it needs by tag, updates the UI, and
 * reports analytics. Rematch and score handlers instead reuse the class fields prepareStartGame
 * and rematchController, filling each one by tag lookup the first time it is found null.
 * GameAnalytics events are always sent. Flurry events go out only when WebSocketTest.IsRelease is
 * set, and Firebase events only when PrepareMainMenu.CanUseFireBase is set as well. Most handlers
 * branch on the "result" field.
 */
using System;
using GameAnalyticsSDK;
using Firebase.Analytics;
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public partial class RecieveWsCommand : MonoBehaviour
{

	/// <summary>
	/// Handles the answer to a registration email. On success it opens the code-entry screen and
	/// starts the "register" countdown. On failure it hides that screen and shows the server's
	/// errorMessage both as the email error and as the timer text.
	/// </summary>
	public void RegisterPlayerAnswer(JsonData jsonData)
	{
		PrepareMainMenu prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
		RegisterLoginController registerLogin = GameObject.FindGameObjectWithTag("RegisterLogin").GetComponent<RegisterLoginController>();
		// The loading indicator is hidden before branching, so it closes on both outcomes.
		prepareMainMenu.HideLoading();
		// LitJson prints a boolean true as "True", so lowering the text lets both a JSON boolean
		// true and a string "true" pass.
		if (jsonData["result"].ToString().ToLower() == "true")
		{
			registerLogin.ShowEnterCodeGameObject();
			registerLogin.SetEnterCodeDescription();
			registerLogin.StartCountDownTimer("register");

			// Analytics are sent only while ResendVerifyCodeCount is zero, so a later resend adds
			// no second event for the same step.
			if (registerLogin.ResendVerifyCodeCount == 0)
			{
				GameAnalytics.NewDesignEvent("Register:SendVerificationCode:EnterCodeScreenOpened");
				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("step", "SendVerificationCode:EnterCodeScreenOpened");
					FlurrySDK.Flurry.LogEvent("Register", parameters);
				}
			}
		}
		else
		{
			registerLogin.HideEnterCodeGameObject();
			// On failure, errorMessage is read without a guard, so a failure answer without that
			// key throws from the indexer.
			registerLogin.SetEmailError(jsonData["errorMessage"].ToString());
			registerLogin.SetRegisterTimerDescriptionError(jsonData["errorMessage"].ToString());

			if (registerLogin.ResendVerifyCodeCount == 0)
			{
				GameAnalytics.NewDesignEvent("Register:SendVerificationCode:EmailNotValid");
				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("step", "SendVerificationCode:EmailNotValid");
					FlurrySDK.Flurry.LogEvent("Register", parameters);
				}
			}
		}
	}

	/// <summary>
	/// Handles the verification result for email registration or, with fromGoogleSignIn, for a
	/// Google sign-in registration. The two flows show different success popups. On failure only
	/// the email flow has UI, while the Google flow just records a critical error event.
	/// </summary>
	public void VerifyEmailAnswer(JsonData jsonData, bool fromGoogleSignIn = false)
	{
		PrepareMainMenu prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
		RegisterLoginController registerLogin = GameObject.FindGameObjectWithTag("RegisterLogin").GetComponent<RegisterLoginController>();
		PlayGamesController playGamesController = GameObject.FindGameObjectWithTag("PlayGamesController").GetComponent<PlayGamesController>();

		prepareMainMenu.HideLoading();
		if (jsonData["result"].ToString().ToLower() == "true")
		{
			// The reward is read as text and only parsed in the Google branch. The email branch
			// shows the register reward popup without looking at it.
			string coin = jsonData["reward"].ToString();
			DebugPrint.print("auth VerifyEmailAnswer reward " + coin);
			if (fromGoogleSignIn)
			{
				int coinValue = 0;
				// TryParse leaves coinValue at 0 for text that is not an integer. So "50" leads to
				// the reward popup and a resource event of 50 coins, while "0" or "abc" leads to
				// the no-coin popup.
				int.TryParse(coin, out coinValue);
				if (coinValue != 0)
				{
					playGamesController.ShowClaimRewardPopup(coin);
					GameAnalytics.NewDesignEvent("GPGAccount:Register:Success:Rewarded");
					if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
					{
						FirebaseAnalytics.LogEvent("GPGAccount_Register_Success_Rewarded");
					}

					if (WebSocketTest.IsRelease)
					{
						Dictionary<string, string> parameters = new Dictionary<string, string>();
						parameters.Add("step", "Register:Success:Rewarded");
						FlurrySDK.Flurry.LogEvent("GPGAccount", parameters);
					}
					// Records the parsed coin amount as a currency source, so this amount matches
					// the one shown in the popup.
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, coinValue, "freeCoin", "gpg");

					if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
					{
						FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, FirebaseAnalytics.ParameterVirtualCurrencyName, coinValue);
					}
				}
				else
				{
					playGamesController.ShowClaimNoCoinRewardPopup();
					GameAnalytics.NewDesignEvent("GPGAccount:Register:Success");
					if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
					{
						FirebaseAnalytics.LogEvent("GPGAccount_Register_Success");
					}

					if (WebSocketTest.IsRelease)
					{
						Dictionary<string, string> parameters = new Dictionary<string, string>();
						parameters.Add("step", "Register:Success");
						FlurrySDK.Flurry.LogEvent("GPGAccount", parameters);
					}
				}
			}
			else
			{
				prepareMainMenu.SetClaimRegisterRewardPopupUI();
			}
			// Repeats the inverse of the branch above to keep the email flow's analytics apart
			// from its popup choice.
			if (!fromGoogleSignIn)
			{
				GameAnalytics.NewDesignEvent("Register:SendVerificationCode:VerifyButton:loggedIn");
				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("step", "SendVerificationCode:VerifyButton:loggedIn");
					FlurrySDK.Flurry.LogEvent("Register", parameters);
				}
			}
		}
		else
		{
			// A wrong code in the email flow shows the code error message. The Google flow has no
			// code to retype, so only the error event is recorded.
			if(!fromGoogleSignIn)
            {
				registerLogin.ShowEnterCodeErrorMessage();

				GameAnalytics.NewDesignEvent("Register:SendVerificationCode:VerifyButton:CodeNotValid");
				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("step", "SendVerificationCode:VerifyButton:CodeNotValid");
					FlurrySDK.Flurry.LogEvent("Register", parameters);
				}
			}
			else
            {
				GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "VerifyEmailAnswer 3614 result false when fromGoogleSignIn is TRUE");
			}
		}
	}

	/// <summary>
	/// Login counterpart of RegisterPlayerAnswer, using the "login" countdown. On failure it shows
	/// the errorMessage but, unlike registration, does not hide the code-entry screen.
	/// </summary>
	public void RecoverPlayerAnswer(JsonData jsonData)
	{
		PrepareMainMenu prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
		RegisterLoginController registerLogin = GameObject.FindGameObjectWithTag("RegisterLogin").GetComponent<RegisterLoginController>();
		prepareMainMenu.HideLoading();
		if (jsonData["result"].ToString().ToLower() == "true")
		{
			registerLogin.LoginShowEnterCodeGameObject();
			registerLogin.LoginSetEnterCodeDescription();
			registerLogin.StartCountDownTimer("login");

			if (registerLogin.ResendVerifyCodeCount == 0)
			{
				GameAnalytics.NewDesignEvent("Login:SendVerificationCode:EnterCodeScreenOpened");
				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("step", "SendVerificationCode:EnterCodeScreenOpened");
					FlurrySDK.Flurry.LogEvent("Login", parameters);
				}
			}
		}
		else
		{
			registerLogin.LoginSetEmailError(jsonData["errorMessage"].ToString());
			registerLogin.SetLoginTimerDescriptionError(jsonData["errorMessage"].ToString());

			if (registerLogin.ResendVerifyCodeCount == 0)
			{
				// The errorCode is matched against three known values, each with its own event.
				// Any other code sends no analytics. A failure answer missing errorCode throws
				// here, but only when ResendVerifyCodeCount is zero.
				if (jsonData["errorCode"].ToString().Equals("emailNotFound"))
				{
					GameAnalytics.NewDesignEvent("Login:SendVerificationCode:EmailNotRegisterd");
					if (WebSocketTest.IsRelease)
					{
						Dictionary<string, string> parameters = new Dictionary<string, string>();
						parameters.Add("step", "SendVerificationCode:EmailNotRegisterd");
						FlurrySDK.Flurry.LogEvent("Login", parameters);
					}
				}
				else if (jsonData["errorCode"].ToString().Equals("emailInvalid"))
				{
					GameAnalytics.NewDesignEvent("Login:SendVerificationCode:EmailNotValid");
					if (WebSocketTest.IsRelease)
					{
						Dictionary<string, string> parameters = new Dictionary<string, string>();
						parameters.Add("step", "SendVerificationCode:EmailNotValid");
						FlurrySDK.Flurry.LogEvent("Login", parameters);
					}
				}
				else if (jsonData["errorCode"].ToString().Equals("playerPlaying"))
				{
					GameAnalytics.NewDesignEvent("Login:SendVerificationCode:EmailOwnerIsPlaying");
					if (WebSocketTest.IsRelease)
					{
						Dictionary<string, string> parameters = new Dictionary<string, string>();
						parameters.Add("step", "SendVerificationCode:EmailOwnerIsPlaying");
						FlurrySDK.Flurry.LogEvent("Login", parameters);
					}
				}
			}
		}
	}

	/// <summary>
	/// Finishes a login by code. On success it replaces the local player identity with the server's
	/// id and access token and resets several flags. It saves the data, applies the player's
	/// market, then starts loading MainScene.
	/// </summary>
	public void VerifyRecoveryEmailAnswer(JsonData jsonData, bool fromGoogleSignIn = false)
	{
		PrepareMainMenu prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
		RegisterLoginController registerLogin = GameObject.FindGameObjectWithTag("RegisterLogin").GetComponent<RegisterLoginController>();

		prepareMainMenu.HideLoading();
		if (jsonData["result"].ToString().ToLower() == "true")
		{
			WebSocketTest.SessionStartForAnalytics = false;

			registerLogin.HideLoginCanvas();
			// Only the listed fields are changed on the shared player data instance. Everything
			// else in the saved data keeps its previous value.
			BackgammonJsonData playerData = GameData.GetPlayerDataInstance();
			playerData.PlayerId = jsonData["player"]["id"].ToString();
			playerData.AccessToken = jsonData["accessToken"].ToString();
			playerData.FinishedTutorial = true; //workaround for recovered accounts 
			// All end-game and small-dice tutorials are marked done. The leaderboard and the
			// avatar shop onboarding are set back to not done.
			playerData.FinishedEndGameExactPlaceTutorial = true;
			playerData.FinishedEndGameGreaterPlaceTutorial = true;
			playerData.FinishedEndGameLessPlaceTutorial = true;
			playerData.LeaderboardUnlocked = false;
			playerData.MainSceneTutorial = true;
			playerData.LastIAPAnalyticSendForGplayToken = null;
			playerData.FinishedAvatarShopOnBoarding = false;
			playerData.FinishedDragForSmallDiceTutorial = true;
			// Saving happens before the market change and the scene load below, so the new id and
			// token are written before MainScene starts loading.
			GameData.SaveJson(playerData);

			// The market comes from the player object in the answer, not from the local settings.
			WebSocketTest.ChangeCurrentMarketFromServer(jsonData["player"]["currentMarket"].ToString());

			GameObject.FindGameObjectWithTag("ChangeScene").GetComponent<ChangeScene>().StartSceneLoading("MainScene");

			if (!fromGoogleSignIn)
			{
				GameAnalytics.NewDesignEvent("Login:SendVerificationCode:VerifyButton:loggedIn");
				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("step", "SendVerificationCode:VerifyButton:loggedIn");
					FlurrySDK.Flurry.LogEvent("Login", parameters);
				}
			}
			else
			{
				GameAnalytics.NewDesignEvent("GPGAccount:Login:Success");
				if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
				{
					FirebaseAnalytics.LogEvent("GPGAccount_Login_Success");
				}

				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("step", "Login:Success");
					FlurrySDK.Flurry.LogEvent("GPGAccount", parameters);
				}
			}
		}
		else
		{
			// As in VerifyEmailAnswer, only the email flow shows a code error. A Google sign-in
			// failure is recorded as a critical error event.
			if(!fromGoogleSignIn)
            {
				registerLogin.LoginShowEnterCodeErrorMessage();

				GameAnalytics.NewDesignEvent("Login:SendVerificationCode:VerifyButton:CodeNotValid");
				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("step", "SendVerificationCode:VerifyButton:CodeNotValid");
					FlurrySDK.Flurry.LogEvent("Login", parameters);
				}
			}
			else
            {
				GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "VerifyRecoveryEmailAnswer 3704 result false when fromGoogleSignIn is TRUE");
			}
		}
	}

	/// <summary>
	/// On success, asks the AssetBundle component to fetch each listed asset. Each URL is baseUrl
	/// followed by the asset's file, so "base/" and "board.bundle" give "base/board.bundle".
	/// </summary>
	public void GetAssetsAnswer(JsonData jsonData)
	{
		if (jsonData["result"].ToString().ToLower() == "true")
		{
			string baseUrl = jsonData["baseUrl"].ToString();
			for (int i = 0; i < jsonData["assets"].Count; i++)
			{
				AssetBundle assetBundle = GameObject.FindGameObjectWithTag("AssetBundle").GetComponent<AssetBundle>();
				// The id goes through int.Parse and the version through uint.Parse, so a
				// non-numeric or negative version throws and stops the remaining assets in the
				// loop.
				assetBundle.GetAssetBundle(baseUrl + jsonData["assets"][i]["file"].ToString(),
					jsonData["assets"][i]["objectName"].ToString(),
					false,
					int.Parse(jsonData["assets"][i]["id"].ToString()),
					"false",
					uint.Parse(jsonData["assets"][i]["version"].ToString()));
			}
		}
		else
		{
			try
			{
				// JsonData.Equals compares both the JSON type and the value, so only the exact
				// string "No player found" triggers a new in-game login. A missing errorMessage
				// key throws and is reported by the catch below.
				if (jsonData["errorMessage"].Equals(new JsonData("No player found")))
				{
                    DebugPrint.print("No player found try to login from LoginInGame()");


                    GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().LoginInGame();
				}
			}
			catch (Exception)
			{
                DebugPrint.print("errorMessage does not exist in answer GetAssetsAnswer");
                if (WebSocketTest.IsRelease)
				{
					GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer GetAssetsAnswer");
					FlurrySDK.Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer GetAssetsAnswer", "RecieveWsCommand");
				}
			}
		}
	}
	
	/// <summary>
	/// Handles the showcase answer, which is an array. Only the first element's vitrinAsset and
	/// itemType are read. The whole array is passed on either to the bundle download or to the
	/// matching controller.
	/// </summary>
	public void GetVitrinAnswer(JsonData jsonData)
	{
		if(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
		{
			//no need to show campaign in ios
			return;
		}

			// If no object with the VitrinController tag exists yet, the showcase bundle is
			// downloaded first, and the full answer travels with that request.
			GameObject vitrinController = GameObject.FindGameObjectWithTag("VitrinController");
		if (vitrinController == null)
		{
			AssetBundle assetBundle = GameObject.FindGameObjectWithTag("AssetBundle").GetComponent<AssetBundle>();
			assetBundle.GetVitrinAssetBundle(jsonData[0]["vitrinAsset"]["baseUrl"].ToString() + jsonData[0]["vitrinAsset"]["file"].ToString(),
				jsonData[0]["vitrinAsset"]["objectName"].ToString(),
				jsonData,
				uint.Parse(jsonData[0]["vitrinAsset"]["version"].ToString()));
		}
		else
		{
			// With a controller present, the first item's type picks smartVitrin or competition
			// handling. Any other type is ignored.
			if (jsonData[0]["itemType"].ToString().Equals("smartVitrin"))
			{
				vitrinController.GetComponent<SmartVitrinController>().GetSmartVitrin(jsonData);
			}
			else if (jsonData[0]["itemType"].ToString().Equals("competition"))
			{
				vitrinController.GetComponent<VitrinController>().GetVitrinAsset(jsonData);
			}
		}
	}

	/// <summary>
	/// Rebuilds the competition leaderboard if a VitrinController is in the scene. Otherwise the
	/// answer is dropped.
	/// </summary>
	public void GetCompetitionLeaderBoardAnswer(JsonData jsonData)
	{
		if (jsonData["result"].ToString().ToLower() == "true")
		{
			GameObject vitrinController = GameObject.FindGameObjectWithTag("VitrinController");
			if (vitrinController != null)
			{
				VitrinController vitrinControllers = vitrinController.GetComponent<VitrinController>();
				// The old rows are cleared before the new list is built and set.
				vitrinControllers.ClearLeaderboard();
				List<LeaderboardItem> allData = new List<LeaderboardItem>();
				for (int i = 0; i < jsonData["board"]["competition"].Count; i++)
				{
					// The rank is the position in the array plus one, so the server's order alone
					// decides ranks. The third entry gets rank 3 whatever its xp is.
					LeaderboardItem item = new LeaderboardItem(jsonData["board"]["competition"][i]["name"].ToString(),
						int.Parse(jsonData["board"]["competition"][i]["avatar"].ToString()),
						i + 1,
						jsonData["board"]["competition"][i]["xp"].ToString(),
						jsonData["board"]["competition"][i]["levelNumber"].ToString());
					allData.Add(item);
				}
				vitrinControllers.SetLeaderboardData(allData, jsonData["scoreText"].ToString());

				// The player's own row is filled separately, from the player object, with the same
				// scoreText as the table.
				vitrinControllers.FillClientInfoInVitrinLeaderboard(jsonData["player"]["name"].ToString(),
					int.Parse(jsonData["player"]["avatar"].ToString()),
					jsonData["player"]["levelNumber"].ToString(),
					jsonData["player"]["competition"],
					jsonData["scoreText"].ToString());
			}
		}
	}

	/// <summary>
	/// Shows the score popup with the gained xp. Like the showcase, it does nothing on the iTunes
	/// market.
	/// </summary>
	public void EventPlayerGainXPAnswer(JsonData jsonData)
	{
		if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
		{
			return;
		}

		// The cached field is looked up by tag only while it is null, and later handlers reuse it.
		if (prepareStartGame == null)
		{
			prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
		}

		string xp = jsonData["xp"].ToString();

		prepareStartGame.ShowScorePopup(xp);
	}

	/// <summary>
	/// Handles the server's reply to this player's rematch request. Whatever the result, it hides
	/// loading and disables the rematch button. On success it opens the waiting popup with the
	/// server's message and timeout.
	/// </summary>
	public void RematchRequestAnswer(JsonData jsonData)
	{
		DebugPrint.print("RematchRequestAnswer");
		if (prepareStartGame == null)
		{
			prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
		}
		if (rematchController == null)
		{
			rematchController = GameObject.FindGameObjectWithTag("RematchController").GetComponent<RematchController>();
		}
		prepareStartGame.DeactiveLoading();
		rematchController.DisableRematchButton();
		if (jsonData["result"].ToString().ToLower() == "true")
		{
			string waitingMessage = jsonData["waitingMessage"].ToString();
			// The timeout is parsed with int.Parse, so a non-numeric value throws before any popup
			// opens.
			int rematchTimeout = int.Parse(jsonData["rematchTimeout"].ToString());
			prepareStartGame.SetWaitingForRequestAnswerPopUpDescription(waitingMessage);
			rematchController.EnableWaitingForRequestAnswerPopup(rematchTimeout);
			return;
		}
		else
		{
			try
			{
				// An errorCode of "coin" shows the decline popup. Other codes leave only the
				// disabled button, and a missing errorCode is reported as an error.
				if (jsonData["errorCode"].ToString().ToLower().Equals("coin"))
				{
					rematchController.EnableDeclineRequestAnswerPopup();
				}
			}
			catch (Exception)
			{
				DebugPrint.print("json null exception RematchRequestAnswer");
				if (WebSocketTest.IsRelease)
				{
					GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Dispatcher : json null exception RematchRequestAnswer");

					FlurrySDK.Flurry.OnError("Dispatcher : ", "json null exception RematchRequestAnswer", "RecieveWsCommand");
				}
			}
		}

		// This check is reached only on failure, because the success branch returns. A "No player
		// found" message starts a new in-game login.
		try
		{
			if (jsonData["errorMessage"].Equals(new JsonData("No player found")))
			{
                DebugPrint.print("No player found try to login from LoginInGame()");
                GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().LoginInGame();
			}
		}
		catch (Exception)
		{
            DebugPrint.print("errorMessage does not exist in answer RematchRequestAnswer");
            if (WebSocketTest.IsRelease)
			{
				GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer RematchRequestAnswer");

				FlurrySDK.Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer RematchRequestAnswer", "RecieveWsCommand");
			}
		}
	}

	/// <summary>
	/// Handles the server's reply after this player answers an opponent's rematch request. Either
	/// way it closes the request popup. Only when "accepted" is true does it close the after-game
	/// menu, prepare the rematch, show the versus canvas and play its music.
	/// </summary>
	public void RematchResponseAnswer(JsonData jsonData)
    {
		if (jsonData["result"].ToString().ToLower() == "true")
		{
			DebugPrint.print("RematchResponseAnswer");
			if (prepareStartGame == null)
			{
				prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
			}
			if (rematchController == null)
			{
				rematchController = GameObject.FindGameObjectWithTag("RematchController").GetComponent<RematchController>();
			}
			prepareStartGame.DeactiveLoading();
			rematchController.DisableRematchRequestPopup();
			// A declined response closes the popup and starts nothing.
			if (jsonData["accepted"].ToString().ToLower().Equals("true"))
			{
				prepareStartGame.DisableAfterGameMenu();
				prepareStartGame.PrepareForRematch(true);
				prepareStartGame.ShowVsCanvas();
				prepareStartGame.PlayVsMusic();
			}
		}
        else
        {
			prepareStartGame.DeactiveLoading();
			rematchController.DisableRematchRequestPopup();
		}
	}

	/// <summary>
	/// Pushed when the opponent asks for a rematch. It disables this player's own rematch button
	/// and shows the incoming request popup.
	/// </summary>
	public void EventRematchRequest(JsonData jsonData)
	{
		DebugPrint.print("EventRematchRequest");
		if (rematchController == null)
		{
			rematchController = GameObject.FindGameObjectWithTag("RematchController").GetComponent<RematchController>();
		}
		rematchController.DisableRematchButton();

		rematchController.EnableRematchRequestPopup();
	}

	/// <summary>
	/// Pushed with the opponent's reply to this player's request. Acceptance runs the same four
	/// rematch steps as RematchResponseAnswer, and a decline shows the decline popup.
	/// </summary>
	public void EventRematchResponse(JsonData jsonData)
	{
		DebugPrint.print("EventRematchResponse");
		if (prepareStartGame == null)
		{
			prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
		}
		if (rematchController == null)
		{
			rematchController = GameObject.FindGameObjectWithTag("RematchController").GetComponent<RematchController>();
		}
		rematchController.DisableWaitingForRequestAnswerPopup();
		if (jsonData["accepted"].ToString().ToLower().Equals("true"))
		{
			prepareStartGame.DisableAfterGameMenu();
			prepareStartGame.PrepareForRematch(true);
			prepareStartGame.ShowVsCanvas();
			prepareStartGame.PlayVsMusic();
		}
		else
		{
			rematchController.EnableDeclineRequestAnswerPopup();
		}
	}

	/// <summary>
	/// Pushed when a rematch request expires. It shows the decline popup only to the player who was
	/// waiting, then clears every rematch popup and the button.
	/// </summary>
	public void EventRematchTimeOut(JsonData jsonData)
	{
		DebugPrint.print("EventRematchTimeOut");
		if (prepareStartGame == null)
		{
			prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
		}
		if (rematchController == null)
		{
			rematchController = GameObject.FindGameObjectWithTag("RematchController").GetComponent<RematchController>();
		}
		// This check runs before the waiting popup is disabled below, so its state still shows
		// whether this side sent the request.
		if (rematchController.IsWaitingForRequestAnswerEnabled())
		{
			rematchController.EnableDeclineRequestAnswerPopup();
		}
		prepareStartGame.DeactiveLoading();
		rematchController.DisableWaitingForRequestAnswerPopup();
		rematchController.DisableRematchButton();
		rematchController.DisableRematchRequestPopup();
	}

	/// <summary>
	/// Shows the opponent-not-found popup and records the same event name with all three analytics
	/// services.
	/// </summary>
	public void EventOpponentNotFound(JsonData jsonData)
	{
		if (prepareStartGame == null)
		{
			prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
		}

		prepareStartGame.ShowOpponentNotFoundPopup();
		GameAnalytics.NewDesignEvent("OpponentNotFound");
		if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
		{
			FirebaseAnalytics.LogEvent("OpponentNotFound");
		}

		if (WebSocketTest.IsRelease)
		{
			FlurrySDK.Flurry.LogEvent("OpponentNotFound");
		}
	}

	/// <summary>
	/// Reads offers by fixed position, so the answer needs at least four entries. Entries 2, 1 and
	/// 0 give a coin amount and a lowered claimed flag, and entry 3 gives only a coin amount.
	/// </summary>
	public void GetFreeOffersAnswer(JsonData jsonData)
	{
		if (jsonData["result"].ToString().ToLower() == "true")
		{
			PrepareFreeCoin freeCoin = GameObject.FindGameObjectWithTag("FreeCoin").GetComponent<PrepareFreeCoin>();
			freeCoin.SetFreeCoinPopupUI(jsonData["offers"][2]["coin"].ToString(),
				jsonData["offers"][2]["claimed"].ToString().ToLower(),
				jsonData["offers"][1]["coin"].ToString(),
				jsonData["offers"][1]["claimed"].ToString().ToLower(),
				jsonData["offers"][0]["coin"].ToString(),
				jsonData["offers"][0]["claimed"].ToString().ToLower(),
				jsonData["offers"][3]["coin"].ToString());
		}
	}

	/// <summary>
	/// After a successful claim, it requests a fresh profile and records the reward as a currency
	/// source. The reward amounts come from PrepareFreeCoin, not from this answer.
	/// </summary>
	public void ClaimFreeOfferAnswer(JsonData jsonData)
	{
		if (jsonData["result"].ToString().ToLower() == "true")
		{
			SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
			PrepareFreeCoin freeCoin = GameObject.FindGameObjectWithTag("FreeCoin").GetComponent<PrepareFreeCoin>();
			// Types other than instagram and telegram still refresh the profile but send no
			// analytics.
			string freeCoinType = jsonData["type"].ToString().ToLower();
			if (freeCoinType.Equals("instagram"))
			{
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, freeCoin.GetInstagramRewardNumber(), "freeCoin", "instagram");
				if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
				{
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, FirebaseAnalytics.ParameterVirtualCurrencyName, freeCoin.GetInstagramRewardNumber());
				}

				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("value", freeCoin.GetInstagramRewardNumber() + "");
					FlurrySDK.Flurry.LogEvent("SourceCoin", parameters);
				}
			}
			else if (freeCoinType.Equals("telegram"))
			{
				// On the global Google Play market, a telegram claim is recorded under the item id
				// "facebook".
				if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
				{
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, freeCoin.GetTelegramRewardNumber(), "freeCoin", "facebook");
				}
				else
				{
					GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, freeCoin.GetTelegramRewardNumber(), "freeCoin", "telegram");
				}

				if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
				{
					FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, FirebaseAnalytics.ParameterVirtualCurrencyName, freeCoin.GetTelegramRewardNumber());
				}

				if (WebSocketTest.IsRelease)
				{
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					parameters.Add("value", freeCoin.GetTelegramRewardNumber() + "");
					FlurrySDK.Flurry.LogEvent("SourceCoin", parameters);
				}
			}
		}
	}

    /// <summary>
    /// On a successful claim, it parses the coin amount and records it with the three analytics
    /// services. It then refreshes the profile and shows the claimed popup. A failed answer changes
    /// nothing.
    /// </summary>
    public void ClaimNotificationAnswer(JsonData jsonData)
    {
		PrepareMainMenu prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
		if (jsonData["result"].ToString().ToLower() == "true")
        {
			// int.Parse throws on a non-numeric coin value, so nothing after it runs, neither the
			// events nor the profile refresh nor the popup.
			int coinNumber = int.Parse(jsonData["coin"].ToString());
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, coinNumber, "Notification", "claim");
			if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
			{
				FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, FirebaseAnalytics.ParameterVirtualCurrencyName, coinNumber);
			}
			if (WebSocketTest.IsRelease)
			{
				Dictionary<string, string> parameters = new Dictionary<string, string>();
				parameters.Add("value", coinNumber + "");
				FlurrySDK.Flurry.LogEvent("SourceCoin", parameters);
			}
			SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
            prepareMainMenu.ShowNotificationRewardClaimedPopup();
		}
    }
}
