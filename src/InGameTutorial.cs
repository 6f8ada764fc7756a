/*
 * Drives the in-game tutorial hint panels: public Show/Hide methods toggle five serialized panels,
 * and the three dice panels first get localized text that embeds the die value both as a digit and
 * as a word from GetStringFromNumber. CheckForFinalPartTutorialPartsHappening reads the shared
 * static board and dice state on PrepareStartGame and InGameRules. When allMohrehInHome is true
 * and moves remain, it shows at most one of the exact, greater or less panels per call. Each panel
 * it shows is recorded in the saved player data and in a per-session flag. Start clears those
 * flags when the tutorial is replayed from settings.
 */
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;

public class InGameTutorial : MonoBehaviour
{
    /// <summary>
    /// Panels for each tutorial hint. Each Show/Hide method ends by toggling one of these with
    /// SetActive, and HideAllInGameTutorial deactivates them in bulk.
    /// </summary>
    [Header("Tutorial sections")]
    [SerializeField]
    private GameObject _hitOpponentMohrehGameObject;
    [SerializeField]
    private GameObject _hitByOpponentGameObject;
    [SerializeField]
    private GameObject _diceEqualsMohrehSegmentGameObject;
    [SerializeField]
    private GameObject _diceEqualsEmptySegmentGreaterGameObject;
    [SerializeField]
    private GameObject _diceEqualsEmptySegmentLessGameObject;

    [Header("Dice Equals Mohreh Segment Elements")]
    [SerializeField]
    private RTLTextMeshPro _diceEqualsMohrehSegmentText;
    [SerializeField]
    private Image _diceEqualsMohrehSegmentLightImage;

    [Header("Dice Equals Empty Segment Greater Elements")]
    [SerializeField]
    private RTLTextMeshPro _diceEqualsEmptySegmentGreaterText;

    [Header("Dice Equals Empty Segment Less Elements")]
    [SerializeField]
    private RTLTextMeshPro _diceEqualsEmptySegmentLessText;

    /// <summary>
    /// Per-session flags for the end-game sections, where true means the section was already shown
    /// this session. They start true, so in normal play only the saved FinishedEndGame…Tutorial
    /// values decide. A section's check runs while either its saved value or its flag is false.
    /// </summary>
    private bool finishedEndGameGreaterPlaceForSettingTutorial = true;
    private bool finishedEndGameLessPlaceForSettingTutorial = true;
    private bool finishedEndGameExactPlaceForSettingTutorial = true;

    /// <summary>
    /// When the tutorial is replayed from settings, all three flags are cleared. Each end-game
    /// section can then show again even though the saved player data already marks it finished.
    /// </summary>
    private void Start()
    {
        if (PrepareMainMenu.AreWeInTutorialInSetting)
        {
            DebugPrint.print("Ingametutorial reset end game tutorials");

            finishedEndGameGreaterPlaceForSettingTutorial = false;
            finishedEndGameLessPlaceForSettingTutorial = false;
            finishedEndGameExactPlaceForSettingTutorial = false;
        }
    }

    public void ShowHitOpponentMohrehTutorial()
    {
        _hitOpponentMohrehGameObject.SetActive(true);
    }

    public void HideHitOpponentMohrehTutorial()
    {
        _hitOpponentMohrehGameObject.SetActive(false);
    }

    public void ShowHitByOpponentTutorial()
    {
        _hitByOpponentGameObject.SetActive(true);
    }

    public void HideHitByOpponentTutorial()
    {
        _hitByOpponentGameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the sentence as fragment 1 + digit + fragment 2 + spelled number + fragment 3,
    /// applies the language font, and only then activates the panel. Example: diceNumber 4 gives
    /// the tutorial_equal_1 text, then 4, then tutorial_equal_2, then the mohreh_number_4 text,
    /// then tutorial_equal_3. A value outside 1 to 6 makes GetStringFromNumber return null, which
    /// string concatenation treats as empty.
    /// </summary>
    public void ShowDiceEqualsMohrehSegmentTutorial(int diceNumber)
    {
        _diceEqualsMohrehSegmentText.text = LocalizationSystem.instance.GetLocalizedText("tutorial_equal_1") + diceNumber.ToString() + LocalizationSystem.instance.GetLocalizedText("tutorial_equal_2") + GetStringFromNumber(diceNumber) + LocalizationSystem.instance.GetLocalizedText("tutorial_equal_3");
        LocalizationSystem.instance.SetLocalizedFont(_diceEqualsMohrehSegmentText);

        // On the Google Play market the font size is forced to 14; on any other market the current
        // size is kept.
        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            _diceEqualsMohrehSegmentText.fontSize = 14.0f;
        }

        _diceEqualsMohrehSegmentGameObject.SetActive(true);
    }

    public void HideDiceEqualsMohrehSegmentTutorial()
    {
        _diceEqualsMohrehSegmentGameObject.SetActive(false);
    }

    /// <summary>
    /// Same construction as the exact-place panel, using the tutorial_higher_1 to tutorial_higher_3
    /// fragments and the same Google Play size override.
    /// </summary>
    public void ShowDiceEqualsEmptySegmentGreaterTutorial(int diceNumber)
    {
        _diceEqualsEmptySegmentGreaterText.text = LocalizationSystem.instance.GetLocalizedText("tutorial_higher_1") + diceNumber.ToString() + LocalizationSystem.instance.GetLocalizedText("tutorial_higher_2") + GetStringFromNumber(diceNumber) + LocalizationSystem.instance.GetLocalizedText("tutorial_higher_3");
        LocalizationSystem.instance.SetLocalizedFont(_diceEqualsEmptySegmentGreaterText);

        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            _diceEqualsEmptySegmentGreaterText.fontSize = 14.0f;
        }

        _diceEqualsEmptySegmentGreaterGameObject.SetActive(true);
    }

    public void HideDiceEqualsEmptySegmentGreaterTutorial()
    {
        _diceEqualsEmptySegmentGreaterGameObject.SetActive(false);
    }

    /// <summary>
    /// Same construction again, with the tutorial_lower_1 to tutorial_lower_3 fragments.
    /// </summary>
    public void ShowDiceEqualsEmptySegmentLessTutorial(int diceNumber)
    {
        _diceEqualsEmptySegmentLessText.text = LocalizationSystem.instance.GetLocalizedText("tutorial_lower_1") + diceNumber.ToString() + LocalizationSystem.instance.GetLocalizedText("tutorial_lower_2") + GetStringFromNumber(diceNumber) + LocalizationSystem.instance.GetLocalizedText("tutorial_lower_3");
        LocalizationSystem.instance.SetLocalizedFont(_diceEqualsEmptySegmentLessText);

        if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
        {
            _diceEqualsEmptySegmentLessText.fontSize = 14.0f;
        }

        _diceEqualsEmptySegmentLessGameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivates the tutorial panels and stops PrepareStartGame's hint animation. That script is
    /// found through the object tagged StartGame, so a GameObject with that tag carrying
    /// PrepareStartGame must be in the scene.
    /// </summary>
    public void HideAllInGameTutorial(string fromWhere = null)
    {
        DebugPrint.print("HideAllInGameTutorial");
        _diceEqualsMohrehSegmentGameObject.SetActive(false);
        _diceEqualsEmptySegmentGreaterGameObject.SetActive(false);
        _diceEqualsEmptySegmentLessGameObject.SetActive(false);

        // Any non-null fromWhere leaves the hit-opponent panel visible; only the default null
        // hides it. The hit-by-opponent panel is hidden in both cases.
        if (fromWhere == null)
        {
            _hitOpponentMohrehGameObject.SetActive(false);
        }
        
        _hitByOpponentGameObject.SetActive(false);
        // Pairs with playHintAnimationForTutorial in the greater and less checks, so hiding the
        // panels also ends their animated hint.
        GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>().stopHintAnimationForTutorial();
    }


    /// <summary>
    /// Picks at most one end-game hint for the current roll. It runs the exact, greater and less
    /// checks in that order. Within each check, dice are tried in DicesInfo order, and the first
    /// match shows its panel, saves progress and returns, so later checks and dice are skipped.
    /// Colours are relative to the player: the host looks for its white pieces, anyone else for
    /// black. A segment's colour here always means that of the last entry in its SegmentsState
    /// list.
    /// </summary>
    public void CheckForFinalPartTutorialPartsHappening()
    {
        PrepareStartGame prepareStartGameScript = GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>();
        InGameRules inGameRulesScript = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();


        // Guards the whole method. If any piece is outside home or no moves are left, it ends
        // without showing or logging anything.
        if (prepareStartGameScript.allMohrehInHome() && inGameRulesScript.HasRemainingMoves())
        {
            DebugPrint.print("CheckForFinalPartTutorialPartsHappening " + finishedEndGameExactPlaceForSettingTutorial.ToString() + " " + finishedEndGameGreaterPlaceForSettingTutorial.ToString() + " " + finishedEndGameLessPlaceForSettingTutorial.ToString());

            //exact place
            if (!GameData.GetPlayerDataInstance().FinishedEndGameExactPlaceTutorial || !finishedEndGameExactPlaceForSettingTutorial)
            {
                // Exact-place check, entered when the saved flag or the session flag shows it
                // unfinished. It looks for a die whose target segment ends in the player's own
                // piece.
                for (int loopIndex = 0; loopIndex < InGameRules.DicesInfo.Count; loopIndex++)
                {
                    // Only dice not yet used and still listed in RemainedMovesList count, so a die
                    // already played is skipped.
                    if (!InGameRules.DicesInfo[loopIndex].DiceUsed && inGameRulesScript.RemainedMovesList.Contains(InGameRules.DicesInfo[loopIndex].DiceNumber))
                    {
                        // The target segment is 24 minus the die: die 6 gives 18 and die 1 gives
                        // 23, so only indexes 18 to 23 are examined. The indexing expects
                        // DiceNumber to be between 1 and 6.
                        int possibleNextSegmentId = 25 - InGameRules.DicesInfo[loopIndex].DiceNumber - 1;

                        // Host side: the player's own pieces are white.
                        if (RecieveWsCommand.isClientHost())
                        {
                            // Matches when the target segment is non-empty and its last piece is
                            // white. Example: die 2 with a white piece last on segment 22 shows
                            // the panel for 2.
                            if (PrepareStartGame.SegmentsState[possibleNextSegmentId].Count > 0 && PrepareStartGame.SegmentsState[possibleNextSegmentId][PrepareStartGame.SegmentsState[possibleNextSegmentId].Count - 1].MohrehColorType == MohrehType.white)
                            {
                                DebugPrint.print("_diceEqualsMohrehSegmentGameObject1 " + possibleNextSegmentId.ToString() + " " + InGameRules.DicesInfo[loopIndex].DiceNumber.ToString());

                                ShowDiceEqualsMohrehSegmentTutorial(InGameRules.DicesInfo[loopIndex].DiceNumber);
                                DebugPrint.print("x : " + PrepareStartGame.SegmentsState[possibleNextSegmentId][PrepareStartGame.SegmentsState[possibleNextSegmentId].Count - 1].X.ToString() + " y : " + PrepareStartGame.SegmentsState[possibleNextSegmentId][PrepareStartGame.SegmentsState[possibleNextSegmentId].Count - 1].Y.ToString());

                                // The highlight is placed on that last piece, looked up by its Id
                                // in mohrehList.
                                _diceEqualsMohrehSegmentLightImage.transform.localPosition = prepareStartGameScript.mohrehList[PrepareStartGame.SegmentsState[possibleNextSegmentId][PrepareStartGame.SegmentsState[possibleNextSegmentId].Count - 1].Id].localPosition;

                                // Saving FinishedEndGameExactPlaceTutorial stops this check in
                                // later games. The session flag below does the same for a settings
                                // replay.
                                BackgammonJsonData playerProgressionData = GameData.GetPlayerDataInstance();
                                playerProgressionData.FinishedEndGameExactPlaceTutorial = true;
                                GameData.SaveJson(playerProgressionData);

                                if (!finishedEndGameExactPlaceForSettingTutorial)
                                {
                                    finishedEndGameExactPlaceForSettingTutorial = true;
                                }

                                // Returning here keeps the greater and less checks from showing a
                                // second panel in the same call.
                                return;
                            }
                        }
                        else
                        {
                            // The non-host side mirrors the host branch, with black as the
                            // player's colour.
                            if (PrepareStartGame.SegmentsState[possibleNextSegmentId].Count > 0 && PrepareStartGame.SegmentsState[possibleNextSegmentId][PrepareStartGame.SegmentsState[possibleNextSegmentId].Count - 1].MohrehColorType == MohrehType.black)
                            {
                                DebugPrint.print("_diceEqualsMohrehSegmentGameObject2 " + possibleNextSegmentId.ToString() + " " + InGameRules.DicesInfo[loopIndex].DiceNumber.ToString());

                                ShowDiceEqualsMohrehSegmentTutorial(InGameRules.DicesInfo[loopIndex].DiceNumber);
                                DebugPrint.print("x : " + PrepareStartGame.SegmentsState[possibleNextSegmentId][PrepareStartGame.SegmentsState[possibleNextSegmentId].Count - 1].X.ToString() + " y : " + PrepareStartGame.SegmentsState[possibleNextSegmentId][PrepareStartGame.SegmentsState[possibleNextSegmentId].Count - 1].Y.ToString());

                                _diceEqualsMohrehSegmentLightImage.transform.localPosition = prepareStartGameScript.mohrehList[PrepareStartGame.SegmentsState[possibleNextSegmentId][PrepareStartGame.SegmentsState[possibleNextSegmentId].Count - 1].Id].localPosition;

                                BackgammonJsonData playerProgressionData = GameData.GetPlayerDataInstance();
                                playerProgressionData.FinishedEndGameExactPlaceTutorial = true;
                                GameData.SaveJson(playerProgressionData);

                                if (!finishedEndGameExactPlaceForSettingTutorial)
                                {
                                    finishedEndGameExactPlaceForSettingTutorial = true;
                                }

                                return;
                            }
                        }
                    }
                }
            }
            
            //greater place
            if (!GameData.GetPlayerDataInstance().FinishedEndGameGreaterPlaceTutorial || !finishedEndGameGreaterPlaceForSettingTutorial)
            {
                // Greater-place check. It needs a die whose target segment is empty or ends in the
                // other colour, and an own piece on a lower index, 18 up to target minus 1. Those
                // segments map to a distance larger than the die.
                for (int loopIndex = 0; loopIndex < InGameRules.DicesInfo.Count; loopIndex++)
                {
                    if (!InGameRules.DicesInfo[loopIndex].DiceUsed && inGameRulesScript.RemainedMovesList.Contains(InGameRules.DicesInfo[loopIndex].DiceNumber))
                    {
                        int possibleNextSegmentId = 25 - InGameRules.DicesInfo[loopIndex].DiceNumber - 1;

                        if (RecieveWsCommand.isClientHost())
                        {
                            bool canShowResult = false;
                            // The target qualifies when it is empty or its last piece is black. A
                            // target ending in white leaves canShowResult false, and that die is
                            // skipped.
                            if (PrepareStartGame.SegmentsState[possibleNextSegmentId].Count == 0)
                            {
                                canShowResult = true;
                            }
                            else
                            {
                                if (PrepareStartGame.SegmentsState[possibleNextSegmentId][PrepareStartGame.SegmentsState[possibleNextSegmentId].Count - 1].MohrehColorType == MohrehType.black)
                                {
                                    canShowResult = true;
                                }
                            }

                            if (canShowResult)
                            {
                                // Scans segments 18 to target-1. Example: die 3 gives target 21,
                                // so 18, 19 and 20 are checked, and a white piece last on any of
                                // them shows the panel for 3. For die 6 the target is 18 and the
                                // scan is empty, so this check never fires for a 6.
                                for (int seenSegmentsLoopIndex = 18; seenSegmentsLoopIndex < possibleNextSegmentId; seenSegmentsLoopIndex++)
                                {
                                    if (PrepareStartGame.SegmentsState[seenSegmentsLoopIndex].Count > 0 && PrepareStartGame.SegmentsState[seenSegmentsLoopIndex][PrepareStartGame.SegmentsState[seenSegmentsLoopIndex].Count - 1].MohrehColorType == MohrehType.white)
                                    {
                                        DebugPrint.print("_diceEqualsEmptySegmentGreaterGameObject1 " + possibleNextSegmentId.ToString() + " " + InGameRules.DicesInfo[loopIndex].DiceNumber.ToString());

                                        ShowDiceEqualsEmptySegmentGreaterTutorial(InGameRules.DicesInfo[loopIndex].DiceNumber);

                                        // Starts the board hint animation, which
                                        // HideAllInGameTutorial later stops.
                                        prepareStartGameScript.playHintAnimationForTutorial();

                                        BackgammonJsonData playerProgressionData = GameData.GetPlayerDataInstance();
                                        playerProgressionData.FinishedEndGameGreaterPlaceTutorial = true;
                                        GameData.SaveJson(playerProgressionData);

                                        if (!finishedEndGameGreaterPlaceForSettingTutorial)
                                        {
                                            finishedEndGameGreaterPlaceForSettingTutorial = true;
                                        }

                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Non-host mirror: the target must be empty or end in white, and black
                            // pieces are sought on 18 to target-1.
                            bool canShowResult = false;
                            if (PrepareStartGame.SegmentsState[possibleNextSegmentId].Count == 0)
                            {
                                canShowResult = true;
                            }
                            else
                            {
                                if (PrepareStartGame.SegmentsState[possibleNextSegmentId][PrepareStartGame.SegmentsState[possibleNextSegmentId].Count - 1].MohrehColorType == MohrehType.white)
                                {
                                    canShowResult = true;
                                }
                            }

                            if (canShowResult)
                            {
                                for (int seenSegmentsLoopIndex = 18; seenSegmentsLoopIndex < possibleNextSegmentId; seenSegmentsLoopIndex++)
                                {
                                    if (PrepareStartGame.SegmentsState[seenSegmentsLoopIndex].Count > 0 && PrepareStartGame.SegmentsState[seenSegmentsLoopIndex][PrepareStartGame.SegmentsState[seenSegmentsLoopIndex].Count - 1].MohrehColorType == MohrehType.black)
                                    {
                                        DebugPrint.print("_diceEqualsEmptySegmentGreaterGameObject2 " + possibleNextSegmentId.ToString() + " " + InGameRules.DicesInfo[loopIndex].DiceNumber.ToString());

                                        ShowDiceEqualsEmptySegmentGreaterTutorial(InGameRules.DicesInfo[loopIndex].DiceNumber);

                                        prepareStartGameScript.playHintAnimationForTutorial();

                                        BackgammonJsonData playerProgressionData = GameData.GetPlayerDataInstance();
                                        playerProgressionData.FinishedEndGameGreaterPlaceTutorial = true;
                                        GameData.SaveJson(playerProgressionData);

                                        if (!finishedEndGameGreaterPlaceForSettingTutorial)
                                        {
                                            finishedEndGameGreaterPlaceForSettingTutorial = true;
                                        }

                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //less place
            if (!GameData.GetPlayerDataInstance().FinishedEndGameLessPlaceTutorial || !finishedEndGameLessPlaceForSettingTutorial)
            {
                // Less-place check, reached only if neither earlier check returned. The target
                // segment must be open, no own piece may sit on a lower index, and an own piece
                // must sit on a higher one.
                for (int loopIndex = 0; loopIndex < InGameRules.DicesInfo.Count; loopIndex++)
                {
                    if (!InGameRules.DicesInfo[loopIndex].DiceUsed && inGameRulesScript.RemainedMovesList.Contains(InGameRules.DicesInfo[loopIndex].DiceNumber))
                    {
                        int possibleNextSegmentId = 25 - InGameRules.DicesInfo[loopIndex].DiceNumber - 1;

                        if (RecieveWsCommand.isClientHost())
                        {
                            bool canShowResult = false;
                            if (PrepareStartGame.SegmentsState[possibleNextSegmentId].Count == 0)
                            {
                                canShowResult = true;
                            }
                            else
                            {
                                if (PrepareStartGame.SegmentsState[possibleNextSegmentId][PrepareStartGame.SegmentsState[possibleNextSegmentId].Count - 1].MohrehColorType == MohrehType.black)
                                {
                                    canShowResult = true;
                                }
                            }

                            if (canShowResult)
                            {
                                // Any white piece on 18 to target-1 cancels this die. The less
                                // panel therefore never appears while an own piece lies below the
                                // target.
                                for (int seenSegmentsLoopIndex = 18; seenSegmentsLoopIndex < possibleNextSegmentId; seenSegmentsLoopIndex++)
                                {
                                    if (PrepareStartGame.SegmentsState[seenSegmentsLoopIndex].Count > 0 && PrepareStartGame.SegmentsState[seenSegmentsLoopIndex][PrepareStartGame.SegmentsState[seenSegmentsLoopIndex].Count - 1].MohrehColorType == MohrehType.white)
                                    {
                                        canShowResult = false;
                                        break;
                                    }
                                }
                            }

                            if (canShowResult)
                            {
                                // Then scans target+1 to 23. Example: die 4 gives target 20; if 18
                                // and 19 hold no white piece last, a white piece last on 21, 22 or
                                // 23 shows the panel for 4. For die 1 the target is 23 and this
                                // scan is empty.
                                for (int seenSegmentsLoopIndex = possibleNextSegmentId + 1; seenSegmentsLoopIndex < 24; seenSegmentsLoopIndex++)
                                {
                                    if (PrepareStartGame.SegmentsState[seenSegmentsLoopIndex].Count > 0 && PrepareStartGame.SegmentsState[seenSegmentsLoopIndex][PrepareStartGame.SegmentsState[seenSegmentsLoopIndex].Count - 1].MohrehColorType == MohrehType.white)
                                    {
                                        DebugPrint.print("_diceEqualsEmptySegmentLessGameObject1 " + possibleNextSegmentId.ToString() + " " + InGameRules.DicesInfo[loopIndex].DiceNumber.ToString());

                                        ShowDiceEqualsEmptySegmentLessTutorial(InGameRules.DicesInfo[loopIndex].DiceNumber);

                                        prepareStartGameScript.playHintAnimationForTutorial();

                                        BackgammonJsonData playerProgressionData = GameData.GetPlayerDataInstance();
                                        playerProgressionData.FinishedEndGameLessPlaceTutorial = true;
                                        GameData.SaveJson(playerProgressionData);

                                        if (!finishedEndGameLessPlaceForSettingTutorial)
                                        {
                                            finishedEndGameLessPlaceForSettingTutorial = true;
                                        }

                                        return;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Non-host mirror of the less check, using black as the player's
                            // colour and white as an acceptable target top.
                            bool canShowResult = false;
                            if (PrepareStartGame.SegmentsState[possibleNextSegmentId].Count == 0)
                            {
                                canShowResult = true;
                            }
                            else
                            {
                                if (PrepareStartGame.SegmentsState[possibleNextSegmentId][PrepareStartGame.SegmentsState[possibleNextSegmentId].Count - 1].MohrehColorType == MohrehType.white)
                                {
                                    canShowResult = true;
                                }
                            }

                            if (canShowResult)
                            {
                                for (int seenSegmentsLoopIndex = 18; seenSegmentsLoopIndex < possibleNextSegmentId; seenSegmentsLoopIndex++)
                                {
                                    if (PrepareStartGame.SegmentsState[seenSegmentsLoopIndex].Count > 0 && PrepareStartGame.SegmentsState[seenSegmentsLoopIndex][PrepareStartGame.SegmentsState[seenSegmentsLoopIndex].Count - 1].MohrehColorType == MohrehType.black)
                                    {
                                        canShowResult = false;
                                        break;
                                    }
                                }
                            }

                            if (canShowResult)
                            {
                                for (int seenSegmentsLoopIndex = possibleNextSegmentId + 1; seenSegmentsLoopIndex < 24; seenSegmentsLoopIndex++)
                                {
                                    if (PrepareStartGame.SegmentsState[seenSegmentsLoopIndex].Count > 0 && PrepareStartGame.SegmentsState[seenSegmentsLoopIndex][PrepareStartGame.SegmentsState[seenSegmentsLoopIndex].Count - 1].MohrehColorType == MohrehType.black)
                                    {
                                        DebugPrint.print("_diceEqualsEmptySegmentLessGameObject2 " + possibleNextSegmentId.ToString() + " " + InGameRules.DicesInfo[loopIndex].DiceNumber.ToString());

                                        ShowDiceEqualsEmptySegmentLessTutorial(InGameRules.DicesInfo[loopIndex].DiceNumber);

                                        prepareStartGameScript.playHintAnimationForTutorial();

                                        BackgammonJsonData playerProgressionData = GameData.GetPlayerDataInstance();
                                        playerProgressionData.FinishedEndGameLessPlaceTutorial = true;
                                        GameData.SaveJson(playerProgressionData);

                                        if (!finishedEndGameLessPlaceForSettingTutorial)
                                        {
                                            finishedEndGameLessPlaceForSettingTutorial = true;
                                        }

                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Reached when the guard passed but no section matched, or when all three were already
            // finished.
            DebugPrint.print("Noting happened. CheckForFinalPartTutorialPartsHappening");
            return;
        }
    }

    /// <summary>
    /// Maps a die value from 1 to 6 to its localized word through the mohreh_number_N keys. The
    /// result is the spelled-out number in the dice panel text.
    /// </summary>
    public string GetStringFromNumber(int number)
    {
        if (number == 6)
        {
            return LocalizationSystem.instance.GetLocalizedText("mohreh_number_6");
        }
        else if (number == 5)
        {
            return LocalizationSystem.instance.GetLocalizedText("mohreh_number_5");
        }
        else if (number == 4)
        {
            return LocalizationSystem.instance.GetLocalizedText("mohreh_number_4");
        }
        else if (number == 3)
        {
            return LocalizationSystem.instance.GetLocalizedText("mohreh_number_3");
        }
        else if (number == 2)
        {
            return LocalizationSystem.instance.GetLocalizedText("mohreh_number_2");
        }
        else if (number == 1)
        {
            return LocalizationSystem.instance.GetLocalizedText("mohreh_number_1");
        }

        // Any other value returns null.
        return null;
    }
}
