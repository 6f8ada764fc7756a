using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

// A match against the stand-in server's robot, from the program's start, by typed commands.
// Every test starts a new player and takes it past the tutorial and the first match's drag lesson.
public class MatchTests
{
    // The player as the README starts it, driven one command at a time so a test can look before it acts.
    sealed class Live : IDisposable
    {
        readonly Process p;
        readonly BlockingCollection<string> lines = new BlockingCollection<string>();
        public readonly StringBuilder All = new StringBuilder();
        int n;

        public Live()
        {
            Game.StartServer();
            p = Process.Start(Game.Info(Game.Built("player", "Player.dll"), "--quiet", "--market", "CafeBazaar", "--data", Game.NewData()));
            p.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
            p.BeginOutputReadLine();
            // Skip the tutorial (its match is left), then leave the first real match (the drag lesson's).
            Until(20, "coinNumberText: 1000");
            Do("call MainMenuInfo PrepareMainMenu SkipTutorial", "press Room0/RoomButton");
            Until(10, "OpponentUserNameText");
            for (int i = 0; i < 2; i++)
            {
                if (i == 1) StartMatch(this, 0);
                Do("call StartGame PrepareStartGame LeaveMatchButtonListener");
                Until(10, "BackToMainMenuButtonTitle");
                Do("press BackToMenuGameObject");
                Until(10, "RoomNameText");
            }
        }

        // Runs the commands and returns what they printed.
        public string Do(params string[] commands)
        {
            string mark = "> #done " + (++n);
            foreach (var c in commands) p.StandardInput.WriteLine(c);
            p.StandardInput.WriteLine(mark.Substring(2));
            var r = new StringBuilder();
            for (string l; ;)
            {
                if (!lines.TryTake(out l, 60000)) throw new TimeoutException("the player stopped answering:\n" + All);
                All.AppendLine(l);
                if (l == mark) return r.ToString();
                r.AppendLine(l);
            }
        }

        public void Until(double seconds, string text) { Assert.True(Do("until " + seconds + " " + text).Contains("\nok"), "no " + text + ":\n" + All); }
        public string Board() { return Do("board"); }
        public bool MyTurn() { return Board().Contains("your turn"); }

        // Runs `auto` steps until the check holds (false if it never did within the steps).
        public bool PlayUntil(Func<bool> check, int steps)
        {
            for (int i = 0; i < steps; i++)
            {
                if (check()) return true;
                if (Do("auto").Contains("nothing to do")) Do("wait 0.2");
            }
            return check();
        }

        public void Dispose()
        {
            foreach (var c in new[] { "call StartGame PrepareStartGame LeaveMatchButtonListener", "wait 0.3", "quit" }) p.StandardInput.WriteLine(c);
            p.StandardInput.Close();
            if (!p.WaitForExit(20000)) p.Kill();
        }
    }

    static void StartMatch(Live g, int room)
    {
        // The room's name shows from the last menu at once; its fee, and its button's listener, only with the menu's data.
        g.Until(10, "EnterCoinImage/Text");
        g.Do("press Room" + room + "/RoomButton");
        g.Until(10, "VsStatusText: Opponent found!");
        g.Do("wait 0.3");
    }

    [Fact]
    public void MatchmakingShowsTheVsCanvasThenTheBoardAndCancelGoesBackToTheMenu()
    {
        using (var g = new Live())
        {
            g.Do("press Room0/RoomButton");
            g.Until(5, "ClientUserNameTextVs: Guest");
            g.Do("call StartGame PrepareStartGame CancelPlayRandomButtonListener");
            g.Until(5, "RoomNameText");
            Assert.Contains("MainScene", g.Do("scene"));

            StartMatch(g, 0);
            g.Until(5, "VsStatusText: Opponent found!");
            string texts = g.Do("wait 0.6", "texts");
            Assert.Contains("CoinForMatchText: 90", texts);
            Assert.Contains("OpponentPipText: ", texts);
            Assert.Matches(@"\d+:w\d", g.Board());
        }
    }

    // The board line's points as point -> piece ids ("5:b26,b27 7:w8 ..."), and the legal drags ("2>4 13>off").
    static string[] At(string board, int point)
    {
        var m = Regex.Match(board, @"(?:^|\s)" + point + @":([wb\d,]+)");
        return m.Success ? m.Groups[1].Value.Split(',') : new string[0];
    }
    static string[][] Moves(Live g) { return g.Do("moves").Split('\n')[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split('>')).ToArray(); }

    static void AwaitMyTurn(Live g)
    {
        for (int i = 0; i < 60 && !g.MyTurn(); i++) g.Do("wait 0.2");
        Assert.True(g.MyTurn(), g.All.ToString());
    }

    [Fact]
    public void ThePlayerRollsMovesByDragAndTapHitsAndUndoesAndTheRulesRefuseABadMove()
    {
        using (var g = new Live())
        {
            StartMatch(g, 0);
            AwaitMyTurn(g);
            g.Do("press rollDiceButton");
            g.Until(3, "DiceAnimation.ShowDices");
            string before = g.Board();
            Assert.Matches(@"dice [1-6],[1-6]", before);

            // A drag the rules refuse (onto a point no die reaches) leaves the board as it was.
            var legal = Moves(g);
            Assert.NotEmpty(legal);
            string piece = legal[0][0];
            var bad = Enumerable.Range(0, 24).Select(x => x.ToString()).First(t => !legal.Any(m => m[0] == piece && m[1] == t) && At(before, int.Parse(t)).Length >= 2 && At(before, int.Parse(t))[0][0] == 'b');
            g.Do("drag " + piece + " " + bad);
            Assert.Equal(before, g.Board());

            // A tap moves the tapped piece by a die.
            g.Do("press white mohreh" + (piece == "1" ? "" : " (" + (int.Parse(piece) - 1) + ")"));
            string tapped = g.Board();
            Assert.NotEqual(before, tapped);
            Assert.Matches(@"dice \d+x?,\d+x?", tapped);
            Assert.Contains("x", tapped.Substring(tapped.IndexOf("dice")));

            // Undo gives the die back; play on until a drag can hit a lone black piece, then undo the hit.
            g.Do("press undoButton");
            Assert.Equal(before, g.Board());
            string[] hit = null;
            for (int turn = 0; turn < 25 && hit == null; turn++)
            {
                Assert.True(g.PlayUntil(() => g.MyTurn() && Moves(g).Length > 0, 40), g.All.ToString());
                string b = g.Board();
                hit = Moves(g).FirstOrDefault(m => m[1] != "off" && At(b, int.Parse(m[1])).Length == 1 && At(b, int.Parse(m[1]))[0][0] == 'b');
                if (hit == null) g.PlayUntil(() => !g.MyTurn(), 10);
            }
            Assert.NotNull(hit);
            string start = g.Board(), victim = At(start, int.Parse(hit[1]))[0];
            g.Do("drag " + hit[0] + " " + hit[1]);
            string afterHit = g.Board();
            Assert.Contains("/" + victim, afterHit.Substring(afterHit.IndexOf("| bar")));
            Assert.Equal("w" + hit[0], At(afterHit, int.Parse(hit[1]))[0]);
            g.Do("press undoButton");
            string undone = g.Board();
            Assert.Equal(start, undone);
            Assert.Equal(new[] { victim }, At(undone, int.Parse(hit[1])));

            // The done slider sends the turn once every die is used.
            for (int i = 0; i < 8 && !g.Do("auto").Contains("auto: done"); i++) { }
            g.Until(5, "eventAllPieceMove");
        }
    }

    static string Blacks(string board) { return string.Join(" ", Regex.Matches(board.Split('|')[0], @"(\d+):([wb\d,]+)").Cast<Match>().Select(m => m.Groups[1].Value + ":" + string.Join(",", m.Groups[2].Value.Split(',').Where(x => x[0] == 'b')))); }

    [Fact]
    public void TheRobotRollsAndItsMovesAreAnimatedPieceByPieceThenItIsThePlayersTurn()
    {
        using (var g = new Live())
        {
            StartMatch(g, 0);
            AwaitMyTurn(g);
            for (int i = 0; i < 8 && !g.Do("auto").Contains("auto: done"); i++) { }
            string mine = g.Board();
            g.Until(5, "DiceAnimation.ShowDices");
            g.Until(5, "OpponentMohrehAnimation.CallMoveOpponentMohreh");
            g.Until(5, "OpponentMohrehAnimation.DisableAnimator");
            AwaitMyTurn(g);
            string next = g.Board();
            Assert.NotEqual(Blacks(mine), Blacks(next));
            Assert.Contains("auto: roll", g.Do("auto"));
        }
    }

    [Fact]
    public void ChatStickersAndAPackBoughtFromTheChatPopup()
    {
        using (var g = new Live())
        {
            StartMatch(g, 0);
            // On the second pack's tab, buy the first pack: the still locked second pack has all its stickers disabled.
            g.Do("call ChatPopupController ChatPopupController EnablePack 2", "press chatPackPermenantBuyButtons (1)");
            g.Until(5, "CoinNumberText: 500");
            g.Do("call ChatPopupController ChatPopupController EnablePack 2");
            Assert.Contains("chatPack2/Sticker11 is not clickable", g.Do("press chatPack2/Sticker11"));
            // A sticker of the bought pack goes to the robot and shows in the player's bubble.
            g.Do("call ChatPopupController ChatPopupController EnablePack 1", "press chatPack1/Sticker11");
            g.Until(5, "clientChatBubbleStickerText: Have fun");
        }
    }

    [Fact]
    public void LeavingTheMatchLosesItAndItsFee()
    {
        using (var g = new Live())
        {
            g.Do("wait 2");   // the coin counter counts up to the balance first
            string coins = Regex.Match(g.Do("texts"), @"coinNumberText: (\d+)").Groups[1].Value;
            StartMatch(g, 0);
            g.Do("call StartGame PrepareStartGame LeaveMatchButtonListener");
            g.Until(5, "GameStatusText: You left the match");
            g.Do("press BackToMenuGameObject");
            g.Until(10, "coinNumberText: " + (int.Parse(coins) - 50));
        }
    }

    // A bear-off race: the server's start layout (server points; the host's home is 0-5) puts the player's pieces
    // home on their 6 and 1 points and the robot's far from its own home, so the player bears off first and gammons the robot.
    const string StartLayout = "\"startLayout\": {\n    \"host\": { \"23\": [1, 2], \"12\": [3, 4, 5, 6, 13], \"7\": [8, 9, 10], \"5\": [7, 11, 12, 14, 15] },\n" +
        "    \"guest\": { \"0\": [16, 17], \"11\": [18, 19, 20, 21, 22], \"16\": [23, 24, 25], \"18\": [26, 27, 28, 29, 30] }\n  }";
    const string RaceLayout = "\"startLayout\": { \"host\": { \"5\": [1, 2, 3, 4, 5], \"0\": [6, 7, 8, 9, 10, 11, 12, 13, 14, 15] }, " +
        "\"guest\": { \"6\": [16, 17, 18, 19, 20], \"7\": [21, 22, 23, 24, 25], \"8\": [26, 27, 28, 29, 30] } }";

    static int OffCount(string board) { return int.Parse(Regex.Match(board, @"\| off (\d+)/").Groups[1].Value); }

    // Right after a roll, tries the bear-off cases not seen yet: the farthest piece with a smaller die than it needs
    // (refused), then with a greater die, or a piece with the exact die (borne off).
    static void TryBearOff(Live g, System.Collections.Generic.HashSet<string> seen)
    {
        string b = g.Board();
        var dice = Regex.Match(b, @"dice ([\dx,]+)").Groups[1].Value.Split(',').Where(d => !d.EndsWith("x")).Select(int.Parse).ToList();
        var mine = Enumerable.Range(18, 6).Where(p => At(b, p).Any(x => x[0] == 'w')).ToList();
        if (dice.Count == 0 || mine.Count == 0) return;
        int back = mine.Min();
        if (dice.Max() < 24 - back && seen.Add("smaller"))
        {
            g.Do("drag " + At(b, back).Last().Substring(1) + " off");
            Assert.Equal(b, g.Board());
        }
        int from = dice.Max() > 24 - back && !dice.Contains(24 - back) && seen.Add("greater") ? back
            : dice.Any(d => mine.Contains(24 - d)) && seen.Add("exact") ? mine.First(p => dice.Contains(24 - p)) : -1;
        if (from < 0) return;
        g.Do("drag " + At(b, from).Last().Substring(1) + " off");
        string after = g.Board();
        Assert.True(OffCount(after) == OffCount(b) + 1, b + "\n" + after);
    }

    [Fact]
    public void AWholeMatchByAutoBearsOffByTheRulesThenTheGameOverShowsTheGammonXpAndCoinsAndGoesBackToTheMenu()
    {
        using (var g = new Live())
        {
            g.Do("wait 2");   // the coin counter counts up to the balance first
            int coins = int.Parse(Regex.Match(g.Do("texts"), @"coinNumberText: (\d+)").Groups[1].Value);
            Game.WithData(race => { race(StartLayout, RaceLayout); StartMatch(g, 0); });
            var seen = new System.Collections.Generic.HashSet<string>();
            string over = null;
            for (int i = 0; i < 600 && over == null; i++)
            {
                string step = g.Do("auto");
                if (step.Contains("auto: roll")) TryBearOff(g, seen);
                else if (step.Contains("nothing to do") && g.Do("wait 0.2", "texts").Contains("BackToMainMenuButtonTitle")) over = g.Do("wait 1", "texts");
            }
            Assert.True(over != null, g.All.ToString());
            Assert.Equal(new[] { "exact", "greater", "smaller" }, seen.OrderBy(x => x));
            // You won (agm_win), gammoned (agm_you_gammoned): x2 on the XP and the prize (90 a game).
            Assert.Contains("GameResultTitleTextAfter: برنده شدید", over);
            Assert.Contains("MarchMultiplyToastTitle: مارس کردید!", over);
            Assert.Contains("MarchMultiplyToastNumber: x 2", over);
            Assert.Contains("AfterGameMenuXpDetailsMarchMultiplyNumberText: x2", over);
            Assert.Contains("CoinNumberTextAfter: +180", over);
            // The XP rows: match played 5, win 20, no hits, no cube, 15 pieces borne off; doubled, 80.
            Assert.Contains("AfterGameMenuXpDetailsScoreDescriptionText (4): Pieces borne off", over);
            foreach (var row in new[] { "(0): 5 ", "(1): 20 ", "(2): 0 ", "(4): 15 " }) Assert.Contains("AfterGameMenuXpDetailsScoreNumberText " + row, over);
            Assert.Contains("AfterGameMenuXpDetailsSumNumberText: 80 ", over);
            g.Do("press BackToMenuGameObject");
            g.Until(10, "coinNumberText: " + (coins - 50 + 180));
        }
    }

    [Fact]
    public void AutoTakesOnlyTheDragLessonsMovesThenTheThreeBearOffTipsShowInARaceAndAreRememberedInTheSavedPlayer()
    {
        string data = Game.NewData(), output = null;
        var commands = new System.Collections.Generic.List<string>
        {
            // The tutorial, left (not skipped: skipping marks the tips seen); the first real match's drag lesson by `auto`, then left.
            "until 20 coinNumberText: 1000", "press WelcomeCanvas/StartButton", "until 15 LoadingVideoController.EndReached", "wait 0.5",
            "call StartGame PrepareStartGame LeaveMatchButtonListener", "until 10 You left the match", "press BackToMenuGameObject", "until 15 coinNumberText: 1000",
            "press Room0/RoomButton", "until 15 ShowRollDiceButton", "wait 0.5", "auto", "auto", "auto", "board",
            "call StartGame PrepareStartGame LeaveMatchButtonListener", "until 10 You left the match", "press BackToMenuGameObject", "until 15 RoomNameText",
            "# race", "wait 1", "press Room0/RoomButton", "until 10 VsStatusText: Opponent found!",
        };
        for (int i = 0; i < 100; i++) commands.AddRange(new[] { "auto", "texts", "wait 0.15" });
        Game.WithData(race => output = Game.Run(new[] { "--quiet", "--market", "CafeBazaar", "--data", data }, null, Tuple.Create("# race", (Action)(() => race(StartLayout, RaceLayout))), commands.ToArray()));
        Game.AssertReached(output);
        output = output.Replace("\r", "");
        // The lesson takes only piece 13, 5 then 6 (the server dealt 6-5): `auto` goes past the legal drags it refuses.
        Assert.Contains("auto: the game refused it\nauto: drag 13 16\n", output);
        Assert.Contains("auto: the game refused it\nauto: drag 13 22\n", output);
        Assert.Contains("16:w8,w9,w10 18:w7,w11,w12,w14,w15 22:w13", output);
        var lines = output.Split('\n');
        // Each tip shows its text ("You rolled a ...": bear off that point / move a piece from a higher point / bear off the highest).
        foreach (var tip in new[] { "MohrehSegment", "EmptySegmentGreater", "EmptySegmentLess" })
            Assert.True(lines.Any(l => l.StartsWith("_diceEquals" + tip + "Text: تاس شما ")), string.Join("\n", lines.Where(l => l.StartsWith("auto") || l.StartsWith("_dice"))));
        string saved = File.ReadAllText(Path.Combine(data, "PlayerPrefs.json"));
        foreach (var flag in new[] { "Exact", "Greater", "Less" })
            Assert.Matches("FinishedEndGame" + flag + @"PlaceTutorial\\"":true", saved);
    }

    // The robot doubles when its pip count is below the player's times (1 - x), and takes while at most (1 + y) times it.
    const string Doubles = "\"doubleWhenAheadBy\": ", Takes = "\"acceptDoubleUntilBehindBy\": ";
    static bool Offered(Live g) { return g.Do("call doublePopupCanvas Canvas get_name").Contains("\ndoublePopupCanvas"); }
    static string Cube(Live g) { return g.Do("call doubleDiceImage RectTransform get_localPosition", "call doubleDiceImage Image get_sprite"); }

    [Fact]
    public void DoublesOfferedAndAnsweredByBothSidesMoveTheCubeAndADeclineEndsTheMatch()
    {
        Game.WithData(set =>
        {
            using (var g = new Live())
            {
                // The robot takes the player's double: a 2 on the cube, on the player's side, and the prize doubled.
                StartMatch(g, 2);
                AwaitMyTurn(g);
                g.Do("press doubleButton");
                g.Until(3, "CoinForMatchText: 40");
                string cube = Cube(g);
                Assert.Contains("(-265.30, -134.50", cube);
                Assert.Contains("doubleDiceSprites (0)", cube);
                // The robot, holding the cube, offers 4; taken, the cube (a 4) moves to the other side.
                set(Doubles + "1", Doubles + "-100");
                Assert.True(g.PlayUntil(() => Offered(g), 40), g.All.ToString());
                Assert.Contains("doublePopupDiceSprites (2)", g.Do("call doublePopupDiceImage Image get_sprite"));
                Assert.Contains("\nTrue", g.Do("call reDoubleButton Button get_interactable"));
                g.Do("call DoubleAction DoubleAction AcceptDouble");
                g.Until(3, "CoinForMatchText: 80");
                cube = Cube(g);
                Assert.Contains("(-249.10, 141.20", cube);
                Assert.Contains("doubleDiceSprites (1)", cube);
                Assert.False(Offered(g));
                g.Do("call StartGame PrepareStartGame LeaveMatchButtonListener");
                g.Until(10, "BackToMainMenuButtonTitle");
                g.Do("press BackToMenuGameObject");
                g.Until(10, "RoomNameText");

                // The robot offers 2, the player doubles again to 4 and the robot takes; its next offer, of 8, declined loses the match.
                StartMatch(g, 2);
                Assert.True(g.PlayUntil(() => Offered(g), 40), g.All.ToString());
                g.Do("call DoubleAction DoubleAction ReDouble");
                g.Until(3, "CoinForMatchText: 80");
                Assert.Contains("(-265.30, -134.50", Cube(g));
                Assert.True(g.PlayUntil(() => Offered(g), 40), g.All.ToString());
                Assert.Contains("doublePopupDiceSprites (3)", g.Do("call doublePopupDiceImage Image get_sprite"));
                g.Do("call DoubleAction DoubleAction CancelDouble");
                g.Until(5, "GameStatusText: You declined the double");
                g.Do("press BackToMenuGameObject");
                g.Until(10, "RoomNameText");

                // The robot declines the player's double: the player wins.
                set(Doubles + "-100", Doubles + "1");
                set(Takes + "100", Takes + "-1");
                StartMatch(g, 2);
                AwaitMyTurn(g);
                g.Do("press doubleButton");
                g.Until(5, "GameStatusText: Your opponent declined the double");
            }
        }, @"""entryFee"": 250, ""prize"": 450", @"""entryFee"": 10, ""prize"": 20", Doubles + "0,", Doubles + "1,", Takes + "0.25", Takes + "100");
    }

    [Fact]
    public void TheTurnTimerRunsOutIsExtendedOnceWithTheOpponentToldThenTheMatchIsLost()
    {
        using (var a = new Live())
        using (var b = new Live())
            Game.WithData(set =>
            {
                // Two players in one room, the robot off: the one whose turn it is lets the timer run out.
                a.Do("press Room1/RoomButton");
                b.Do("press Room1/RoomButton");
                a.Until(5, "VsStatusText: Opponent found!");
                b.Until(5, "VsStatusText: Opponent found!");
                b.Do("wait 0.6");
                var t = a.MyTurn() ? a : b;
                var w = t == a ? b : a;
                Assert.False(w.MyTurn());
                Assert.Contains("\nTurnTimerAnimation", t.Do("call ClientTurnTimer Animator get_CurrentState"));
                Assert.Contains("\nOppTurnTimerAnimation", w.Do("call OpponentTurnTimer Animator get_CurrentState"));
                // Its time is extended once: the waiting player is told so by a popup.
                w.Until(6, "eventTurnExtend");
                Assert.Contains("\nTurnExtendPopUpGameObject", w.Do("wait 0.2", "call TurnExtendPopUpGameObject RectTransform get_name"));
                Assert.DoesNotContain("\nTurnExtendPopUpGameObject", t.Do("call TurnExtendPopUpGameObject RectTransform get_name"));
                t.Until(6, "GameStatusText: Your time ran out");
                w.Until(2, "GameStatusText: Your opponent ran out of time");
            }, @"""turnTimeOut"": ""43"", ""double"": false", @"""turnTimeOut"": ""4"", ""double"": false", @"""turnExtendSeconds"": 15", @"""turnExtendSeconds"": 2",
               RobotOn, RobotOff);
    }


    const string RobotOn = "\"robot\": { \"enabled\": true", RobotOff = "\"robot\": { \"enabled\": false";
    static string Active(Live g, string name) { return g.Do("call " + name + " RectTransform get_name").Trim().Split('\n').Last().Trim(); }

    [Fact]
    public void WithNoRobotTheOpponentNotFoundPopupGoesBackToTheMenuOrTriesAgain()
    {
        using (var g = new Live())
            Game.WithData(edit =>
            {
                Assert.StartsWith("no RectTransform", Active(g, "OpponentNotFoundGameObject"));
                g.Do("press Room0/RoomButton");
                g.Until(5, "eventOpponentNotFound");
                Assert.Equal("OpponentNotFoundGameObject", Active(g, "OpponentNotFoundGameObject"));
                g.Do("press OpponentNotFoundGameObject/BackButton");
                g.Until(10, "RoomNameText");
                Assert.Contains("MainScene", g.Do("scene"));

                // Trying again once a robot is back finds it.
                g.Do("press Room0/RoomButton");
                g.Until(5, "eventOpponentNotFound");
                edit(RobotOff, RobotOn);
                g.Do("press OpponentNotFoundGameObject/TryAgainButton");
                g.Until(5, "eventMatchStart");
                Assert.StartsWith("no RectTransform", Active(g, "OpponentNotFoundGameObject"));
                Assert.Matches(@"\d+:w\d", g.Board());
            }, RobotOn, RobotOff);
    }

    [Fact]
    public void ARematchAskedAfterTheGameIsAcceptedByTheRobotAndTheRobotsRequestIsAcceptedOrDeclined()
    {
        using (var g = new Live())
        {
            // The player asks after leaving (a loss): the robot accepts and a new match starts on a fresh board.
            StartMatch(g, 0);
            g.Do("call StartGame PrepareStartGame LeaveMatchButtonListener");
            g.Until(5, "GameStatusText: You left the match");
            Assert.Equal("AfterGameMenuCanvas", Active(g, "AfterGameMenuCanvas"));
            g.Do("press RematchButton");
            g.Until(5, "\"rematch\":true");
            g.Do("wait 0.6");
            Assert.StartsWith("no RectTransform", Active(g, "AfterGameMenuCanvas"));
            Assert.Matches(@"\d+:w\d", g.Board());
            g.Do("call StartGame PrepareStartGame LeaveMatchButtonListener");
            g.Until(10, "BackToMainMenuButtonTitle");
            g.Do("press BackToMenuGameObject");
            g.Until(10, "RoomNameText");

            // A robot that lost (it declines every double here) asks for a rematch: declined, no match; accepted, a new match.
            Game.WithData(edit =>
            {
                foreach (bool accept in new[] { false, true })
                {
                    StartMatch(g, 2);
                    AwaitMyTurn(g);
                    g.Do("press doubleButton");
                    g.Until(5, "eventRematchRequest");
                    Assert.Contains("GameStatusText: Your opponent declined the double", g.Do("texts"));
                    Assert.Equal("rematchRequestPopupGameObject", Active(g, "rematchRequestPopupGameObject"));
                    g.Do("press rematchRequestPopupGameObject/" + (accept ? "AcceptButton" : "DeclineButton"));
                    Assert.Equal(accept, g.Do("until 1.5 eventMatchStart").Contains("\nok"));
                    Assert.StartsWith("no RectTransform", Active(g, "rematchRequestPopupGameObject"));
                    Assert.Equal(accept ? "no RectTransform on an active AfterGameMenuCanvas" : "AfterGameMenuCanvas", Active(g, "AfterGameMenuCanvas"));
                    if (!accept) g.Do("press BackToMenuGameObject", "until 10 RoomNameText");
                }
            }, Takes + "0.25", Takes + "-1");
        }
    }

    [Fact]
    public void AfterAPauseOrAClosedSocketMidMatchTheGameLogsInAgainAndKeepsTheBoardAndTurn()
    {
        using (var g = new Live())
        {
            StartMatch(g, 0);
            AwaitMyTurn(g);
            // Paused and resumed mid-turn: logged in again, the moved piece and the turn are kept.
            g.Do("auto");
            g.Until(3, "DiceAnimation.ShowDices");
            Assert.Contains("auto: drag", g.Do("auto"));
            string moved = g.Board();
            Assert.Contains("\nok", g.Do("pause", "wait 0.3", "resume", "until 5 login player successfully"));
            Assert.Equal(moved, g.Board());

            // The socket closes as the robot's turn starts: its roll and moves never reach the game; the next login brings them.
            for (int i = 0; i < 8 && !g.Do("auto").Contains("auto: done"); i++) { }
            string mine = g.Do("board", "call WebSocket WebSocketTest CloseWebSocket");
            AwaitMyTurn(g);
            Assert.NotEqual(Blacks(mine), Blacks(g.Board()));
            Assert.Contains("auto: roll", g.Do("auto"));
        }
    }

    [Fact]
    public void ASocketClosedMidMatchBringsTheHitAndRunNoticeOnTheNextLoginButAPauseDoesNot()
    {
        using (var g = new Live())
        {
            StartMatch(g, 0);
            Assert.Contains("\nok", g.Do("pause", "wait 0.3", "resume", "until 5 login player successfully", "wait 0.5"));
            Assert.StartsWith("no RectTransform", Active(g, "HitAndRunPopupGameObject"));
            for (int drop = 1; drop <= 2; drop++)
            {
                g.Do("call WebSocket WebSocketTest CloseWebSocket");
                g.Until(8, "HitAndRunPopupGameObject/Text: You dropped out of this match " + drop + " time(s)");
                g.Do("press HitAndRunPopupGameObject");
                Assert.StartsWith("no RectTransform", Active(g, "HitAndRunPopupGameObject"));
            }
        }
    }
}
