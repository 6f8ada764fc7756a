/*
 * Handles the rating popup. After the player picks a star count, a five-star rating opens the
 * market comment popup and any lower rating opens the support popup, and the choice is logged to
 * analytics. Start fills in the market comment texts according to the current market name.
 */
using FlurrySDK;
using GameAnalyticsSDK;
using RTLTMPro;
using TMPro;
using UnityEngine;

public class CommentController : MonoBehaviour
{
    [SerializeField] private CanvasGroup oneStar;
    [SerializeField] private CanvasGroup twoStar;
    [SerializeField] private CanvasGroup threeStar;
    [SerializeField] private CanvasGroup fourStar;
    [SerializeField] private CanvasGroup fiveStar;
    [SerializeField] private GameObject doYouLikeTakhtebazGameObject;
    [SerializeField] private GameObject commentInBazaarGameObject;
    [SerializeField] private GameObject supportGameObject;
    [SerializeField] private RTLTextMeshPro commentInMarketPopupText;
    [SerializeField] private RTLTextMeshPro commentInMarketButtonText;

    /// <summary>
    /// Stars are checked from five down and the first with alpha exactly 1 wins, so if stars one to
    /// three are lit the result is 3. If no star is at full alpha, the question popup simply closes
    /// and nothing else opens.
    /// </summary>
    public void AcceptCommentAction()
    {
        doYouLikeTakhtebazGameObject.SetActive(false);
        if (fiveStar.alpha == 1)
        {
            commentInBazaarGameObject.SetActive(true);
            RatingStarTapCountAnalyticsEvent(5);
        }
        else if (fourStar.alpha == 1)
        {
            supportGameObject.SetActive(true);
            RatingStarTapCountAnalyticsEvent(4);
        }
        else if (threeStar.alpha == 1)
        {
            supportGameObject.SetActive(true);
            RatingStarTapCountAnalyticsEvent(3);
        }
        else if (twoStar.alpha == 1)
        {
            supportGameObject.SetActive(true);
            RatingStarTapCountAnalyticsEvent(2);
        }
        else if (oneStar.alpha == 1)
        {
            supportGameObject.SetActive(true);
            RatingStarTapCountAnalyticsEvent(1);
        }
    }

    /// <summary>
    /// Event names embed the count, for example Rating:Star5, with an underscore form for Firebase.
    /// Firebase needs CanUseFireBase and a release build; Flurry needs only a release build.
    /// </summary>
    public void RatingStarTapCountAnalyticsEvent(int count)
    {
        GameAnalytics.NewDesignEvent("Rating:Star" + count);
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Rating_Star"+count);
        }
        if(WebSocketTest.IsRelease)
        {
            Flurry.LogEvent("Rating:Star" + count);
        }
    }

    /// <summary>
    /// Each market constant gets fixed right-to-left texts, except the global market, which uses
    /// localization keys and localized fonts. A market that matches none of these leaves the
    /// serialized texts unchanged.
    /// </summary>
    public void Start()
    {
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName))
        {
            commentInMarketPopupText.text =
                "با تشکر از رای شما، برای حمایت از تخته باز،\n نظر ۵ ستاره خود را در کافه بازار ثبت کنید";
            commentInMarketButtonText.text = "نظر در بازار";
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
        {
            commentInMarketPopupText.text =
                "با تشکر از رای شما، برای حمایت از تخته باز،\n نظر مثبت خود را در مایکت ثبت کنید";
            commentInMarketButtonText.text = "نظر در مایکت";
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName) ||
                 WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName)   ||
                 WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName))
        {
            commentInMarketPopupText.text =
                "با تشکر از رای شما، برای حمایت از تخته باز،\n نظر ۵ ستاره خود را در گوگل پلی ثبت کنید";
            commentInMarketButtonText.text = "ثبت نظر";
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            commentInMarketPopupText.text = LocalizationSystem.instance.GetLocalizedText("comment_in_market_title");
            LocalizationSystem.instance.SetLocalizedFont(commentInMarketPopupText);
            commentInMarketButtonText.text = LocalizationSystem.instance.GetLocalizedText("comment_confirm");
            LocalizationSystem.instance.SetLocalizedFont(commentInMarketButtonText);
        }     
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName))
        {
            commentInMarketPopupText.text =
                "با تشکر از رای شما، برای حمایت از تخته باز،\n نظر ۵ ستاره خود را در آیتونز ثبت کنید";
            commentInMarketButtonText.text = "ثبت نظر";
        }
    }
}
