/*
 * Drives the email-based register and login (recovery) panels: it checks that the typed email or
 * code is not empty, shows the main menu loading overlay, and sends the matching websocket command
 * through SendWsCommand. Replies are handled outside this class, which then calls the public show,
 * hide and error setters here to switch panels and show messages. After a code is sent,
 * StartCountDownTimer runs a 30-second countdown that ends by revealing the resend button. Each
 * press of the resend button calls a Hide...Resend method, which restarts the countdown view and
 * raises ResendVerifyCodeCount. That counter is shared by both flows. Start must run first because
 * every button action uses the PrepareMainMenu reference it looks up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using LitJson;
using RTLTMPro;
using FlurrySDK;
using Firebase.Analytics;

public class RegisterLoginController : MonoBehaviour
{    
    [Header("Register canvas")]
    [SerializeField] private GameObject RegisterButtonGameObject;
    [SerializeField] private GameObject RegisterCanvasGameObject;
    [SerializeField] private GameObject EnterEmailGameObject;
    [SerializeField] private GameObject EnterCodeGameObject;
    [SerializeField] private TMP_InputField EmailInputText;
    [SerializeField] private RTLTextMeshPro ErrorMessageText;
    [SerializeField] private RTLTextMeshPro EnterCodeDescriptionText;
    [SerializeField] private TMP_InputField CodeInputText;    
    [SerializeField] private GameObject EnterCodeErrorGameObject;
    [SerializeField] private GameObject RegisterResendButtonGameObject;
    [SerializeField] private RTLTextMeshPro RegisterTimerDescriptionText;
    [SerializeField] private RTLTextMeshPro RegisterTimerText;
    /// <summary>
    /// Counts resend presses in both the register and the login flow; only the values 1 and 2 log
    /// analytics events, and ResetResendVerifyCodeCount sets it back to zero.
    /// </summary>
    [HideInInspector] public int ResendVerifyCodeCount;
    
    [Header("Login canvas")]
    [SerializeField] private GameObject LoginCanvasGameObject;
    [SerializeField] private GameObject LoginEnterEmailGameObject;
    [SerializeField] private GameObject LoginEnterCodeGameObject;
    [SerializeField] private TMP_InputField LoginEmailInputText;
    [SerializeField] private RTLTextMeshPro LoginErrorMessageText;
    [SerializeField] private GameObject LoginResendButtonGameObject;
    [SerializeField] private RTLTextMeshPro LoginTimerDescriptionText;
    [SerializeField] private RTLTextMeshPro LoginTimerText;
    [SerializeField] private RTLTextMeshPro LoginEnterCodeDescriptionText;
    [SerializeField] private TMP_InputField LoginCodeInputText;    
    [SerializeField] private GameObject LoginEnterCodeErrorGameObject;
    /// <summary>
    /// Found by tag in Start; each verify button action calls ShowLoading on it.
    /// </summary>
    PrepareMainMenu prepareMainMenu;
    /// <summary>
    /// Holds the coroutine started by StartCountDownTimer.
    /// </summary>
    Coroutine lastCoroutine;

    /// <summary>
    /// Counts down once per second and writes the remaining time into the timer text of the flow
    /// named by type; any type other than "register" or "login" just waits and changes nothing.
    /// </summary>
    IEnumerator CountDownTimer(int time, string type)
    {
        // Both timer fonts are set up front because this coroutine does not yet know which one it
        // will write.
        LocalizationSystem.instance.SetLocalizedFont(RegisterTimerText,null,false,false);
        LocalizationSystem.instance.SetLocalizedFont(LoginTimerText,null,false,false);
        DebugPrint.print("CountDownTimer "+ type);
        while(time > 0)
        {
            // The value is decremented before the wait, so a 30-second run shows "00:29" after the
            // first second and shows 0 after the thirtieth.
            time--;
            yield return new WaitForSeconds(1f);
            if(type.Equals("register"))
            {
                RegisterTimerText.text = "00:" + time.ToString();
            }
            else if(type.Equals("login"))
            {
                LoginTimerText.text = "00:" + time.ToString();
            }
        }
        // Once time reaches zero the timer text is hidden and the resend button and its
        // description are shown in its place.
        if(type.Equals("register"))
        {
            RegisterShowResend();
        }
        else if(type.Equals("login"))
        {
            LoginShowResend();
        }
    }
    /// <summary>
    /// Always starts a fresh 30-second countdown; the caller picks the flow with "register" or
    /// "login".
    /// </summary>
    public void StartCountDownTimer(string type)
    {
        lastCoroutine = null;
        lastCoroutine = StartCoroutine(CountDownTimer(30, type));
    }
    /// <summary>
    /// Ends the register countdown: shows the resend button and its description and hides the timer
    /// digits.
    /// </summary>
    public void RegisterShowResend()
    {
        RegisterResendButtonGameObject.SetActive(true);
        RegisterTimerDescriptionText.gameObject.SetActive(true);
        RegisterTimerText.gameObject.SetActive(false);
    }
    /// <summary>
    /// Run when the register resend is used: hides the resend controls, shows the timer again,
    /// clears the old code and its error, then counts the resend.
    /// </summary>
    public void RegisterHideResend()
    {
        RegisterResendButtonGameObject.SetActive(false);
        RegisterTimerDescriptionText.gameObject.SetActive(false);
        RegisterTimerText.gameObject.SetActive(true);
        EnterCodeErrorGameObject.SetActive(false);
        CodeInputText.text = "";
        ResendVerifyCodeCount++;

        // Only the first and second resends send an analytics event (a design event, plus Flurry
        // in release builds); from the third on nothing is logged.
        if (ResendVerifyCodeCount == 1)
        {

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Register:SendVerificationCode:ResendButton");

            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParams = new Dictionary<string, string>();
                articleParams.Add("step", "SendVerificationCode:ResendButton");
                Flurry.LogEvent("Register", articleParams);
            }
        }

        else if(ResendVerifyCodeCount == 2)
        {

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Register:SendVerificationCode:ResendButtonAgain");

            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParams = new Dictionary<string, string>();
                articleParams.Add("step", "SendVerificationCode:ResendButtonAgain");
                Flurry.LogEvent("Register", articleParams);
            }
        }
    }
    /// <summary>
    /// Login version of RegisterShowResend.
    /// </summary>
    public void LoginShowResend()
    {
        LoginResendButtonGameObject.SetActive(true);
        LoginTimerDescriptionText.gameObject.SetActive(true);
        LoginTimerText.gameObject.SetActive(false);
    }
    /// <summary>
    /// Login version of RegisterHideResend; it raises the same shared counter, so resends in the
    /// register flow also count toward the login events.
    /// </summary>
    public void LoginHideResend()
    {
        LoginResendButtonGameObject.SetActive(false);
        LoginTimerDescriptionText.gameObject.SetActive(false);
        LoginTimerText.gameObject.SetActive(true);
        LoginEnterCodeErrorGameObject.SetActive(false);
        LoginCodeInputText.text = "";
        ResendVerifyCodeCount++;

        if (ResendVerifyCodeCount == 1)
        {

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Login:SendVerificationCode:ResendButton");

            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParams = new Dictionary<string, string>();
                articleParams.Add("step", "SendVerificationCode:ResendButton");
                Flurry.LogEvent("Login", articleParams);
            }
        }

        else if(ResendVerifyCodeCount == 2)
        {

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Login:SendVerificationCode:ResendButtonAgain");

            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParams = new Dictionary<string, string>();
                articleParams.Add("step", "SendVerificationCode:ResendButtonAgain");
                Flurry.LogEvent("Login", articleParams);
            }
        }
    }
    /// <summary>
    /// Writes the error into the register timer description only while that text is active in the
    /// hierarchy; if it is hidden, the message is dropped.
    /// </summary>
    public void SetRegisterTimerDescriptionError(string error)
    {
        DebugPrint.print("activeInHierarchy " + RegisterTimerDescriptionText.gameObject.activeInHierarchy.ToString());
        // The check uses activeInHierarchy, so a parent panel being inactive also blocks the
        // write.
        if(RegisterTimerDescriptionText.gameObject.activeInHierarchy)
        {
            RegisterTimerDescriptionText.text = error;
            LocalizationSystem.instance.SetLocalizedFont(RegisterTimerDescriptionText,null,false,false);
        }
    }
    public void SetLoginTimerDescriptionError(string error)
    {
        DebugPrint.print("activeInHierarchy " + LoginTimerDescriptionText.gameObject.activeInHierarchy.ToString());
        if(LoginTimerDescriptionText.gameObject.activeInHierarchy)
        {
            LoginTimerDescriptionText.text = error;
            LocalizationSystem.instance.SetLocalizedFont(LoginTimerDescriptionText,null,false,false);
        }
    }
    /// <summary>
    /// An empty field does nothing; any other text, including spaces, shows loading and is sent as
    /// the email for registration.
    /// </summary>
    public void VerifyEmailButtonAction()
    {
        if(!EmailInputText.text.Equals(""))
        {
            prepareMainMenu.ShowLoading();
            SendWsCommand.RegisterPlayer(EmailInputText.text);
        }
    }
    /// <summary>
    /// Sends the typed register code for checking when the field is not empty.
    /// </summary>
    public void VerifyCodeButtonAction()
    {
        if(!CodeInputText.text.Equals(""))
        {
            prepareMainMenu.ShowLoading();
            SendWsCommand.VerifyEmail(CodeInputText.text);
        }
    }
    /// <summary>
    /// Sets the register email error text and reapplies the localized font, since the text content
    /// changed.
    /// </summary>
    public void SetEmailError(string errorMessage)
    {
        ErrorMessageText.text = errorMessage;
        LocalizationSystem.instance.SetLocalizedFont(ErrorMessageText,null,false,false);
    }
    public void ShowEnterCodeGameObject()
    {
        EnterCodeGameObject.SetActive(true);
    }
    public void HideEnterCodeGameObject()
    {
        EnterCodeGameObject.SetActive(false);
    }
    public void SetEnterCodeDescription()
    {
        EnterCodeDescriptionText.text = LocalizationSystem.instance.GetLocalizedText("register_code_send_description_1") + EmailInputText.text + LocalizationSystem.instance.GetLocalizedText("register_code_send_description_2");
        LocalizationSystem.instance.SetLocalizedFont(EnterCodeDescriptionText,null,false,false);
    }
    public void ShowEnterCodeErrorMessage()
    {
        EnterCodeErrorGameObject.SetActive(true);
    }
    public void HideRegisterCanvas()
    {
        RegisterCanvasGameObject.SetActive(false);
    }



    /// <summary>
    /// Sends the typed login email for recovery when the field is not empty.
    /// </summary>
    public void LoginVerifyEmailButtonAction()
    {
        if(!LoginEmailInputText.text.Equals(""))
        {
            prepareMainMenu.ShowLoading();
            SendWsCommand.RecoverPlayer(LoginEmailInputText.text);
        }
    }
    /// <summary>
    /// Sends the recovery code along with the login email and a tag for the current store. Some
    /// stores map to a fixed lowercase tag ("cafebazaar", "google", "myket", "noBazaar"). The
    /// others pass their market-name constant itself.
    /// </summary>
    public void LoginVerifyCodeButtonAction()
    {
        DebugPrint.print("LoginVerifyCodeButtonAction");
        if(!LoginCodeInputText.text.Equals(""))
        {
            prepareMainMenu.ShowLoading();
            if(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName))
            {
                SendWsCommand.VerifyRecoveryEmail(LoginCodeInputText.text, LoginEmailInputText.text, "cafebazaar");
            }
            else if(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName))
            {
                SendWsCommand.VerifyRecoveryEmail(LoginCodeInputText.text, LoginEmailInputText.text, "google");
            }
            else if(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
            {
                SendWsCommand.VerifyRecoveryEmail(LoginCodeInputText.text, LoginEmailInputText.text, WebSocketTest.GlobalGooglePlayMarketName);
            }
            else if(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
            {
                SendWsCommand.VerifyRecoveryEmail(LoginCodeInputText.text, LoginEmailInputText.text, "myket");
            }
            else if(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName))
            {
                SendWsCommand.VerifyRecoveryEmail(LoginCodeInputText.text, LoginEmailInputText.text, "noBazaar");
            }
            else if(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName))
            {
                SendWsCommand.VerifyRecoveryEmail(LoginCodeInputText.text, LoginEmailInputText.text, WebSocketTest.ItunesFarsiMarketName);
            }
            else if(WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName))
            {
                SendWsCommand.VerifyRecoveryEmail(LoginCodeInputText.text, LoginEmailInputText.text, WebSocketTest.NoBazaarGoogleMarketName);
            }
        }
    }
    /// <summary>
    /// Same as SetEmailError, but for the login error text.
    /// </summary>
    public void LoginSetEmailError(string errorMessage)
    {
        LoginErrorMessageText.text = errorMessage;
        LocalizationSystem.instance.SetLocalizedFont(LoginErrorMessageText,null,false,false);
    }
    public void LoginShowEnterCodeGameObject()
    {
        LoginEnterCodeGameObject.SetActive(true);
    }
    public void LoginHideEnterCodeGameObject()
    {
        LoginEnterCodeGameObject.SetActive(false);
    }
    /// <summary>
    /// Reuses the register localization keys, with the login email placed between the two
    /// fragments.
    /// </summary>
    public void LoginSetEnterCodeDescription()
    {
        LoginEnterCodeDescriptionText.text = LocalizationSystem.instance.GetLocalizedText("register_code_send_description_1") + LoginEmailInputText.text + LocalizationSystem.instance.GetLocalizedText("register_code_send_description_2");
        LocalizationSystem.instance.SetLocalizedFont(LoginEnterCodeDescriptionText,null,false,false);
    }
    public void LoginShowEnterCodeErrorMessage()
    {
        LoginEnterCodeErrorGameObject.SetActive(true);
    }
    /// <summary>
    /// Restarts the resend count, so the next resend logs the first-resend event again.
    /// </summary>
    public void ResetResendVerifyCodeCount()
    {
        ResendVerifyCodeCount = 0;
    }
    public void HideLoginCanvas()
    {
        LoginCanvasGameObject.SetActive(false);
    }
    /// <summary>
    /// Shows the register canvas with both the email and the code panels hidden, which leaves an
    /// empty canvas during Google sign-in.
    /// </summary>
    public void HideRegisterUIforGoogleSignIn()
    {
        RegisterCanvasGameObject.SetActive(true);
        EnterEmailGameObject.SetActive(false);
        EnterCodeGameObject.SetActive(false);
    }
    /// <summary>
    /// Hides the register canvas and puts it back on the email-entry step, with the code panel
    /// closed.
    /// </summary>
    public void ResetRegisterUIAfterGoogleSignIn()
    {
        RegisterCanvasGameObject.SetActive(false);
        EnterEmailGameObject.SetActive(true);
        EnterCodeGameObject.SetActive(false);
    }
    void Start()
    {
        // Assumes an object tagged "MainMenuInfo" with a PrepareMainMenu component exists when
        // this starts.
        prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
        // Applies the localized font to both code input fields once, at startup.
        LocalizationSystem.instance.SetLocalizedFontForInputField(CodeInputText);
        LocalizationSystem.instance.SetLocalizedFontForInputField(LoginCodeInputText);
    }
}
