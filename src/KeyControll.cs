/*
 * Handles the Escape key, which is also the Android back button, each frame and records presses as
 * analytics events. In MainScene, outside the iTunes market, Escape opens the exit popup when no
 * listed canvas, bundle popup or the popup itself is showing. In GameScene, Escape only logs. Each
 * event goes to GameAnalytics unconditionally, to Firebase when CanUseFireBase and IsRelease are
 * set, and to Flurry when IsRelease is set. ExitGame quits the application for whatever invokes
 * it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using FlurrySDK;

public class KeyControll : MonoBehaviour
{
    /// <summary>
    /// Canvases that block Escape from opening the exit popup while any of them is active.
    /// </summary>
    [SerializeField]
    private GameObject[] _otherCanvasesGameObjects;

    [SerializeField]
    private GameObject _exitPopupGameObject;

	void Update ()
    {
        // The scene is matched by name each frame, so only scenes named MainScene or GameScene
        // react to Escape.
        if (SceneManager.GetActiveScene().name.Equals("MainScene"))
        {
            if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // FindGameObjectsWithTag returns only active objects, so any open popup tagged
                    // BundlePopups blocks the exit popup.
                    GameObject[] bundlePopups = GameObject.FindGameObjectsWithTag("BundlePopups");
                    // The activeSelf check keeps a repeated Escape from reopening the popup or
                    // logging exitMainscreenShowPopupcount again while it is showing.
                    if (AllOtherCanvasesAreDeActive() && bundlePopups.Length == 0 && !_exitPopupGameObject.activeSelf)
                    {
                        _exitPopupGameObject.SetActive(true);

                        //logEvent
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("exitMainscreenShowPopupcount");

                        if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                        {
                            //Params for firebase
                            Firebase.Analytics.FirebaseAnalytics.LogEvent("exitMainscreenShowPopupcount");
                        }

                        if (WebSocketTest.IsRelease)
                        {
                            //flurry
                            Flurry.LogEvent("exitMainscreenShowPopupcount");
                        }
                    }

                    //logEvent
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("backButtonMainSceneCount");

                    // backButtonMainSceneCount is logged on every Escape here, whether or not the
                    // popup opened. GameAnalytics receives it without the Firebase and release
                    // conditions.
                    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                    {
                        //Params for firebase
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("backButtonMainSceneCount");
                    }

                    if (WebSocketTest.IsRelease)
                    {
                        //flurry
                        Flurry.LogEvent("backButtonMainSceneCount");
                    }
                }
            }
        }
        else if (SceneManager.GetActiveScene().name.Equals("GameScene"))
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Tutorial back presses are counted separately when the tutorial is unfinished or
                // replayed from settings. backButtonGameSceneCount below is logged on every press.
                if (!GameData.GetPlayerDataInstance().FinishedTutorial || PrepareMainMenu.AreWeInTutorialInSetting)
                {
                    //logEvent
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("backButtonTutorialCount");

                    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                    {
                        //Params for firebase
                        Firebase.Analytics.FirebaseAnalytics.LogEvent("backButtonTutorialCount");
                    }

                    if (WebSocketTest.IsRelease)
                    {
                        //flurry
                        Flurry.LogEvent("backButtonTutorialCount");
                    }
                }

                //logEvent
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("backButtonGameSceneCount");

                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    //Params for firebase
                    Firebase.Analytics.FirebaseAnalytics.LogEvent("backButtonGameSceneCount");
                }

                if (WebSocketTest.IsRelease)
                {
                    //flurry
                    Flurry.LogEvent("backButtonGameSceneCount");
                }
            }
        }
	}

    public void ExitGame()
    {
        Application.Quit();
    }

    /// <summary>
    /// Returns false at the first active canvas; with an empty array it returns true.
    /// </summary>
    public bool AllOtherCanvasesAreDeActive()
    {
        for (int loopIndex = 0; loopIndex < _otherCanvasesGameObjects.Length; loopIndex++)
        {
            if (_otherCanvasesGameObjects[loopIndex].activeSelf)
            {
                return false;
            }
        }

        return true;
    }
}
