/*
 * When the loading video ends, hides the video's parent object, hands music over to the level's
 * AudioSource and records the tutorial-start step with the analytics services.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadingVideoController : MonoBehaviour
{
    [SerializeField]
    private AudioSource levelAudioSource;

    void Start()
    {
        // When music is off, the AudioSource on this object is stopped at once.
        if(!GameData.GetPlayerDataInstance().PlayMusic)
        {
            this.GetComponent<AudioSource>().Stop();
        }
    }
    public void EndReached()
    {
        gameObject.transform.parent.gameObject.SetActive(false);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Tutorial1:Start:Complete");

        if (GameData.GetPlayerDataInstance().PlayMusic)
        {
            gameObject.GetComponent<AudioSource>().Stop();
            levelAudioSource.Play();
        }

        // Firebase logging needs both CanUseFireBase and a release build, Flurry and Amplitude
        // need only a release build, and GameAnalytics is always sent.
        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
        {
            Firebase.Analytics.FirebaseAnalytics.LogEvent("Tutorial1_Start_Complete");
        }

        if (WebSocketTest.IsRelease)
        {
            FlurrySDK.Flurry.LogEvent("Tutorial1", new Dictionary<string, string>
                            {
                                {"step", "Start:Complete"}
                            });

            PrepareAmplitude.Amplitude.logEvent("Tutorial1", new Dictionary<string, object>
                            {
                                {"step", "Start:Complete"}
                            });

        }

    }
}
