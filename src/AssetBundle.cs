/*
 * Downloads Unity asset bundles with UnityWebRequestAssetBundle and turns their contents into UI.
 * It handles four kinds of content: generic prefabs, vitrin prefabs whose data goes to a tagged
 * controller, special-offer prefabs chosen by offer type and scene, and per-room icons and board
 * resources. Each public entry point shows the shared loading overlay with the "loading_prepare"
 * text and starts a coroutine; the coroutine hides the overlay again and restores the
 * "loading_text" string once the download ends. Room bundles stay loaded in a dictionary keyed by
 * room id until OnDestroy. The static DynamicRoomsData outlives this component, and Awake turns it
 * into null coroutine entries so GetRoomAssetBundle reloads those rooms; Awake must therefore run
 * before any room request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;
using RTLTMPro;
using TMPro;
using Firebase.Analytics;
using GameAnalyticsSDK;
using Firebase.Crashlytics;
using FlurrySDK;
public class AssetBundle : MonoBehaviour
{
    /// <summary>
    /// Scene references set in the inspector: parents for generic, vitrin, in-shop and
    /// after-game-menu instances, plus the overlay that every download toggles.
    /// </summary>
    [SerializeField]
    private GameObject bundlesParentGameObject, vitrinBundleParentGameObject,
        inShopSpecialOfferParentGameObject, inAfterGameMenuSpecialOfferParentGameObject,
        loadingGameObject;
    [Header("Asset Bundle Room")]
    [SerializeField]
    private GameObject RoomIconPrefabGameObject;
    [SerializeField]
    private Transform roomsScrollPanelTransform, roomsPanelTransform;
    [SerializeField]
    private GameObject roomNotLoadedPopupGameObject;
    [SerializeField]
    private Sprite roomLoadingSprite, roomLoadingNoTimerSprite;
    /// <summary>
    /// Running room-load coroutine per room id. A null value means the room is known but has to be
    /// loaded again; this is how Awake seeds it.
    /// </summary>
    public Dictionary<int, Coroutine> DynamicRoomsCoroutines;
    /// <summary>
    /// Expiry timer per temporary room. An entry stops LoadRoomData from starting a second timer
    /// for the same room id.
    /// </summary>
    public Dictionary<int, Coroutine> TemporaryTimerForDynamicRoomsCoroutines;
    /// <summary>
    /// Static, so it survives scene changes and the destruction of this component. It records the
    /// url and version of every room that loaded successfully in the main scene.
    /// </summary>
    public static Dictionary<int,DynamicRoomDataModel> DynamicRoomsData = new Dictionary<int, DynamicRoomDataModel>();
    /// <summary>
    /// Guards GetVitrinAssetBundle: it is set when the coroutine starts and is not cleared in this
    /// class, so later vitrin requests are ignored while it holds a handle.
    /// </summary>
    private Coroutine vitrinCoroutine;
    /// <summary>
    /// Guards GetSpecialOfferAssetBundle. It is cleared here only by a download with show false;
    /// otherwise other code clears it through the setter below.
    /// </summary>
    private Coroutine specialOfferCoroutine;
    public Coroutine SpecialOfferCoroutine
    {
        set
        {
            specialOfferCoroutine = value;
        }
    }
    /// <summary>
    /// Room bundles kept loaded so their sprites and audio can be read after download. It is
    /// created lazily in LoadRoomData and each entry is unloaded in OnDestroy.
    /// </summary>
    private Dictionary<int, UnityEngine.AssetBundle> roomAssetBundeDictionary;

    /// <summary>
    /// Downloads one bundle and, when show is true, instantiates
    /// "assets/prefabs/&lt;prefabName&gt;.prefab" under the generic parent. For example, prefabName
    /// "Gift" loads "assets/prefabs/Gift.prefab". The third argument 0 is the CRC, so no checksum
    /// is checked.
    /// </summary>
    private IEnumerator InstantiateObject(string url, uint version, string prefabName,bool show,bool isForce,int id)
    {
        UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(url, version, 0);
        yield return request.SendWebRequest();
        // isNetworkError covers connection-level failures only; an HTTP error status does not set
        // it.
        var networkError = request.isNetworkError;
        DebugPrint.print("request 1 :: " + networkError);

        // Only forced requests turned the overlay on in GetAssetBundle, so only they turn it off.
        // This happens after the download whether it succeeded or not.
        if (isForce)
        {
            loadingGameObject.SetActive(false);
            // The overlay has just been deactivated, so includeInactive must be true or the lookup
            // would find no text component.
            RTLTextMeshPro loadingText = loadingGameObject.GetComponentInChildren<RTLTextMeshPro>(true);
            loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_text");
            LocalizationSystem.instance.SetLocalizedFont(loadingText);
        }


        // With show false the bundle is still fetched, but nothing is instantiated and the bundle
        // is not unloaded here.
        if (show && !networkError)
        {
            UnityEngine.AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
            DebugPrint.print("bundle " + bundle);
            if (bundle != null)
            {
                // The view is reported to the server before the prefab is loaded from the bundle.
                SendWsCommand.ViewAsset(id);
                GameObject prefab = bundle.LoadAsset<GameObject>("assets/prefabs/" + prefabName + ".prefab");
                Instantiate(prefab, bundlesParentGameObject.transform);
                // Unload(false) frees the bundle but keeps the instantiated object and its loaded
                // assets alive.
                bundle.Unload(false);
            }
        }
    }

    /// <summary>
    /// Runs once per temporary room. After time seconds it hides the room icon and moves it out of
    /// the scroll content into roomsPanelTransform, so re-initialising the snap scrolling no longer
    /// counts it. It then asks the server for a fresh profile.
    /// </summary>
    private IEnumerator TemporaryRoomTimer(int time, GameObject roomGameObject)
    {
        yield return new WaitForSeconds(time);
        roomGameObject.SetActive(false);
        roomGameObject.transform.SetParent(roomsPanelTransform);
        roomsScrollPanelTransform.GetComponent<SnapScrolling>().InitSnapScrolling();
        SendWsCommand.GetProfile(Application.version , BundleVersionController.BundleVersionCode);
    }
    /// <summary>
    /// In the main scene it places a placeholder room icon at once, then downloads the room bundle
    /// and swaps in the real icon and click handler. In any other scene it loads the board, piece
    /// sprites and music from the bundle into PlayRandom and starts a random match. roomName and
    /// englishName are accepted but not read.
    /// </summary>
    private IEnumerator LoadRoomData(int index,string url, uint version, bool show,int roomId, string roomName, string prize, string entryFee, string locked, string unlockLevel, string englishName, int remainedTime, bool isTemporary)
    {  
        bool isMainScene = SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName);

        Transform newRoomTransform = null;
        Button RoomButtonComponent = null;
        Animator temporaryRoomAnimator = null;
        if (isMainScene)
        {
            // The placeholder is created before the download so the room appears at its list
            // position (index) immediately. Until the bundle arrives, clicking it only opens the
            // not-loaded popup.
            newRoomTransform = Instantiate(RoomIconPrefabGameObject, roomsScrollPanelTransform).transform;
            newRoomTransform.SetSiblingIndex(index);
            RoomButtonComponent = newRoomTransform.Find("RoomButton").GetComponent<Button>();
            RoomButtonComponent.onClick.RemoveAllListeners();
            RoomButtonComponent.onClick.AddListener(() => {
                roomNotLoadedPopupGameObject.SetActive(true);
            });

            // Only temporary rooms have their effect animator looked up. In the download branch it
            // receives the controller loaded from the bundle.
            if (isTemporary)
            {
                temporaryRoomAnimator = newRoomTransform.Find("EffectImage").GetComponent<Animator>();
            }
            RTLTextMeshPro RewardText = newRoomTransform.Find("RewardCoinImage").Find("Text").GetComponent<RTLTextMeshPro>();
            RTLTextMeshPro EnterText = newRoomTransform.Find("EnterCoinImage").Find("Text").GetComponent<RTLTextMeshPro>();
            Image lockPanelImage = newRoomTransform.Find("LockImage").GetComponent<Image>();
            RTLTextMeshPro unlock_txt = newRoomTransform.Find("LockImage").Find("UnlockText").GetComponent<RTLTextMeshPro>();

            RewardText.text = LocalizationSystem.instance.GetLocalizedText("main_reward") + " : " + prize;
            LocalizationSystem.instance.SetLocalizedFont(RewardText);
            // Both texts are shrunk to size 12 only on the global Google Play market.
            if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
            {
             RewardText.fontSize= 12;
            }
            EnterText.text = LocalizationSystem.instance.GetLocalizedText("main_fee") + " : " + entryFee;
            LocalizationSystem.instance.SetLocalizedFont(EnterText);
            if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
            {
                EnterText.fontSize= 12;
            }

            // locked is a string flag compared case-insensitively, so "True" and "TRUE" also lock
            // the room. A locked room gets a disabled button, the lock overlay showing
            // unlockLevel, and the no-timer loading sprite.
            if (locked.ToLower().Equals("true"))
            {
                RoomButtonComponent.enabled = false;
                lockPanelImage.gameObject.SetActive(true);
                unlock_txt.text = unlockLevel;
                RoomButtonComponent.GetComponent<Image>().sprite = roomLoadingNoTimerSprite;
            }
            else
            {
                RoomButtonComponent.enabled = true;
                lockPanelImage.gameObject.SetActive(false);
                unlock_txt.text = "";
                RoomButtonComponent.GetComponent<Image>().sprite = roomLoadingSprite;
            }
            LocalizationSystem.instance.SetLocalizedFont(unlock_txt);
            // Snapping is re-initialised because a child was just added to the scroll content.
            roomsScrollPanelTransform.GetComponent<SnapScrolling>().InitSnapScrolling();
        }

        UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(url, version, 0);
        yield return request.SendWebRequest();
        var networkError = request.isNetworkError;
        DebugPrint.print("GetRoomData :: " + networkError);


        // Lazily created here; OnDestroy checks for null because no room may ever have loaded.
        if (roomAssetBundeDictionary == null)
        {
            roomAssetBundeDictionary = new Dictionary<int, UnityEngine.AssetBundle>();
        }
        // On a network error, or with show false, nothing below runs. A main-scene placeholder
        // then keeps its loading sprite and its not-loaded popup handler.
        if (show && !networkError)
        {
            // Any bundle already stored for this room id is replaced by the new one.
            roomAssetBundeDictionary[roomId] = DownloadHandlerAssetBundle.GetContent(request);
            if (roomAssetBundeDictionary[roomId] != null )
            {
                if (isMainScene)
                {
                    // The room is recorded only the first time, with a null coroutine slot, so a
                    // later Awake can seed it for reloading.
                    if (!DynamicRoomsData.ContainsKey(roomId))
                    {
                        DynamicRoomsData.Add(roomId, new DynamicRoomDataModel(url, version));
                        if (!DynamicRoomsCoroutines.ContainsKey(roomId)) DynamicRoomsCoroutines.Add(roomId, null);
                    }
                    PrepareMainMenu prepareMainMenu = GameObject.FindGameObjectWithTag("MainMenuInfo").GetComponent<PrepareMainMenu>();
                    
                    // Asset paths are built from the room id; for room 7 the icon is read from
                    // "Assets/AssetBundles/Rooms/7/room icon.png".
                    Sprite roomIcon = roomAssetBundeDictionary[roomId].LoadAsset<Sprite>("Assets/AssetBundles/Rooms/" + roomId+ "/room icon.png");
                    if (isTemporary)
                    {
                        RuntimeAnimatorController temporaryEffectAnimatorController = roomAssetBundeDictionary[roomId].LoadAsset<RuntimeAnimatorController>("Assets/AssetBundles/Rooms/" + roomId+ "/effect/EffectImage.controller");
                        temporaryRoomAnimator.runtimeAnimatorController = temporaryEffectAnimatorController;
                        // Setting the colour to white makes the effect image visible once its
                        // animator controller is assigned.
                        temporaryRoomAnimator.GetComponent<Image>().color = Color.white;
                        // A timer starts only for a positive remaining time, and only if this room
                        // has no timer yet, so reloading a room does not stack timers.
                        if (remainedTime > 0 && !TemporaryTimerForDynamicRoomsCoroutines.ContainsKey(roomId))
                        {
                            TemporaryTimerForDynamicRoomsCoroutines[roomId] = StartCoroutine(TemporaryRoomTimer(remainedTime, newRoomTransform.gameObject));
                        }
                    }
                    RoomButtonComponent.GetComponent<Image>().sprite = roomIcon;
                    // The placeholder popup handler is removed, so clicks now go to the entry-coin
                    // check for this room id.
                    RoomButtonComponent.onClick.RemoveAllListeners();
                    RoomButtonComponent.onClick.AddListener(() => {
                        prepareMainMenu.CheckEnterCoinForUser(roomId);
                    });
                    roomsScrollPanelTransform.GetComponent<SnapScrolling>().InitSnapScrolling();
                }
                else
                {  DebugPrint.print("GetRoomData :: GameScene send play random for asset bundle room ");
                    Sprite board = roomAssetBundeDictionary[roomId].LoadAsset<Sprite>("Assets/AssetBundles/Rooms/" + roomId+ "/board.png");
                    Sprite mohrehInBlack = roomAssetBundeDictionary[roomId].LoadAsset<Sprite>("Assets/AssetBundles/Rooms/" + roomId+ "/mohreh in black.png");
                    Sprite mohrehInWhite = roomAssetBundeDictionary[roomId].LoadAsset<Sprite>("Assets/AssetBundles/Rooms/" + roomId+ "/mohreh in white.png");
                    Sprite pointBackground = roomAssetBundeDictionary[roomId].LoadAsset<Sprite>("Assets/AssetBundles/Rooms/" + roomId+ "/point background.png");
                    Sprite smallMohrehBlack = roomAssetBundeDictionary[roomId].LoadAsset<Sprite>("Assets/AssetBundles/Rooms/" + roomId+ "/small black mohreh.png");
                    Sprite smallMohrehWhite = roomAssetBundeDictionary[roomId].LoadAsset<Sprite>("Assets/AssetBundles/Rooms/" + roomId+ "/small white mohreh.png");
                    Sprite mohrehOutBlackUp = roomAssetBundeDictionary[roomId].LoadAsset<Sprite>("Assets/AssetBundles/Rooms/" + roomId+ "/mohreh out black up.png");
                    Sprite mohrehOutBlackDown = roomAssetBundeDictionary[roomId].LoadAsset<Sprite>("Assets/AssetBundles/Rooms/" + roomId+ "/mohreh out black down.png");
                    Sprite mohrehOutWhiteUp = roomAssetBundeDictionary[roomId].LoadAsset<Sprite>("Assets/AssetBundles/Rooms/" + roomId+ "/mohreh out white up.png");
                    Sprite mohrehOutWhiteDown = roomAssetBundeDictionary[roomId].LoadAsset<Sprite>("Assets/AssetBundles/Rooms/" + roomId+ "/mohreh out white down.png");
                    AudioClip roomMusicAudioClip = roomAssetBundeDictionary[roomId].LoadAsset<AudioClip>("Assets/AssetBundles/Rooms/" + roomId+ "/music.ogg");
                    // If the music cannot load its audio data, the room is played without music;
                    // null is passed on instead of the clip.
                    if (!roomMusicAudioClip.LoadAudioData())
                    {
                        DebugPrint.print("GetRoomData roomMusicAudioClip.LoadAudioData returns false");
                        roomMusicAudioClip = null;
                    }
                    PlayRandom playRandom = GameObject.FindGameObjectWithTag("PlayRandom").GetComponent<PlayRandom>();
                    // Argument order matters: the white down, white up, black down, black up
                    // sprites come before small white and small black, which differs from the
                    // order they are loaded.
                    playRandom.FillRoomResources(board,mohrehInBlack,mohrehInWhite,pointBackground,mohrehOutWhiteDown,mohrehOutWhiteUp,mohrehOutBlackDown,mohrehOutBlackUp,smallMohrehWhite,smallMohrehBlack,roomMusicAudioClip);
                    playRandom.PlayRandomAction(false);
                }
            }
        }
    }
    /// <summary>
    /// Unload(false) releases every stored room bundle but leaves assets already taken from them,
    /// such as sprites on icons, in place.
    /// </summary>
    private void OnDestroy()
    {
        if (roomAssetBundeDictionary != null)
        {
            foreach (var entry in roomAssetBundeDictionary)
            {
                if (entry.Value != null)
                {
                    entry.Value.Unload(false);
                }
            }
        }
    }

    /// <summary>
    /// Downloads a vitrin bundle, instantiates its prefab under the vitrin parent, then passes
    /// jsonData to a controller chosen by the itemType of jsonData's first element. jsonData must
    /// therefore hold at least one element with an itemType.
    /// </summary>
    private IEnumerator InstantiateVitrinObject(string url, uint version, string prefabName, JsonData jsonData)
    {
        UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(url, version, 0);
        yield return request.SendWebRequest();

        var networkError = request.isNetworkError;
        DebugPrint.print("request 2 :: " + networkError);
        // The overlay shown by GetVitrinAssetBundle is hidden after the download, whatever the
        // outcome.
        loadingGameObject.SetActive(false);
        RTLTextMeshPro loadingText = loadingGameObject.GetComponentInChildren<RTLTextMeshPro>(true);
        loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_text");
        LocalizationSystem.instance.SetLocalizedFont(loadingText);
        if (!networkError)
        {
            UnityEngine.AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
            DebugPrint.print("bundle " + bundle);
            if (bundle != null)
            {
                GameObject prefab = bundle.LoadAsset<GameObject>("assets/prefabs/" + prefabName + ".prefab");
                Instantiate(prefab, vitrinBundleParentGameObject.transform);
                bundle.Unload(false);
                // The tag lookup runs after Instantiate, so a tagged controller inside the new
                // prefab can be found. If none is found the data is not passed on.
                GameObject vitrinController = GameObject.FindGameObjectWithTag("VitrinController");
                if (vitrinController != null)
                {
                    // "smartVitrin" goes to SmartVitrinController and "competition" to
                    // VitrinController; any other itemType leaves the prefab shown with no data.
                    if (jsonData[0]["itemType"].ToString().Equals("smartVitrin"))
                    {
                        vitrinController.GetComponent<SmartVitrinController>().GetSmartVitrin(jsonData);
                    }else if (jsonData[0]["itemType"].ToString().Equals("competition"))
                    {
                        vitrinController.GetComponent<VitrinController>().GetVitrinAsset(jsonData);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reports that an offer was shown, with type naming where it appeared (this class uses "main",
    /// "shop" and "agm"). GameAnalytics always gets the event; Flurry gets it only in release
    /// builds; Firebase gets it only in release builds where Firebase may be used.
    /// </summary>
    public void SendPresentOfferAnalyticEvent(SpecialPackModel specialPackModel,string type)
    {
        DebugPrint.print("offer_presented "+type);
        GameAnalytics.NewDesignEvent("offer_presented");
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            Parameter[] parameters =
            {
                new Parameter (FirebaseAnalytics.ParameterQuantity, specialPackModel.CoinValue),
                new Parameter (FirebaseAnalytics.ParameterItemId, specialPackModel.ProductName),
                new Parameter (FirebaseAnalytics.ParameterItemName, type),
                new Parameter (FirebaseAnalytics.ParameterItemCategory, specialPackModel.OfferType),
                new Parameter (FirebaseAnalytics.ParameterPrice, specialPackModel.CurrentPrice),
            };
            FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPresentOffer, parameters);
        }

        if (WebSocketTest.IsRelease)
        {
            // The Flurry properties mirror the Firebase parameters under fixed string keys. The
            // five keys are distinct, so Add cannot throw on a duplicate.
            Dictionary<string, string> eventPropertiesList =
                 new Dictionary<string, string>();
            eventPropertiesList.Add("ParameterQuantity", specialPackModel.CoinValue);
            eventPropertiesList.Add("ParameterItemId", specialPackModel.ProductName);
            eventPropertiesList.Add("ParameterItemName", type);
            eventPropertiesList.Add("ParameterItemCategory", specialPackModel.OfferType);
            eventPropertiesList.Add("ParameterPrice", specialPackModel.CurrentPrice);
            Flurry.LogEvent("offer_presented", eventPropertiesList);
        }
    }

    /// <summary>
    /// Downloads the special-offer bundle. With show true it builds the box, the in-shop item and
    /// the popup for the current offer model's type and scene. With show false it only fetches the
    /// bundle and then clears the guard, so the next request can start.
    /// </summary>
    private IEnumerator InstantiateSpecialOfferObject(string url, uint version,int remainedTime,bool show)
    {
        // GetSpecialOfferAssetBundle has just shown the overlay, but a hidden download should not
        // block the screen, so the overlay is hidden before waiting.
        if (!show)
        {
            loadingGameObject.SetActive(false);
            RTLTextMeshPro loadingText = loadingGameObject.GetComponentInChildren<RTLTextMeshPro>(true);
            loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_text");
            LocalizationSystem.instance.SetLocalizedFont(loadingText);
        }

        UnityWebRequest request = UnityWebRequestAssetBundle.GetAssetBundle(url, version, 0);
        yield return request.SendWebRequest();

        var networkError = request.isNetworkError;
        DebugPrint.print("InstantiateSpecialOfferObject request 2 :: " + networkError);
        if (show)
        {
            loadingGameObject.SetActive(false);
            RTLTextMeshPro loadingText = loadingGameObject.GetComponentInChildren<RTLTextMeshPro>(true);
            loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_text");
            LocalizationSystem.instance.SetLocalizedFont(loadingText);
            if (!networkError)
            {
                UnityEngine.AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(request);
                DebugPrint.print("1 InstantiateSpecialOfferObject " + bundle);
                if (bundle != null)
                {
                    bool isMainScene = SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName);
                    // The offer model comes from SpecialOfferController's static data; if it is
                    // null, the error branch below is taken.
                    SpecialPackModel specialOfferModel = SpecialOfferController.GetSpecialOfferModelDataInstance();
                    if (specialOfferModel != null)
                    {
                        GameObject bundlePrefab, basicPrefab,specialOfferBoxPrefab,specialOfferInShopGameObject= null,specialOfferBoxGameObject=null, specialOfferPopup=null;
                        SpecialOfferController specialOfferController = GameObject.FindGameObjectWithTag("SpecialOfferController").GetComponent<SpecialOfferController>();
                        DebugPrint.print("2 InstantiateSpecialOfferObject before BundleType " + specialOfferModel.BundleType);
                        // OfferType picks the prefab family: "basic" loads Basic* prefabs and
                        // "bundle" loads Bundle* prefabs. Any other type instantiates nothing and
                        // skips the UI setup below.
                        if (specialOfferModel.OfferType.Equals("basic"))
                        {
                            DebugPrint.print("3 InstantiateSpecialOfferObject BundleType = basic ");
                            if (isMainScene)
                            {
                                DebugPrint.print("4 InstantiateSpecialOfferObject isMainScene ");

                                specialOfferBoxPrefab = bundle.LoadAsset<GameObject>("assets/prefabs/Special Pack/BasicBoxGameObject.prefab");
                                basicPrefab = bundle.LoadAsset<GameObject>("assets/prefabs/Special Pack/BasicInShopItemGameObject.prefab");
                                specialOfferBoxGameObject = Instantiate(specialOfferBoxPrefab, vitrinBundleParentGameObject.transform);
                                specialOfferInShopGameObject = Instantiate(basicPrefab, vitrinBundleParentGameObject.transform);
                                // In the main scene the popup appears at most once per offer: only
                                // if it has not been shown yet and the shop is not open. The flag
                                // is saved so this holds across later calls too.
                                if (!specialOfferModel.ShowedMainScenePopup && !inShopSpecialOfferParentGameObject.activeInHierarchy)
                                {
                                    GameObject popupPrefab = bundle.LoadAsset<GameObject>("assets/prefabs/Special Pack/BasicPopupGameObject.prefab");
                                    Instantiate(popupPrefab, bundlesParentGameObject.transform);
                                    specialOfferModel.ShowedMainScenePopup = true;
                                    SpecialOfferController.SaveSpecialOfferDataJson(specialOfferModel);
                                    SendPresentOfferAnalyticEvent(specialOfferModel, "main");
                                }
                            }
                            else
                            {
                                GameObject popupPrefab = bundle.LoadAsset<GameObject>("assets/prefabs/Special Pack/BasicPopupGameObject.prefab");
                                specialOfferPopup = Instantiate(popupPrefab, inAfterGameMenuSpecialOfferParentGameObject.transform);
                            }

                        }
                        else if (specialOfferModel.OfferType.Equals("bundle"))
                        {
                            if (isMainScene)
                            {
                                specialOfferBoxPrefab = bundle.LoadAsset<GameObject>("assets/prefabs/Special Pack/BundleBoxGameObject.prefab");
                                bundlePrefab = bundle.LoadAsset<GameObject>("assets/prefabs/Special Pack/BundleInShopItemGameObject.prefab");
                                specialOfferBoxGameObject = Instantiate(specialOfferBoxPrefab, vitrinBundleParentGameObject.transform);
                                specialOfferInShopGameObject = Instantiate(bundlePrefab, vitrinBundleParentGameObject.transform);
                                if (!specialOfferModel.ShowedMainScenePopup && !inShopSpecialOfferParentGameObject.activeInHierarchy)
                                {

                                    GameObject popupPrefab = bundle.LoadAsset<GameObject>("assets/prefabs/Special Pack/BundlePopupGameObject.prefab");
                                    Instantiate(popupPrefab, bundlesParentGameObject.transform);
                                    specialOfferModel.ShowedMainScenePopup = true;
                                    SpecialOfferController.SaveSpecialOfferDataJson(specialOfferModel);
                                    SendPresentOfferAnalyticEvent(specialOfferModel, "main");
                                }
                            }
                            else
                            {
                                GameObject popupPrefab = bundle.LoadAsset<GameObject>("assets/prefabs/Special Pack/BundlePopupGameObject.prefab");
                                specialOfferPopup = Instantiate(popupPrefab, inAfterGameMenuSpecialOfferParentGameObject.transform);
                            }
                        }
                        // Unloaded only after every prefab has been instantiated, because
                        // LoadAsset needs the bundle loaded.
                        bundle.Unload(false);
                        DebugPrint.print("5 InstantiateSpecialOfferObject before if specialOfferPopup ");
                        // Controller references are initialised only after the offer objects
                        // exist. A main-scene box or an after-game popup is required for this
                        // setup.
                        if (specialOfferBoxGameObject != null || specialOfferPopup != null)
                        {
                            DebugPrint.print("6 InstantiateSpecialOfferObject specialOfferPopup != null");
                            specialOfferController.InitRefrenceToUIElements();
                            if (specialOfferInShopGameObject!=null)
                            {
                                DebugPrint.print("specialOfferInShopGameObject != null");
                                // worldPositionStays false keeps the item's local layout values
                                // when it moves into the shop content. Sibling index 0 puts it
                                // first in that list.
                                specialOfferInShopGameObject.transform.SetParent(inShopSpecialOfferParentGameObject.transform,false);
                                specialOfferInShopGameObject.transform.SetSiblingIndex(0);
                                RectTransform specialOfferInShopRectTransform = specialOfferInShopGameObject.GetComponent<RectTransform>();
                                // A shop view is reported only when the shop is actually visible
                                // at this moment.
                                if (specialOfferInShopGameObject.activeInHierarchy)
                                {
                                    SendPresentOfferAnalyticEvent(specialOfferModel, "shop");
                                }
                            }
                            if (specialOfferBoxGameObject != null)
                            {
                                specialOfferBoxGameObject.transform.SetSiblingIndex(0);
                            }
                            if (specialOfferPopup != null)
                            {
                                // The after-game popup stays visible, and is reported as "agm",
                                // only if the rematch button was already pressed; otherwise it is
                                // created hidden.
                                if (!specialOfferController.rematchButtonOnClickTriggered)
                                {
                                    specialOfferPopup.SetActive(false);
                                }
                                else
                                {
                                    SendPresentOfferAnalyticEvent(specialOfferModel, "agm");
                                }
                            }
                            specialOfferController.SetSpecialPacksInUI(remainedTime);
                        }
                    }
                    else
                    {
                        // A missing model is logged as a critical GameAnalytics error, and also to
                        // Crashlytics when Firebase may be used.
                        GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "InstantiateSpecialOfferObject specialPackModel is null");
                        if (PrepareMainMenu.CanUseFireBase)
                        {
                            Crashlytics.LogException(new Exception("InstantiateSpecialOfferObject specialPackModel is null"));
                        }
                    }
                }
            }
        }
        else
        {
            specialOfferCoroutine = null;
        }
    }

    /// <summary>
    /// Caching.ClearCache returns false and clears nothing while cached bundles are in use.
    /// </summary>
    public static void ClearCache()
    {
        if (Caching.ClearCache())
        {
            Debug.Log("Successfully cleaned the cache.");
        }
        else
        {
            Debug.Log("Cache is being used.");
        }
    }

    /// <summary>
    /// isForce is a string flag compared case-insensitively. Only "true" shows the blocking overlay
    /// before the download; other values download silently.
    /// </summary>
    public void GetAssetBundle(string url, string prefabName,bool show,int id, string isForce, uint version = 0)
    {
        if (isForce.ToLower().Equals("true"))
        {
            loadingGameObject.SetActive(true);
            // The overlay was activated first, so the default active-only lookup finds its text.
            RTLTextMeshPro loadingText = loadingGameObject.GetComponentInChildren<RTLTextMeshPro>();
            loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_prepare");
            LocalizationSystem.instance.SetLocalizedFont(loadingText);
            StartCoroutine(InstantiateObject(url, version, prefabName, show, true,id));
        }else
        StartCoroutine(InstantiateObject(url, version, prefabName, show, false, id));
        
    }


    /// <summary>
    /// Ignored while vitrinCoroutine holds a handle, so the overlay and coroutine are started at
    /// most once per handle.
    /// </summary>
    public void GetVitrinAssetBundle(string url, string prefabName, JsonData jsonData, uint version = 0)
    {
        if (vitrinCoroutine == null)
        {
            loadingGameObject.SetActive(true);
            RTLTextMeshPro loadingText = loadingGameObject.GetComponentInChildren<RTLTextMeshPro>();
            loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_prepare");
            LocalizationSystem.instance.SetLocalizedFont(loadingText);
            vitrinCoroutine = StartCoroutine(InstantiateVitrinObject(url, version, prefabName, jsonData));
        }
    }

    /// <summary>
    /// If a special-offer download is already tracked, no new one starts and the overlay is hidden
    /// instead of shown.
    /// </summary>
    public void GetSpecialOfferAssetBundle(string url,bool show,int remainedTime, uint version = 0)
    {
        if (specialOfferCoroutine == null)
        {
            loadingGameObject.SetActive(true);
            RTLTextMeshPro loadingText = loadingGameObject.GetComponentInChildren<RTLTextMeshPro>();
            loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_prepare");
            LocalizationSystem.instance.SetLocalizedFont(loadingText);
            specialOfferCoroutine = StartCoroutine(InstantiateSpecialOfferObject(url, version, remainedTime, show));
        }
        else
        {
            loadingGameObject.SetActive(false);
            RTLTextMeshPro loadingText = loadingGameObject.GetComponentInChildren<RTLTextMeshPro>(true);
            loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_text");
            LocalizationSystem.instance.SetLocalizedFont(loadingText);
        }
    }

    /// <summary>
    /// Stores the new coroutine under roomId, replacing any earlier handle for that room.
    /// </summary>
    public void startLoadRoomDataCoroutine(int index,int roomId, string roomName, string prize, string entryFee, string locked, string unlockLevel, string englishName, int remainedTime, bool isTemporary,string url,bool show, uint version = 0)
    {
        DynamicRoomsCoroutines[roomId] = StartCoroutine(LoadRoomData(index, url, version, show, roomId, roomName, prize, entryFee, locked, unlockLevel, englishName, remainedTime, isTemporary));
    }

    /// <summary>
    /// Decides whether a room request must download. It downloads when the room has no running
    /// coroutine. In another scene it can instead reuse resources PlayRandom already holds: if
    /// FillRoomResources has run, a match starts directly; otherwise the bundle is loaded again. In
    /// the main scene, a room with a non-null coroutine entry is left as it is.
    /// </summary>
    public void GetRoomAssetBundle(int index,int roomId, string roomName, string prize, string entryFee, string locked, string unlockLevel, string englishName, int remainedTime, bool isTemporary,string url,bool show, uint version = 0)
    {DebugPrint.print("RequestPlayRandom GetRoomAssetBundle before roomCoroutine == null ");
        // The entry is null for rooms seeded in Awake and missing for rooms never loaded in this
        // instance.
        if (!DynamicRoomsCoroutines.ContainsKey(roomId) || DynamicRoomsCoroutines[roomId] == null)
        {
        DebugPrint.print("RequestPlayRandom GetRoomAssetBundle after roomCoroutine == null ");
            startLoadRoomDataCoroutine(index, roomId, roomName, prize, entryFee, locked, unlockLevel, englishName, remainedTime, isTemporary, url, show, version);
        }else if (!SceneManager.GetActiveScene().name.Equals(WebSocketTest.MainSceneName))
        {
            if (GameObject.FindGameObjectWithTag("PlayRandom").GetComponent<PlayRandom>().fillRoomResourcesCalled)
            {
                DebugPrint.print("dynamicroom !isMainScene roomCoroutine == null sending play random");
                GameObject.FindGameObjectWithTag("PlayRandom").GetComponent<PlayRandom>().PlayRandomAction(false);
            }else
            {
                DebugPrint.print("dynamicroom !isMainScene roomCoroutine == null !fillRoomResourcesCalled startLoadRoomDataCoroutine");
                startLoadRoomDataCoroutine(index, roomId, roomName, prize, entryFee, locked, unlockLevel, englishName, remainedTime, isTemporary, url, show, version);
            }
        }
    }
    /// <summary>
    /// The per-instance dictionaries are created here, before GetRoomAssetBundle or LoadRoomData
    /// index them.
    /// </summary>
    public void Awake()
    {
        DynamicRoomsCoroutines = new Dictionary<int, Coroutine>();
        TemporaryTimerForDynamicRoomsCoroutines = new Dictionary<int, Coroutine>();
        // Each room the static data remembers from an earlier instance gets a null slot.
        // GetRoomAssetBundle treats a null slot as not loaded, so those rooms download again in
        // this instance.
        if (DynamicRoomsData.Count > 0)
        {
            // The keys are copied to a list first, so the static dictionary is not enumerated
            // while the loop works.
            List<int> keyList = new List<int>(DynamicRoomsData.Keys);
            for (int i = 0; i < keyList.Count; i++)
            {
                if (!DynamicRoomsCoroutines.ContainsKey(keyList[i]))
                {
                    DynamicRoomsCoroutines.Add(keyList[i], null);
                }
            }
        }
    }
}
