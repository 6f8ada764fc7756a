/*
 * Reveals the two dice, their shadows and optional hints. If the server flagged that there is no
 * move, it shows a no-move popup; it then hides its own GameObject.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class DiceAnimation : MonoBehaviour
{
    [SerializeField] private GameObject dice1;
    [SerializeField] private GameObject dice2;
    [SerializeField] GameObject dice1Hint;
    [SerializeField] GameObject dice2Hint;
    [SerializeField] private GameObject diceShaddows;
   
    
    public void ShowDices()
    {
        dice1.SetActive(true);
        dice2.SetActive(true);
        diceShaddows.SetActive(true);
        // Only dice1Hint is null-checked, so the two hints are assigned together.
        if (dice1Hint != null)
        {
            dice1Hint.SetActive (true);
            dice2Hint.SetActive (true);
        }
        if (RecieveWsCommand.NoMove)
        {
            // The first no-move shows a distinct popup and saves the flag to player data, so later
            // ones get the regular popup; clearing NoMove limits it to one popup per flag.
            if (!GameData.GetPlayerDataInstance().IncomingMohrehBlockedByOpponent)
            {
                GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>().ActiveFirstNoMovePopup();
                var gameData = GameData.GetPlayerDataInstance();
                gameData.IncomingMohrehBlockedByOpponent = true;
                GameData.SaveJson(gameData);
            }
            else
            {
                GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>().ActiveNoMovePopup();
            }
            RecieveWsCommand.NoMove = false;
        }
        gameObject.SetActive(false);
    }
}
