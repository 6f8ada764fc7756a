/*
 * Runs the spinner steps that follow a roll: it requests a fresh profile, shows the reward
 * particles and, once, opens the double-reward video popup with its analytics events. The field
 * spinnerCount makes that popup open only on the first call. SetSpinnerCountForSecondRoll sets the
 * same counter, so a resumed second roll skips the popup and hides the hand image. HideSpinner
 * asks the tagged SpinnerController how many spins happened before hiding anything.
 */
using System.Collections.Generic;
using FlurrySDK;
using Firebase.Analytics;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class SpinnerAnimation : MonoBehaviour
{
    [SerializeField] private RTLTextMeshPro _spinnerTitleText;
    [SerializeField] private RTLTextMeshPro _spinnerButtonSpinText;
    [SerializeField] private RTLTextMeshPro _spinnerButtonPriceText;
    [SerializeField] private Button _spinnerButton;
    [SerializeField] private Image _spinnerHandImage;
    [SerializeField] private GameObject _spinner2xVideoAd;
    [SerializeField] private GameObject _spinnerRewardParticleSystemGameObject;
    private int spinnerCount = 0;
    
    public void UpdateProfileAfterAnimation()
    {        
        SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
        _spinnerRewardParticleSystemGameObject.SetActive(true);
        // Only the first call opens the popup and logs events. Later calls still request the
        // profile and show the particles.
        if (spinnerCount == 0)
        {
            spinnerCount++;
            DebugPrint.print("UpdateProfileAfterAnimation");
            _spinner2xVideoAd.SetActive(true);
            
            GameAnalytics.NewDesignEvent ("spinner:2ndPopup:opened");
            // The Firebase event needs both CanUseFireBase and IsRelease, while the Flurry event
            // below needs only IsRelease.
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("spinner_2ndPopup_opened");
            }
            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParams = new Dictionary<string, string>();
                articleParams.Add("step", "2ndPopup:opened");
            
                Flurry.LogEvent("spinner", articleParams);
            }
        }
    }

    public void SetSpinnerCountForSecondRoll()
    {
        // This acts only while the counter is still 0. If the popup already opened, nothing
        // changes and the hand image stays as it is.
        if (spinnerCount == 0)
        {
            spinnerCount = 1;
            _spinnerHandImage.gameObject.SetActive(false);
        }
    }
    
    public void HideSpinner()
    {
        // Needs an active object tagged SpinnerController. The spinner is hidden only after two or
        // more spins, for example after the video re-roll. After a single spin it stays visible.
        if (GameObject.FindGameObjectWithTag("SpinnerController").GetComponent<SpinnerController>().GetSpinCount() >=
            2)
        {
            DebugPrint.print("HideSpinner");
            GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>().HideSpinner();
        }
        else
        {
            DebugPrint.print("Do not HideSpinner");
        }
    }
}
