/*
 * Plays the tutorial with Game.Play and checks the log three ways: hint visibility through how a
 * press is echoed (Shown and Hidden), positions through the board command's lines, and the
 * automatic player's moves through its "auto:" lines. Reusing one data directory across Run calls
 * lets a later start see that the tutorial was finished.
 */
using System.Text.RegularExpressions;
using Xunit;

// The tutorial from a new player's first start: its scripted match and hints, skipping it, replaying it
// from settings, and the drag lesson of the first real match.
public class TutorialTests
{
    // A tutorial step's hint: `press` on it says nothing while it shows, "no active button" while hidden.
    static string Shown(string hint) { return "> press " + hint + "\n> "; }
    /// <summary>
    /// Both patterns include the press echo, so they only match right after that very command in
    /// the log.
    /// </summary>
    static string Hidden(string hint) { return "> press " + hint + "\nno active button " + hint; }

    /// <summary>
    /// Carriage returns are dropped so the "\n"-joined expected strings match whatever line ending
    /// the log uses.
    /// </summary>
    static string Run(string data, params string[] commands) { return Game.Play(data, commands).Replace("\r", ""); }

    // Starts the tutorial from the Welcome canvas, then leaves its match: the game over marks it finished.
    static readonly string[] TutorialThenLeave =
    {
        "until 20 coinNumberText: 1000", "press WelcomeCanvas/StartButton", "until 15 LoadingVideoController.EndReached", "wait 0.5",
        "call StartGame PrepareStartGame LeaveMatchButtonListener", "until 10 You left the match",
        "press BackToMenuGameObject", "until 15 coinNumberText: 1000",
    };

    [Fact]
    public void FirstStartPlaysTheScriptedTutorialWithItsHintsThenGoesStraightToTheMenu()
    {
        // The same data directory is played twice, so the second start sees the finished tutorial
        // and the same guest.
        string data = Game.NewData();
        string first = Run(data,
            "until 20 coinNumberText: 1000", "texts", "press WelcomeCanvas/StartButton", "until 15 LoadingVideoController.EndReached", "wait 0.5",
            "press _rollDiceGameObject", "auto", "press _rollDiceGameObject", "press _moveMohrehGameObject",
            "auto", "press _moveSecondMohrehGameObject", "auto", "press _acceptMovesGameObject", "auto", "board",
            "until 10 PlayTutorial EventTurnStart", "wait 0.5", "auto", "press _4moveMohreh1GameObject", "auto", "auto", "auto", "auto", "press _acceptMovesGameObject", "board",
            "call StartGame PrepareStartGame LeaveMatchButtonListener", "until 10 You left the match",
            "press BackToMenuGameObject", "until 15 coinNumberText: 1000", "press WelcomeCanvas/StartButton");
        // The second press of the Welcome start button, after the tutorial, must find it hidden.
        Game.AssertReached(first);
        // The roll hint is pressed twice: shown for the first press, hidden for the second, after
        // auto has rolled.
        Assert.Contains(Shown("_rollDiceGameObject"), first);
        Assert.Contains(Hidden("_rollDiceGameObject"), first);
        foreach (var hint in new[] { "_moveMohrehGameObject", "_moveSecondMohrehGameObject", "_acceptMovesGameObject", "_4moveMohreh1GameObject" })
            Assert.Contains(Shown(hint), first);
        // The done prompt shows after each of the two turns.
        Assert.Equal(2, Regex.Matches(first, Regex.Escape(Shown("_acceptMovesGameObject"))).Count);
        // Turn 1 (5-2): (14) takes the 2, (12) the 5; turn 2 (2-2): (13) twice, (14), (11).
        Assert.Contains("auto: tap 15\n> press _moveSecondMohrehGameObject\n> auto\nauto: tap 13", first);
        // Position printed by the first board command, after turn 1.
        Assert.Contains("16:w8,w9,w10,w13 18:w7,w11,w12,w14 20:w15", first);
        // Position printed by the second board command, after turn 2.
        Assert.Contains("18:w7,w11 20:w12 22:w14,w15", first);
        // After the tutorial match, the Welcome start button is no longer active on the menu.
        Assert.Contains(Hidden("WelcomeCanvas/StartButton"), first);
        // The guest's numbered name is kept to prove the next start keeps the same player.
        string name = Regex.Match(first, "userNameText: (Guest\\d+)").Groups[1].Value;

        string second = Run(data, "until 20 coinNumberText: 1000", "press WelcomeCanvas/StartButton", "texts");
        Game.AssertReached(second);
        Assert.Contains(Hidden("WelcomeCanvas/StartButton"), second);
        // The newline keeps a longer guest number from matching the saved name.
        Assert.Contains("userNameText: " + name + "\n", second);
    }

    [Fact]
    public void IKnowBackgammonSkipsTheHintsButTheMatchPlays()
    {
        // After IKnowBackgammon the hints are pressed while hidden, yet auto still rolls and taps,
        // so the scripted match goes on without them.
        string output = Run(Game.NewData(),
            "until 20 coinNumberText: 1000", "press WelcomeCanvas/IKnowBackgammonButton", "until 15 LoadingVideoController.EndReached", "wait 0.5",
            "press _rollDiceGameObject", "press _blackBackgroundGameObject", "auto", "press _moveMohrehGameObject", "auto");
        Game.AssertReached(output);
        Assert.Contains(Hidden("_rollDiceGameObject"), output);
        Assert.Contains(Hidden("_blackBackgroundGameObject"), output);
        Assert.Contains("auto: roll", output);
        // The move hint must be hidden, and the auto right after it still taps a piece.
        Assert.Contains(Hidden("_moveMohrehGameObject") + "\n> auto\nauto: tap", output);
    }

    [Fact]
    public void TheTutorialReplaysFromSettingsAndTheFirstRealMatchTeachesDragging()
    {
        string data = Game.NewData();
        // This first play finishes the tutorial on this data, so the replay below comes from
        // settings rather than the Welcome canvas.
        Game.AssertReached(Run(data, TutorialThenLeave));
        string output = Run(data,
            "until 20 coinNumberText: 1000", "call MainMenuInfo PrepareMainMenu TutorialInSettingAction", "until 15 LoadingVideoController.EndReached", "wait 0.5",
            "press _rollDiceGameObject", "auto", "press _moveMohrehGameObject",
            "call StartGame PrepareStartGame LeaveMatchButtonListener", "until 10 You left the match",
            "press BackToMenuGameObject", "until 15 coinNumberText: 1000",
            "press Room0/RoomButton", "until 15 ShowRollDiceButton", "wait 0.5", "auto", "press _dragMohrehTutorialGameObject", "drag 13 16",
            "press _secondDragMohrehTutorialGameObject", "drag 13 22", "board", "press _acceptMovesGameObject", "auto",
            "until 10 ShowRollDiceButton", "wait 0.5", "auto", "auto", "press _undoTutorialPopupGameObject");
        // After the replay, Room0 starts the first real match, where the drag lesson runs and an
        // undo tip follows on the next turn.
        Game.AssertReached(output);
        Assert.Contains(Shown("_rollDiceGameObject"), output);
        Assert.Contains(Shown("_moveMohrehGameObject"), output);
        // The drag lesson: only piece 13 may move, 5 then 6 (the server dealt 6-5), then done.
        Assert.Contains("16:w8,w9,w10 18:w7,w11,w12,w14,w15 22:w13", output);
        foreach (var hint in new[] { "_dragMohrehTutorialGameObject", "_secondDragMohrehTutorialGameObject", "_acceptMovesGameObject" })
            Assert.Contains(Shown(hint), output);
        // After both drags, the auto for that turn only reports done.
        Assert.Contains("auto: done", output);
        // The next turn's first drag shows the undo tip.
        Assert.Contains("auto: drag", output);
        // The undo tip shows on the next turn, after auto has made a drag.
        Assert.Contains(Shown("_undoTutorialPopupGameObject"), output);
    }
}
