/*
 * Handles the rematch step after a game ends. The rematch button either opens a coin purchase or
 * special-offer path when the player cannot afford the match, or sends a rematch request over the
 * websocket. It also sends the accept or decline answer to an incoming request and shows or hides
 * the three rematch popups. Analytics events are sent to GameAnalytics, and in release builds also
 * to Flurry and, when allowed, Firebase. PrepareStartGame, InGameRules and SpecialOfferController
 * are found by tag in Start, and every action here uses them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FlurrySDK;
using Firebase.Analytics;
using WebSocketSharp;

public class RematchController : MonoBehaviour
{
    [Header("Rematch Popups")]
    [SerializeField] private GameObject waitingForRequestAnswerPopupGameObject;
    [SerializeField] private GameObject rematchRequestPopupGameObject;
    [SerializeField] private GameObject declineRequestAnswerPopupGameObject;

    [Header("Rematch Button")]
    [SerializeField] private Button RematchButton;
    private PrepareStartGame prepareStartGame;
    InGameRules inGameRules;
    SpecialOfferController specialOfferController;

    /// <summary>
    /// The player can rematch only when the match cost is not above their coins: a cost of 100 with
    /// 80 coins goes to the offer path, while 100 with 100 coins goes to the rematch path.
    /// </summary>
    public void RematchAfterGameMenuAction()
    {
        if (prepareStartGame.AfterGameMenuMatchCoin > prepareStartGame.AfterGameMenuUserCoinNumber)
        {
            // Marks that the offer path was opened from the rematch button.
            specialOfferController.rematchButtonOnClickTriggered = true;

            SpecialPackModel specialPackModel = SpecialOfferController.GetSpecialOfferModelDataInstance();
            // A special pack that exists but has not started counts as one more time the player
            // ran short of coins in this session.
            if (specialPackModel != null && !specialPackModel.Started)
            {
                SpecialOfferController.currentSessionStarveCount++;
            }

            // A started pack opens its popup. Otherwise, if the controller chooses to show an
            // offer event, loading is shown. In every other case, including when there is no pack,
            // the coin pack popup opens.
            if (specialPackModel != null && specialPackModel.Started)
            {
                specialOfferController.ActivePopupGameObject();
            }
            else if (specialPackModel != null && specialOfferController.CheckForShowSpecialOfferEvent(true))
            {
                prepareStartGame.ActiveLoading();
            }
            else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("agmCoinPackOpened");

                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    FirebaseAnalytics.LogEvent("agmCoinPackOpened");
                }

                if (WebSocketTest.IsRelease)
                {
                    Flurry.LogEvent("agmCoinPackOpened");
                }

                prepareStartGame.ActiveCoinPackPopupGameObject();
            }

        }

        else
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("agmRematch");

            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("agmRematch");
            }

            if (WebSocketTest.IsRelease)
            {
                Flurry.LogEvent("agmRematch");
            }

            // The request and the loading overlay happen only while the socket is open. Auto roll
            // is turned off and the vs cancel button is hidden either way.
            if (WebSocketTest.GetWebSocketInstance().ReadyState == WebSocketState.Open)
            {
                prepareStartGame.CheckRematchButtonCoroutineToBeNull();
                SendWsCommand.RematchRequest();
                prepareStartGame.ActiveLoading();
                prepareStartGame.SetLoadingTextWithRtlFix(LocalizationSystem.instance.GetLocalizedText("loading_text"));
            }
            inGameRules.GetComponent<InGameRules>().DisableAutoRoll();
            prepareStartGame.HideVsCancelButton();
        }
    }

    /// <summary>
    /// Sends the string "true" as the answer, but only while the socket is open; otherwise the
    /// press has no effect.
    /// </summary>
    public void RematchRequestAccept()
    {
        if (WebSocketTest.GetWebSocketInstance().ReadyState == WebSocketState.Open)
        {
            SendWsCommand.RematchResponse("true");
            prepareStartGame.ActiveLoading();
            prepareStartGame.SetLoadingTextWithRtlFix(LocalizationSystem.instance.GetLocalizedText("loading_text"));
            prepareStartGame.HideVsCancelButton();
        }
    }

    /// <summary>
    /// Sends the string "false" as the answer, under the same open-socket condition as accepting.
    /// </summary>
    public void RematchRequestDecline()
    {
        if (WebSocketTest.GetWebSocketInstance().ReadyState == WebSocketState.Open)
        {
            SendWsCommand.RematchResponse("false");
            prepareStartGame.ActiveLoading();
            prepareStartGame.SetLoadingTextWithRtlFix(LocalizationSystem.instance.GetLocalizedText("loading_text"));
            prepareStartGame.HideVsCancelButton();
        }
    }

    /// <summary>
    /// Uses activeSelf, so the result reflects this popup's own flag even when a parent is
    /// inactive.
    /// </summary>
    public bool IsWaitingForRequestAnswerEnabled()
    {
        if(waitingForRequestAnswerPopupGameObject.activeSelf == true)
        {
            return true;
        }
        else
            return false;
    }
    /// <summary>
    /// Hides the waiting popup once timer seconds have passed, whatever state it is in by then.
    /// </summary>
    IEnumerator WaitingForRematchRequestHidingTimer(int timer) 
    {
        yield return new WaitForSeconds(timer);
        waitingForRequestAnswerPopupGameObject.SetActive(false); 
    }
    /// <summary>
    /// Shows the waiting popup and starts a timer that will hide it after timer seconds.
    /// </summary>
    public void EnableWaitingForRequestAnswerPopup(int timer)
    {
        waitingForRequestAnswerPopupGameObject.SetActive(true);
        StartCoroutine(WaitingForRematchRequestHidingTimer(timer));
    }
    public void EnableRematchRequestPopup()
    {
        rematchRequestPopupGameObject.SetActive(true);
    }
    public void EnableDeclineRequestAnswerPopup()
    {
        declineRequestAnswerPopupGameObject.SetActive(true);
    }
    public void DisableWaitingForRequestAnswerPopup()
    {
        waitingForRequestAnswerPopupGameObject.SetActive(false);
    }
    public void DisableRematchRequestPopup()
    {
        rematchRequestPopupGameObject.SetActive(false);
    }
    public void DisableDeclineRequestAnswerPopup()
    {
        declineRequestAnswerPopupGameObject.SetActive(false);
    }
    /// <summary>
    /// Disabling the Animator too keeps any animation from running on the now non-clickable button.
    /// </summary>
    public void DisableRematchButton()
    {
        RematchButton.interactable = false;
        ((Animator)RematchButton.gameObject.GetComponent<Animator>()).enabled = false;
    }
    public void HideAllRematchPopups()
    {
        DisableDeclineRequestAnswerPopup();
        DisableRematchRequestPopup();
        DisableWaitingForRequestAnswerPopup();
    }





    void Start()
    {
        prepareStartGame = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
        // Takes the first object found with the "InGameRules" tag.
        inGameRules = GameObject.FindGameObjectsWithTag("InGameRules")[0].GetComponent<InGameRules>();
        specialOfferController = GameObject.FindGameObjectWithTag("SpecialOfferController").GetComponent<SpecialOfferController>();
    }
}
