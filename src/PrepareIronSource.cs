/*
 * Holds the ad placement IDs for each reward spot, and the placement now active, as static strings
 * that any code can read and write without an instance.
 */
using UnityEngine;
using GameAnalyticsSDK;
using UnityEngine.Events;
using TapsellSDK;

public class PrepareIronSource : MonoBehaviour {

    public static string DailyCoinPlacementID;
    public static string FreeCoinPlacementID;
    public static string Spinner2xPlacementID;
    public static string LevelUpPlacementID;
    public static string AgmForceVideoAdPlacementID;
    public static string AgmNoForceVideoAdPlacementID;
    private PrepareTapsell prepareTapsell;
    /// <summary>
    /// Set from outside this class; Start does nothing here.
    /// </summary>
    public static string CurrentActivePlacement;
    void Start()
    {
    }

	
}
