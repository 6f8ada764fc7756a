/*
 * Runs two scripted tutorials as step counters that other game code advances: PlayTutorial walks
 * _tutorialSection through the guided turns and the later hint and all-home stages, and
 * PlayDragMohrehTutorial walks _dragMohrehTutorialSection through a shorter drag lesson. A call
 * handles the step its counter points at. It shows or hides overlay panels and moves the roll-dice
 * button, the done button, a die or named pieces ("white mohreh (N)") under the parent of
 * _rollDiceGameObject so they join the tutorial layer. It moves earlier ones back to their in-game
 * parents and reports the step to analytics services. The counter is then advanced in nearly every
 * case, so one call per game event moves the lesson on by one step. At the end of a PlayTutorial
 * pass a separate check can jump the counter to AfterOutside once all pieces are home, and
 * DisableTutorialGameObject stops PlayTutorial for the life of this component.
 */
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;
using UnityEngine.UI;
using Firebase.Analytics;


/// <summary>
/// The serialized references below are wired in the inspector and dereferenced without null checks,
/// so a missing one throws a NullReferenceException only when the step that uses it runs, not when
/// the scene loads.
/// </summary>
public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Overlay panels, one per tutorial step, switched on and off by PlayTutorial and
    /// PlayDragMohrehTutorial. The parent of _rollDiceGameObject doubles as the tutorial layer:
    /// each step reparents the element it highlights under that parent, and a later step sends it
    /// back to _inGameButtonTransform, _inGameMohrehTransform or _dicesParent.
    /// </summary>
    [Header("Tutorial sections")]
    [SerializeField] GameObject _rollDiceGameObject;
    [SerializeField] GameObject _moveMohrehGameObject;
    [SerializeField] GameObject _moveSecondMohrehGameObject;
    [SerializeField] GameObject _acceptMovesGameObject;
    [SerializeField] GameObject _4moveMohreh1GameObject;
    [SerializeField] GameObject _4moveMohreh2GameObject;
    [SerializeField] GameObject _4moveMohreh3GameObject;
    [SerializeField] GameObject _4moveMohreh4GameObject;
    [SerializeField] GameObject _2moveMohreh1GameObject;
    [SerializeField] GameObject _2moveMohreh2GameObject;
    [SerializeField] GameObject _hintGameObject;
    [SerializeField] GameObject _outSideGameObject;
    [SerializeField] GameObject _dragMohrehTutorialGameObject;
    [SerializeField] GameObject _dragMohrehTutorialAnimationGameObject;
    [SerializeField] GameObject _dragMohrehGreenGuideGameObject;
    [SerializeField] GameObject _dragMohrehHalfGreenGuideGameObject;
    [SerializeField] GameObject _secondDragMohrehTutorialGameObject;
    [SerializeField] GameObject _secondDragMohrehTutorialAnimationGameObject;
    [SerializeField] GameObject _secondDragMohrehGreenGuideGameObject;
    [SerializeField] GameObject _secondDragMohrehHalfGreenGuideGameObject;

    /// <summary>
    /// Switched on at TurnDice, at SecondTurnDice unless fromWhere is "role dice", and at drag
    /// FirstMove; switched off at OpponentFirstTurn, OpponentSecondTurn and drag AfterTutorial.
    /// ResetGameElementsParent leaves it as it is.
    /// </summary>
    [Header("Tutorial black background")]
    [SerializeField] GameObject _blackBackgroundGameObject;

    /// <summary>
    /// Normal homes for lifted elements: _inGameButtonTransform takes the roll-dice and done
    /// buttons, _inGameMohrehTransform takes the pieces. Both ResetGameElementsParent and each step
    /// that ends a highlight send elements back here.
    /// </summary>
    [Header("parents")]
    [SerializeField] Transform _inGameButtonTransform;
    [SerializeField] Transform _inGameMohrehTransform;
    [SerializeField] Transform _clientDicesTransform;

    /// <summary>
    /// Lifted at TurnDice and at SecondTurnDice unless fromWhere is "role dice"; sent home at
    /// MoveMohreh, SecondTurnMoveMohreh1 and in ResetGameElementsParent.
    /// </summary>
    [Header("Roll Dice Button")]
    [SerializeField] Button _roleDiceButton;

    /// <summary>
    /// The done button is lifted at AcceptMoves, SecondAcceptMoves and drag AcceptButton, and sent
    /// home at the following opponent step or at drag AfterTutorial. The slider is hidden at both
    /// accept steps and shown again only at OpponentSecondTurn or by ResetGameElementsParent, so it
    /// stays hidden from AcceptMoves through the whole second player turn.
    /// </summary>
    [Header("Done Button Slider")]
    [SerializeField] GameObject _doneButtonGameObject;
    [SerializeField] GameObject _doneButtonSliderGameObject;

    /// <summary>
    /// TurnDice hides chat and forces the menu button visible; no method in this class turns chat
    /// back on.
    /// </summary>
    [Header("Buttons to disable in tutorial")]
    [SerializeField] Button _chatButton;
    [SerializeField] Button _menuButton;

    /// <summary>
    /// Drag steps lift one die at a time into the tutorial layer, then park it back under
    /// _dicesParent at a preset slot.
    /// </summary>
    [Header("Dices")]
    [SerializeField] Transform _dicesParent;
    [SerializeField] GameObject _dice1;
    [SerializeField] GameObject _dice2;

    /// <summary>
    /// Preset local positions copied onto a die when it returns to _dicesParent. Only
    /// _dice2Transforms[4] and _dice1Transforms[5] are read here, so the arrays need at least five
    /// and six entries, or the drag steps throw IndexOutOfRangeException.
    /// </summary>
    [SerializeField] Transform[] _dice1Transforms;
    [SerializeField] Transform[] _dice2Transforms;

    /// <summary>
    /// Shown at OpponentFirstTurn and OpponentSecondTurn; no code in this class hides it again.
    /// </summary>
    [Header("Opponent turn popup")]
    [SerializeField] GameObject _opponentTurnPopupGameObject;

    /// <summary>
    /// Hidden together with _tutorialCanvasGameObject by DisableTutorialGameObject.
    /// </summary>
    [Header("I know backgammon button")]
    [SerializeField] GameObject _iKnowBackgammonButtonGameObject;

    [Header("Tutorial Canvas")]
    [SerializeField] GameObject _tutorialCanvasGameObject;

    /// <summary>
    /// Moved to a fixed anchored position at the Hint step, and only when the current market name
    /// equals WebSocketTest.GlobalGooglePlayMarketName; otherwise its inspector position is kept.
    /// </summary>
    [Header("Hint Icon")]
    [SerializeField] RectTransform hintIconTransform;

    /// <summary>
    /// Set only by DisableTutorialGameObject and never cleared here. Once it is true, PlayTutorial
    /// returns before touching any state. SkipTutorial does not set it.
    /// </summary>
    private bool _skippedTutorial;    

    /// <summary>
    /// Points at the step the next PlayTutorial call will run, because each branch handles a step
    /// and then adds one. It often holds values with no enum name, such as 12, 15 to 17, 19 to 21
    /// and anything above 21, which C# enum arithmetic allows. Branches address those values as
    /// offsets from named members.
    /// </summary>
    [HideInInspector] public TutorialSection _tutorialSection;

    /// <summary>
    /// Same scheme for the drag lesson, starting at the default 0 (TurnDice).
    /// PlayDragMohrehTutorial adds one before deciding, so its first call runs FirstMove.
    /// </summary>
    [HideInInspector] public DragMohrehTutorialSection _dragMohrehTutorialSection;

    // the number of turn events after the hint tutorial
    private int maxTurnsEventsAfterHintTutorial = 7;
    /// <summary>
    /// Index used in the Step11_N event names. It starts at 1, is raised only on "done action", and
    /// stops the events once it passes maxTurnsEventsAfterHintTutorial. Example: with the limit 7,
    /// Step11_1 through Step11_7 each log a start/complete pair, then the counter sits at 8 and
    /// nothing more is logged.
    /// </summary>
    private int currentTurnEventAfterHintTutorial = 1;


    /// <summary>
    /// Jumps the lesson to any section without cleaning up the current step's panels or lifted
    /// elements; the next PlayTutorial call runs the branch for the given section.
    /// </summary>
    public void SetTutorialSection(TutorialSection tutorialSection)
    {
        _tutorialSection = tutorialSection;
    }

    // this function called when we undo one move and we try to play the section of the section number after the undo has done
    public void ReduceTutorialSectionNumberForUndo()
    {
        // Steps back one so the next PlayTutorial call repeats the undone step, including its
        // panel changes and analytics events. Example: after MoveMohreh runs, the counter is
        // MoveSecondMohreh (2); this sets it to MoveMohreh (1), and the next call shows that step
        // again. From TurnDice (0) it yields -1, which matches no step branch, so the fallback
        // else brings it back to 0.
        _tutorialSection = _tutorialSection - 1;
    }

    /// <summary>
    /// Sends highlighted elements back to their in-game parents and cancels the local notification
    /// with id NotCompeleteTutorialNotificationId. It neither sets _skippedTutorial nor hides the
    /// tutorial canvas; DisableTutorialGameObject does both of those.
    /// </summary>
    public void SkipTutorial()
    {
        ResetGameElementsParent();
        // Needs an object tagged LocalNotification that carries this component.
        // FindGameObjectWithTag returns null when no object has the tag, and the chained
        // GetComponent call then throws.
        GameObject.FindGameObjectWithTag("LocalNotification").GetComponent<Assets.SimpleAndroidNotifications.LocalNotification>().Cancel(Assets.SimpleAndroidNotifications.LocalNotification.NotCompeleteTutorialNotificationId);
    }

    /// <summary>
    /// Hides the tutorial UI and latches _skippedTutorial, so every later PlayTutorial call does
    /// nothing. Lifted elements stay where they are unless ResetGameElementsParent is also called.
    /// </summary>
    public void DisableTutorialGameObject()
    {
        _tutorialCanvasGameObject.SetActive(false);
        _iKnowBackgammonButtonGameObject.SetActive(false);
        _skippedTutorial = true;
    }

    /// <summary>
    /// Sends back both buttons and pieces 11 to 14, which are all the pieces PlayTutorial lifts
    /// during its steps, and re-enables the done slider hidden at the accept steps. Pieces 5 to 10,
    /// lifted only by the drag lesson, are not touched here.
    /// </summary>
    public void ResetGameElementsParent()
    {
        _roleDiceButton.gameObject.transform.SetParent(_inGameButtonTransform);
        _doneButtonGameObject.transform.SetParent(_inGameButtonTransform);

        // GameObject.Find returns only active objects and returns null when nothing matches, so
        // each piece is checked first and a missing or inactive piece is skipped instead of
        // throwing. Find searches the whole scene by name, so it locates the piece whatever its
        // current parent.
        if (GameObject.Find("white mohreh (11)") != null)
            GameObject.Find("white mohreh (11)").gameObject.transform.SetParent(_inGameMohrehTransform);

        if (GameObject.Find("white mohreh (12)") != null)
            GameObject.Find("white mohreh (12)").gameObject.transform.SetParent(_inGameMohrehTransform);

        if (GameObject.Find("white mohreh (13)") != null)
            GameObject.Find("white mohreh (13)").gameObject.transform.SetParent(_inGameMohrehTransform);

        if (GameObject.Find("white mohreh (14)") != null)
            GameObject.Find("white mohreh (14)").gameObject.transform.SetParent(_inGameMohrehTransform);

        // Restored here because AcceptMoves and SecondAcceptMoves hide it, and either may have
        // been the last step reached.
        _doneButtonSliderGameObject.SetActive(true);
    }

    /// <summary>
    /// Advances the drag lesson by one step per call. FirstMove lifts pieces 5 to 12 and die 2.
    /// SecondMove keeps 5, 6, 7 and 12 lifted and swaps die 2 for die 1. AcceptButton sends both
    /// back and lifts the done button. AfterTutorial restores the screen and records completion.
    /// Calls made after AfterTutorial only keep incrementing the counter.
    /// </summary>
    public void PlayDragMohrehTutorial()
    {
        // Incremented before the checks, so a counter at TurnDice (0) runs FirstMove on the first
        // call; values past AfterTutorial match no branch.
        _dragMohrehTutorialSection = _dragMohrehTutorialSection + 1;        

        if (_dragMohrehTutorialSection == DragMohrehTutorialSection.FirstMove)
        {
            _blackBackgroundGameObject.SetActive(true);

            // These Find calls have no null checks, so each named piece must exist and be active
            // in the scene, or the step throws NullReferenceException partway through, after some
            // pieces have already moved.
            GameObject.Find("white mohreh (5)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);
            GameObject.Find("white mohreh (6)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);
            GameObject.Find("white mohreh (7)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);
            GameObject.Find("white mohreh (8)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);
            GameObject.Find("white mohreh (9)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);
            GameObject.Find("white mohreh (10)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);
            GameObject.Find("white mohreh (11)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);
            GameObject.Find("white mohreh (12)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);

            // put this mohreh behind the dragged mohreh
            GameObject.Find("white mohreh (12)").gameObject.transform.SetSiblingIndex(1);

            // Die 2 joins the tutorial layer. SetParent keeps its world position by default, and
            // the local z is then set to 0 while x and y are kept, which places it at the new
            // parent's depth.
            _dice2.transform.SetParent(_rollDiceGameObject.transform.parent);
            _dice2.transform.localPosition = new Vector3(_dice2.transform.localPosition.x, _dice2.transform.localPosition.y, 0);

            // Moved to the end of its parent's children so it renders after its siblings. The half
            // green guide starts hidden and is turned on later through
            // EnableDragTutorialFirstHalfGreenGuide.
            _dragMohrehTutorialGameObject.SetActive(true);
            _dragMohrehTutorialGameObject.transform.SetAsLastSibling();
            _dragMohrehHalfGreenGuideGameObject.SetActive(false);
        }

        else if (_dragMohrehTutorialSection == DragMohrehTutorialSection.SecondMove)
        {
            // Closes the first drag panel; the half guide is forced off in case its Enable method
            // left it on.
            _dragMohrehTutorialGameObject.SetActive(false);
            _dragMohrehHalfGreenGuideGameObject.SetActive(false);

            // Pieces 8 to 11 go home, while 5, 6, 7 and 12 stay lifted for the second drag.
            GameObject.Find("white mohreh (8)").gameObject.transform.SetParent(_inGameMohrehTransform);
            GameObject.Find("white mohreh (9)").gameObject.transform.SetParent(_inGameMohrehTransform);
            GameObject.Find("white mohreh (10)").gameObject.transform.SetParent(_inGameMohrehTransform);
            GameObject.Find("white mohreh (11)").gameObject.transform.SetParent(_inGameMohrehTransform);
            // Removing four children shifts the parent's indexes, so piece 12 is put back at index
            // 1 to keep the ordering set in FirstMove.
            GameObject.Find("white mohreh (12)").gameObject.transform.SetSiblingIndex(1);

            // Die 2 returns to the dice parent at preset slot 4 of _dice2Transforms; its lifted
            // position is discarded.
            _dice2.transform.SetParent(_dicesParent);
            _dice2.transform.localPosition = _dice2Transforms[4].localPosition;

            // Die 1 now gets the same lift and z reset that die 2 had in FirstMove.
            _dice1.transform.SetParent(_rollDiceGameObject.transform.parent);
            _dice1.transform.localPosition = new Vector3(_dice1.transform.localPosition.x, _dice1.transform.localPosition.y, 0);

            // The second panel goes to the end of its parent's children, like the first, with its
            // half guide hidden until its Enable method runs.
            _secondDragMohrehTutorialGameObject.SetActive(true);
            _secondDragMohrehTutorialGameObject.transform.SetAsLastSibling();
            _secondDragMohrehHalfGreenGuideGameObject.SetActive(false);
        }

        else if (_dragMohrehTutorialSection == DragMohrehTutorialSection.AcceptButton)
        {
            _secondDragMohrehTutorialGameObject.SetActive(false);

            // Sibling index 1 makes the done button the parent's second child, so it draws above
            // the first child and below any later sibling.
            _doneButtonGameObject.transform.SetParent(_rollDiceGameObject.transform.parent);
            _doneButtonGameObject.transform.SetSiblingIndex(1);
            _acceptMovesGameObject.SetActive(true);

            // Sends back the four pieces still lifted after SecondMove, so the drag lesson leaves
            // no piece in the tutorial layer.
            GameObject.Find("white mohreh (5)").gameObject.transform.SetParent(_inGameMohrehTransform);
            GameObject.Find("white mohreh (6)").gameObject.transform.SetParent(_inGameMohrehTransform);
            GameObject.Find("white mohreh (7)").gameObject.transform.SetParent(_inGameMohrehTransform);
            GameObject.Find("white mohreh (12)").gameObject.transform.SetParent(_inGameMohrehTransform);

            // Die 1 is parked at preset slot 5 of _dice1Transforms.
            _dice1.transform.SetParent(_dicesParent);
            _dice1.transform.localPosition = _dice1Transforms[5].localPosition;
        }

        else if (_dragMohrehTutorialSection == DragMohrehTutorialSection.AfterTutorial)
        {
            // Ends the drag lesson: it sends the done button home, hides the accept panel and the
            // backdrop, sets FinishedDragForSmallDiceTutorial on the player data instance and
            // writes it with GameData.SaveJson before the analytics calls.
            _doneButtonGameObject.transform.SetParent(_inGameButtonTransform);
            _acceptMovesGameObject.SetActive(false);
            _blackBackgroundGameObject.SetActive(false);
            var _playerDataInstance = GameData.GetPlayerDataInstance();
            _playerDataInstance.FinishedDragForSmallDiceTutorial = true;

            GameData.SaveJson(_playerDataInstance);

            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("tutorialDrag:done");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // Firebase gets the event only when PrepareMainMenu.CanUseFireBase and
                // WebSocketTest.IsRelease are both true, while GameAnalytics above is called
                // regardless. The name uses underscores where the GameAnalytics name has colons,
                // because Firebase Analytics event names allow only letters, digits and
                // underscores.
                FirebaseAnalytics.LogEvent("tutorialDrag_done");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                // Flurry gets a single tutorialDrag event with the step passed as a parameter,
                // gated by IsRelease alone.
                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("done"));
                FlurrySDK.Flurry.LogEvent("tutorialDrag", _eventDict);
            }
        }
    }

    /// <summary>
    /// The six Enable/Disable pairs below each toggle one drag-lesson object and nothing else. They
    /// carry no section check, so calling one outside its step simply shows or hides that object.
    /// FirstMove and SecondMove force the half guides off when they open, overriding an earlier
    /// Enable call.
    /// </summary>
    public void EnableDragMohrehTutorialAnimationGameObject()
    {
        _dragMohrehTutorialAnimationGameObject.SetActive(true);
    }

    public void DisableDragMohrehTutorialAnimationGameObject()
    {
        _dragMohrehTutorialAnimationGameObject.SetActive(false);
    }

    public void EnableSecondDragMohrehTutorialAnimationGameObject()
    {
        _secondDragMohrehTutorialAnimationGameObject.SetActive(true);
    }

    public void DisableSecondDragMohrehTutorialAnimationGameObject()
    {
        _secondDragMohrehTutorialAnimationGameObject.SetActive(false);
    }

    public void EnableDragTutorialFirstHalfGreenGuide()
    {
        _dragMohrehHalfGreenGuideGameObject.SetActive(true);
    }

    public void DisableDragTutorialFirstHalfGreenGuide()
    {
        _dragMohrehHalfGreenGuideGameObject.SetActive(false);
    }

    public void EnableDragTutorialSecondHalfGreenGuide()
    {
        _secondDragMohrehHalfGreenGuideGameObject.SetActive(true);
    }

    public void DisableDragTutorialSecondHalfGreenGuide()
    {
        _secondDragMohrehHalfGreenGuideGameObject.SetActive(false);
    }

    public void EnableDragTutorialFirstGreenGuide()
    {
        _dragMohrehGreenGuideGameObject.SetActive(true);
    }

    public void DisableDragTutorialFirstGreenGuide()
    {
        _dragMohrehGreenGuideGameObject.SetActive(false);
    }

    public void EnableDragTutorialSecondGreenGuide()
    {
        _secondDragMohrehGreenGuideGameObject.SetActive(true);
    }

    public void DisableDragTutorialSecondGreenGuide()
    {
        _secondDragMohrehGreenGuideGameObject.SetActive(false);
    }

    /// <summary>
    /// Main tutorial driver, called once per game event with fromWhere naming the event. Only "role
    /// dice", "client turn start", "done action" and "move mohreh" change behaviour, compared with
    /// ordinal, case-sensitive Equals. fromWhere must not be null when a branch that calls Equals
    /// is reached. The first matching branch of the else-if chain runs, then the all-home check at
    /// the end runs whichever branch was taken.
    /// </summary>
    public void PlayTutorial(string fromWhere)
    {
        // Latched by DisableTutorialGameObject; returning here also skips the all-home check at
        // the end.
        if (_skippedTutorial)
            return;

        // First step: highlights the roll-dice button over the backdrop. It logs only a start
        // event because no step comes before it.
        if (_tutorialSection == TutorialSection.TurnDice)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step1:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                // Each step repeats this reporting pattern. Firebase is gated as in the drag
                // lesson, and Flurry and Amplitude are both gated by IsRelease alone.
                FirebaseAnalytics.LogEvent("Tutorial1_Step1_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                // Flurry is given a string-valued dictionary and Amplitude an object-valued one,
                // each carrying the same step text under the single event name Tutorial1.
                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step1:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step1:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);
            }

            // Chat is hidden for the lesson and the menu forced visible.
            _chatButton.gameObject.SetActive(false);
            _menuButton.gameObject.SetActive(true);

            _rollDiceGameObject.SetActive(true);

            _blackBackgroundGameObject.SetActive(true);

            // SetParent keeps the button's world position, and index 1 places it second among the
            // layer's children, between the first child and any later sibling.
            _roleDiceButton.transform.SetParent(_rollDiceGameObject.transform.parent);
            _roleDiceButton.transform.SetSiblingIndex(1);

            // The early branches ignore fromWhere, so the next call runs MoveMohreh whatever event
            // triggers it.
            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.MoveMohreh)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step1:complete");
            // From here each step logs the previous step's completion and its own start in the
            // same call, so one event closes one analytics step and opens the next.
            GameAnalytics.NewDesignEvent("Tutorial1:Step2:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step1_complete");
                FirebaseAnalytics.LogEvent("Tutorial1_Step2_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step1:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, string> _eventDict2 = new Dictionary<string, string>();
                _eventDict2.Add("step", ("Step2:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict2);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step1:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);
                Dictionary<string, object> properties2 = new Dictionary<string, object>();
                properties2.Add("step", ("Step2:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties2);

            }

            DebugPrint.print("TutorialSection.MoveMohreh");

            // The roll-dice button leaves the tutorial layer and piece 14 enters it. Find needs
            // piece 14 active in the scene, or this throws.
            _roleDiceButton.gameObject.transform.SetParent(_inGameButtonTransform);

            GameObject.Find("white mohreh (14)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);

            // put this mohreh behind the dragged mohreh
            GameObject.Find("white mohreh (14)").gameObject.transform.SetSiblingIndex(1);

            _rollDiceGameObject.SetActive(false);
            _moveMohrehGameObject.SetActive(true);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.MoveSecondMohreh)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step2:complete");
            GameAnalytics.NewDesignEvent("Tutorial1:Step3:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step2_complete");
                FirebaseAnalytics.LogEvent("Tutorial1_Step3_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step2:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, string> _eventDict2 = new Dictionary<string, string>();
                _eventDict2.Add("step", ("Step3:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict2);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step2:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);
                Dictionary<string, object> properties2 = new Dictionary<string, object>();
                properties2.Add("step", ("Step3:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties2);

            }

            // Piece 14 goes home and piece 12 takes its place in the layer at index 1, so only the
            // piece for the current prompt is lifted.
            GameObject.Find("white mohreh (14)").gameObject.transform.SetParent(_inGameMohrehTransform);

            GameObject.Find("white mohreh (12)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);

            // put this mohreh behind the dragged mohreh
            GameObject.Find("white mohreh (12)").gameObject.transform.SetSiblingIndex(1);

            _moveMohrehGameObject.SetActive(false);
            _moveSecondMohrehGameObject.SetActive(true);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.AcceptMoves)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step3:complete");
            GameAnalytics.NewDesignEvent("Tutorial1:Step4:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step3_complete");
                FirebaseAnalytics.LogEvent("Tutorial1_Step4_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step3:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, string> _eventDict2 = new Dictionary<string, string>();
                _eventDict2.Add("step", ("Step4:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict2);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step3:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);
                Dictionary<string, object> properties2 = new Dictionary<string, object>();
                properties2.Add("step", ("Step4:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties2);

            }

            // Piece 12 goes home and the done button is lifted in the same slot. The slider is
            // hidden while the button is highlighted and stays hidden until OpponentSecondTurn or
            // ResetGameElementsParent.
            GameObject.Find("white mohreh (12)").gameObject.transform.SetParent(_inGameMohrehTransform);


            _doneButtonGameObject.transform.SetParent(_rollDiceGameObject.transform.parent);
            _doneButtonGameObject.transform.SetSiblingIndex(1);

            _doneButtonSliderGameObject.SetActive(false);

            _moveSecondMohrehGameObject.SetActive(false);
            _acceptMovesGameObject.SetActive(true);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.OpponentFirstTurn)
        {
            // Opponent turn, with no analytics call: the popup opens, the done button goes home
            // and the backdrop goes off. The Step4 completion event is logged later, by
            // SecondTurnDice.
            _opponentTurnPopupGameObject.SetActive(true);

            _doneButtonGameObject.transform.SetParent(_inGameButtonTransform);

            _acceptMovesGameObject.SetActive(false);

            _blackBackgroundGameObject.SetActive(false);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.SecondTurnDice)
        {
            // When the stored player data has SkippedTutorial set and
            // PrepareMainMenu.AreWeInTutorialInSetting is false, the lesson ends here: every
            // tutorial-finished flag is set and saved. The section is not advanced on this path,
            // so each later call re-enters this branch and saves again.
            if(GameData.GetPlayerDataInstance().SkippedTutorial && !PrepareMainMenu.AreWeInTutorialInSetting)
            {
                var _playerDataInstance = GameData.GetPlayerDataInstance();
                _playerDataInstance.FinishedTutorial = true;
                _playerDataInstance.FinishedEndGameExactPlaceTutorial = true;
                _playerDataInstance.FinishedEndGameGreaterPlaceTutorial = true;
                _playerDataInstance.FinishedEndGameLessPlaceTutorial = true;
                GameData.SaveJson(_playerDataInstance);
            }
            else
            {
                // Game Analytics Events..
                GameAnalytics.NewDesignEvent("Tutorial1:Step4:complete");
                GameAnalytics.NewDesignEvent("Tutorial1:Step5:start");
                // Firebase Analytics Events..
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    FirebaseAnalytics.LogEvent("Tutorial1_Step4_complete");
                    FirebaseAnalytics.LogEvent("Tutorial1_Step5_start");
                }
                // Flurry Analytics Events..
                if (WebSocketTest.IsRelease)
                {

                    Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                    _eventDict.Add("step", ("Step4:complete"));
                    FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                    Dictionary<string, string> _eventDict2 = new Dictionary<string, string>();
                    _eventDict2.Add("step", ("Step5:start"));
                    FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict2);

                    Dictionary<string, object> properties = new Dictionary<string, object>();
                    properties.Add("step", ("Step4:complete"));
                    PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);
                    Dictionary<string, object> properties2 = new Dictionary<string, object>();
                    properties2.Add("step", ("Step5:start"));
                    PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties2);

                }


                // Any caller other than "role dice" gets the roll-dice highlight, as at TurnDice.
                // With "role dice" that highlight is skipped and the move step runs at once.
                if (!fromWhere.Equals("role dice"))
                {
                    _rollDiceGameObject.SetActive(true);

                    _blackBackgroundGameObject.SetActive(true);

                    _roleDiceButton.transform.SetParent(_rollDiceGameObject.transform.parent);
                    _roleDiceButton.transform.SetSiblingIndex(1);

                    _tutorialSection = _tutorialSection + 1;
                }
                else
                {
                    // Advances to SecondTurnMoveMohreh1 and recurses with the same string, so that
                    // step runs within this call. Trace: section 5 with "role dice" goes to 6, and
                    // the inner call lifts piece 13 and ends at 7. The inner call's all-home check
                    // needs "client turn start" or "move mohreh", so it does nothing, and the
                    // outer call then runs its own check.
                    _tutorialSection = _tutorialSection + 1;

                    PlayTutorial("role dice");
                }
            }
            
        }

        else if (_tutorialSection == TutorialSection.SecondTurnMoveMohreh1)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step5:complete");
            GameAnalytics.NewDesignEvent("Tutorial1:Step6:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step5_complete");
                FirebaseAnalytics.LogEvent("Tutorial1_Step6_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step5:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, string> _eventDict2 = new Dictionary<string, string>();
                _eventDict2.Add("step", ("Step6:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict2);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step5:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);
                Dictionary<string, object> properties2 = new Dictionary<string, object>();
                properties2.Add("step", ("Step6:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties2);
            }


            // First of four moves in the second turn. When the "role dice" path skipped the lift,
            // the button is already under _inGameButtonTransform and this SetParent leaves it
            // there.
            _roleDiceButton.gameObject.transform.SetParent(_inGameButtonTransform);

            GameObject.Find("white mohreh (13)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);

            // put this mohreh behind the dragged mohreh
            GameObject.Find("white mohreh (13)").gameObject.transform.SetSiblingIndex(1);

            _rollDiceGameObject.SetActive(false);
            _4moveMohreh1GameObject.SetActive(true);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.SecondTurnMoveMohreh2)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step6:complete");
            GameAnalytics.NewDesignEvent("Tutorial1:Step7:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step6_complete");
                FirebaseAnalytics.LogEvent("Tutorial1_Step7_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step6:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, string> _eventDict2 = new Dictionary<string, string>();
                _eventDict2.Add("step", ("Step7:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict2);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step6:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);
                Dictionary<string, object> properties2 = new Dictionary<string, object>();
                properties2.Add("step", ("Step7:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties2);

            }


            // Panel swap only: piece 13 stays lifted through the first two moves of this turn.
            _4moveMohreh1GameObject.SetActive(false);
            _4moveMohreh2GameObject.SetActive(true);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.SecondTurnMoveMohreh3)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step7:complete");
            GameAnalytics.NewDesignEvent("Tutorial1:Step8:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step7_complete");
                FirebaseAnalytics.LogEvent("Tutorial1_Step8_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step7:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, string> _eventDict2 = new Dictionary<string, string>();
                _eventDict2.Add("step", ("Step8:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict2);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step7:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);
                Dictionary<string, object> properties2 = new Dictionary<string, object>();
                properties2.Add("step", ("Step8:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties2);

            }

            // Piece 13 goes home and piece 14 is lifted for the third move.
            GameObject.Find("white mohreh (13)").gameObject.transform.SetParent(_inGameMohrehTransform);
            GameObject.Find("white mohreh (14)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);

            // put this mohreh behind the dragged mohreh
            GameObject.Find("white mohreh (14)").gameObject.transform.SetSiblingIndex(1);

            _4moveMohreh2GameObject.SetActive(false);
            _4moveMohreh3GameObject.SetActive(true);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.SecondTurnMoveMohreh4)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step8:complete");
            GameAnalytics.NewDesignEvent("Tutorial1:Step9:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step8_complete");
                FirebaseAnalytics.LogEvent("Tutorial1_Step9_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step8:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, string> _eventDict2 = new Dictionary<string, string>();
                _eventDict2.Add("step", ("Step9:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict2);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step8:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);
                Dictionary<string, object> properties2 = new Dictionary<string, object>();
                properties2.Add("step", ("Step9:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties2);
            }


            // Piece 14 goes home and piece 11 is lifted for the fourth move.
            GameObject.Find("white mohreh (14)").gameObject.transform.SetParent(_inGameMohrehTransform);
            GameObject.Find("white mohreh (11)").gameObject.transform.SetParent(_rollDiceGameObject.transform.parent);

            // put this mohreh behind the dragged mohreh
            GameObject.Find("white mohreh (11)").gameObject.transform.SetSiblingIndex(1);

            _4moveMohreh3GameObject.SetActive(false);
            _4moveMohreh4GameObject.SetActive(true);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.SecondAcceptMoves)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step9:complete");
            GameAnalytics.NewDesignEvent("Tutorial1:Step10:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step9_complete");
                FirebaseAnalytics.LogEvent("Tutorial1_Step10_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step9:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, string> _eventDict2 = new Dictionary<string, string>();
                _eventDict2.Add("step", ("Step10:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict2);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step9:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);
                Dictionary<string, object> properties2 = new Dictionary<string, object>();
                properties2.Add("step", ("Step10:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties2);

            }


            // Mirrors AcceptMoves: the last lifted piece goes home, the done button is lifted and
            // the slider is hidden.
            GameObject.Find("white mohreh (11)").gameObject.transform.SetParent(_inGameMohrehTransform);


            _doneButtonGameObject.transform.SetParent(_rollDiceGameObject.transform.parent);
            _doneButtonGameObject.transform.SetSiblingIndex(1);

            _doneButtonSliderGameObject.SetActive(false);

            _4moveMohreh4GameObject.SetActive(false);
            _acceptMovesGameObject.SetActive(true);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.OpponentSecondTurn)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step10_1:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step10_1_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step10_1:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step10_1:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);

            }

            // Restores the slider hidden at both accept steps, then mirrors OpponentFirstTurn;
            // unlike that step, this one logs a Step10_1 start event.
            _doneButtonSliderGameObject.SetActive(true);

            _opponentTurnPopupGameObject.SetActive(true);

            _doneButtonGameObject.transform.SetParent(_inGameButtonTransform);

            _acceptMovesGameObject.SetActive(false);

            _blackBackgroundGameObject.SetActive(false);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.OpponentSecondTurn + 1)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step10_1:complete");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step10_1_complete");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step10_1:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step10_1:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);

            }

            // Section 12 has no name; it is reached one call after OpponentSecondTurn and only
            // logs the Step10_1 completion.
            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.ThirdTurnMoveMohreh1)
        {
            // The third turn opens with no analytics call and only shows the first two-move panel;
            // no piece is lifted during the third turn.
            _2moveMohreh1GameObject.SetActive(true);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.ThirdTurnMoveMohreh2)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:step10_2_v21:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_step10_2_v21_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("step10_2_v21:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("step10_2_v21:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);

            }


            // Section 14 logs a start event and swaps to the second two-move panel.
            _2moveMohreh1GameObject.SetActive(false);

            _2moveMohreh2GameObject.SetActive(true);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.ThirdTurnMoveMohreh2 + 1)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:step10_2_v21:complete");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_step10_2_v21_complete");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("step10_2_v21:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("step10_2_v21:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);

            }


            // Section 15 (ThirdTurnMoveMohreh2 + 1) logs the matching completion and closes the
            // second panel. Renumbering ThirdTurnMoveMohreh2 moves this branch and the next two
            // with it.
            _2moveMohreh2GameObject.SetActive(false);

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.ThirdTurnMoveMohreh2 + 2)
        {            
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:step10_3_v21:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_step10_3_v21_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("step10_3_v21:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("step10_3_v21:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);

            }

            // Sections 16 and 17 only report analytics, one start and one completion, with no UI
            // change; each still takes one call to pass.
            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.ThirdTurnMoveMohreh2 + 3)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:step10_3_v21:complete");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_step10_3_v21_complete");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("step10_3_v21:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("step10_3_v21:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);

            }

            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.Hint)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step10:complete");
            GameAnalytics.NewDesignEvent("Tutorial1:Step11:start");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step10_complete");
                FirebaseAnalytics.LogEvent("Tutorial1_Step11_start");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step10:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, string> _eventDict2 = new Dictionary<string, string>();
                _eventDict2.Add("step", ("Step11:start"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict2);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step10:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);
                Dictionary<string, object> properties2 = new Dictionary<string, object>();
                properties2.Add("step", ("Step11:start"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties2);

            }

            // Section 18 opens the hint panel and starts the hint animation on the
            // PrepareStartGame component found by the StartGame tag, which must exist or the
            // GetComponent call throws.
            _hintGameObject.SetActive(true);

            if (WebSocketTest.CurrentMarketName.Equals(WebSocketTest.GlobalGooglePlayMarketName))
            {
                hintIconTransform.anchoredPosition = new Vector2(58.8f, -12.78f);
            }

            GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>().playHintAnimationForTutorial();

            // Moves to 19, which matches no branch, so one call passes through the fallback else
            // before section 20 closes the hint.
            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.Hint + 2)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step11:complete");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step11_complete");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step11:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step11:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);

            }

            // Section 20 (Hint + 2) hides the hint panel and stops the animation started at Hint.
            _hintGameObject.SetActive(false);

            GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>().stopHintAnimationForTutorial();

            _tutorialSection = _tutorialSection + 1;
        }

        else if ((int)_tutorialSection > 21 && fromWhere.Equals("client turn start") && _tutorialSection != TutorialSection.AfterOutside)
        {
            // Game Analytics Events..
            if (currentTurnEventAfterHintTutorial <= maxTurnsEventsAfterHintTutorial)
            {
                // Sections above 21 track turns after the hint; with Hint = 18, the literal 21
                // equals Hint + 3, the last offset branch. A "client turn start" call logs
                // Step11_N start while N is within the limit but does not raise N, so the matching
                // "done action" call logs the same N. AfterOutside is excluded here so that its
                // own branch, later in the chain, can still be reached.
                GameAnalytics.NewDesignEvent("Tutorial1:Step11_" + currentTurnEventAfterHintTutorial + ":start");
                // Firebase Analytics Events..
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    FirebaseAnalytics.LogEvent("Tutorial1_Step11_" + currentTurnEventAfterHintTutorial + "_start");
                }
                // Flurry Analytics Events..
                if (WebSocketTest.IsRelease)
                {

                    Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                    _eventDict.Add("step", ("Step11_" + currentTurnEventAfterHintTutorial + ":start"));
                    FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                    Dictionary<string, object> properties = new Dictionary<string, object>();
                    properties.Add("step", ("Step11_" + currentTurnEventAfterHintTutorial + ":start"));
                    PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);

                }
            }
            _tutorialSection = _tutorialSection + 1;
        }

        else if ((int)_tutorialSection > 21 && fromWhere.Equals("done action") && _tutorialSection != TutorialSection.AfterOutside)
        {
            // Game Analytics Events..
            if (currentTurnEventAfterHintTutorial <= maxTurnsEventsAfterHintTutorial)
            {
                // The completion half of the pair. N is raised only here and only while logging,
                // so it stops at maxTurnsEventsAfterHintTutorial + 1.
                GameAnalytics.NewDesignEvent("Tutorial1:Step11_" + currentTurnEventAfterHintTutorial + ":complete");
                // Firebase Analytics Events..
                if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                {
                    FirebaseAnalytics.LogEvent("Tutorial1_Step11_" + currentTurnEventAfterHintTutorial + "_complete");
                }
                // Flurry Analytics Events..
                if (WebSocketTest.IsRelease)
                {

                    Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                    _eventDict.Add("step", ("Step11_" + currentTurnEventAfterHintTutorial + ":complete"));
                    FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                    Dictionary<string, object> properties = new Dictionary<string, object>();
                    properties.Add("step", ("Step11_" + currentTurnEventAfterHintTutorial + ":complete"));
                    PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);

                }

                currentTurnEventAfterHintTutorial++;
            }

            // Either branch advances the section on every call, including above 1000, because both
            // still match there.
            _tutorialSection = _tutorialSection + 1;
        }

        else if (_tutorialSection == TutorialSection.AfterOutside)
        {
            // Game Analytics Events..
            GameAnalytics.NewDesignEvent("Tutorial1:Step12:complete");
            // Firebase Analytics Events..
            if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
            {
                FirebaseAnalytics.LogEvent("Tutorial1_Step12_complete");
            }
            // Flurry Analytics Events..
            if (WebSocketTest.IsRelease)
            {

                Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                _eventDict.Add("step", ("Step12:complete"));
                FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                Dictionary<string, object> properties = new Dictionary<string, object>();
                properties.Add("step", ("Step12:complete"));
                PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);

            }

            // Closes the overlay opened by the all-home check and moves to 1001. The check's <=
            // 1000 test then fails, so PlayTutorial does not reopen the overlay unless
            // SetTutorialSection or ReduceTutorialSectionNumberForUndo brings the counter back
            // down.
            _outSideGameObject.SetActive(false);

            _tutorialSection = _tutorialSection + 1;


        }

        else
        {
            // Fallback for sections no branch names, such as -1, 19 and 21, and for sections above
            // 21 whose fromWhere is neither "client turn start" nor "done action": it only
            // advances.
            _tutorialSection = _tutorialSection + 1;
        }


        // the case for the user has brought all mohrehs home
        if (GameObject.FindGameObjectWithTag("StartGame").GetComponent<PrepareStartGame>().allMohrehInHome())
        {
            // Runs after the chosen branch, so it sees the already advanced section. It fires on
            // "client turn start", or on "move mohreh" while InGameRules.remainedMoves is above 1;
            // short-circuit evaluation means the InGameRules lookup runs only in the second case.
            // It needs an object tagged StartGame, and an object tagged InGameRules for move
            // calls.
            if (fromWhere.Equals("client turn start") || (fromWhere.Equals("move mohreh") && GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>().remainedMoves > 1))
            {
                // Example: section 25 on "client turn start" with all pieces home. The branch
                // above logs Step11_N start and moves to 26, then this block logs Step12 start,
                // shows _outSideGameObject and overwrites the section with AfterOutside. The ==
                // test blocks a repeat while the section is 1000, and the <= 1000 test blocks one
                // after the AfterOutside branch moves to 1001.
                if (_tutorialSection != Tutorial.TutorialSection.AfterOutside && (int)_tutorialSection <= 1000)
                {
                    // Game Analytics Events..
                    GameAnalytics.NewDesignEvent("Tutorial1:Step12:start");
                    // Firebase Analytics Events..
                    if (PrepareMainMenu.CanUseFireBase && WebSocketTest.IsRelease)
                    {
                        FirebaseAnalytics.LogEvent("Tutorial1_Step12_start");
                    }
                    // Flurry Analytics Events..
                    if (WebSocketTest.IsRelease)
                    {

                        Dictionary<string, string> _eventDict = new Dictionary<string, string>();
                        _eventDict.Add("step", ("Step12:start"));
                        FlurrySDK.Flurry.LogEvent("Tutorial1", _eventDict);

                        Dictionary<string, object> properties = new Dictionary<string, object>();
                        properties.Add("step", ("Step12:start"));
                        PrepareAmplitude.Amplitude.logEvent("Tutorial1", properties);

                    }

                    _outSideGameObject.SetActive(true);

                    _tutorialSection = TutorialSection.AfterOutside;
                }
            }
        }

    }

    /// <summary>
    /// Drag lesson steps, in the order PlayDragMohrehTutorial reaches them by adding one per call.
    /// </summary>
    public enum DragMohrehTutorialSection
    {
        /// <summary>
        /// Matched by no branch: the counter is incremented before any check, so 0 serves only as
        /// the starting value.
        /// </summary>
        TurnDice = 0,
        FirstMove = 1,
        SecondMove = 2,
        AcceptButton = 3,
        AfterTutorial = 4,
    }

    /// <summary>
    /// Main lesson steps. The unnamed values 12, 15 to 17 and 19 to 21 are still reached: 12, 15 to
    /// 17 and 20 are matched as offsets of OpponentSecondTurn, ThirdTurnMoveMohreh2 and Hint, and
    /// 19 and 21 pass through the fallback else. Inserting or renumbering members changes which
    /// call reaches which branch.
    /// </summary>
    public enum TutorialSection
    {
        TurnDice = 0,
        MoveMohreh = 1,
        MoveSecondMohreh = 2,
        AcceptMoves = 3,
        OpponentFirstTurn = 4,
        SecondTurnDice = 5,
        SecondTurnMoveMohreh1 = 6,
        SecondTurnMoveMohreh2 = 7,
        SecondTurnMoveMohreh3 = 8,
        SecondTurnMoveMohreh4 = 9,
        SecondAcceptMoves = 10,
        OpponentSecondTurn = 11,
        ThirdTurnMoveMohreh1 = 13,
        ThirdTurnMoveMohreh2 = 14,
        Hint = 18,
        /// <summary>
        /// Set directly by the all-home check rather than reached by counting; the AfterOutside
        /// branch then moves the counter to 1001.
        /// </summary>
        AfterOutside = 1000,
    }

}
