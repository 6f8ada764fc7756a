/*
 * Shows a transition canvas immediately, then switches a target object on or off after a short
 * coroutine delay: 0.13 seconds to enable and 0.1 seconds to disable. Neither EnableCanvas nor
 * DisableCanvas is switched back off here.
 */
using System.Collections;
using UnityEngine;

public class ChangeCanvas : MonoBehaviour
{
    public GameObject EnableCanvas;
    public GameObject DisableCanvas;

    public IEnumerator EnableTimerCountDown(GameObject game_object)
    {
        yield return new WaitForSeconds(0.13f);
        game_object.SetActive(value: true);
    }

    public IEnumerator DisableTimerCountDown(GameObject game_object)
    {
        yield return new WaitForSeconds(0.1f);
        game_object.SetActive(value: false);
    }

    public void SetActiveTrueWithTransition(GameObject game_object)
    {
        EnableCanvas.SetActive(value: true);
        StartCoroutine(EnableTimerCountDown(game_object));
    }

    public void SetActiveFalseWithTransition(GameObject game_object)
    {
        DisableCanvas.SetActive(value: true);
        StartCoroutine(DisableTimerCountDown(game_object));
    }
}
