/*
 * Opens the shop canvas on the coin, avatar or sticker tab. It sets which content panel is
 * visible, which tab buttons can be pressed, and which "active" highlight is shown. The avatar and
 * sticker tabs can be locked, which only affects the coin tab. Opening the coin tab may send a
 * special-offer analytics event, and opening the avatar tab records that its onboarding is
 * finished.
 */
using UnityEngine;
using FlurrySDK;
using Firebase.Analytics;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
    ChangeCanvas changeCanvas;

    [SerializeField] GameObject _canvasGameObject;
    [SerializeField] Button _coinShopButton, _avatarShopButton, _stickerShopButton;
    [SerializeField] GameObject _coinShopGameObject, _avatarShopGameObject, _stickerShopGameObject;
    [SerializeField] GameObject coinShopActiveButton, avatarShopActiveButton, stickerShopActiveButton;
    AssetBundle assetBundle;

    /// <summary>
    /// When true, OpenCoinShop hides the avatar and sticker tab buttons; it is set through
    /// SetItemsShopIsLocked.
    /// </summary>
    bool itemsShopIsLocked = false;

    private void Start()
    {
        assetBundle = GameObject.FindGameObjectWithTag("AssetBundle").GetComponent<AssetBundle>();

        // The coin button gets three listeners that run in the order added; the last,
        // OpenCoinShop, sets the panels anyway.
        _coinShopButton.onClick.AddListener(() => { _coinShopGameObject.SetActive(true); });
        _coinShopButton.onClick.AddListener(() => { _avatarShopGameObject.SetActive(false); });

        _coinShopButton.onClick.AddListener(() => { OpenCoinShop();});
        _avatarShopButton.onClick.AddListener(() => { OpenAvatarShop();});
        _stickerShopButton.onClick.AddListener(() => { OpenStickerShop(); });

        

        changeCanvas = GameObject.FindGameObjectWithTag("ChangeCanvas").GetComponent<ChangeCanvas>();
    }

    /// <summary>
    /// With fromCanvas true, the canvas is opened through ChangeCanvas's transition; otherwise it
    /// is simply turned on.
    /// </summary>
    public void OpenCoinShop(bool fromCanvas = false)
    {

        if(fromCanvas)
        {
            changeCanvas.SetActiveTrueWithTransition(_canvasGameObject);
        }
        else
        {
            _canvasGameObject.SetActive(true);
        }
        _coinShopGameObject.SetActive(true);
        _avatarShopGameObject.SetActive(false);
        _stickerShopGameObject.SetActive(false);

        coinShopActiveButton.SetActive(true);
        avatarShopActiveButton.SetActive(false);
        stickerShopActiveButton.SetActive(false);
        
        // The lock is read only here, so changing it takes effect the next time the coin tab
        // opens.
        if (!itemsShopIsLocked)
        {
            _avatarShopButton.gameObject.SetActive(true);
            _stickerShopButton.gameObject.SetActive(true);
        }
        else
        {
            _avatarShopButton.gameObject.SetActive(false);
            _stickerShopButton.gameObject.SetActive(false);
        }

        SpecialOfferController specialOfferController = GameObject.FindGameObjectWithTag("SpecialOfferController").GetComponent<SpecialOfferController>();
        SpecialPackModel specialPackModel = SpecialOfferController.GetSpecialOfferModelDataInstance();
        // The offer analytics event is sent only when a special pack exists and has already
        // started, with "shop" as the place it was shown.
        if (specialPackModel != null)
        {
            if (specialPackModel.Started)
            {
                assetBundle.SendPresentOfferAnalyticEvent(specialPackModel, "shop");
            }
        }
    }

    /// <summary>
    /// Shows the avatar tab and hides the avatar button itself while showing the other two tab
    /// buttons; these are shown even when the lock is set.
    /// </summary>
    public void OpenAvatarShop(bool fromCanvas = false)
    {
        if(fromCanvas)
        {
            changeCanvas.SetActiveTrueWithTransition(_canvasGameObject);
        }
        else
        {
            _canvasGameObject.SetActive(true);
        }
        _avatarShopGameObject.SetActive(true);
        _coinShopGameObject.SetActive(false);
        _stickerShopGameObject.SetActive(false);

        _coinShopButton.gameObject.SetActive(true);
        _stickerShopButton.gameObject.SetActive(true);
        _avatarShopButton.gameObject.SetActive(false);

        coinShopActiveButton.SetActive(false);
        avatarShopActiveButton.SetActive(true);
        stickerShopActiveButton.SetActive(false);

        BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance();

        // Writes to storage only the first time, when the onboarding flag is still false.
        if(backgammonJsonData.FinishedAvatarShopOnBoarding == false)
        {
            backgammonJsonData.FinishedAvatarShopOnBoarding = true;
            GameData.SaveJson(backgammonJsonData);

        }
        
    }


    /// <summary>
    /// Has no fromCanvas option, so the canvas is always turned on directly without a transition.
    /// </summary>
    public void OpenStickerShop()
    {
        _canvasGameObject.SetActive(true);
        _stickerShopGameObject.SetActive(true);
        _coinShopGameObject.SetActive(false);
        _avatarShopGameObject.SetActive(false);

        _coinShopButton.gameObject.SetActive(true);
        _avatarShopButton.gameObject.SetActive(true);
        _stickerShopButton.gameObject.SetActive(false);

        coinShopActiveButton.SetActive(false);
        avatarShopActiveButton.SetActive(false);
        stickerShopActiveButton.SetActive(true);
    }

    /// <summary>
    /// Only stores the flag; the visible tab buttons change when OpenCoinShop runs next.
    /// </summary>
    public void SetItemsShopIsLocked(bool avatarIsLocked)
    {
        itemsShopIsLocked = avatarIsLocked;
    }
}
