/*
 * Initializes GameAnalytics on Start for every market except the one named by ItunesMarketName.
 */
using UnityEngine;

public class InitGameAnalytics : MonoBehaviour
{
    void Start()
    {
        if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
        {
            DebugPrint.print("Init game analytics");
            GameAnalyticsSDK.GameAnalytics.Initialize();
        }
    }
}
