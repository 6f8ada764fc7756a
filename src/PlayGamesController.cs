/*
 * Drives Google Play Games sign-in and the popups that follow it, then reports the signed-in email
 * to the game server. Start configures the Play Games platform with email access once per process.
 * Authenticate then runs a sign-in that may prompt the user once, and AuthenticateCallbacks acts
 * on the result. On success, the email either goes straight to SendGoogleSignInCommand or first
 * passes through a change-email confirmation that AcceptChangingEmailCallBack completes. The Show
 * methods are public entry points for popups that display the outcome of sign-in: a conflict
 * choice, a reward, or an error.
 */
using TMPro;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GameAnalyticsSDK;
using UnityEngine.UI;
using Firebase.Analytics;
using Firebase.Crashlytics;

public class PlayGamesController : MonoBehaviour
{
    [SerializeField] GameObject loadingGameObject = null;
    [SerializeField] GameObject ChangeEmailPopupGameObject = null;

    [Header("Claim Reward Popup")]
    [SerializeField] GameObject claimRewardCoinPopupGameObject = null;
    [SerializeField] RTLTMPro.RTLTextMeshPro claimRewardPopupDescriptionText = null;
    [SerializeField] Button claimRewardButton = null;
    [SerializeField] GameObject welcomeCanvasGameObject = null;
    [SerializeField] GameObject tutorialPopupParentGameObject = null;

    [Header("Claim Reward No Coin Popup")]
    [SerializeField] GameObject claimRewardNoCoinPopupGameObject = null;
    [SerializeField] Button claimRewardNoCoinButton = null;

    [Header("Error Popup")]
    [SerializeField] GameObject errorPopupGameObject = null;
    [SerializeField] RTLTMPro.RTLTextMeshPro errorPopupDescriptionText = null;

    [Header("Error For Open Session Popup")]
    [SerializeField] GameObject openSessionErrorPopupGameObject = null;
    [SerializeField] RTLTMPro.RTLTextMeshPro openSessionErrorPopupDescriptionText = null;

    [Header("Conflict Account Popup")]
    [SerializeField] GameObject conflictAccountPopupGameObject = null;
    [SerializeField] GameObject ConflictOldAccountWarningPopupGameObject = null;
    [SerializeField] GameObject ConflictThisAccountWarningPopupGameObject = null;
    [SerializeField] Button ConnectToThisAccountButton = null;
    [SerializeField] Button RecoverOldAccountButton = null;

    [Header("Register Popup")]
    [SerializeField] GameObject RegisterPopupGameObject = null;

    /// <summary>
    /// Set while a sign-in request is pending so that Authenticate ignores repeated taps; each
    /// Authenticate callback clears it before handing on the result.
    /// </summary>
    private bool mWaitingForAuth = false;
    /// <summary>
    /// Static, so it outlives this component and scene reloads; a second PlayGamesController in the
    /// same process skips platform setup.
    /// </summary>
    private static bool Initialized;
    /// <summary>
    /// When null, any successful sign-in is sent straight to the server; when set to a different
    /// address, the user must first confirm the change of email.
    /// </summary>
    public static string AlreadyRegisteredUserEmail = null;

    /// <summary>
    /// Holds the email from the most recent successful sign-in on this instance, so
    /// AcceptChangingEmailCallBack can send it after the user confirms.
    /// </summary>
    private string googleAuthenticatedEmail = null;

    private void Start()
    {
        if (!Initialized)
        {
            // Requesting email here is what lets GetUserEmail return an address after sign-in.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .RequestEmail()
                .Build();

            PlayGamesPlatform.InitializeInstance(config);
            // recommended for debugging:
            PlayGamesPlatform.DebugLogEnabled = false;
            // Activate the Play Games platform. This will make it the default
            // implementation of Social.Active
            PlayGamesPlatform.Activate();
            Initialized = true;
            DebugPrint.print("auth :: Initialized");
        }
    }
    public void HideConflictPopups()
    {
        // The two warning popups are only reset when the main conflict popup is open; if it is
        // already hidden, nothing is touched.
        if (conflictAccountPopupGameObject.activeSelf == true)
        {
            conflictAccountPopupGameObject.SetActive(false);

            ConflictOldAccountWarningPopupGameObject.SetActive(false);
            ConflictThisAccountWarningPopupGameObject.SetActive(false);
        }
    }
    public void ShowConflictPopup(string email)
    {
        conflictAccountPopupGameObject.SetActive(true);

        // Runtime listeners are cleared first so that showing the popup again does not stack
        // handlers, which would otherwise send the command once per earlier showing.
        ConnectToThisAccountButton.onClick.RemoveAllListeners();
        RecoverOldAccountButton.onClick.RemoveAllListeners();

        ConnectToThisAccountButton.onClick.AddListener(() =>
        {
            loadingGameObject.SetActive(true);
        });
        // The override argument records the user's choice: "true" from the connect-to-this-account
        // button, "false" from the recover-old-account button. The loading overlay added just
        // above is shown before the command is sent.
        ConnectToThisAccountButton.onClick.AddListener(() => SendGoogleSignInCommand(email, "true"));
        RecoverOldAccountButton.onClick.AddListener(() =>
        {
            loadingGameObject.SetActive(true);
        });
        RecoverOldAccountButton.onClick.AddListener(() => SendGoogleSignInCommand(email, "false"));


        // GameAnalytics records every conflict; Firebase logs it only when Firebase is usable and
        // this is a release build, and Flurry only in a release build.
        GameAnalytics.NewDesignEvent("GPGAccount:MixedupLogin");


        if (PrepareMainMenu.CanUseFireBase == true && WebSocketTest.IsRelease)
        {
            FirebaseAnalytics.LogEvent("GPGAccount_MixedupLogin");
        }

        if (WebSocketTest.IsRelease)
        {
            Dictionary<string, string> eventData = new Dictionary<string, string>();
            eventData.Add("step", "MixedupLogin");
            FlurrySDK.Flurry.LogEvent("GPGAccount", eventData);
        }
    }
    public void ShowClaimRewardPopup(string reward)
    {
        claimRewardCoinPopupGameObject.SetActive(true);
        // The reward is placed between two localized fragments; for a reward of "500" the text is
        // the first fragment, then "500", then the second.
        claimRewardPopupDescriptionText.text = LocalizationSystem.instance.GetLocalizedText("register_gpg_success_reward_1") + reward + LocalizationSystem.instance.GetLocalizedText("register_gpg_success_reward_2");
        LocalizationSystem.instance.SetLocalizedFont(claimRewardPopupDescriptionText, null, false, false);
        claimRewardButton.onClick.RemoveAllListeners();
        claimRewardButton.onClick.AddListener(() => claimRewardCoinPopupGameObject.SetActive(false));
        // Listeners run in the order they were added: close the popup, request the profile, then,
        // if added below, switch from the welcome canvas to the tutorial.
        claimRewardButton.onClick.AddListener(() => SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode));

        // The welcome canvas is checked when the popup is shown, not when the button is clicked,
        // so the tutorial hand-off depends on the state at that moment.
        if (welcomeCanvasGameObject.activeSelf == true)
        {
            claimRewardButton.onClick.AddListener(() => welcomeCanvasGameObject.SetActive(false));
            claimRewardButton.onClick.AddListener(() => tutorialPopupParentGameObject.SetActive(true));
        }

        if (RegisterPopupGameObject.activeSelf == true)
        {
            RegisterPopupGameObject.SetActive(false);
        }
    }
    public void ShowClaimNoCoinRewardPopup()
    {
        // Works like ShowClaimRewardPopup but without reward text or a profile request.
        claimRewardNoCoinPopupGameObject.SetActive(true);
        claimRewardNoCoinButton.onClick.RemoveAllListeners();
        claimRewardNoCoinButton.onClick.AddListener(() => claimRewardNoCoinPopupGameObject.SetActive(false));

        if (welcomeCanvasGameObject.activeSelf == true)
        {
            claimRewardNoCoinButton.onClick.AddListener(() => welcomeCanvasGameObject.SetActive(false));
            claimRewardNoCoinButton.onClick.AddListener(() => tutorialPopupParentGameObject.SetActive(true));
        }

        if (RegisterPopupGameObject.activeSelf == true)
        {
            RegisterPopupGameObject.SetActive(false);
        }
    }
    public void ShowOpenSessionErrorPopup(string errorMessage)
    {
        // The loading overlay is hidden here because this popup can appear while a server request
        // is still showing it.
        loadingGameObject.SetActive(false);
        openSessionErrorPopupGameObject.SetActive(true);
        openSessionErrorPopupDescriptionText.text = errorMessage;
        LocalizationSystem.instance.SetLocalizedFont(openSessionErrorPopupDescriptionText, null, false, false);
    }
    public void ShowErrorPopup()
    {
        // Does not touch the loading overlay; on the sign-in paths the Authenticate callback has
        // already hidden it before this runs.
        errorPopupGameObject.SetActive(true);
    }

    /// <summary>
    /// Sends the sign-in with a market tag that depends on the current store build: a fixed literal
    /// for some markets and the market-name constant itself for others. If the current market
    /// matches none of the branches, nothing is sent. The default override of "null" is the string
    /// itself, not a null reference.
    /// </summary>
    public void SendGoogleSignInCommand(string email, string _override = "null")
    {
        BackgammonJsonData jsonData = GameData.GetPlayerDataInstance();

        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName))
        {
            SendWsCommand.GoogleSignIn(jsonData.PlayerId, email, jsonData.AccessToken, SystemInfo.deviceModel, "cafebazaar", _override);
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName))
        {
            SendWsCommand.GoogleSignIn(jsonData.PlayerId, email, jsonData.AccessToken, SystemInfo.deviceModel, "google", _override);
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            SendWsCommand.GoogleSignIn(jsonData.PlayerId, email, jsonData.AccessToken, SystemInfo.deviceModel, WebSocketTest.GlobalGooglePlayMarketName, _override);
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
        {
            SendWsCommand.GoogleSignIn(jsonData.PlayerId, email, jsonData.AccessToken, SystemInfo.deviceModel, "myket", _override);
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName))
        {
            SendWsCommand.GoogleSignIn(jsonData.PlayerId, email, jsonData.AccessToken, SystemInfo.deviceModel, "noBazaar", _override);
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
        {
            SendWsCommand.GoogleSignIn(jsonData.PlayerId, email, jsonData.AccessToken, SystemInfo.deviceModel, "itunes", _override);
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName))
        {
            SendWsCommand.GoogleSignIn(jsonData.PlayerId, email, jsonData.AccessToken, SystemInfo.deviceModel, WebSocketTest.ItunesFarsiMarketName, _override);
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName))
        {
            SendWsCommand.GoogleSignIn(jsonData.PlayerId, email, jsonData.AccessToken, SystemInfo.deviceModel, WebSocketTest.NoBazaarGoogleMarketName, _override);
        }
    }

    public void AcceptChangingEmailCallBack()
    {
        // The field is only set by a successful sign-in, so it stays null if confirmation is
        // reached before any sign-in has succeeded on this instance.
        if (googleAuthenticatedEmail != null)
        {
            SendGoogleSignInCommand(googleAuthenticatedEmail);
        }
        else
        {
            DebugPrint.print("googleAuthenticatedEmail is NULL");
            // The missing email is reported as a critical error; the user sees no popup.
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "AcceptChangingEmailCallBack googleAuthenticatedEmail is NULL");
        }
    }

    // This function gets called when Authenticate completes
    // Note that if the operation is successful, Social.localUser will contain data from the server. 
    public void AuthenticateCallbacks(SignInStatus result)
    {
        if (result == SignInStatus.Success)
        {
            // Only reads the email after Success, because that is when the platform has a
            // signed-in user.
            googleAuthenticatedEmail = PlayGamesPlatform.Instance.GetUserEmail();

            // A null stored email means this account was never registered, so the sign-in proceeds
            // directly; the same email also proceeds directly, and a different one waits for
            // confirmation.
            if (AlreadyRegisteredUserEmail != null && AlreadyRegisteredUserEmail != googleAuthenticatedEmail)
            {
                ChangeEmailPopupGameObject.SetActive(true);
                DebugPrint.print("auth :: AlreadyRegisteredUserEmail != googleAuthenticatedEmail ");
            }
            else
            {
                SendGoogleSignInCommand(googleAuthenticatedEmail);
                DebugPrint.print("auth :: SendGoogleSignInCommand  googleAuthenticatedEmail : " + googleAuthenticatedEmail);
            }

            // These values are written to the debug log only; they do not affect the flow.
            DebugPrint.print("auth :: userName " + Social.localUser.userName);
            DebugPrint.print("auth :: id " + Social.localUser.id);
            DebugPrint.print("auth :: state " + Social.localUser.state);
            DebugPrint.print("auth :: GetUserEmail " + PlayGamesPlatform.Instance.GetUserEmail());
            DebugPrint.print("auth :: GetUserDisplayName " + PlayGamesPlatform.Instance.GetUserDisplayName());
            DebugPrint.print("auth :: GetUserId " + PlayGamesPlatform.Instance.GetUserId());
        }
        else if (result == SignInStatus.DeveloperError)
        {
            DebugPrint.print("auth :: DeveloperError");
            ShowErrorPopup();
            if (WebSocketTest.IsRelease)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "PlayGamesController : SignInStatus.DeveloperError");
                FlurrySDK.Flurry.OnError("PlayGamesController : ", "SignInStatus.DeveloperError", "PlayGamesController");
            }
        }
        else if (result == SignInStatus.Canceled)
        {
            DebugPrint.print("auth :: Canceled");
            ShowErrorPopup();
        }
        else if (result == SignInStatus.InternalError)
        {
            DebugPrint.print("auth :: InternalError");
            ShowErrorPopup();
            if (WebSocketTest.IsRelease)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "PlayGamesController : SignInStatus.InternalError");
                FlurrySDK.Flurry.OnError("PlayGamesController : ", "SignInStatus.InternalError", "PlayGamesController");
            }
        }
        else if (result == SignInStatus.NetworkError)
        {
            DebugPrint.print("auth :: NetworkError");
            ShowErrorPopup();
        }
        else if (result == SignInStatus.NotAuthenticated)
        {
            DebugPrint.print("auth :: NotAuthenticated");
            ShowErrorPopup();
            if (WebSocketTest.IsRelease)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "PlayGamesController : SignInStatus.NotAuthenticated");
                FlurrySDK.Flurry.OnError("PlayGamesController : ", "SignInStatus.NotAuthenticated", "PlayGamesController");
            }
        }
        else if (result == SignInStatus.AlreadyInProgress)
        {
            DebugPrint.print("auth :: AlreadyInProgress");
            ShowErrorPopup();
        }
        else if (result == SignInStatus.UiSignInRequired)
        {
            DebugPrint.print("auth :: UiSignInRequired");

            // The silent attempt needs UI, so the sign-in is retried with CanPromptAlways. The
            // loading overlay and pending flag are set again because the first callback has
            // already cleared them.
            loadingGameObject.SetActive(true);
            mWaitingForAuth = true;
            PlayGamesPlatform.Instance.Authenticate(SignInInteractivity.CanPromptAlways, (promptResult) =>
            {
                mWaitingForAuth = false;
                loadingGameObject.SetActive(false);
                DebugPrint.print("auth :: UiSignInRequired SignInInteractivity.CanPromptAlways");
                // The prompted result goes back through this same method, so success or failure
                // there is handled exactly as for the first attempt.
                AuthenticateCallbacks(promptResult);
            });
        }
        else if (result == SignInStatus.Failed)
        {
            DebugPrint.print("auth :: Authentication FAILED");
            ShowErrorPopup();
            if (WebSocketTest.IsRelease)
            {
                GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "PlayGamesController : SignInStatus.Failed");
                FlurrySDK.Flurry.OnError("PlayGamesController : ", "SignInStatus.Failed", "PlayGamesController");
            }
        }
    }

    public void Authenticate()
    {
        // A second call while a request is pending returns at once, so only one platform sign-in
        // runs at a time.
        if (mWaitingForAuth)
        {
            DebugPrint.print("auth :: mWaitingForAuth = true RETURN");
            return;
        }
        mWaitingForAuth = true;
        loadingGameObject.SetActive(true);
        DebugPrint.print("auth :: Authenticating...");

        // CanPromptOnce lets the platform show its sign-in UI at most once; the pending flag and
        // overlay are cleared before dispatching, so AuthenticateCallbacks starts from an idle
        // state.
        PlayGamesPlatform.Instance.Authenticate(SignInInteractivity.CanPromptOnce,
        (result) =>
        {
            mWaitingForAuth = false;
            loadingGameObject.SetActive(false);
            AuthenticateCallbacks(result);
        });
    }

    public void SignOut()
    {
        // Signs out of the platform only; it does not reset the stored emails or notify the
        // server.
        PlayGamesPlatform.Instance.SignOut();
    }

}
