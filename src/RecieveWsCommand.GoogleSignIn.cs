/*
 * Handles the server's answer to a Google sign-in request. A successful answer either shows a
 * conflict popup for the lowercased email, or hides the popups and passes the same JSON to the
 * register or recovery verification handler. A failed answer with "No player found" falls back to
 * an in-game login. Any other failure shows an error popup and logs a failure event to the
 * analytics services.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using GameAnalyticsSDK;

public partial class RecieveWsCommand : MonoBehaviour
{
    public void GoogleSignInAnswer(JsonData jsonData)
    {
        PlayGamesController playGamesController = GameObject.FindGameObjectWithTag("PlayGamesController").GetComponent<PlayGamesController>();
        // Comparing the lowercased text accepts "true" in any casing.
        if (jsonData["result"].ToString().ToLower().Equals("true"))
        {
            // Show detail differences popup for the player
            if (jsonData["askPopup"].ToString().ToLower().Equals("true"))
            {
                // When a popup is requested, "type" is not read at all; a successful answer with
                // any other type does nothing.
                playGamesController.ShowConflictPopup(jsonData["email"].ToString().ToLower());
            }
            // New Account
            else if (jsonData["type"].Equals("register"))
            {
                playGamesController.HideConflictPopups();
                VerifyEmailAnswer(jsonData, true);
            }
            // Recovery Account
            else if (jsonData["type"].Equals("recovery"))
            {
                playGamesController.HideConflictPopups();
                VerifyRecoveryEmailAnswer(jsonData, true);
            }
        }
        else
        {
            // The try also catches the case where the answer carries no "errorMessage" key,
            // because reading a missing key throws.
            try
            {
                // No player found with this account id so try to login in game with default values
                if (jsonData["errorMessage"].Equals("No player found"))
                {
                    DebugPrint.print("No player found try to login from LoginInGame()");
                    // Without a linked player, login is retried through the WebSocket object's
                    // normal in-game login.
                    GameObject.FindGameObjectWithTag("WebSocket").GetComponent<WebSocketTest>().LoginInGame();
                }
                else
                {
                    playGamesController.HideConflictPopups();
                    playGamesController.ShowOpenSessionErrorPopup(jsonData["errorMessage"].ToString());
                    GameAnalytics.NewDesignEvent("GPGAccount:Failed");
                    // Firebase is logged only when it is usable and this is a release build;
                    // Flurry needs only a release build.
                    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                    {
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("GPGAccount_Failed");
                    }
                    if (WebSocketTest.IsRelease)
                    {
                        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
                        flurryParams.Add("step", "Failed");
                        FlurrySDK.Flurry.LogEvent("GPGAccount", flurryParams);
                    }
                }
            }
            catch (Exception)
            {
                // This catches any exception from the try, not just a missing key.
                DebugPrint.print("errorMessage does not exist in answer GoogleSignInAnswer");
                if (WebSocketTest.IsRelease)
                {
                    GameAnalytics.NewErrorEvent(GAErrorSeverity.Critical, "Dispatcher : errorMessage does not exist in answer GoogleSignInAnswer");
                    FlurrySDK.Flurry.OnError("Dispatcher : ", "errorMessage does not exist in answer GoogleSignInAnswer", "RecieveWsCommand");
                }
            }
        }
    }
}
