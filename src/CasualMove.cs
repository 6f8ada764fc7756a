/*
 * Moves a piece for a given piece id by trying the unused dice in order and making the first move
 * PrepareStartGame accepts. It also refreshes the hint circles and dice hints for the local
 * player. CasualMoveAction writes the move into InGameRules' undo list and move array, reduces the
 * remaining moves, and either leaves the turn open or ends it by showing the done button. Segment
 * 24 is the bar as a start point, and 25 is the target for moves past segment 23.
 * CorrectHintCircles checks piece ids 0 to 14 for the host and 15 to 29 otherwise, matching
 * BarState[0] and BarState[1].
 */
using UnityEngine;

public class CasualMove : MonoBehaviour {
	PrepareStartGame prepareStartGame;
	BoardSegments boardSegments;
	InGameRules inGameRules;	
	/// <summary>
	/// Index into prepareStartGame.mohrehList; CanCasualMoveMohreh reads this field, so it must be
	/// set before that call.
	/// </summary>
	int mohrehId;

	void Awake()
	{
		this.prepareStartGame = GameObject.FindGameObjectsWithTag("StartGame")[0].GetComponent<PrepareStartGame> ();
		this.boardSegments = GameObject.FindGameObjectsWithTag ("BoardSegments") [0].GetComponent<BoardSegments> ();
		this.inGameRules = GameObject.FindGameObjectWithTag ("InGameRules").GetComponent<InGameRules> ();

	}

	public bool CanCasualMoveMohreh()
	{
		if (prepareStartGame.mohrehList [mohrehId].gameObject.GetComponent<MoveAndTouch> ().enabled) 
		{
			return true;
		}
		return false;
	}

	public void CasualMoveAction(int id)
	{
		// Refuses while another piece is moving, and also on the second play while the small-dice
		// drag tutorial is unfinished.
		if (MoveAndTouch.isMoving || (!GameData.GetPlayerDataInstance().FinishedDragForSmallDiceTutorial && GameData.GetPlayerDataInstance().PlayCount == 2)) 
		{
			DebugPrint.print("casual move isMoving");
			return;
		}
		DebugPrint.print("casual move");

		mohrehId = id;

		// When the chosen piece cannot move, the top piece of its stack is used instead: the last
		// entry of its segment's list, or of the local side's bar list if it sits on segment 24.
		if (!CanCasualMoveMohreh ()) 
		{

			int mohrehSegmentId = boardSegments.GetPointBoardSegmentsId ((Vector2)prepareStartGame.mohrehList [mohrehId].transform.localPosition);

			if (mohrehSegmentId < 24)
			{

				// An empty segment list makes Count - 1 negative; the exception is reported to
				// GameAnalytics and mohrehId keeps its earlier value.
				try
				{
					mohrehId = PrepareStartGame.SegmentsState [mohrehSegmentId] [PrepareStartGame.SegmentsState [mohrehSegmentId].Count - 1].Id;

				} catch(System.Exception e)
				{
					GameAnalyticsSDK.GameAnalytics.NewErrorEvent (GameAnalyticsSDK.GAErrorSeverity.Critical, "Move error: CasualMoveAction line 41: PrepareStartGame.SegmentsState[mohrehSegmentId].Count < 0 " + e.ToString ());

				}
			}
			else if (mohrehSegmentId == 24)
			{
				if (RecieveWsCommand.isClientHost ()) {
					if (PrepareStartGame.BarState [0].Count > 0) {
						mohrehId = PrepareStartGame.BarState [0] [PrepareStartGame.BarState [0].Count - 1].Id;
					}
				}
				else
				{
					if (PrepareStartGame.BarState [1].Count > 0) {
						mohrehId = PrepareStartGame.BarState [1] [PrepareStartGame.BarState [1].Count - 1].Id;
					}
				}

			}


		}

		if (CanCasualMoveMohreh ())
		{
			int startSegmentId = boardSegments.GetPointBoardSegmentsId ((Vector2)prepareStartGame.mohrehList [mohrehId].transform.localPosition);
			DebugPrint.print ("startSegmentId " + startSegmentId);

			// Dice are tried in list order, and the first one that gives an accepted move is used,
			// so each call makes at most one move.
			for (int i = 0; i < InGameRules.DicesInfo.Count; i++)
			{
				int diceNumber = InGameRules.DicesInfo[i].DiceNumber;
				DebugPrint.print("i " + i + " diceNumber " + diceNumber);

				if (InGameRules.DicesInfo[i].DiceUsed == false)
				{

					int endSegmentId;
				
					if (startSegmentId != 24)
					{
						// endSegmentId is the target segment id: segment 5 with a die of 4 targets 9.
						endSegmentId = startSegmentId + diceNumber;
					
					}
					else
					{
						// Entering from the bar lands on die - 1, so a 3 reaches segment 2. From
						// the board, a 5 on segment 18 reaches 23, and any sum past 23 becomes 25.
						endSegmentId = diceNumber - 1;

					}

					if (endSegmentId > 23)
					{
						endSegmentId = 25;
					}
					if (endSegmentId != -1 && endSegmentId != 24 && startSegmentId != endSegmentId)
					{
						DebugPrint.print("CanMohrehMove " + startSegmentId.ToString() + " " + endSegmentId.ToString());
						// The undo entry is added before the legality check and removed again in
						// the failure branch, so the list keeps entries only for moves that were
						// made.
						inGameRules.undoActionList.Add (new UndoModel (startSegmentId, endSegmentId, false));

						if (prepareStartGame.CanMohrehMove(startSegmentId, endSegmentId, false) && inGameRules.HasRemainingMoves())
						{
							DebugPrint.print("parent name "+prepareStartGame.mohrehList[mohrehId].transform.parent.name);
							if (!prepareStartGame.mohrehList[mohrehId].transform.parent.name.Equals("TutorialCanvas"))
							{
								DebugPrint.print("parent name is ok");

								// Puts the piece last among its siblings so it draws above the
								// others, except when its parent is the tutorial canvas.
								prepareStartGame.mohrehList[mohrehId].transform.SetAsLastSibling();

							}
								

							Mohreh moveInstance;
							if (startSegmentId == 24)
							{	
								// The bar piece taken is the last one in the local side's list. On
								// an empty list the error is reported and the dice loop stops
								// without moving anything.
								if (RecieveWsCommand.isClientHost ()) {
									try
									{
										moveInstance = PrepareStartGame.BarState [0] [PrepareStartGame.BarState [0].Count - 1];
									}
									catch(System.Exception e)
									{
										GameAnalyticsSDK.GameAnalytics.NewErrorEvent (GameAnalyticsSDK.GAErrorSeverity.Critical, "Move error: CasualMoveAction line 121: PrepareStartGame.BarState[0].Count < 0 " + e.ToString ());
										break;
									}
								}
								else
								{
									try
									{
										moveInstance = PrepareStartGame.BarState [1] [PrepareStartGame.BarState [1].Count - 1];
									}
									catch(System.Exception e)
									{
										GameAnalyticsSDK.GameAnalytics.NewErrorEvent (GameAnalyticsSDK.GAErrorSeverity.Critical, "Move error: CasualMoveAction line 133: PrepareStartGame.BarState[1].Count < 0 " + e.ToString ());
										break;
									}
								}
							}
							else
							{
								moveInstance = PrepareStartGame.SegmentsState [startSegmentId] [PrepareStartGame.SegmentsState [startSegmentId].Count - 1];
							}

							// Writes the moved piece's id into the undo entry added above, now
							// that the actual piece is known.
							inGameRules.undoActionList [inGameRules.undoActionList.Count - 1].MohrehId = moveInstance.Id;

							prepareStartGame.PlayMoveMohrehSoundEffect();
							prepareStartGame.MoveMohreh (moveInstance, startSegmentId, endSegmentId, false, false);

							prepareStartGame.CorrectMoveAndTouchFunctionForPieces (RecieveWsCommand.isClientHost ());

							// The undo tutorial is shown once, after the small-dice drag tutorial.
							// Its flag is saved at once because GetPlayerDataInstance reloads from
							// PlayerPrefs on every call.
							if (GameData.GetPlayerDataInstance ().FinishedTutorial && !PrepareMainMenu.AreWeInTutorialInSetting) {

								BackgammonJsonData backgammonJsonData = GameData.GetPlayerDataInstance ();
								if (!backgammonJsonData.FinishedUndoButtonTutorial && backgammonJsonData.FinishedDragForSmallDiceTutorial) {
									inGameRules.ShowUndoTutorial ();
									backgammonJsonData.FinishedUndoButtonTutorial = true;
									GameData.SaveJson (backgammonJsonData);
								}

								inGameRules.ShowUndoButton();
							}

							if (startSegmentId == 24)
							{
								DebugPrint.print("endSegmentId == "+endSegmentId);

								// The move slot is movesCount - remainedMoves, so with 4 moves and
								// 4 remaining the first move goes to slot 0. ReduceRemainedMoves
								// must follow, or the next move overwrites the same slot. From the
								// bar, the second value is the 1-based target segment,
								// endSegmentId + 1.
								inGameRules.pieceMoveModelArray[inGameRules.movesCount - inGameRules.remainedMoves] = new PieceMoveModel (mohrehId + 1, endSegmentId + 1);
							}
							else if (endSegmentId == 25)
							{
								DebugPrint.print("prepareStartGame.GreatDiceNumber : "+ prepareStartGame.GreatDiceNumber);

								if (prepareStartGame.GreatDiceNumber != -1)
								{
									inGameRules.pieceMoveModelArray[inGameRules.movesCount - inGameRules.remainedMoves] = new PieceMoveModel(mohrehId + 1, prepareStartGame.GreatDiceNumber);
									prepareStartGame.GreatDiceNumber = -1;
								}
								else
								{
									// Without a stored GreatDiceNumber, the bear-off distance is
									// 25 - start - 1, so a piece leaving segment 21 records 3.
									inGameRules.pieceMoveModelArray[inGameRules.movesCount - inGameRules.remainedMoves] = new PieceMoveModel(mohrehId + 1, endSegmentId - startSegmentId - 1);
								}
							}
							else
							{
								inGameRules.pieceMoveModelArray[inGameRules.movesCount - inGameRules.remainedMoves] = new PieceMoveModel(mohrehId + 1, endSegmentId - startSegmentId);
							}

							inGameRules.ReduceRemainedMoves();

							// If PrepareStartGame reports its special case while pieces remain on
							// the board, the move just made is undone and a popup is shown.
							if (prepareStartGame.IsSpecialCaseHappening () && !prepareStartGame.AllClientMohrehIsOut())
							{
								DebugPrint.print("========= special case!");
								inGameRules.UndoAction ();
								prepareStartGame.ActiveSpecialCasePopup ();
							}

															
							// With moves left the turn stays open. Otherwise hints and pieces are
							// switched off, and the done button ends the turn.
							if(inGameRules.HasRemainingMoves() && !prepareStartGame.AllClientMohrehIsOut())
							{
								break;
							}
							else
							{
								prepareStartGame.DeactiveAllHints();
								prepareStartGame.DisableAllMohrehForRematch();
								inGameRules.ShowDoneButton();
							}

							return;		
						}
						else
						{
							DebugPrint.print("canMohrehMove problem");
							// Drops the undo entry added before the failed check, then the loop
							// goes on to the next die.
							inGameRules.undoActionList.RemoveAt (inGameRules.undoActionList.Count - 1);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// For each enabled local piece, turns its segment's hint circle on at the first die that
	/// allows a move, and off for each die before that which does not.
	/// </summary>
	public void CorrectHintCircles()
	{
		if (RecieveWsCommand.isClientHost ())
		{
			for (int mohrehId = 0; mohrehId < 15; mohrehId ++)
			{
				if (prepareStartGame.mohrehList [mohrehId].GetComponent<MoveAndTouch>().enabled)
				{
					int startSegmentId = boardSegments.GetPointBoardSegmentsId ((Vector2) prepareStartGame.mohrehList [mohrehId].transform.localPosition);
					int diceNumber = -1;
					int endSegmentId = -1;

					for (int i = 0; i < InGameRules.DicesInfo.Count; i ++)
					{
						diceNumber = InGameRules.DicesInfo [i].DiceNumber;

						if (InGameRules.DicesInfo [i].DiceUsed == false)
						{	
							if (startSegmentId != 24)
							{							
								endSegmentId = startSegmentId + diceNumber;
							}
							else
							{							
								endSegmentId = diceNumber - 1;
							}

							if (endSegmentId > 23)
							{
								endSegmentId = 25;
							}

							if (endSegmentId != -1 && endSegmentId != 24 && startSegmentId != endSegmentId)
							{
								if (prepareStartGame.CanMohrehMove(startSegmentId, endSegmentId, true) && inGameRules.HasRemainingMoves())
								{
									prepareStartGame.hintCircleImages [startSegmentId].SetActive (true);
									DebugPrint.print ("CorrectHintCircles true");
									break;
								}
								else
								{
									prepareStartGame.hintCircleImages [startSegmentId].SetActive (false);
									DebugPrint.print ("CorrectHintCircles false");
								}
							}					
					    }
					}	
				}
			}
		}
		else
		{
			for (int mohrehId = 15; mohrehId < 30; mohrehId ++)
			{
				if (prepareStartGame.mohrehList [mohrehId].GetComponent<MoveAndTouch>().enabled)
				{
					int startSegmentId = boardSegments.GetPointBoardSegmentsId ((Vector2) prepareStartGame.mohrehList [mohrehId].transform.localPosition);
					int diceNumber = -1;
					int endSegmentId = -1;
		
					for (int i = 0; i < InGameRules.DicesInfo.Count; i ++)
					{
						diceNumber = InGameRules.DicesInfo [i].DiceNumber;

						if (InGameRules.DicesInfo [i].DiceUsed == false)
						{
							if (startSegmentId != 24)
							{
								endSegmentId = startSegmentId + diceNumber;
							}				
							else
							{
								endSegmentId = diceNumber - 1;
							}


							if (endSegmentId > 23)
							{
								endSegmentId = 25;
							}

							if (endSegmentId != -1 && endSegmentId != 24 && startSegmentId != endSegmentId)
							{
								if (prepareStartGame.CanMohrehMove(startSegmentId, endSegmentId, true) && inGameRules.HasRemainingMoves())
								{
							
									DebugPrint.print ("mohrehId :: " + mohrehId);
									prepareStartGame.hintCircleImages [startSegmentId].SetActive (true);
									break;
								}		
								else
								{
									prepareStartGame.hintCircleImages [startSegmentId].SetActive (false);
									DebugPrint.print ("canMohrehMove problem");
								}	
							}
					    }
					}		
				}
			}
		}
	}

	public void CorrectDicesHint()
	{
		// Hides every dice hint, then shows one per value still in RemainedMovesList.
		inGameRules.HideDiceHints();

		for (int i = 0; i < inGameRules.RemainedMovesList.Count; i ++)
		{
			inGameRules.ShowDiceHint(inGameRules.RemainedMovesList [i]); 
		}
	}
}
