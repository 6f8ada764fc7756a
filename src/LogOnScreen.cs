/*
 * While enabled, mirrors every console message that isn't a plain Log onto an on-screen label;
 * other code can show server text in a second label, and both are cut to MaxWord characters.
 * Subscribing in OnEnable and unsubscribing in OnDisable stops the callback from firing on a
 * disabled object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using static LocalizationSystem;
using RTLTMPro;

public class LogOnScreen : MonoBehaviour
{
    public int MaxWord = 500;

    [SerializeField]
    private RTLTextMeshPro _logText;
    [SerializeField]
    private RTLTextMeshPro _serverText;

    void OnEnable()
    {
        Application.logMessageReceived += LogCallback;
    }

    /// <summary>
    /// After one second, replaces the label text and sets its height to the preferred height so the
    /// whole message fits.
    /// </summary>
    public IEnumerator WaitForText(string text)
    {
        yield return new WaitForSeconds(1f);
        _logText.text = text;
        _logText.rectTransform.sizeDelta = new Vector2(_logText.rectTransform.sizeDelta.x, LayoutUtility.GetPreferredHeight(_logText.rectTransform));
    }

    public void SetServerText(string serverText)
    {
        if (serverText.Length < MaxWord)
        {
            _serverText.text = serverText.Substring(0, serverText.Length);
        }
        else
        {
            _serverText.text = serverText.Substring(0, MaxWord);
        }
    }

    /// <summary>
    /// For a 600-character warning and a MaxWord of 500, the label gets a newline, a space and the
    /// first 500 characters; each message replaces the one before it.
    /// </summary>
    void LogCallback(string condition, string stackTrace, LogType type)
    {
        if (type != LogType.Log)
        {
            string text = "\n ";
            if (condition.Length < MaxWord)
            {
                text += condition.Substring(0, condition.Length);
            }
            else
            {
                text += condition.Substring(0, MaxWord);
            }
            StartCoroutine(WaitForText(text));
        }
    }

    void OnDisable()
    {
        Application.logMessageReceived -= LogCallback;
    }
}
