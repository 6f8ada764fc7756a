/*
 * Starts the Flurry SDK on Awake with crash reporting, verbose logging and messaging off, using
 * the key field.
 */
using UnityEngine;
using FlurrySDK;

public class InitFlurry : MonoBehaviour
{
    private string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";

    void Awake()
    {
        new Flurry.Builder().WithCrashReporting(true).WithLogEnabled(true).WithLogLevel(Flurry.LogLevel.VERBOSE).WithMessaging(false).Build(FLURRY_API_KEY);
    }
}
