/*
 * Drives the spinner wheel. Server replies store a result index, coin amounts and a price; a press
 * on the spin button then plays the wheel and marker animators toward the stored result, claims
 * the reward and logs analytics. spinCount picks the roll: the first press uses the first answer
 * and coin value, and the second press uses the second answer. SetSpinnerAnswerFromServer
 * re-enables the button, so answers arrive before a press. ResetSpinnerForAnotherSpin re-arms the
 * animators for the next roll. SetSecondSpinnerConfig jumps straight to the second-roll state, and
 * SpinnerAnimation reads spinCount to decide on hiding.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using FlurrySDK;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleAndroidNotifications;
using GameAnalyticsSDK;
using RTLTMPro;

public class SpinnerController : MonoBehaviour
{
    [SerializeField] private Animator spinnerAnimator;
    [SerializeField] private Animator markerAnimator;
    [SerializeField] private SpinnerAnimation spinnerAnimation;
    [SerializeField] private Button _spinnerButton;
    [SerializeField] private RTLTextMeshPro _spinnerPriceText;
    [SerializeField] private RTLTextMeshPro _spinnerSpinText;
    [SerializeField] private GameObject spinner2XVideoAdPopupGameObject;
    [SerializeField] private GameObject spinner2XResultPopupGameObject;
    [SerializeField] private GameObject spinnerPopupGameObject;
    
    /// <summary>
    /// The hashes are computed once. They must match the Animator parameter names exactly, or
    /// SetBool and SetInteger have no effect.
    /// </summary>
    private readonly int _playAnimHash = Animator.StringToHash("playAnim");
    private readonly int _animToPlayNumberHash = Animator.StringToHash("animToPlayNumber");
    
    /// <summary>
    /// The index is written to animToPlayNumber, which selects the result the wheel stops on.
    /// </summary>
    private int spinnerAnswerFromServer;
    private int secondRoleSpinnerAnswerFromServer;
    private int spinnerCoinFromServer;
    private int secondRoleSpinnerCoinFromServer;
    private string spinnerPrice;
    /// <summary>
    /// The count is 0 before any roll, 1 after the first and 2 after the second. Later presses
    /// still increment it but play nothing.
    /// </summary>
    private int spinCount = 0;

    public int GetSpinCount()
    {
        return spinCount;
    }
    
    public void SetSecondSpinnerConfig(int secondSpinnerAnswer, string secondRoleSpinnerCoin)
    {
        // Setting 1 directly makes the next press count as 2, so it plays
        // secondRoleSpinnerAnswerFromServer.
        spinCount = 1;
        secondRoleSpinnerAnswerFromServer = secondSpinnerAnswer;
        // int.Parse throws on null or non-numeric text, and then the popup steps below do not run.
        secondRoleSpinnerCoinFromServer = int.Parse(secondRoleSpinnerCoin);
        ShowSpinner2XVideoAdPopup();
        spinnerAnimation.SetSpinnerCountForSecondRoll();
        DisableSpinnerPopup();
    }
    
    public void SetSpinnerAnswerFromServer(int spinnerAnswer, int secondSpinnerAnswer)
    {
        spinnerAnswerFromServer = spinnerAnswer;
        secondRoleSpinnerAnswerFromServer = secondSpinnerAnswer;
        // The button is disabled on each press and enabled again here, so a roll waits for fresh
        // answers.
        _spinnerButton.enabled = true;
    }
    
    public void SetSpinnerCoinFromServer(string spinnerCoin, string secondRoleSpinnerCoin)
    {
        spinnerCoinFromServer = int.Parse(spinnerCoin);
        secondRoleSpinnerCoinFromServer = int.Parse(secondRoleSpinnerCoin);
    }

    public void SetSpinnerPriceFromServer(string price)
    {
        // For example, a price of "50" shows as "50" followed by a space and the currency unit.
        // The raw string is kept separately.
        _spinnerPriceText.text = price + " " + PrepareCoinShop.CurrencyUnit;
        spinnerPrice = price;
    }

    public void ShowSpinner2XPopupResult()
    {
        spinner2XResultPopupGameObject.SetActive(true);
    }
    
    public void HideSpinner2XVideoAdPopup()
    {
        spinner2XVideoAdPopupGameObject.SetActive(false);
    }

    public void ShowSpinner2XVideoAdPopup()
    {
        spinner2XVideoAdPopupGameObject.SetActive(true);
        // Layer -1 and normalized time 0 restart the clip from its start, even if the popup object
        // was already active.
        spinner2XVideoAdPopupGameObject.GetComponent<Animator>().Play("Spinner2XPopupNoDelayAnimation", -1, 0f);
    }
    
    public void OnSpinButtonTrigger()
    {
        // Disabling first stops a quick second tap from raising spinCount twice for one roll.
        _spinnerButton.enabled = false;
        GameObject.FindGameObjectWithTag("LocalNotification").GetComponent<LocalNotification>().Cancel(LocalNotification.SpinnerCoinNotificationId);
        spinCount++;

        
        
        // The first press claims the normal reward; a second press, after the video, claims the
        // reward for the double zone.
        if (spinCount == 1)
        {
            GameAnalytics.NewDesignEvent ("spinner:rolled");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("spinner_rolled");
            }
            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParams = new Dictionary<string, string>();
                articleParams.Add("step", "rolled");
            
                Flurry.LogEvent("spinner", articleParams);
            }
            SendWsCommand.ClaimReward("spinner");
      
            DebugPrint.print("switch state " + spinnerAnswerFromServer.ToString());
            
            // The order is: set playAnim, restart Switch on the marker and the wheel, then set the
            // result index the wheel should land on.
            spinnerAnimator.SetBool(_playAnimHash, true);
            markerAnimator.Play("Switch", -1, 0f);
            markerAnimator.SetBool(_playAnimHash, true);

            spinnerAnimator.Play("Switch", -1, 0f);
            spinnerAnimator.SetInteger(_animToPlayNumberHash, spinnerAnswerFromServer);

            
            
            
            // Coins are reported as a currency source only for the first roll, using the amount
            // parsed in SetSpinnerCoinFromServer.
            GameAnalytics.NewResourceEvent (GAResourceFlowType.Source, AnalyticEvents.GameCurrency, spinnerCoinFromServer, "Spinner", "SpinnerNormal");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, FirebaseAnalytics.ParameterVirtualCurrencyName, spinnerCoinFromServer);
            }
            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParams = new Dictionary<string, string>();
                articleParams.Add("value", spinnerCoinFromServer.ToString());            
                Flurry.LogEvent("SourceCoin", articleParams);
            }
            DebugPrint.print("spinnerCoinFromServer " + spinnerCoinFromServer.ToString());
        }
        else if (spinCount == 2)
        {
            GameAnalytics.NewDesignEvent ("spinner:2ndPopup:videoAd:rewarded:rolledAgain");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("spinner_2ndPopup_videoAd_rewarded_rolledAgain");
            }
            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParams = new Dictionary<string, string>();
                articleParams.Add("step", "2ndPopup:videoAd:rewarded:rolledAgain");
            
                Flurry.LogEvent("spinner", articleParams);
            }
            SendWsCommand.ClaimReward(PrepareTapsell.Spinner2xZoneName);
            
            spinnerAnimator.SetBool(_playAnimHash, true);
            markerAnimator.Play("Switch", -1, 0f);
            markerAnimator.SetBool(_playAnimHash, true);
            
            spinnerAnimator.Play("Switch", -1, 0f);
            spinnerAnimator.SetInteger(_animToPlayNumberHash, secondRoleSpinnerAnswerFromServer);
        }
    }

    public void ResetSpinnerForAnotherSpin()
    {
        // This clears playAnim and restarts Switch on both animators, so the next press starts the
        // animation fresh. spinCount is not reset, so that press goes on to the second roll.
        spinnerAnimator.SetBool(_playAnimHash, false);
        markerAnimator.Play("Switch", -1, 0f);
        markerAnimator.SetBool(_playAnimHash, false);
        spinnerAnimator.Play("Switch", -1, 0f);
        _spinnerButton.enabled = true;

    }

    public void DisableSpinnerPopup()
    {
        // This only hides the popup object and leaves all stored answers and counts unchanged.
        spinnerPopupGameObject.SetActive(false);
    }
}
