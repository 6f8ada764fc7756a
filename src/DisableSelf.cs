/*
 * Helpers that deactivate this object, also deactivate the scene object named SplashCanvas, or
 * turn off this object's Animator.
 */
using UnityEngine;

public class DisableSelf : MonoBehaviour
{
    public void DisableMySelf()
    {
        base.gameObject.SetActive(value: false);
    }

    public void SplashDisableMySelf()
    {
        base.gameObject.SetActive(value: false);
        GameObject.Find("SplashCanvas").gameObject.SetActive(value: false);
    }

    public void DisableMyAnimator()
    {
        base.gameObject.GetComponent<Animator>().enabled = false;
    }
}
