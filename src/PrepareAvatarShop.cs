/*
 * Builds and refreshes avatar shop rows from parallel per-avatar arrays, and sends clicks on those
 * rows to purchase or selection commands. Start must run before SetAvatarShopData, because it
 * looks up the main menu and sprite download components by tag and creates the two static
 * dictionaries that SetAvatarShopData fills. SetAvatarShopData reuses row instances across calls
 * and only instantiates missing ones, then sets each row's visibility, images and at most one of
 * four buttons. UseAvatar sends a websocket command and shows loading. BuyAvatar does the same, or
 * opens the coin shop and logs analytics when coins fall short.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrepareAvatarShop : MonoBehaviour
{
    [SerializeField] Transform avatarShopContentTransform;
    [SerializeField] Transform avatarShopItemGameObjectTransform;

    /// <summary>
    /// Row instances share indexes with the input arrays; the array is sized from the first call's
    /// ids length and kept across later calls.
    /// </summary>
    Transform[] _avatarShopItemsTransforms;

    /// <summary>
    /// Keyed by avatar id. Static, so every instance shares it, and each Start replaces it with an
    /// empty dictionary.
    /// </summary>
    public static Dictionary<string, string> AvatarImageURLs;
    public static Dictionary<string, int> AvatarImageVersions;
    
    private PrepareMainMenu prepareMainMenu;
    
    private SpriteDownloadController spriteDownloadController;

    /// <summary>
    /// All arrays are parallel and read by the same index. Flag strings are lowercased and compared
    /// to "true", so "True" or "TRUE" count as set and any other text counts as unset.
    /// </summary>
    public void SetAvatarShopData(string[] ids, string[] unlockLevels, string[] prices, string[] usedStatus, string[] locked, string[] bought, string[] enabled, string[] fileName, int[] version,
        string[] backgroundFile, int[] backgroundVersion)
    {
        if (_avatarShopItemsTransforms == null)
        {
            int avatarShopItemsLength = ids.Length;
            _avatarShopItemsTransforms = new Transform[avatarShopItemsLength];
        }
        
        for (int i = 0; i < ids.Length; i++)
        {
            // The first file name and version seen for an id stay; later calls carrying new values
            // for that id change neither dictionary.
            if (!AvatarImageURLs.ContainsKey(ids[i]))
            {
                AvatarImageURLs[ids[i]] = fileName[i];
                AvatarImageVersions[ids[i]] = version[i];
            }
        }
        
        for (int i = 0; i < ids.Length; i++)
        {
            // Reusing existing rows keeps repeated refreshes from piling duplicate children under
            // the content transform.
            if (_avatarShopItemsTransforms[i] == null)
            {
                _avatarShopItemsTransforms[i] =
                    Instantiate(avatarShopItemGameObjectTransform, avatarShopContentTransform);
            }

            if (enabled[i].ToLower().Equals("true"))
            {
                _avatarShopItemsTransforms[i].gameObject.SetActive(true);
                // The id must parse as an integer. Id "0" skips every download, so that row keeps
                // the prefab's images. The one background file is requested into all four slice
                // images.
                if (int.Parse(ids[i]) != 0)
                {
                    spriteDownloadController.GetImageWithUrl(fileName[i],
                        _avatarShopItemsTransforms[i].Find("AvatarImage").GetComponent<Image>(), 0,
                        version[i], true);
                    
                    spriteDownloadController.GetImageWithUrl(backgroundFile[i],
                        _avatarShopItemsTransforms[i].Find("PackBackground").Find("Slice1Image").GetComponent<Image>(), 0,
                        backgroundVersion[i], true);
                    spriteDownloadController.GetImageWithUrl(backgroundFile[i],
                        _avatarShopItemsTransforms[i].Find("PackBackground").Find("Slice2Image").GetComponent<Image>(), 0,
                        backgroundVersion[i], true);
                    spriteDownloadController.GetImageWithUrl(backgroundFile[i],
                        _avatarShopItemsTransforms[i].Find("PackBackground").Find("Slice3Image").GetComponent<Image>(), 0,
                        backgroundVersion[i], true);
                    spriteDownloadController.GetImageWithUrl(backgroundFile[i],
                        _avatarShopItemsTransforms[i].Find("PackBackground").Find("Slice4Image").GetComponent<Image>(), 0,
                        backgroundVersion[i], true);
                }

                // All four buttons are hidden first, so a reused row shows only the button chosen
                // below: lock, then selected or select, then purchase.
                _avatarShopItemsTransforms[i].Find("PurchaseButton").gameObject.SetActive(false);
                _avatarShopItemsTransforms[i].Find("SelectedAvatarButton").gameObject.SetActive(false);
                _avatarShopItemsTransforms[i].Find("SelectAvatarButton").gameObject.SetActive(false);
                _avatarShopItemsTransforms[i].Find("LevelLockButton").gameObject.SetActive(false);

                // Locked is checked before bought, so a locked avatar shows the level lock even if
                // the bought flag is set.
                if (locked[i].ToLower().Equals("true"))
                {
                    _avatarShopItemsTransforms[i].Find("LevelLockButton").gameObject.SetActive(true);
                    RTLTMPro.RTLTextMeshPro text = _avatarShopItemsTransforms[i].Find("LevelLockButton").GetComponentInChildren<RTLTMPro.RTLTextMeshPro>();
                    // For unlockLevels[i] "5" the label becomes a space, the localized
                    // "level_up_level" text, a space and "5".
                    text.text = " " + LocalizationSystem.instance.GetLocalizedText("level_up_level") + " " +
                                unlockLevels[i];
                    LocalizationSystem.instance.SetLocalizedFont(text);
                }
                else if (bought[i].ToLower().Equals("true"))
                {
                    if (usedStatus[i].ToLower().Equals("true"))
                    {
                        _avatarShopItemsTransforms[i].Find("SelectedAvatarButton").gameObject.SetActive(true);
                    }
                    else
                    {
                        _avatarShopItemsTransforms[i].Find("SelectAvatarButton").gameObject.SetActive(true);
                        // A per-iteration local is captured, because a lambda reading ids[i] would
                        // see the loop's final i when clicked.
                        string avatarId = ids[i];
                        // Clearing listeners first stops a reused row from firing handlers added
                        // on earlier refreshes.
                        _avatarShopItemsTransforms[i].Find("SelectAvatarButton").GetComponent<Button>().onClick
                            .RemoveAllListeners();
                        _avatarShopItemsTransforms[i].Find("SelectAvatarButton").GetComponent<Button>().onClick
                            .AddListener(delegate { UseAvatar(avatarId); });
                    }
                }
                else
                {
                    RTLTMPro.RTLTextMeshPro text =
                        _avatarShopItemsTransforms[i].Find("PurchaseButton").Find("Text")
                            .GetComponent<RTLTMPro.RTLTextMeshPro>();
                    text.text = prices[i];
                    LocalizationSystem.instance.SetLocalizedFont(text);
                    string avatarId = ids[i];
                    string avatarPrice = prices[i];
                    _avatarShopItemsTransforms[i].Find("PurchaseButton").GetComponent<Button>().onClick
                        .RemoveAllListeners();
                    // The price string is parsed only when the button is clicked, so a non-numeric
                    // price throws at click time.
                    _avatarShopItemsTransforms[i].Find("PurchaseButton").GetComponent<Button>().onClick
                        .AddListener(delegate { BuyAvatar(avatarId, double.Parse(avatarPrice)); });

                    // The sound setting is read while rows are built; changing it later takes
                    // effect only after the next refresh.
                    if (GameData.GetPlayerDataInstance().PlaySoundEffect)
                    {
                        int avatarShopItemId = i;
                        _avatarShopItemsTransforms[i].Find("PurchaseButton").GetComponent<Button>().onClick
                            .AddListener(delegate
                            {
                                _avatarShopItemsTransforms[avatarShopItemId].Find("PurchaseButton")
                                    .GetComponent<AudioSource>().Play();
                            });
                    }

                    _avatarShopItemsTransforms[i].Find("PurchaseButton").gameObject.SetActive(true);
                }
            }
            else
            {
                _avatarShopItemsTransforms[i].gameObject.SetActive(false);
            }
        }
    }

    public void BuyAvatar(string id, double price)
    {
        // A price equal to the coin count still counts as affordable.
        double coinNumber = PrepareMainMenu.CurrentCoinNumber;

        if (price <= coinNumber)
        {
            SendWsCommand.BuyAvatar(id);
            prepareMainMenu.ShowLoading();
        }
        else
        {
            // The purchase command is not sent here; the tagged shop controller opens the coin
            // shop.
            GameObject.FindGameObjectWithTag("ShopController").GetComponent<ShopController>().OpenCoinShop();
            
            // The event name carries the id, so id "12" logs "coinShopOpenedFromLowCoinAvatar12".
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("coinShopOpenedFromLowCoinAvatar" + id);

            // Firebase logs only when it is usable and the build is a release build; Flurry below
            // needs only the release flag.
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent("coinShopOpenedFromLowCoinAvatar",
                    "" + "id", id);
            }

            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> eventParams = new Dictionary<string, string>();
                eventParams.Add("id", id);
                FlurrySDK.Flurry.LogEvent("coinShopOpenedFromLowCoinAvatar", eventParams);
            }
        }
    }

    /// <summary>
    /// The command is sent without checking ownership; the row only wires this to bought, unused
    /// avatars.
    /// </summary>
    public void UseAvatar(string id)
    {
        SendWsCommand.UseAvatar(id);
        prepareMainMenu.ShowLoading();
    }

    void Start()
    {
        // Both lookups need objects with these tags in the scene, otherwise GetComponent is called
        // on null and throws.
        prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
        
        spriteDownloadController = GameObject.FindGameObjectWithTag("SpriteDownloadController")
            .GetComponent<SpriteDownloadController>();
        
        // Fresh dictionaries drop every id collected before, so the next SetAvatarShopData call
        // stores every id as new.
        AvatarImageURLs = new Dictionary<string, string>();
        AvatarImageVersions = new Dictionary<string, int>();
    }
}
