/*
 * Runs coin-pack purchases across several Android markets and reacts to billing events. Purchase
 * requests come in through InGamePurchaseProductAction or purchaseProduct, which choose the
 * market's billing plugin, StoreHandler or the payment gateway by the current market name. A
 * finished or pending purchase is stored in _currentPurchase and handed to the sibling
 * CheckIABValidate with onPurchaseValidated as the callback, which on success consumes the
 * product, shows the success dialog and requests the profile. The dialog objects are shared with
 * CheckIABValidate, which toggles them directly when it has no callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using TMPro;
using RTLTMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using BazaarPlugin;
using MyketPlugin;

/// <summary>
/// StoreHandler is used for the purchase refresh after billing setup and for Bazaar subscriptions,
/// so it must sit on the same object.
/// </summary>
[RequireComponent(typeof(StoreHandler))]
public class InAppStore : MonoBehaviour, IBillingListener
{
    /// <summary>
    /// The catalogue that ProductNameToIndex searches by productId, so every "product name" passed
    /// to the purchase methods is really a product id.
    /// </summary>
    public ProductIAP[] products;

    PaymentGatewayIAP paymentGatewayIAP;
    public GameObject SuccessDialog, ErrorDialog, LoadingDialog, RetryDialog;
    public RTLTextMeshPro SuccessMessageText;

    /// <summary>
    /// The purchase awaiting validation. onPurchaseValidated consumes this field's product rather
    /// than anything passed back by the validator, so a newer purchase arriving before the reply
    /// replaces what gets consumed.
    /// </summary>
    public PurchaseIAP _currentPurchase;

    /// <summary>
    /// The callback given to CheckIABValidate. On success it grants the product before showing the
    /// dialog; on failure it offers a retry. The loading dialog is hidden in both cases.
    /// </summary>
    public void onPurchaseValidated(bool success, string message)
    {
        if (success)
        {
            GiveProductToUser(_currentPurchase);
            DebugPrint.print("onPurchaseValidated success true");
            SetSuccessPopUpStatusText(LocalizationSystem.instance.GetLocalizedText("purchase_popup_success"));
            SuccessDialog.SetActive(true);
            SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);

        }
        else
        {
            Debug.Log(message);
            RetryDialog.SetActive(true);
        }

        LoadingDialog.SetActive(false);

    }
    public void DisableLoading()
    {
        print("iap DisableLoading");
        LoadingDialog.SetActive(false);

    }
    /// <summary>
    /// The text is set first so that SetLocalizedFont can apply the font for the current language
    /// to it.
    /// </summary>
    public void SetSuccessPopUpStatusText(string status)
    {
     
            SuccessMessageText.text = status;
        LocalizationSystem.instance.SetLocalizedFont(SuccessMessageText);


    }
    /// <summary>
    /// Once billing is ready, StoreHandler is asked to refresh purchases and details for the whole
    /// products array.
    /// </summary>
    public void OnBillingServiceSetupFinished()
    {
        GetComponent<StoreHandler>().UpdatePurchasesAndDetails(products);
    }
    /// <summary>
    /// Only the first purchase in the list is validated; the others are ignored in this call. For
    /// example, with three pending purchases only purchases[0] is checked. A null or empty list
    /// does nothing.
    /// </summary>
    public void OnPurchasesUpdated(List<PurchaseIAP> purchases)
    {
        DebugPrint.print("pulaki OnPurchasesUpdated");
        if (purchases != null)
        {
            DebugPrint.print("pulaki OnPurchasesUpdated purchases != null ");
            if (purchases.Count > 0)
            {
                DebugPrint.print("pulaki OnPurchasesUpdated purchases.Count > 0");
                _currentPurchase = purchases[0];
                GetComponent<CheckIABValidate>().CheckPurchaseFromServer(_currentPurchase, this.onPurchaseValidated);
            }
        }
    }
    public void OnPurchasesAndDetailsUpdated(List<PurchaseIAP> purchases, List<ProductDetail> productDetails)
    {
        DebugPrint.print("pulaki OnPurchasesAndDetailsUpdated");
        OnPurchasesUpdated(purchases);
    }

    public void OnUserCancelPurchase(string errorMessage)
    {
        DebugPrint.print("OnUserCancelPurchase " + errorMessage);
        LoadingDialog.SetActive(false);
    }

    /// <summary>
    /// The validation path for a purchase the user just completed; it is the same path that pending
    /// purchases take in OnPurchasesUpdated.
    /// </summary>
    public void OnPurchaseFinished(PurchaseIAP purchase)
    {
        _currentPurchase = purchase;
        GetComponent<CheckIABValidate>().CheckPurchaseFromServer(_currentPurchase, this.onPurchaseValidated);
    }
    /// <summary>
    /// The product is consumed only on Bazaar and Myket, so that it can be bought again; on every
    /// other market this method only prints.
    /// </summary>
    public void GiveProductToUser(PurchaseIAP purchase)
    {
        // If we got this far, the purchase has been validated and can be marked as consumed
        DebugPrint.print("pulaki GiveProductToUser ConsumePurchase");
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName))
        {
            BazaarIAB.consumeProduct(purchase.productId);

        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
        {
            MyketIAB.consumeProduct(purchase.productId);

        }


    }

    public void OnConsumeFinished(string productId, string purchaseToken)
    {
        DebugPrint.print("OnConsumeFinished " + productId + " " + purchaseToken);

    }

    /// <summary>
    /// Only a user cancel and an already-owned item hide the loading dialog; any other error code
    /// is just logged and the dialog stays visible.
    /// </summary>
    public void OnError(int errorCode, string errorMessage)
    {
        Debug.Log("OnError " + errorCode);
        switch ((BillingResponse)errorCode)
        {
            case BillingResponse.ERROR_USER_CANCELED:
                LoadingDialog.SetActive(false);
                break;
            case BillingResponse.ITEM_ALREADY_OWNED:
                LoadingDialog.SetActive(false);
                break;

        }

    }
    /// <summary>
    /// Logs the buy attempt, then routes by market: Bazaar and Myket go through purchaseProduct,
    /// and the four listed markets open the payment gateway. Any other market, global Google Play
    /// included, gets only the analytics event.
    /// </summary>
    public void InGamePurchaseProductAction(string productName)
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("agmCoinPackBuy");

        if (PrepareMainMenu.CanUseFireBase)
            if (WebSocketTest.IsRelease)
            {
                Firebase.Analytics.FirebaseAnalytics.LogEvent("agmCoinPackBuy");
            }

        if (WebSocketTest.IsRelease)
        {

            FlurrySDK.Flurry.LogEvent("agmCoinPackBuy");
        }
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName) || WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
        {
            purchaseProduct(productName);
        }
        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesFarsiMarketName) ||
            WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarMarketName) ||
            WebSocketTest.CurrentMarketName.Equals(WebSocketTest.NoBazaarGoogleMarketName) ||
            WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GooglePlayMarketName)


            )
        {

            // When the id is found, products[index].productId equals productName, so the gateway
            // receives the same id it was called with.
            paymentGatewayIAP.PaymantGatewayCall(PrepareCoinShop.PaymentGatewayURL, products[ProductNameToIndex(productName)].productId);
        }
    }

    /*-------------------------------------------------------------------------
    | PURCHASE CALLBACKS SECTION
    *------------------------------------------------------------------------*/
    public void BazaarIabErrorCallBack(string result)
    {
        LoadingDialog.SetActive(false);
        DebugPrint.print("pulaki back in unity " + result);
        // The product name is the text between the first '<' and the first '>'. For example,
        // "failed <ShopCoinPack2>" gives "ShopCoinPack2", while "<>" gives an empty name and
        // nothing is logged.
        int openBracketIndex = result.IndexOf('<');
        int closeBracketIndex = result.IndexOf('>');
        string productName = result.Substring(openBracketIndex + 1, (closeBracketIndex - openBracketIndex) - 1);
        if (productName.Length > 0)
        {
            DebugPrint.print("pulaki back in unity product name : " + productName);
            if (WebSocketTest.IsRelease)
            {
                GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Warning, "BazaarIabErrorCallBack " + result);
                if (PrepareMainMenu.CanUseFireBase)
                {
                    Firebase.Crashlytics.Crashlytics.LogException(new System.Exception("BazaarIabErrorCallBack " + result));
                }
            }
        }
    }

    public void purchaseProduct(string productName)
    {
        // The loading dialog is shown before any branch runs, and each branch that cannot go ahead
        // hides it again.
        LoadingDialog.SetActive(true);
        ProductIAP prodIAP = products[ProductNameToIndex(productName)];
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName))
        {
            // Bazaar subscriptions go through StoreHandler with "subs", and in-app items go
            // through the Bazaar plugin once its listener reports it ready. When it is not ready,
            // only the error is logged; unlike the Myket branch, no gateway is opened.
            if (prodIAP.type == ProductIAP.ProductType.Subscription)
            {
                GetComponent<StoreHandler>().BuyProduct(prodIAP.productId, "subs");
            }
            else if (prodIAP.type == ProductIAP.ProductType.InApp)
            {
                if (BazaarIABEventListener.CanUseBazaarIAB)
                {
                    BazaarIAB.purchaseProduct(prodIAP.productId);

                }
                else
                {
                    DebugPrint.print("pulaki BazaarIAB bazaar is not ready, open payment gateway");
                    LoadingDialog.SetActive(false);
                    if (WebSocketTest.IsRelease)
                    {
                        GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Warning, "BazaarIAB bazaar is not ready , open payment gateway");
                        if (PrepareMainMenu.CanUseFireBase)
                        {
                            Firebase.Crashlytics.Crashlytics.LogException(new System.Exception("BazaarIAB bazaar is not ready , open payment gateway"));
                        }
                    }

                }
            }
        }

        else if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
        {
            // When Myket billing is not ready, the purchase falls back to the payment gateway with
            // the same product id.
            if (MyketIABEventListener.canUseMyketIAB)
            {
                MyketIAB.purchaseProduct(prodIAP.productId);
            }
            else
            {
                DebugPrint.print("iapMyket myket is not ready");
                GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, "iapMyket myket is not ready");
                LoadingDialog.SetActive(false);
                paymentGatewayIAP.PaymantGatewayCall(PrepareCoinShop.PaymentGatewayURL, products[ProductNameToIndex(productName)].productId);
            }

        }


    }



    //============

    public int ProductNameToIndex(string productName)
    {
        // A linear search that returns the first match, or -1 when no product has the given id.
        for (int i = 0; i < products.Length; i++)
        {
            if (products[i].productId.Equals(productName))
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// An app counts as installed when Android's PackageManager returns a launch intent for the
    /// package. A null intent or any exception counts as not installed, and the call relies on the
    /// Android player classes.
    /// </summary>
    public bool CheckAppInstallation(string bundleId)
    {
        bool isAppInstalled = false;
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity =
            unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        try
        {

            AndroidJavaObject launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId);
            if (launchIntent == null)
            {
                Debug.Log("currentMarketName launchIntent == null");
                isAppInstalled = false;
            }
            else
            {
                Debug.Log("currentMarketName launchIntent != null");
                isAppInstalled = true;
            }

        }
        catch (Exception ex)
        {
            Debug.Log("currentMarketName launchIntent Exception");
            isAppInstalled = false;
        }
        return isAppInstalled;
    }

    // Use this for initialization
    void Awake()
    {
        // The gateway is looked up once by tag, here in Awake, before any purchase method can use
        // it.
        paymentGatewayIAP = GameObject.FindGameObjectWithTag("PaymentGateway").GetComponent<PaymentGatewayIAP>();
        // Plugin setup is skipped in the editor. On device each market's plugin is initialized
        // only when that market's app is installed.
        if (!Application.isEditor)
        {
            if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.CafeBazaarMarketName))
            {
                if (CheckAppInstallation("com.farsitel.bazaar"))
                {
                    DebugPrint.print("pulaki Awake() SetUpBillingService (this)");
                    BazaarIAB.init("YOUR_BAZAAR_PUBLIC_KEY");
                    BazaarIAB.enableLogging(false);
                }
            }
            if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.MyketMarketName))
            {
                if (CheckAppInstallation("ir.mservices.market"))
                {
                    // A Java exception from Myket init is caught and printed, so it does not stop
                    // Awake.
                    try
                    {

                        MyketIAB.init("YOUR_MYKET_PUBLIC_KEY");
                        MyketIAB.enableLogging(false);

                    }
                    catch (AndroidJavaException ex)
                    {

                        DebugPrint.print("MyketIAB AndroidJavaException " + ex);
                    }
                }
            }
        }
    }
}
