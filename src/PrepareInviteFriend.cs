/*
 * Drives the invite-a-friend screen. Texts and milestone data passed in as strings fill a row of
 * milestone markers spread across a fixed horizontal span, and a slider shows how many invites
 * have been made. Popups handle entering a code, an accepted invite and a successful code. User
 * actions go to the server through SendWsCommand, and analytics go to GameAnalytics, and to
 * Firebase and Flurry when the release flags allow. Sharing writes a language-specific banner to
 * the temporary cache and passes it with the share message to the native share sheet. Start finds
 * the main menu, websocket, canvas and tooltip controllers by tag, and most other methods use
 * them.
 */
using TMPro;
using System;
using RTLTMPro;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;
using UnityEngine.Events;
using Firebase.Analytics;
using GooglePlayGames.BasicApi;
using FlurrySDK;

public class PrepareInviteFriend : MonoBehaviour
{
    private PrepareMainMenu prepareMainMenu;
    private WebSocketTest webSocketTest;
    private ChangeCanvas changeCanvas;
    private TooltipsOrderController tooltipsOrderController;

    [SerializeField] private Button inviteFriendButtonInMainMenu;
    [SerializeField] private GameObject inviteFriendButtonNotifGameObject;

    [Header("Invite Friend Canvas")]
    [SerializeField] private GameObject inviteFriendCanvas;
    [SerializeField] private RTLTextMeshPro inviteFriendCanvasTitleText;
    [SerializeField] private RTLTextMeshPro inviteFriendCanvasBottomText;
    [SerializeField] private RTLTextMeshPro inviteFriendCodeText;
    /// <summary>
    /// These milestone arrays are parallel, one slot per milestone. Each must have at least as many
    /// elements as the milestone data passed to SetInviteFriendUI.
    /// </summary>
    [SerializeField] private RTLTextMeshPro[] milestoneCoinNumberTexts;
    [SerializeField] private RTLTextMeshPro[] milestonePeopleNumberTexts;
    [SerializeField] private RTLTextMeshPro[] milestonePhaseNameTexts;
    [SerializeField] private Image[] milestoneStatusImages;
    [SerializeField] private RectTransform[] milestoneGameObjectRectTransforms;
    [SerializeField] private Image[] milestoneLightImages;
    [SerializeField] private Button EnterInviteCodeButton;
    [SerializeField] private Slider inviteFriendProcessSlider;
    [SerializeField] private RTLTextMeshPro SliderHandlerPeopleNumberText;
    [Header("Enter Invite Code Popup")]
    [SerializeField] private GameObject enterInviteCodePopupGameObject;
    [SerializeField] private RTLTextMeshPro enterInviteCodePopupTitleText;
    [SerializeField] private TMP_InputField userInviteCodeInputText;
    [SerializeField] private RTLTextMeshPro inviteCodeErrorMessageText;
    [Header("Accept Invite Popup")]
    [SerializeField] private GameObject acceptInvitePopupGameObject;
    [SerializeField] private RTLTextMeshPro activeInvitePopupText1;
    [SerializeField] private RTLTextMeshPro activeInvitePopupText2;
    [Header("Invite Successful Popup")]
    [SerializeField] private GameObject inviteSuccessfulPopupGameObject;
    [SerializeField] private Button inviteSuccessfulClaimButton;
    [SerializeField] private RTLTextMeshPro inviteSuccessfulRewardAmountText;
    [Header("Milestone Status Sprites")]
    [SerializeField] private Sprite reachedMilestoneSprite;

    [Header("Invite Friend Onboarding popup")]
    [SerializeField] private GameObject inviteFriendOnboardingPopupGameObject;

    /// <summary>
    /// Markers are placed between -286 and 286 on the x axis, which gives a span of 572 units.
    /// </summary>
    private const int maxXPosition = 286;
    private const int minXPosition = -286;
    private const int milestonePositionLength = maxXPosition - minXPosition;

    private string inviteCode;
    /// <summary>
    /// Used by both ShareToSpecificApp and CopyInviteCodeAction; it is null until
    /// SetInviteShareMessage is called.
    /// </summary>
    private string inviteShareMessage;

    /// <summary>
    /// The server is told that the notification was viewed only when the badge was showing. Hiding
    /// the badge first means repeated openings send that command once per time the badge appears.
    /// </summary>
    public void OpenInviteFriendCanvasAction()
    {
        changeCanvas.SetActiveTrueWithTransition(inviteFriendCanvas);

        if (inviteFriendButtonNotifGameObject.activeSelf)
        {
            inviteFriendButtonNotifGameObject.SetActive(false);
            StartCoroutine(webSocketTest.SendWebSocketCommandCoroutine(() =>
            {
                SendWsCommand.ViewInviteNotification();
            }));
        }

    }

    public void SetInviteShareMessage(string message)
    {
        inviteShareMessage = message;
    }

    /// <summary>
    /// The loop runs once per entry in milestoneCoinNumbers, so the other string arrays must be at
    /// least that long. Marker slots beyond that count are left as they were.
    /// </summary>
    public void SetInviteFriendUI(string titleText, string bottomText, string inviteFriendCode, string[] milestoneCoinNumbers, string[] milestonePeopleNumbers, string[] milestoneReached, string[] milestonePhases, int maxInviteCount, string inviteUnit)
    {
        inviteFriendCanvasTitleText.text = titleText;
        LocalizationSystem.instance.SetLocalizedFont(inviteFriendCanvasTitleText, null, false, true);

        inviteFriendCanvasBottomText.text = bottomText;
        LocalizationSystem.instance.SetLocalizedFont(inviteFriendCanvasBottomText, null, false, true);

        inviteCode = inviteFriendCode;
        inviteFriendCodeText.text = LocalizationSystem.instance.GetLocalizedText("invite_your_code") + inviteCode;
        LocalizationSystem.instance.SetLocalizedFont(inviteFriendCodeText, null, false, false);

        for (int i = 0; i < milestoneCoinNumbers.Length; i++)
        {
            milestoneGameObjectRectTransforms[i].gameObject.SetActive(true);
            milestoneLightImages[i].gameObject.SetActive(true);

            milestoneCoinNumberTexts[i].text = "+" + milestoneCoinNumbers[i];
            LocalizationSystem.instance.SetLocalizedFont(milestoneCoinNumberTexts[i], null, false, false);

            milestonePeopleNumberTexts[i].text = milestonePeopleNumbers[i] + " " + inviteUnit;
            LocalizationSystem.instance.SetLocalizedFont(milestonePeopleNumberTexts[i], null, false, false);

            milestonePhaseNameTexts[i].text = milestonePhases[i];
            LocalizationSystem.instance.SetLocalizedFont(milestonePhaseNameTexts[i], null, false, false);

            // Milestone people counts must be integers for Int32.Parse. Only x changes and the
            // marker keeps its y.
            milestoneGameObjectRectTransforms[i].anchoredPosition = new Vector2(GetMilestoneXPosition(Int32.Parse(milestonePeopleNumbers[i]), maxInviteCount), milestoneGameObjectRectTransforms[i].anchoredPosition.y);
            // Matching ignores case here, unlike the free-coin flags. A marker that is not reached
            // is not reset, so a marker marked reached by an earlier call keeps the reached sprite
            // and stays without its light.
            if (milestoneReached[i].ToString().ToLower().Equals("true"))
            {
                milestoneStatusImages[i].sprite = reachedMilestoneSprite;
                milestoneLightImages[i].gameObject.SetActive(false);
            }
        }
    }
    public void SetEnterInviteCodePopupUI(string title)
    {
        enterInviteCodePopupTitleText.text = title;
        LocalizationSystem.instance.SetLocalizedFont(enterInviteCodePopupTitleText, null, false, true);
    }

    /// <summary>
    /// Opening this popup also shows the main-menu badge again, which OpenInviteFriendCanvasAction
    /// later clears.
    /// </summary>
    public void SetAcceptInvitePopupUI(string popupText1, string popupText2, string currentInviteCount, string inviteReward)
    {
        acceptInvitePopupGameObject.SetActive(true);
        inviteFriendButtonNotifGameObject.SetActive(true);

        activeInvitePopupText1.text = popupText1;
        LocalizationSystem.instance.SetLocalizedFont(activeInvitePopupText1, null, false, false);

        activeInvitePopupText2.text = popupText2;
        LocalizationSystem.instance.SetLocalizedFont(activeInvitePopupText2, null, false, false);

        GameAnalytics.NewDesignEvent("inviteFriend:congratulationsPopup:opened");
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            FirebaseAnalytics.LogEvent("inviteFriend_congratulationsPopup_opened");
        }
        if (WebSocketTest.IsRelease)
        {
            var eventAttributes = new System.Collections.Generic.Dictionary<string, string>();
            eventAttributes.Add("step", "congratulationsPopup:opened");
            Flurry.LogEvent("inviteFriend", eventAttributes);
        }

        // The count is appended to the event name, so "3" gives
        // "inviteFriend:inviteAccepted:reachStep3". Flurry gets a fixed step plus the count as a
        // separate index attribute.
        GameAnalytics.NewDesignEvent("inviteFriend:inviteAccepted:reachStep"+currentInviteCount);
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            FirebaseAnalytics.LogEvent("inviteFriend_inviteAccepted_reachStep"+currentInviteCount);
        }
        if (WebSocketTest.IsRelease)
        {
            var eventAttributes = new System.Collections.Generic.Dictionary<string, string>();
            eventAttributes.Add("step", "inviteAccepted:reachStep");
            eventAttributes.Add("index", currentInviteCount);
            Flurry.LogEvent("inviteFriend", eventAttributes);
        }

        // float.Parse throws if inviteReward is not numeric, and that happens after all the events
        // above have been sent.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, float.Parse(inviteReward), "InviteFriend", "AcceptInvite");
    }

    /// <summary>
    /// The label shows the raw count and only the slider is clamped. Example: max 10 and current 12
    /// give the label "12 …" and a full slider at 10.
    /// </summary>
    public void SetInviteFriendProgressStatus(int maxInviteCount, int currentInviteCount)
    {
        SliderHandlerPeopleNumberText.text = currentInviteCount.ToString() + " " + LocalizationSystem.instance.GetLocalizedText("invite_count_unit") + " ";
        LocalizationSystem.instance.SetLocalizedFont(SliderHandlerPeopleNumberText, null, false, false);

        if (currentInviteCount > maxInviteCount)
        {
            currentInviteCount = maxInviteCount;
        }
        inviteFriendProcessSlider.maxValue = maxInviteCount;
        inviteFriendProcessSlider.value = currentInviteCount;
    }

    public void HideInviteFriendTooltip() 
    {
        inviteFriendOnboardingPopupGameObject.SetActive(false);
    }
    /// <summary>
    /// Saving the shown flag stops ChangeInviteButtonState from queueing this tooltip again.
    /// </summary>
    public void ShowInviteFriendTooltip()
    {
        inviteFriendOnboardingPopupGameObject.SetActive(true);
        var _playerData = GameData.GetPlayerDataInstance();
        _playerData.InviteFriendTooltipShown = true;
        GameData.SaveJson(_playerData);
    }
    /// <summary>
    /// The tooltip is queued with the order controller and not shown at once. When the controller
    /// runs it, the popup opens, the flag is saved and the server is told the "invite" tooltip was
    /// viewed.
    /// </summary>
    public void AddInviteTooltip() 
    {
        tooltipsOrderController.AddTooltip(TooltipsOrderController.TooltipForOrderName.InviteFriend, new Action[] { () =>
        {
            ShowInviteFriendTooltip();
            SendWsCommand.ViewToolTip("invite");
        }
        });
    }

    /// <summary>
    /// Any value other than "true", in any letter case, disables the button. A null value throws on
    /// ToLower.
    /// </summary>
    public void ChangeInviteButtonState(string isInteractable)
    {
        if (isInteractable.ToLower().Equals("true"))
        {
            inviteFriendButtonInMainMenu.interactable = true;
            //if tooltip has not been shown before show the tooltip to the player
            if (!GameData.GetPlayerDataInstance().InviteFriendTooltipShown)
            {
                AddInviteTooltip();
            }
            return;
        }
        else
        {
            inviteFriendButtonInMainMenu.interactable = false;
        }
    }

    /// <summary>
    /// Only "false", in any letter case, enables code entry, and every other value disables it.
    /// </summary>
    public void ChangeEnterInviteCodeButtonState(string invited)
    {
        if (invited.ToLower().Equals("false"))
        {
            EnterInviteCodeButton.interactable = true;
            return;
        }
        EnterInviteCodeButton.interactable = false;
    }

    /// <summary>
    /// Empty input is ignored. Non-digit input makes Int32.Parse throw before the command is sent
    /// or the loading indicator is shown.
    /// </summary>
    public void ConfirmInviteCodeAction()
    {
        if (userInviteCodeInputText.text != "")
        {
            SendWsCommand.VerifyInvitation(Int32.Parse(userInviteCodeInputText.text));
            prepareMainMenu.ShowLoading();
        }
    }

    /// <summary>
    /// The error text stays visible, because nothing in this class hides it again.
    /// </summary>
    public void SetEnterInviteCodeErrorMessage(string errorMessage)
    {
        inviteCodeErrorMessageText.gameObject.SetActive(true);
        inviteCodeErrorMessageText.text = errorMessage;
        LocalizationSystem.instance.SetLocalizedFont(inviteCodeErrorMessageText, null, false, false);
    }

    public void HideEnterInviteCodePopup()
    {
        enterInviteCodePopupGameObject.SetActive(false);
    }

    /// <summary>
    /// Listeners are cleared first so the claim button sends only one profile request per click,
    /// with the app version and bundle code.
    /// </summary>
    public void ShowInviteCodeSuccessfulPopup(string reward)
    {
        inviteSuccessfulPopupGameObject.SetActive(true);

        inviteSuccessfulClaimButton.onClick.RemoveAllListeners();
        inviteSuccessfulClaimButton.onClick.AddListener(() =>
        {
            SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
        });

        inviteSuccessfulRewardAmountText.text = reward + LocalizationSystem.instance.GetLocalizedText("invite_rewarded");
        LocalizationSystem.instance.SetLocalizedFont(inviteSuccessfulRewardAmountText, null, false, false);

        // float.Parse throws on a non-numeric reward, after the popup and text have already been
        // set.
        GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, AnalyticEvents.GameCurrency, float.Parse(reward), "InviteFriend", "EnterCode");
    }

    /// <summary>
    /// Works with integer math: it first cuts the count down to a whole percent of maxNumber, then
    /// scales that to the span. Example: 1 of 3 gives 33%, then 33*572/100 = 188, so the position
    /// is -286+188 = -98. An exact match returns 286 directly. A maxNumber of 0 throws
    /// DivideByZeroException unless milestoneNumber is also 0.
    /// </summary>
    public int GetMilestoneXPosition(int milestoneNumber, int maxNumber)
    {
        if (milestoneNumber == maxNumber)
        {
            return maxXPosition;
        }
        else
        {
            return minXPosition + ((milestoneNumber * 100) / maxNumber) * milestonePositionLength / 100;
        }
    }

    public void ShareToSpecificApp(string packageName)
    {
        Texture2D banner;

        if (LocalizationSystem.instance.currentLanguage != LocalizationSystem.Language.English)
        {
            banner = Resources.Load("Sprites/Invite dialogue Banner", typeof(Texture2D)) as Texture2D;
        }
        else
        {
            banner = Resources.Load("Sprites/Invite dialogue Banner en", typeof(Texture2D)) as Texture2D;
        }
        // The file name does not depend on the language and the file is written only if it is
        // missing. So the banner written first stays in the cache until the temporary cache is
        // cleared.
        string filePath = Path.Combine(Application.temporaryCachePath, "invite share img.jpg");
        DebugPrint.print("filePath " + filePath);
        if (!File.Exists(filePath))
        {
            DebugPrint.print("ShareToSpecificApp !File.Exists(filePath)");
            File.WriteAllBytes(filePath, banner.EncodeToJPG());
        }

        // If the target package is installed, Instagram gets only text and a title, and every
        // other installed target also gets the image file. Only Telegram and WhatsApp send
        // analytics events in that branch.
        if (NativeShare.TargetExists(packageName))
        {
            if (packageName.Equals("com.instagram.android"))
            {
                new NativeShare()
                    .SetText(inviteShareMessage)
                    .SetTitle(LocalizationSystem.instance.GetLocalizedText("invite_share_description"))
                    .SetTarget(packageName)
                    .Share();
                GameAnalytics.NewDesignEvent("inviteFriend:socialList:instagram");
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    FirebaseAnalytics.LogEvent("inviteFriend_socialList_instagram");
                }
                if (WebSocketTest.IsRelease)
                {
                    var eventAttributes = new System.Collections.Generic.Dictionary<string, string>();
                    eventAttributes.Add("step", "socialList:instagram");
                    Flurry.LogEvent("inviteFriend", eventAttributes);
                }
            }
            else
            {
                if (packageName.Equals("org.telegram.messenger"))
                {
                    GameAnalytics.NewDesignEvent("inviteFriend:socialList:telegram");
                    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                    {
                        FirebaseAnalytics.LogEvent("inviteFriend_socialList_telegram");
                    }
                    if (WebSocketTest.IsRelease)
                    {
                        var eventAttributes = new System.Collections.Generic.Dictionary<string, string>();
                        eventAttributes.Add("step", "socialList:telegram");
                        Flurry.LogEvent("inviteFriend", eventAttributes);
                    }
                }
                else if (packageName.Equals("com.whatsapp"))
                {
                    GameAnalytics.NewDesignEvent("inviteFriend:socialList:whatsapp");
                    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                    {
                        FirebaseAnalytics.LogEvent("inviteFriend_socialList_whatsapp");
                    }
                    if (WebSocketTest.IsRelease)
                    {
                        var eventAttributes = new System.Collections.Generic.Dictionary<string, string>();
                        eventAttributes.Add("step", "socialList:whatsapp");
                        Flurry.LogEvent("inviteFriend", eventAttributes);
                    }
                }

                new NativeShare()
                    .SetText(inviteShareMessage)
                    .SetTitle(LocalizationSystem.instance.GetLocalizedText("invite_share_description"))
                    .AddFile(filePath)
                    .SetTarget(packageName)
                    .Share();
            }
        }
        else
        {
            // With no installed target, the system share sheet opens without a target or an image,
            // and the share is logged as otherApps.
            new NativeShare()
                .SetText(inviteShareMessage)
                .SetTitle(LocalizationSystem.instance.GetLocalizedText("invite_share_description"))
                .Share();
            GameAnalytics.NewDesignEvent("inviteFriend:socialList:otherApps");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("inviteFriend_socialList_otherApps");
            }
            if (WebSocketTest.IsRelease)
            {
                var eventAttributes = new System.Collections.Generic.Dictionary<string, string>();
                eventAttributes.Add("step", "socialList:otherApps");
                Flurry.LogEvent("inviteFriend", eventAttributes);
            }
        }
    }
    public void CopyInviteCodeAction()
    {
        // The full share message is copied, not just the code.
        UniClipboard.SetText(inviteShareMessage);
        GameAnalytics.NewDesignEvent("inviteFriend:copyToClipboard");
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            FirebaseAnalytics.LogEvent("inviteFriend_copyToClipboard");
        }
        if (WebSocketTest.IsRelease)
        {
            var eventAttributes = new System.Collections.Generic.Dictionary<string, string>();
            eventAttributes.Add("step", "copyToClipboard");
            Flurry.LogEvent("inviteFriend", eventAttributes);
        }
    }

    void Start()
    {
        prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
        webSocketTest = GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>();
        changeCanvas = GameObject.FindGameObjectWithTag("ChangeCanvas").GetComponent<ChangeCanvas>();
        tooltipsOrderController = GameObject.FindGameObjectWithTag("PopupsOrderController").GetComponent<TooltipsOrderController>();
        // The input field font is set here once; the texts get their fonts each time they are
        // filled.
        LocalizationSystem.instance.SetLocalizedFontForInputField(userInviteCodeInputText);
    }
}
