/*
 * Drives the Google Play in-app review flow for a rating popup. Start creates the review manager,
 * pre-requests a review info object and logs that the popup opened. ShowInAppReview launches the
 * flow with that cached info, which is then cleared so it is used only once. If no info is cached,
 * the call only requests a new one, so a later call is needed to actually show the review. The
 * accept and deny handlers forward to the socket command helpers.
 */
using System.Collections;
using GameAnalyticsSDK;
using Google.Play.Common;
using Google.Play.Review;
using UnityEngine;

public class InAppReviewController : MonoBehaviour
{
    [SerializeField] private GameObject loadingGameObject;
    [SerializeField] private GameObject inAppReviewPopupGameObject;
    private ReviewManager reviewManager;
    private PlayReviewInfo playReviewInfo;
    private void Start()
    {
        reviewManager = new ReviewManager();
        RequestInAppReview();
        GameAnalytics.NewDesignEvent("GooglePlayRating:CommentPopup:Open");
    }

    public void RequestInAppReview()
    {
        StartCoroutine(RequestInAppReviewCoroutine());
    }

    public void ShowInAppReview()
    {
        StartCoroutine(ShowInAppReviewCoroutine());
    }

    public void SendShowCommentAccepted()
    {
        SendWsCommand.ResetShowCommentAccepted();
    }

    public void SendShowCommentDenied()
    {
        SendWsCommand.ResetShowComment();
    }

    /// <summary>
    /// On any request error the coroutine quits silently and leaves playReviewInfo as it was, so a
    /// show call then starts another request.
    /// </summary>
    public IEnumerator RequestInAppReviewCoroutine()
    {
        DebugPrint.print("RequestInAppReviewCoroutine ");

        var requestFlowOperation = reviewManager.RequestReviewFlow();
        yield return requestFlowOperation;
        if (requestFlowOperation.Error != ReviewErrorCode.NoError)
        {
            yield break;
        }
        playReviewInfo = requestFlowOperation.GetResult();
        DebugPrint.print("RequestInAppReviewCoroutine playReviewInfo " + playReviewInfo);
    }

    public IEnumerator ShowInAppReviewCoroutine()
    {
        DebugPrint.print("ShowInAppReviewCoroutine ");
        if(playReviewInfo != null)
        {
            DebugPrint.print("ShowInAppReviewCoroutine playReviewInfo != null");
            loadingGameObject.SetActive(true);
            
            var launchFlowOperation = reviewManager.LaunchReviewFlow(playReviewInfo);
            yield return launchFlowOperation;
            // Cleared before the error check, so a failed launch still forces a fresh request next
            // time.
            playReviewInfo = null; // Reset the object
            if (launchFlowOperation.Error != ReviewErrorCode.NoError)
            {
                // On error only the loading indicator is hidden and the rating popup stays open.
                loadingGameObject.SetActive(false);
                yield break;
            }
            loadingGameObject.SetActive(false);
            inAppReviewPopupGameObject.SetActive(false);
            DebugPrint.print("ShowInAppReviewCoroutine end");
        }
        else
        {
            DebugPrint.print("ShowInAppReviewCoroutine playReviewInfo == null");
            RequestInAppReview();
        }
        
    }
}
