/*
 * Toggle helpers that activate, deactivate or flip a GameObject, and show or hide a CanvasGroup
 * overlay by setting alpha, interactable and raycast blocking together.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour
{
    public void SetActiveTrue(GameObject game_object)
    {
        game_object.SetActive(value: true);
    }

    public void SetActiveFalse(GameObject game_object)
    {
        game_object.SetActive(value: false);
    }

    public void ReverseActive(GameObject game_object)
    {
        if (game_object.activeSelf)
        {
            game_object.SetActive(value: false);
        }
        else
        {
            game_object.SetActive(value: true);
        }
    }

    public void ShowOverlay(CanvasGroup canvas)
    {
        canvas.alpha = 1f;
        canvas.interactable = true;
        canvas.blocksRaycasts = true;
    }

    public void HideOverlay(CanvasGroup canvas)
    {
        canvas.alpha = 0f;
        canvas.interactable = false;
        canvas.blocksRaycasts = false;
    }

    public void ReverseOverlayAlpha(CanvasGroup canvas)
    {
        // Only an alpha of exactly 1 counts as shown, so a partly faded overlay, for example at
        // 0.5, is fully shown rather than hidden.
        if (canvas.alpha == 1f)
        {
            HideOverlay(canvas);
        }
        else
        {
            ShowOverlay(canvas);
        }
    }
}
