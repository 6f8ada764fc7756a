/*
 * Controls the loading overlay shown while the web socket reconnects and the recovery steps that
 * follow. EnableLoadingWithDelay shows the overlay only if the public reconnected flag stays false
 * for about two seconds. ReconnectWebSocketInScenes shows it at once and loads "MainScene" five
 * seconds later. StartRetryConnectWebSocket hides the error panel and asks WebSocketTest to
 * reconnect. Awake must run first, because it caches the ChangeScene component that the scene
 * change uses.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using RTLTMPro;
using UnityEngine.UI;

public class ReconnectWebSocket : MonoBehaviour
{
    private ChangeScene changeSceneObject;

    [SerializeField]
    private GameObject loadingGameObject;
    public bool reconnected = false;
    public Coroutine waitingCoroutine = null;

    /// <summary>
    /// In the game scene the wifi image is shown, the dice image is hidden and a "reconnecting"
    /// text is used; elsewhere the plain loading text is used. On the iTunes market fixed English
    /// strings replace localized text.
    /// </summary>
    public void EnableCurrentScenesLoading()
    {
        loadingGameObject.SetActive(true);
        if (SceneManager.GetActiveScene().name.Equals(WebSocketTest.GameSceneName))
        {
            CanvasGroup wifiImage = loadingGameObject.transform.Find("WifiImage").GetComponent<CanvasGroup>();
            wifiImage.alpha = 1;
            CanvasGroup diceImage = loadingGameObject.transform.Find("DiceImage").GetComponent<CanvasGroup>();
            diceImage.alpha = 0;
            if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
            {
                RTLTextMeshPro loadingText = loadingGameObject.GetComponentInChildren<RTLTextMeshPro>();
                loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_reconnecting");
                LocalizationSystem.instance.SetLocalizedFont(loadingText, null, false, false);
            }
            else
            {
                loadingGameObject.GetComponentInChildren<RTLTextMeshPro>().text = " Reconnecting to server ...";
            }
        }
        else
        {
            if (!WebSocketTest.CurrentMarketName.Equals(WebSocketTest.ItunesMarketName))
            {
                RTLTextMeshPro loadingText = loadingGameObject.GetComponentInChildren<RTLTextMeshPro>();
                loadingText.text = LocalizationSystem.instance.GetLocalizedText("loading_text");
                LocalizationSystem.instance.SetLocalizedFont(loadingText, null, false, false);
            }
            else
            {
                loadingGameObject.GetComponentInChildren<RTLTextMeshPro>().text = "Loading ...";
            }
        }
    }

    /// <summary>
    /// Checks every 0.1 s and stops quietly if reconnected becomes true. After about 2 s, roughly
    /// twenty checks, it shows the overlay once and exits.
    /// </summary>
    IEnumerator EnableLoadingWithDelayCoroutine()
    {
        float waitTimeSum = 0;
        while(!reconnected)
        {
            yield return new WaitForSeconds(0.1f);
            waitTimeSum += 0.1f;
            DebugPrint.print("EnableLoadingWithDelayCoroutine waitTimeSum " + waitTimeSum);
            if (waitTimeSum > 2)
            {
                DebugPrint.print("EnableLoadingWithDelayCoroutine waitTimeSum > 2 ");
                EnableCurrentScenesLoading();
                break;
            }
        }

        // Clearing the handle lets EnableLoadingWithDelay start a new wait later.
        waitingCoroutine = null;
    }

    public void EnableLoadingWithDelay()
    {
        DebugPrint.print("EnableLoadingWithDelay waitingCoroutine " + waitingCoroutine);
        // The null check keeps repeated calls from starting parallel waits.
        if (waitingCoroutine == null && !reconnected)
        {
            DebugPrint.print("EnableLoadingWithDelay waitingCoroutine  NULL");
            waitingCoroutine = StartCoroutine(EnableLoadingWithDelayCoroutine());
        }
    }

    public void DisableCurrentScenesLoading()
    {
        loadingGameObject.SetActive(false);
    }

    public void ReconnectWebSocketInScenes()
    {
        EnableCurrentScenesLoading();
        DebugPrint.print("ReconnectWebSocketInScenes");
        StartCoroutine(WaitForChangeScene());
    }

    /// <summary>
    /// Loads "MainScene" after 5 seconds whether or not the connection came back.
    /// </summary>
    IEnumerator WaitForChangeScene()
    {
        DebugPrint.print("before timer");
        yield return new WaitForSeconds(5);
        DebugPrint.print("after timer");
        changeSceneObject.StartSceneLoading("MainScene");
    }

    public void StartRetryConnectWebSocket()
    {
        // With alpha 0 and raycasts and interaction turned off, the error panel is hidden and no
        // longer blocks input.
        CanvasGroup webSocketErrorCanvas = GameObject.FindGameObjectWithTag("WebSocketError").GetComponent<CanvasGroup>();
        webSocketErrorCanvas.alpha = 0;
        webSocketErrorCanvas.blocksRaycasts = false;
        webSocketErrorCanvas.interactable = false;

        GameObject webSocketObject = GameObject.FindGameObjectWithTag("WebSocket");
        WebSocketTest webSocketScript = webSocketObject.GetComponent<WebSocketTest>();
        webSocketScript.RetryConnectWebSocket();
    }

    void Awake()
    {
        GameObject changeSceneObject = GameObject.FindGameObjectWithTag("ChangeScene");
        this.changeSceneObject = changeSceneObject.GetComponent<ChangeScene>();
    }
}
