/*
 * Handles the server's answers to avatar and sticker purchases, avatar use, last-order checks,
 * special offers and analytics tests, plus the hit-and-run and maintenance events pushed by the
 * server. Each handler reads fields from the LitJson answer, updates scene UI found by tag, and
 * reports to analytics. GameAnalytics is called whenever the handler runs; Firebase only when
 * PrepareMainMenu.CanUseFireBase and WebSocketTest.IsRelease are both true; Flurry only on
 * release. Successful purchases and avatar changes call SendWsCommand.GetProfile, which requests a
 * fresh profile. Start caches PrepareStartGame in the game scene so EventHitAndRun can reuse it.
 */
using System;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using Firebase.Analytics;
using System.Collections.Generic;
using FlurrySDK;
using LitJson;
using UnityEngine.UI;

public partial class RecieveWsCommand : MonoBehaviour
{
    /// <summary>
    /// Read from outside through isClientHost; starts false.
    /// </summary>
    private static bool isHost = false;
    public static bool NoMove = false;
    /// <summary>
    /// Static, so its contents outlive scene loads; Start refreshes the main menu profile when it
    /// already holds entries.
    /// </summary>
    public static readonly Dictionary<string, string> ClientProfileInfo = new Dictionary<string, string>();

    /// <summary>
    /// Does nothing unless "result" reads "true" in any letter case. On success it updates the
    /// avatar shop, equips the purchased avatar, asks for a fresh profile and logs the spend. The
    /// price is logged to GameAnalytics and Firebase as a currency sink and to Flurry as
    /// "SinkCoin".
    /// </summary>
    public void BuyAvatarAnswer(JsonData jsonData)
    {
        GameObject mainMenuInfoObj = GameObject.FindGameObjectWithTag("MainMenuInfo");
        PrepareMainMenu prepareMainMenuLocal = mainMenuInfoObj.GetComponent<PrepareMainMenu>();

        if (jsonData["result"].ToString().ToLower() == "true")
        {
            SetAvatarShopAnswer(jsonData, true);
            GameObject shopController = GameObject.FindGameObjectWithTag("ShopController");
            PrepareAvatarShop prepareAvatarShop = shopController.GetComponent<PrepareAvatarShop>();
            // The avatar id from the answer is equipped at once, so a purchase also changes the
            // avatar in use.
            prepareAvatarShop.UseAvatar(jsonData["purchasedAvatar"]["id"].ToString());
            SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
            // The spent price goes in as a Sink resource event; for an avatar id of 7 the item id
            // becomes "Avatar7".
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, AnalyticEvents.GameCurrency, float.Parse(jsonData["purchasedAvatar"]["price"].ToString()), "Avatar", "Avatar" + jsonData["purchasedAvatar"]["id"].ToString());
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("avatar" + jsonData["purchasedAvatar"]["id"].ToString() + "_purchased");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, FirebaseAnalytics.ParameterVirtualCurrencyName, float.Parse(jsonData["purchasedAvatar"]["price"].ToString()));
                FirebaseAnalytics.LogEvent("avatar_purchased", "id", jsonData["purchasedAvatar"]["id"].ToString());
            }
            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParams;
                string idLocal;
                articleParams = new Dictionary<string, string>();
                articleParams.Add("value", jsonData["purchasedAvatar"]["price"].ToString());
                idLocal = "Avatar" + jsonData["purchasedAvatar"]["id"].ToString();
                articleParams.Add("id", idLocal);
                Flurry.LogEvent("SinkCoin", articleParams);
            }

            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParams;
                string id;
                articleParams = new Dictionary<string, string>();
                id = jsonData["purchasedAvatar"]["id"].ToString();
                articleParams.Add("id", id);
                Flurry.LogEvent("avatar_purchased", articleParams);
            }
        }
    }

    /// <summary>
    /// Like BuyAvatarAnswer, but the id is read from "avatar" and only the "used" events are sent;
    /// a false result is ignored.
    /// </summary>
    public void UseAvatarAnswer(JsonData jsonData)
    {
        GameObject mainMenuInfoObj = GameObject.FindGameObjectWithTag("MainMenuInfo");
        PrepareMainMenu prepareMainMenuLocal = mainMenuInfoObj.GetComponent<PrepareMainMenu>();

        if (jsonData["result"].ToString().ToLower() == "true")
        {
            SetAvatarShopAnswer(jsonData, true);
            SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("avatar" + jsonData["avatar"].ToString() + "_used");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {

                FirebaseAnalytics.LogEvent("avatar_used", "id", jsonData["avatar"].ToString());
            }

            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParamsAvatarUsed;
                string id;
                articleParamsAvatarUsed = new Dictionary<string, string>();
                id = jsonData["avatar"].ToString();
                articleParamsAvatarUsed.Add("id", id);
                Flurry.LogEvent("avatar_used", articleParamsAvatarUsed);
            }
        }
    }

    /// <summary>
    /// The active scene picks the path: in the game scene the chat popup is updated in place,
    /// elsewhere the sticker shop is refreshed. A success also logs a "PermSticker" plus pack id
    /// resource sink, and a Flurry "SinkCoin" on release. A failure is split by "errorMessage".
    /// </summary>
    public void BuyStickerAnswer(JsonData jsonData)
    {
        // Taken before the branches because both success and failure need it.
        bool activeSceneIsGame = SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName);
        if (jsonData["result"].ToString().ToLower() == "true")
        {
            SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);

            int packId = int.Parse(jsonData["packId"].ToString());
            int price = int.Parse(jsonData["stickerPrice"].ToString());
            if (activeSceneIsGame)
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("permChat:inGame:" + packId + ":Purchased");
                if (WebSocketTest.IsRelease)
                {
                    Dictionary<string, string> articleParams;
                    articleParams = new Dictionary<string, string>();
                    articleParams.Add("packId", packId + "");

                    Flurry.LogEvent("permChat:inGame:Purchased", articleParams);
                }

                // In the game scene the coin count comes straight from "playerCoin", so the chat
                // popup shows the new balance before the profile answer arrives.
                ChatPopupController.UserCurrentCoin = int.Parse(jsonData["playerCoin"].ToString());
                SetStickerShopAnswer(jsonData, false);
                GameObject controllerObj = GameObject.FindGameObjectWithTag("ChatPopupController");
                ChatPopupController chatPopupController = controllerObj.GetComponent<ChatPopupController>();
                // The UI is rebuilt before EnablePack so the new pack is unlocked on the refreshed
                // layout.
                chatPopupController.SetChatPopupUI();
                chatPopupController.EnablePack(packId);
            }
            else
            {
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("permChat:chatShop:" + packId + ":Purchased");
                if (WebSocketTest.IsRelease)
                {
                    Dictionary<string, string> articleParams;
                    articleParams = new Dictionary<string, string>();
                    articleParams.Add("packId", packId + "");

                    Flurry.LogEvent("permChat:chatShop:Purchased", articleParams);
                }
                SetStickerShopAnswer(jsonData, true);
            }

            string stickerType = "PermSticker";
            GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, AnalyticEvents.GameCurrency, price, "Sticker", stickerType + packId);
            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParams;
                string idLocal;
                articleParams = new Dictionary<string, string>();

                articleParams.Add("value", price + "");
                idLocal = "Sticker" + packId;
                articleParams.Add("id", idLocal);
                Flurry.LogEvent("SinkCoin", articleParams);
            }
        }
        else
        {
            // Any exception in the failure handling, including a missing "errorMessage" key, is
            // caught and only logged.
            try
            {
                if (jsonData["errorMessage"].Equals("not enough coins"))
                {
                    int packId = int.Parse(jsonData["packId"].ToString());
                    int daysIndex = int.Parse(jsonData["daysIndex"].ToString());
                    // A low-coin popup is shown only in the game scene; in other scenes this case
                    // does nothing.
                    if (activeSceneIsGame)
                    {
                        GameObject controllerObj = GameObject.FindGameObjectWithTag("ChatPopupController");
                        ChatPopupController chatPopupController = controllerObj.GetComponent<ChatPopupController>();
                        chatPopupController.ShowLowCoinPopup();
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("permChat:inGame:" + packId + ":noCoinToPurchase");
                        if (WebSocketTest.IsRelease)
                        {
                            Dictionary<string, string> articleParams;
                            articleParams = new Dictionary<string, string>();
                            articleParams.Add("packId", packId + "");
                            Flurry.LogEvent("permChat:inGame:noCoinToPurchase", articleParams);
                        }
                    }
                }
                else if (jsonData["errorMessage"].Equals("No player found"))
                {
                    DebugPrint.print("No player found try to login from LoginInGame()");
                    GameObject socket = UnityEngine.GameObject.FindGameObjectWithTag("WebSocket");
                    WebSocketTest webSocketTest = socket.GetComponent<WebSocketTest>();
                    // Logs the player in again through WebSocketTest instead of retrying the
                    // purchase.
                    webSocketTest.LoginInGame();
                }
            }
            catch (Exception ex)
            {
                DebugPrint.print("errorMessage does not exist in answer BuyStickerAnswer");
            }
        }
    }

    /// <summary>
    /// Sends purchase analytics at most once per order id: the id is saved in player data before
    /// the data is sent. Example: with "A" stored, an answer with id "A" is skipped; one with id
    /// "B" stores "B" and then reports it.
    /// </summary>
    public void CheckLastOrderAnswer(JsonData jsonData)
    {
        if (jsonData["result"].ToString().ToLower() == "true")
        {
            string LastIAPAnalyticSendForPlayToken = GameData.GetPlayerDataInstance().LastIAPAnalyticSendForGplayToken;

            if (LastIAPAnalyticSendForPlayToken == null || !LastIAPAnalyticSendForPlayToken.Equals(jsonData["id"].ToString()))
            {
                BackgammonJsonData playerDataInstance = GameData.GetPlayerDataInstance();

                playerDataInstance.LastIAPAnalyticSendForGplayToken = jsonData["id"].ToString();
                // Saving first keeps the stored id in place even if the analytics call below
                // throws.
                GameData.SaveJson(playerDataInstance);

                // Analytics are skipped for these two player ids.
                if (!playerDataInstance.PlayerId.Equals("6139960726456424") && !playerDataInstance.PlayerId.Equals("1548341168324310"))
                {
                    GameObject paymentObject = GameObject.FindGameObjectWithTag("PaymentGateway");
                    PaymentGatewayIAP paymentGateway = paymentObject.GetComponent<PaymentGatewayIAP>();

                    paymentGateway.SendAnalyticsDataForLastPurchase(jsonData["product"].ToString(), jsonData["price"].ToString(), jsonData["coin"].ToString(), jsonData["isSpecialOffer"].ToString(), jsonData["offerSegment"].ToString());
                }
            }
        }
    }

    /// <summary>
    /// On success, asks for a fresh profile and logs that the offer timer started, with the offer
    /// name for Firebase and Flurry.
    /// </summary>
    public void StartSpecialOfferAnswer(JsonData jsonData)
    {
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {
            SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("offer_timerStarted");
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("offer_timerStarted", FirebaseAnalytics.ParameterValue, jsonData["offer"].ToString());
            }
            if (WebSocketTest.IsRelease)
            {
                Dictionary<string, string> articleParams;
                string id;
                articleParams = new Dictionary<string, string>();
                id = jsonData["offer"].ToString();
                articleParams.Add("current_offer", id);
                Flurry.LogEvent("offer_timerStarted", articleParams);
            }
        }
    }

    /// <summary>
    /// Goes through each "tests" entry. A "customDimension" entry named "1", "2" or "3" fills that
    /// GameAnalytics custom dimension, and other names are ignored. An "event" entry sends its
    /// value as a design event. Example: type "customDimension", name "2", value "x" calls
    /// SetCustomDimension02("x").
    /// </summary>
    public void GetCustomDimensionsAnswer(JsonData jsonData)
    {
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {
            for (int i = 0; i < jsonData["tests"].Count; i++)
            {
                string type = jsonData["tests"][i]["type"].ToString();
                string name = jsonData["tests"][i]["name"].ToString();
                // An entry with a JSON null value gives a null here and is skipped.
                string value = jsonData["tests"][i]["value"] == null ? null : jsonData["tests"][i]["value"].ToString();
                if (value != null)
                {
                    if (type.Equals("customDimension"))
                    {
                        if (name.Equals("1"))
                        {
                            GameAnalyticsSDK.GameAnalytics.SetCustomDimension01(value);
                        }
                        else if (name.Equals("2"))
                        {
                            GameAnalyticsSDK.GameAnalytics.SetCustomDimension02(value);
                        }
                        else if (name.Equals("3"))
                        {
                            GameAnalyticsSDK.GameAnalytics.SetCustomDimension03(value);
                        }
                    }
                    else if (type.Equals("event"))
                    {
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent(value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Looks up PrepareStartGame by tag only when Start has not cached it, then shows the popup
    /// with the server text.
    /// </summary>
    public void EventHitAndRun(JsonData jsonData)
    {
        if (prepareStartGame == null)
        {
            GameObject startGameObject = GameObject.FindGameObjectWithTag("StartGame");
            prepareStartGame = startGameObject.GetComponent<PrepareStartGame>();
        }

        prepareStartGame.ActiveHitAndRunPopup(jsonData["text"].ToString());
    }

    /// <summary>
    /// Does nothing on the iTunes market. Otherwise the popup is queued in PopupsOrderController,
    /// which controls when it is shown. The lambda reads title, description and end time from
    /// jsonData when it runs.
    /// </summary>
    public void EventMaintenance(JsonData jsonData)
    {
        if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
        {
            GameObject popupOrderControllerObject = GameObject.FindGameObjectWithTag("PopupsOrderController");
            PopupsOrderController popupOrderController = popupOrderControllerObject.GetComponent<PopupsOrderController>();
            popupOrderController.AddPopup(PopupsOrderController.PopupForOrderName.Maintenance, () =>
            {
                prepareMainMenu.ShowMaintenancePopup(jsonData["title"].ToString(), jsonData["description"].ToString(), jsonData["end"].ToString());
            });
            popupOrderController.ShowPopup();
        }
    }

    public static bool isClientHost()
    {
        return isHost;
    }

    /// <summary>
    /// Caches PrepareStartGame only in the game scene; in other scenes EventHitAndRun finds it when
    /// it is first needed.
    /// </summary>
    void Start()
    {
        DebugPrint.print("start prepareStartGame");
        if (SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName))
        {
            GameObject startGameObject = GameObject.FindGameObjectWithTag("StartGame");
            prepareStartGame = startGameObject.GetComponent<PrepareStartGame>();
        }

        // Profile data received earlier is applied as soon as the main scene loads.
        if (ClientProfileInfo.Count > 0)
        {
            if (SceneManager.GetActiveScene().name == "MainScene")
            {
                UpdateMainmenuProfileInfo();
            }
        }
    }
}
