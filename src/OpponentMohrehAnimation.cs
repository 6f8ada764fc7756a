/*
 * Drives the opponent's move animation one piece at a time, using state held on the
 * PrepareStartGame object that Awake caches. CallMoveOpponentMohreh turns off this piece's
 * animator, makes it fully visible, and hands the move to PrepareStartGame. DisableAnimator either
 * enables the animator of the piece named by the current opponent move, or, once
 * opponentMovesIndex has reached the end of opponentMovesData, clears the animation lock, replays
 * any turn-start data that was held back, and asks the server to start the turn.
 */
using UnityEngine;

public class OpponentMohrehAnimation : MonoBehaviour
{
        
		private PrepareStartGame prepareStartGame;
	 
		public void CallMoveOpponentMohreh()
		{
			DebugPrint.print("88888888888 CallMoveOpponentMohreh");
			GetComponent<Animator>().enabled = false;
			// Alpha is forced to 1 so the piece is fully visible once its animator no longer
			// controls it.
			GetComponent<CanvasGroup>().alpha = 1;
			prepareStartGame.MoveOpponentMohrehAfterAnimation ();
  
		}

		public void DisableAnimator()
		{ 
            print("DisableAnimator");
            GetComponent<Animator>().enabled = false;
            if (prepareStartGame.opponentMovesIndex < prepareStartGame.opponentMovesData.Count)
            {
                // The JSON piece id is 1-based and mohrehList is 0-based, so id "3" selects
                // mohrehList[2]; this method reads opponentMovesIndex but does not advance it.
                int id = int.Parse(prepareStartGame.opponentMovesData[prepareStartGame.opponentMovesIndex]["piece"]["id"].ToString())-1;
                print("NEXT MOHREH ID " + id);
                prepareStartGame.mohrehList[id].GetComponent<Animator>().enabled = true;
            }
            else
            {
                RecieveWsCommand recieveWsCommand = GameObject.FindGameObjectWithTag("WebSocket").GetComponent<RecieveWsCommand>();
                // The lock is cleared before the held turn-start data is passed to EventTurnStart.
                prepareStartGame.lockForOpponentMovesAnimation = false;
                if (prepareStartGame.lockedEventTurnStartData != null)
                {
                    DebugPrint.print("EventTurnStart(recieveWsCommand.lockedEventTurnStartData)");
                    recieveWsCommand.EventTurnStart(prepareStartGame.lockedEventTurnStartData);

                }
                DebugPrint.print("lockForOpponentMovesAnimation = false");
                print("before turnStart " + WebSocketTest.GetWebSocketInstance().ReadyState);
                // StartTurn is sent only while the socket state is Open; otherwise nothing is sent
                // here.
                if (WebSocketTest.GetWebSocketInstance().ReadyState == WebSocketSharp.WebSocketState.Open)
                {
                    SendWsCommand.StartTurn();
                }
    
    
            }
		}
    
  
		private void Awake()
		{  
		    // Both public methods use this reference, so an object tagged StartGame must exist
		    // when Awake runs.
		    prepareStartGame=GameObject.FindGameObjectWithTag ("StartGame").GetComponent<PrepareStartGame> ();
 
		}
 

}
