/*
 * Ends the scroll animation by enabling SnapScrolling, disabling the Animator and showing the hand
 * object, then sets MainSceneTutorial in saved player data and requests the profile.
 */
using UnityEngine;

public class RoomsScrollAnimation : MonoBehaviour
{
    [SerializeField]
    private GameObject _scrollPanelHandGameObject;

    public void FinishAnimation()
    {
        base.gameObject.GetComponent<SnapScrolling>().enabled = true;
        base.gameObject.GetComponent<Animator>().enabled = false;
        _scrollPanelHandGameObject.SetActive(value: true);
        BackgammonJsonData playerDataInstance = GameData.GetPlayerDataInstance();
        playerDataInstance.MainSceneTutorial = true;
        GameData.SaveJson(playerDataInstance);
        SendWsCommand.GetProfile(Application.version, BundleVersionController.BundleVersionCode);
    }
}
