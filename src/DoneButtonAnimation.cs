/*
 * Forwards a done action to the InGameRules object found by tag, which is cached in Awake and
 * looked up again if the cached reference is null.
 */
using UnityEngine;

public class DoneButtonAnimation : MonoBehaviour
{
    private InGameRules inGameRules;

    public void CallDoneAction()
    {
        if (inGameRules == null)
        {
            inGameRules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();
        }
        inGameRules.DoneAction();
    }

    private void Awake()
    {
        inGameRules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();
    }
}
