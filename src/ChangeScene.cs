/*
 * Shows a loading panel, sets its text, then loads a scene asynchronously in a coroutine that
 * polls until the load finishes. When the active scene is the game scene, the panel hides its wifi
 * image and shows its dice image through CanvasGroup alpha. Text is localized unless the current
 * market is the iTunes market, which gets a fixed English string. StartScene instead loads
 * synchronously with no panel.
 */
using System.Collections;
using RTLTMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangeScene : MonoBehaviour
{
    [SerializeField]
    private Slider LoadingSlider;

    [SerializeField]
    private GameObject LoadingGameObject;

    /// <summary>
    /// Holds the most recent async load, and each LoadSceneWithBar call replaces it.
    /// </summary>
    private AsyncOperation _async;

    public void StartSceneLoading(string sceneName)
    {
        LoadingGameObject.SetActive(value: true);
        if (SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName))
        {
            LoadingGameObject.transform.Find("WifiImage").GetComponent<CanvasGroup>().alpha = 0f;
            LoadingGameObject.transform.Find("DiceImage").GetComponent<CanvasGroup>().alpha = 1f;
        }
        if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
        {
            RTLTextMeshPro loadingText = LoadingGameObject.GetComponentInChildren<RTLTextMeshPro>();
            loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_prepare");
            LocalizationSystem.instance.SetLocalizedFont(loadingText, null, false, false);
        }
        else
        {
            LoadingGameObject.GetComponentInChildren<RTLTextMeshPro>().text = " Loading ... ";
        }
        StartCoroutine(LoadSceneWithBar(sceneName));
    }

    /// <summary>
    /// Yields one frame at a time until isDone is true, so the coroutine ends once the scene load
    /// completes.
    /// </summary>
    public IEnumerator LoadSceneWithBar(string sceneName)
    {
        _async = SceneManager.LoadSceneAsync(sceneName);
        while (!_async.isDone)
        {
            yield return null;
        }
    }

    public void StartScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
