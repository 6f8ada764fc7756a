/*
 * Runs the level-up popup. SetLevelUpPopUpInfo parses the new level and sends a GameAnalytics
 * custom-dimension bucket for it. For early levels it chooses which buttons show, then fills the
 * localized level and coin reward texts. The other methods show or hide the level-up canvas and
 * the 2x result popup, and log an "opened" event when the canvas is shown.
 * CallServerForResetLevelUp sends a reset command followed by a profile request.
 */
using UnityEngine;
using TMPro;
using RTLTMPro;
using GameAnalyticsSDK;

public class PrepareLevelUp : MonoBehaviour
{
    [SerializeField] private GameObject continueButtonGameObject;
    [SerializeField] private GameObject videoAdButtonGameObject;
    [SerializeField] private GameObject closeLevelUpPopUpButtonGameObject;
    [SerializeField] private RTLTextMeshPro newLevelNumberText;
    [SerializeField] private RTLTextMeshPro newLevelCoinRewardNumberText;
    [SerializeField] private GameObject LevelUpCanvasGameObject;

    [SerializeField] private GameObject levelUp2xResultPopupGameObject;

    /// <summary>
    /// newLevelNumber must be an integer string, because int.Parse throws on anything else before
    /// any dimension or UI change happens.
    /// </summary>
    public void SetLevelUpPopUpInfo(string newLevelNumber, string coinReward)
    {
        #region GA-CD1
        int _gameLevel = int.Parse(newLevelNumber);
        // Levels 2 to 10 each get their own value. Levels 11 to 58 are grouped in sixes, 59 to 80
        // share one bucket, and anything above 80 shares another. For example, 37 matches the 35
        // to 40 guard and sends "Level35_40". Level 1, zero and negatives fall to default, so no
        // dimension is set.
        switch (_gameLevel)
        {
            case 2:
                GameAnalytics.SetCustomDimension01("Level2");
                break;
            case 3:
                GameAnalytics.SetCustomDimension01("Level3");
                break;
            case 4:
                GameAnalytics.SetCustomDimension01("Level4");
                break;
            case 5:
                GameAnalytics.SetCustomDimension01("Level5");
                break;
            case 6:
                GameAnalytics.SetCustomDimension01("Level6");
                break;
            case 7:
                GameAnalytics.SetCustomDimension01("Level7");
                break;
            case 8:
                GameAnalytics.SetCustomDimension01("Level8");
                break;
            case 9:
                GameAnalytics.SetCustomDimension01("Level9");
                break;
            case 10:
                GameAnalytics.SetCustomDimension01("Level10");
                break;
            case int n when ((_gameLevel >= 11) && (_gameLevel <= 16)):
                GameAnalytics.SetCustomDimension01("Level11_16");
                break;
            case int n when ((_gameLevel >= 17) && (_gameLevel <= 22)):
                GameAnalytics.SetCustomDimension01("Level17_22");
                break;
            case int n when ((_gameLevel >= 23) && (_gameLevel <= 28)):
                GameAnalytics.SetCustomDimension01("Level23_28");
                break;
            case int n when ((_gameLevel >= 29) && (_gameLevel <= 34)):
                GameAnalytics.SetCustomDimension01("Level29_34");
                break;
            case int n when ((_gameLevel >= 35) && (_gameLevel <= 40)):
                GameAnalytics.SetCustomDimension01("Level35_40");
                break;
            case int n when ((_gameLevel >= 41) && (_gameLevel <= 46)):
                GameAnalytics.SetCustomDimension01("Level41_46");
                break;
            case int n when ((_gameLevel >= 47) && (_gameLevel <= 52)):
                GameAnalytics.SetCustomDimension01("Level47_52");
                break;
            case int n when ((_gameLevel >= 53) && (_gameLevel <= 58)):
                GameAnalytics.SetCustomDimension01("Level53_58");
                break;
            case int n when ((_gameLevel >= 59) && (_gameLevel <= 80)):
                GameAnalytics.SetCustomDimension01("Level59_80");
                break;
            case int n when(_gameLevel > 80):
                GameAnalytics.SetCustomDimension01("Above80");
                break;
            default:
                break;
        }
        #endregion
        // Below level 4 only the continue button is shown. From level 4 up, the three buttons keep
        // whatever active state they already had.
        if(_gameLevel < 4)
        {
            continueButtonGameObject.SetActive(true);
            videoAdButtonGameObject.SetActive(false);
            closeLevelUpPopUpButtonGameObject.SetActive(false);
        }
        newLevelNumberText.text = newLevelNumber;
        LocalizationSystem.instance.SetLocalizedFont(newLevelNumberText);

        // The coin amount is joined directly to the localized suffix with no separator, so any
        // spacing must come from the localized text.
        newLevelCoinRewardNumberText.text = coinReward + LocalizationSystem.instance.GetLocalizedText("level_up_rewarded");
        LocalizationSystem.instance.SetLocalizedFont(newLevelCoinRewardNumberText);
    }
    public void CallServerForResetLevelUp()
    {
        // The reset is sent first and the profile is requested right after, passing the app
        // version and bundle version code.
        SendWsCommand.ResetLevelUp();
        SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
    }
    public void DisableLevelUpCanvas()
    {
        LevelUpCanvasGameObject.SetActive(false);
    }
    public void EnableLevelUpCanvas()
    {
        LevelUpCanvasGameObject.SetActive(true);

        // The design event id is built as "levelup:opened".
        GameAnalytics.NewDesignEvent("levelup:" + "opened");
        // Firebase logging needs both the Firebase flag and a release build, while the Flurry
        // event below checks only for a release build.
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("levelup_opened");
        }
        if (WebSocketTest.IsRelease)
        {
            FlurrySDK.Flurry.LogEvent("levelup", new System.Collections.Generic.Dictionary<string, string> {
                { "step", "opened" },
            });
        }

    }

    public void EnableLevelUp2xResultPopup()
    {
        // Only activates the 2x result popup and leaves the level-up canvas as it is.
        levelUp2xResultPopupGameObject.SetActive(true);
    }
}
