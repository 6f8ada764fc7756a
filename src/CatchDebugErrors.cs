/*
 * Outside release builds, forwards each logged error or exception, with its stack trace, to
 * GameAnalytics as a debug-level error event.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class CatchDebugErrors : MonoBehaviour {

	void OnEnable()
	{
		// Paired with the removal in OnDisable, so a disabled or destroyed object stops receiving
		// log callbacks.
		Application.logMessageReceived += LogCallback;
	}

	void LogCallback(string condition, string stackTrace, LogType type)
	{
		if (!WebSocketTest.IsRelease) 
		{
			if (type == LogType.Error || type == LogType.Exception)
			{
				GameAnalyticsSDK.GameAnalytics.NewErrorEvent (GameAnalyticsSDK.GAErrorSeverity.Debug, "CatchDebugErrors " + condition + " " + stackTrace + " " + type.ToString());
			}
		}
	}

	void OnDisable()
	{
		Application.logMessageReceived -= LogCallback;
	}

}
