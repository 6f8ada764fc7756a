/*
 * Sends the player's answer to a double offer as "deny", "doubleAgain" or "accept", then hides the
 * double popup and shows a loading indicator.
 */
using UnityEngine;


public class DoubleAction : MonoBehaviour
{
    private InGameRules inGameRules;
    public void CancelDouble()
    {
        SendWsCommand.ResponseDouble("deny");
        inGameRules.HideDoublePopup();
        inGameRules.ShowDoubleLoading();
    }
    
    public void ReDouble()
    {
        SendWsCommand.ResponseDouble("doubleAgain");
        inGameRules.HideDoublePopup();
        inGameRules.ShowDoubleLoading();
    }
    
    public void AcceptDouble()
    {
        SendWsCommand.ResponseDouble("accept");
        inGameRules.HideDoublePopup();
        inGameRules.ShowDoubleLoading();
    }

    private void Awake()
    {
        // Takes the first object tagged InGameRules and throws if there is none.
        inGameRules = GameObject.FindGameObjectsWithTag("InGameRules")[0].GetComponent<InGameRules>();
    }
}
