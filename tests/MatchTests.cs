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
            string data = Game.NewData();
            var bin = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
            var root = bin;
            while (!File.Exists(Path.Combine(root.FullName, "Backgammon.sln"))) root = root.Parent;
            var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            foreach (var a in new[] { Path.Combine(root.FullName, "player", "bin", bin.Parent.Name, "net10.0", "Player.dll"), "--quiet", "--market", "CafeBazaar", "--data", data })
                info.ArgumentList.Add(a);
            Game.StartServer();
            p = Process.Start(info);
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
}
