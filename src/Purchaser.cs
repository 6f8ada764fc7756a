/*
 * Sets up Unity IAP with thirteen consumable Google Play products, keeps static lookup tables of
 * store ids and localized prices, and drives the purchase dialogs. Awake starts Unity Services,
 * and Start copies the inspector dialogs into static fields, fills the id table once and starts
 * store initialization, which the store answers through OnInitialized or OnInitializeFailed. A
 * purchase runs BuyConsumable, then BuyProductID, then the store, then ProcessPurchase.
 * ProcessPurchase parses the receipt, remembers the product, asks CheckIABValidate to verify it
 * and leaves the transaction pending. onPurchaseValidated then confirms it and shows success or
 * retry, while OnPurchaseFailed hides loading and shows the error dialog unless the user
 * cancelled.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GoogleMobileAds;
using UnityEngine.Purchasing;
using System;
using RTLTMPro;
using TMPro;
using GameAnalyticsSDK;
using UnityEngine.UI;
using Unity.Services.Core;
using Unity.Services.Core.Environments;
public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Environment name handed to Unity Services in Awake.
    /// </summary>
    private string environment = "production";
    [Header("Google Play")]
    public static Dictionary<string, string> GooglePlayIAPProductIdsDictionary = new Dictionary<string, string>();
    /// <summary>
    /// Keyed by store product id, not by shop key. Each value is the localized price string from
    /// GetProductPrice, including its trailing space, and it is filled once in OnInitialized.
    /// </summary>
    public static Dictionary<string, string> GooglePlayIAPProductPricesDictionary = new Dictionary<string, string>();

    [SerializeField]
    public GameObject SuccessDialog;
    [SerializeField]
    public GameObject ErrorDialog;
    [SerializeField]
    public GameObject LoadingDialog;
    [SerializeField]
    public GameObject RetryDialog;
    [SerializeField]
    public RTLTextMeshPro SuccessMessageText;

    /// <summary>
    /// The controller and extension provider are static and set together in OnInitialized. A later
    /// Purchaser instance therefore sees the existing store and skips initialization in Start.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Static copies of the serialized dialogs, assigned in Start. All dialog handling below goes
    /// through these copies, so the dialogs of the most recently started Purchaser are the ones
    /// shown.
    /// </summary>
    private static GameObject successDialog;
    private static GameObject errorDialog;
    private static GameObject loadingDialog;
    private static GameObject retryDialog;
    private static RTLTextMeshPro successMessageText;
    

    /// <summary>
    /// Fetched from the same GameObject in Start. ProcessPurchase hands every receipt to it for
    /// server validation.
    /// </summary>
    private static CheckIABValidate checkIABValidate;


    private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";


    /// <summary>
    /// Exceptions from service initialization are caught, printed and sent to GameAnalytics as a
    /// critical error, not rethrown. Because this is async void, Start does not wait for the await
    /// to finish.
    /// </summary>
    async void Awake()
    {

        try
        {
            await UnityServices.InitializeAsync(new InitializationOptions().SetEnvironmentName(environment));
        }
        catch (Exception e)
        {
            DebugPrint.print("UnityServices.InitializeAsync error " + e.Message);
            GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "UnityServices.InitializeAsync error " + e.Message);
        }
    }

    void Start()
    {


        successDialog = SuccessDialog;
        errorDialog = ErrorDialog;
        loadingDialog = LoadingDialog;
        retryDialog = RetryDialog;
        successMessageText = SuccessMessageText;
        checkIABValidate = GetComponent<CheckIABValidate>();

        // Store setup happens only on the Google Play market. On any other market the controller
        // stays null, so the price and unit getters return null and purchases only log "Not
        // initialized".
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            // The id table is static and Dictionary.Add throws on a duplicate key, so this guard
            // stops a second Purchaser's Start from throwing.
            if (GooglePlayIAPProductIdsDictionary.Count == 0)
            {
                GooglePlayIAPProductIdsDictionary.Add("ShopCoinPack1", "play_coinpack1");
                GooglePlayIAPProductIdsDictionary.Add("ShopCoinPack2", "play_coinpack2");
                GooglePlayIAPProductIdsDictionary.Add("ShopCoinPack3", "play_coinpack3");
                GooglePlayIAPProductIdsDictionary.Add("ShopCoinPack4", "play_coinpack4");
                GooglePlayIAPProductIdsDictionary.Add("ShopCoinPack5", "play_coinpack5");
                GooglePlayIAPProductIdsDictionary.Add("ShopCoinPack6", "play_coinpack6");
                GooglePlayIAPProductIdsDictionary.Add("ShopCoinPack1Off", "play_coinpack1_off");
                GooglePlayIAPProductIdsDictionary.Add("ShopCoinPack2Off", "play_coinpack2_off");
                GooglePlayIAPProductIdsDictionary.Add("ShopCoinPack3Off", "play_coinpack3_off");
                GooglePlayIAPProductIdsDictionary.Add("ShopCoinPack4Off", "play_coinpack4_off");
                GooglePlayIAPProductIdsDictionary.Add("ShopCoinPack5Off", "play_coinpack5_off");
                GooglePlayIAPProductIdsDictionary.Add("ShopCoinPack6Off", "play_coinpack6_off");
                // This entry's key and value are the same string, unlike the coin packs.
                GooglePlayIAPProductIdsDictionary.Add("play_s01", "play_s01");

            }

            // Skipped when a previous instance already received a controller.
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }

        }

    }

    /// <summary>
    /// Returns early once both store objects are set. Otherwise it reads thirteen ids from the id
    /// table by key, so the table must already be filled; a missing key throws KeyNotFoundException
    /// before anything is registered.
    /// </summary>
    public void InitializePurchasing()
    {

        if (IsInitialized())
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(GooglePlayIAPProductIdsDictionary["ShopCoinPack1"], ProductType.Consumable);
        builder.AddProduct(GooglePlayIAPProductIdsDictionary["ShopCoinPack2"], ProductType.Consumable);
        builder.AddProduct(GooglePlayIAPProductIdsDictionary["ShopCoinPack3"], ProductType.Consumable);
        builder.AddProduct(GooglePlayIAPProductIdsDictionary["ShopCoinPack4"], ProductType.Consumable);
        builder.AddProduct(GooglePlayIAPProductIdsDictionary["ShopCoinPack5"], ProductType.Consumable);
        builder.AddProduct(GooglePlayIAPProductIdsDictionary["ShopCoinPack6"], ProductType.Consumable);

        builder.AddProduct(GooglePlayIAPProductIdsDictionary["ShopCoinPack1Off"], ProductType.Consumable);
        builder.AddProduct(GooglePlayIAPProductIdsDictionary["ShopCoinPack2Off"], ProductType.Consumable);
        builder.AddProduct(GooglePlayIAPProductIdsDictionary["ShopCoinPack3Off"], ProductType.Consumable);
        builder.AddProduct(GooglePlayIAPProductIdsDictionary["ShopCoinPack4Off"], ProductType.Consumable);
        builder.AddProduct(GooglePlayIAPProductIdsDictionary["ShopCoinPack5Off"], ProductType.Consumable);
        builder.AddProduct(GooglePlayIAPProductIdsDictionary["ShopCoinPack6Off"], ProductType.Consumable);
        builder.AddProduct(GooglePlayIAPProductIdsDictionary["play_s01"], ProductType.Consumable);

        // Initialization is asynchronous. The outcome arrives later on this listener through
        // OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Returns the store's localized price with a space appended, so a price of "$0.99" comes back
    /// as "$0.99 ". It returns null when no controller exists.
    /// </summary>
    public string GetProductPrice(string productID)
    {
        if (m_StoreController != null)
        {
            return m_StoreController.products.WithID(productID).metadata.localizedPrice + " ";
        }

        return null;
    }

    /// <summary>
    /// Returns the ISO currency code such as "USD", or null before initialization.
    /// </summary>
    public string GetProductUnit(string productID)
    {
        if (m_StoreController != null)
        {
            return m_StoreController.products.WithID(productID).metadata.isoCurrencyCode;
        }

        return null;

    }

    /// <summary>
    /// Both references must be set; OnInitialized assigns them in the same call.
    /// </summary>
    private bool IsInitialized()
    {
        return (m_StoreController != null && m_StoreExtensionProvider != null);
    }

    /// <summary>
    /// The loading dialog goes up before the request. onPurchaseValidated or OnPurchaseFailed hides
    /// it again.
    /// </summary>
    public void BuyConsumable(string productId)
    {
        loadingDialog.SetActive(true);
        BuyProductID(productId);
    }

    public void BuyNonConsumable()
    {
    }

    public void BuySubscription()
    {
    }

    /// <summary>
    /// This method only starts the purchase. The result comes back later through ProcessPurchase or
    /// OnPurchaseFailed, and each rejected case here is only logged.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Restoring runs only on iPhone and macOS players through the Apple extension; every other
    /// platform is logged and left alone. The callback's result value is only logged.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    /// <summary>
    /// Store callback on success. The currency unit comes from the first coin pack alone, so the
    /// shop shows one currency for every product.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        PrepareCoinShop.CurrencyUnit = GetProductUnit(GooglePlayIAPProductIdsDictionary["ShopCoinPack1"]);
        DebugPrint.print("OnInitialized CurrencyUnit " + PrepareCoinShop.CurrencyUnit);
        // The price table is static and Add throws on duplicates, so prices are cached only on the
        // first successful initialization. For example, the key "play_coinpack1" gets the value
        // GetProductPrice("play_coinpack1") returns at that moment.
        if (GooglePlayIAPProductPricesDictionary.Count==0)
        {
            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["ShopCoinPack1"], GetProductPrice(GooglePlayIAPProductIdsDictionary["ShopCoinPack1"]));
            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["ShopCoinPack2"], GetProductPrice(GooglePlayIAPProductIdsDictionary["ShopCoinPack2"]));
            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["ShopCoinPack3"], GetProductPrice(GooglePlayIAPProductIdsDictionary["ShopCoinPack3"]));
            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["ShopCoinPack4"], GetProductPrice(GooglePlayIAPProductIdsDictionary["ShopCoinPack4"]));
            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["ShopCoinPack5"], GetProductPrice(GooglePlayIAPProductIdsDictionary["ShopCoinPack5"]));
            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["ShopCoinPack6"], GetProductPrice(GooglePlayIAPProductIdsDictionary["ShopCoinPack6"]));

            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["ShopCoinPack1Off"], GetProductPrice(GooglePlayIAPProductIdsDictionary["ShopCoinPack1Off"]));
            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["ShopCoinPack2Off"], GetProductPrice(GooglePlayIAPProductIdsDictionary["ShopCoinPack2Off"]));
            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["ShopCoinPack3Off"], GetProductPrice(GooglePlayIAPProductIdsDictionary["ShopCoinPack3Off"]));
            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["ShopCoinPack4Off"], GetProductPrice(GooglePlayIAPProductIdsDictionary["ShopCoinPack4Off"]));
            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["ShopCoinPack5Off"], GetProductPrice(GooglePlayIAPProductIdsDictionary["ShopCoinPack5Off"]));
            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["ShopCoinPack6Off"], GetProductPrice(GooglePlayIAPProductIdsDictionary["ShopCoinPack6Off"]));
            GooglePlayIAPProductPricesDictionary.Add(GooglePlayIAPProductIdsDictionary["play_s01"], GetProductPrice(GooglePlayIAPProductIdsDictionary["play_s01"]));
            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["ShopCoinPack1"]]);
            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["ShopCoinPack2"]]);
            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["ShopCoinPack3"]]);
            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["ShopCoinPack4"]]);
            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["ShopCoinPack5"]]);
            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["ShopCoinPack6"]]);

            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["ShopCoinPack1Off"]]);
            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["ShopCoinPack2Off"]]);
            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["ShopCoinPack3Off"]]);
            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["ShopCoinPack4Off"]]);
            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["ShopCoinPack5Off"]]);
            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["ShopCoinPack6Off"]]);
            DebugPrint.print("OnInitialized GooglePlayIAPProductPricesDictionary " + GooglePlayIAPProductPricesDictionary[GooglePlayIAPProductIdsDictionary["play_s01"]]);

        }

    }


    /// <summary>
    /// Only logs the reason. m_StoreController stays null, so IsInitialized stays false and buy
    /// requests are refused with a log line.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Peels three JSON layers: the receipt holds a "Payload" string, the payload holds a "json"
    /// string, and that string holds orderId, packageName, productId and purchaseToken. A missing
    /// key or a different shape makes an indexer or cast throw. With null args it returns a
    /// PurchaseIAP whose fields were never set.
    /// </summary>
    public PurchaseIAP GetReceiptData(PurchaseEventArgs e)
    {
        PurchaseIAP receipt = new PurchaseIAP();

        if (e != null)
        {
            string receiptString = e.purchasedProduct.receipt;
            Debug.Log("receiptString " + receiptString);

            // In the Unity IAP unified receipt, Payload is itself a JSON-encoded string, which is
            // why the code decodes again instead of indexing deeper.
            Dictionary<string, object> receiptDict = (Dictionary<string, object>)MiniJson.JsonDecode(receiptString);
            Debug.Log("receiptDict COUNT" + receiptDict.Count);

            string payloadString = (string)receiptDict["Payload"];
            Debug.Log("payloadString " + payloadString);

            Dictionary<string, object> payloadDict = (Dictionary<string, object>)MiniJson.JsonDecode(payloadString);
            string jsonString = (string)payloadDict["json"];
            Debug.Log("jsonString " + jsonString);

            Dictionary<string, object> jsonDict = (Dictionary<string, object>)MiniJson.JsonDecode(jsonString);
            string orderIdString = (string)jsonDict["orderId"];
            Debug.Log("orderIdString " + orderIdString);

            string packageNameString = (string)jsonDict["packageName"];
            Debug.Log("packageNameString " + packageNameString);

            string productIdString = (string)jsonDict["productId"];
            Debug.Log("productIdString " + productIdString);

            string purchaseTokenString = (string)jsonDict["purchaseToken"];
            Debug.Log("purchaseTokenString " + purchaseTokenString);

            
            receipt.orderId = orderIdString;
            receipt.packageName = packageNameString;
            receipt.productId = productIdString;
            receipt.purchaseToken = purchaseTokenString;
            Debug.Log("GetReceiptData succesfull");
        }
        else
        {
            Debug.Log("PurchaseEventArgs is NULL");
        }
        

        return receipt;

    }

    /// <summary>
    /// Holds one product: the one from the most recent ProcessPurchase, which onPurchaseValidated
    /// confirms.
    /// </summary>
    public Product _currentProduct;
    /// <summary>
    /// Callback given to CheckPurchaseFromServer. On success it confirms the pending purchase,
    /// shows the localized success text and asks the server for the profile. On failure the
    /// purchase is not confirmed and the retry dialog appears. Both paths hide the loading dialog.
    /// </summary>
    public void onPurchaseValidated(bool success, string message)
    {

        if (success)
        {
            // Until this call Unity IAP keeps the transaction pending and can deliver it to
            // ProcessPurchase again on a later initialization.
            m_StoreController.ConfirmPendingPurchase(_currentProduct);

            DebugPrint.print("onPurchaseValidated success true");
            successMessageText.text = LocalizationSystem.instance.GetLocalizedText("purchase_popup_success");
            LocalizationSystem.instance.SetLocalizedFont(successMessageText,null, false, true);
            successDialog.SetActive(true);
            // Requests the profile with the app version and bundle code, so updated data from the
            // server reaches the client after a confirmed purchase.
            SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
        }
        else
        {
            DebugPrint.print("onPurchaseValidated success false");
            Debug.Log(message);
            retryDialog.SetActive(true);
        }
        loadingDialog.SetActive(false);

    }

    /// <summary>
    /// Returns Pending because validation finishes asynchronously. The store does not complete the
    /// transaction until onPurchaseValidated calls ConfirmPendingPurchase.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        DebugPrint.print("ProcessPurchase ");
        PurchaseIAP receiptData = GetReceiptData(args);
        // Stored before validation starts, so the callback knows which product to confirm.
        _currentProduct = args.purchasedProduct;
        DebugPrint.print("purchasedProduct orderId:" + receiptData.orderId + " packageName:" + receiptData.packageName + " productId:" + receiptData.productId + " purchaseToken:" + receiptData.purchaseToken);
        checkIABValidate.CheckPurchaseFromServer(receiptData, onPurchaseValidated);
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id rather than the product's definition id.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        loadingDialog.SetActive(false);

        // A user cancel only removes the loading dialog; every other failure reason also shows the
        // error dialog.
        if (failureReason!= PurchaseFailureReason.UserCancelled)
        {
            errorDialog.SetActive(true);
        }

        
    }
}
