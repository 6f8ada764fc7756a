// Stand-in for the game's server: backgammon rules (legal moves, hits, bar, bearing off), matches
// against another player or a robot, turns and their timer, doubling, chat, game over, rematch.
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using static GameServer.Server;

namespace GameServer
{
    public class Move { public int Id, From, To, Die, Hit; } // From -1 = bar, To -2 = borne off

    // Piece ids 1-15 are the host's (side 0, moves to lower points, home 0-5), 16-30 the guest's.
    public class Board
    {
        public List<int>[] Points = new List<int>[24], Bar = { new List<int>(), new List<int>() }, Off = { new List<int>(), new List<int>() };

        public Board() { for (int i = 0; i < 24; i++) Points[i] = new List<int>(); }
        public static int SideOf(int id) { return id <= 15 ? 0 : 1; }
        static bool InHome(int p, int side) { return side == 0 ? p <= 5 : p >= 18; }

        public static Board Start(JsonData layout)
        {
            var b = new Board();
            foreach (string who in new[] { "host", "guest" })
                foreach (string point in ((System.Collections.IDictionary)layout[who]).Keys)
                    foreach (JsonData id in layout[who][point]) b.Points[int.Parse(point)].Add((int)id);
            return b;
        }

        public Board Clone()
        {
            var b = new Board();
            for (int i = 0; i < 24; i++) b.Points[i].AddRange(Points[i]);
            for (int s = 0; s < 2; s++) { b.Bar[s].AddRange(Bar[s]); b.Off[s].AddRange(Off[s]); }
            return b;
        }

        public string Key() { return string.Join("|", Points.Select(p => p.Count == 0 ? "" : SideOf(p[0]) + "x" + p.Count)) + "|" + Bar[0].Count + "|" + Bar[1].Count + "|" + Off[0].Count + "|" + Off[1].Count; }
        bool Blocked(int p, int side) { return Points[p].Count >= 2 && SideOf(Points[p][0]) != side; }
        public int Count(int p, int side) { return Points[p].Count(id => SideOf(id) == side); }
        public int Where(int id)
        {
            for (int i = 0; i < 24; i++) if (Points[i].Contains(id)) return i;
            if (Bar[SideOf(id)].Contains(id)) return -1;
            return -2;
        }
        public int Pip(int side)
        {
            int pip = Bar[side].Count * 25;
            for (int i = 0; i < 24; i++) pip += Count(i, side) * (side == 0 ? i + 1 : 24 - i);
            return pip;
        }
        public bool AllHome(int side)
        {
            if (Bar[side].Count > 0) return false;
            for (int i = 0; i < 24; i++) if (!InHome(i, side) && Count(i, side) > 0) return false;
            return true;
        }
        public bool AnyIn(int from, int to, int side) { for (int i = from; i <= to; i++) if (Count(i, side) > 0) return true; return false; }

        // The move of the top piece at `from` (-1 = bar) by `die`, or null when it is not allowed.
        public Move Single(int side, int from, int die)
        {
            if (from == -1)
            {
                if (Bar[side].Count == 0) return null;
                int entry = side == 0 ? 24 - die : die - 1;
                return Blocked(entry, side) ? null : Make(Bar[side].Last(), -1, entry, die);
            }
            if (Bar[side].Count > 0 || from < 0 || Points[from].Count == 0 || SideOf(Points[from].Last()) != side) return null;
            int to = side == 0 ? from - die : from + die;
            if (to >= 0 && to <= 23) return Blocked(to, side) ? null : Make(Points[from].Last(), from, to, die);
            if (!AllHome(side)) return null;
            int distance = side == 0 ? from + 1 : 24 - from;
            bool fartherPiece = side == 0 ? AnyIn(from + 1, 23, 0) : AnyIn(0, from - 1, 1);
            return die == distance || (die > distance && !fartherPiece) ? Make(Points[from].Last(), from, -2, die) : null;
        }

        Move Make(int id, int from, int to, int die)
        {
            int hit = to >= 0 && Points[to].Count == 1 && SideOf(Points[to][0]) != SideOf(id) ? Points[to][0] : 0;
            return new Move { Id = id, From = from, To = to, Die = die, Hit = hit };
        }

        public List<Move> Singles(int side, int die)
        {
            var list = new List<Move>();
            if (Bar[side].Count > 0) { var m = Single(side, -1, die); if (m != null) list.Add(m); return list; }
            for (int p = 0; p < 24; p++) { var m = Single(side, p, die); if (m != null) list.Add(m); }
            return list;
        }

        public void Apply(Move m)
        {
            int side = SideOf(m.Id);
            if (m.From == -1) Bar[side].Remove(m.Id); else Points[m.From].Remove(m.Id);
            if (m.Hit != 0) { Points[m.To].Remove(m.Hit); Bar[SideOf(m.Hit)].Add(m.Hit); }
            if (m.To == -2) Off[side].Add(m.Id); else Points[m.To].Add(m.Id);
        }
    }

    public static class Rules
    {
        // Every play that uses as many dice as possible (doubles = 4 moves); when only one die of
        // a non-double can be played, the larger one if it can.
        public static List<List<Move>> Plays(Board b, int side, int d1, int d2)
        {
            var all = new List<List<Move>>();
            var seen = new HashSet<string>();
            var orders = d1 == d2 ? new[] { new[] { d1, d1, d1, d1 } } : new[] { new[] { d1, d2 }, new[] { d2, d1 } };
            for (int o = 0; o < orders.Length; o++) Walk(b, side, orders[o], 0, new List<Move>(), all, seen, o + ":");
            int max = all.Max(x => x.Count);
            var best = all.Where(x => x.Count == max).ToList();
            if (max == 1 && d1 != d2 && best.Any(x => x[0].Die == Math.Max(d1, d2))) best = best.Where(x => x[0].Die == Math.Max(d1, d2)).ToList();
            return best;
        }

        static void Walk(Board b, int side, int[] dice, int k, List<Move> path, List<List<Move>> all, HashSet<string> seen, string order)
        {
            if (!seen.Add(order + k + ":" + b.Key())) return;
            var singles = k < dice.Length && b.Off[side].Count < 15 ? b.Singles(side, dice[k]) : new List<Move>();
            if (singles.Count == 0) { all.Add(new List<Move>(path)); return; }
            foreach (var m in singles)
            {
                var c = b.Clone(); c.Apply(m); path.Add(m);
                Walk(c, side, dice, k + 1, path, all, seen, order);
                path.RemoveAt(path.Count - 1);
            }
        }

        // preDice.moves: the die of each move the player must play.
        public static List<int> DiceToPlay(List<List<Move>> plays, int d1, int d2)
        {
            int n = plays[0].Count;
            if (n == 0) return new List<int>();
            if (d1 == d2) return Enumerable.Repeat(d1, n).ToList();
            return n == 2 ? new List<int> { d1, d2 } : new List<int> { plays[0][0].Die };
        }

        // Checks the client's moves ({piece:{id}, steps}) one by one against the dice to play.
        // steps is the die; a bear-off may name its exact distance while using a larger die.
        public static string Check(Board board, int side, List<int> toPlay, JsonData moves, List<Move> applied)
        {
            var dice = new List<int>(toPlay);
            var b = board.Clone();
            if (moves == null || !moves.IsArray) return "no moves";
            foreach (JsonData mv in moves)
            {
                int id = Int(mv["piece"], "id"), steps = Int(mv, "steps");
                if (id < 1 || id > 30 || Board.SideOf(id) != side) return "piece " + id + " is not yours";
                int from = b.Where(id);
                if (from == -2) return "piece " + id + " is off the board";
                Move m = dice.Contains(steps) ? b.Single(side, from, steps) : null;
                if (m == null) foreach (int d in dice.Distinct().OrderBy(x => x)) { var t = d > steps ? b.Single(side, from, d) : null; if (t != null && t.To == -2) { m = t; break; } }
                if (m == null) return "piece " + id + " cannot move " + steps;
                dice.Remove(m.Die); b.Apply(m); applied.Add(m);
            }
            if (applied.Count < toPlay.Count && b.Off[side].Count < 15) return "only " + applied.Count + " of " + toPlay.Count + " moves played";
            return null;
        }
    }

    // The robot: picks the play whose end position scores best.
    public static class Robot
    {
        public static List<Move> Choose(Match m)
        {
            int side = m.Turn;
            var best = new List<List<Move>>();
            double bestScore = double.MinValue;
            foreach (var play in m.Plays)
            {
                var b = m.B.Clone();
                foreach (var mv in play) b.Apply(mv);
                double s = Score(b, side);
                if (s > bestScore + 1e-9) { bestScore = s; best.Clear(); }
                if (Math.Abs(s - bestScore) < 1e-9) best.Add(play);
            }
            return best[Rng.Next(best.Count)];
        }

        static double Score(Board b, int side)
        {
            int opp = 1 - side;
            double s = b.Off[side].Count * 6 + b.Bar[opp].Count * 10 - b.Pip(side) * 0.2 + b.Pip(opp) * 0.1;
            for (int p = 0; p < 24; p++)
            {
                int n = b.Count(p, side);
                bool home = side == 0 ? p <= 5 : p >= 18;
                if (n >= 2) s += home ? 4 : 2;
                if (n == 1 && Exposed(b, p, side)) s -= home ? 3 : 5;
            }
            return s;
        }

        // A single piece that an opposing piece could reach with one or two dice.
        static bool Exposed(Board b, int p, int side)
        {
            int opp = 1 - side;
            if (b.Bar[opp].Count > 0) return true;
            for (int q = 0; q < 24; q++)
            {
                if (b.Count(q, opp) == 0) continue;
                int dist = opp == 0 ? q - p : p - q;
                if (dist >= 1 && dist <= 12) return true;
            }
            return false;
        }

        public static bool TakesDouble(Match m, int side) { return m.B.Pip(side) <= m.B.Pip(1 - side) * (1 + Dbl(Data["robot"], "acceptDoubleUntilBehindBy", 0.25)); }
        public static bool Doubles(Match m, int side) { return m.B.Pip(side) < m.B.Pip(1 - side) * (1 - Dbl(Data["robot"], "doubleWhenAheadBy", 0.3)); }
    }

    public class Side
    {
        public Player P; public JsonData Bot; public int BotId;
        public bool Extended; public int Hits, CoinBefore, LevelBefore, LevelXpBefore;
        public int Drops, DropsTold; // the player's sockets closed mid-match, and how many of them the hit-and-run notice told of
        public Dictionary<string, object> Xp, Agm;
        public int Id { get { return P != null ? P.Id : BotId; } }
        public string Name { get { return P != null ? P.Name : Str(Bot, "name"); } }
        public int Level { get { return P != null ? P.Level : Int(Bot, "level", 1); } }
    }

    public class Match
    {
        public int Id, Turn, TurnNumber, Cube = 1, CubeOwner = -1, DoubleFrom = -1, Winner = -1, Seq, RematchFrom = -1, Offers;
        public JsonData Room; public string Mode = "normal", March = "none", Reason = "";
        public Side[] S = new Side[2];
        public Board B;
        public int[] Dice = new int[2], Score = new int[2];
        public List<int> ToPlay = new List<int>();
        public List<List<Move>> Plays;
        public bool Rolled, Over, IsRematch, TimedOut;
        public long Deadline; // unix ms
        public int Fee { get { return Mode == "normal" ? Int(Room, "entryFee") : 0; } }
        public int PrizeBase { get { return Mode == "normal" ? Int(Room, "prize") : 0; } }
        public int Limit { get { return TurnSeconds > 0 ? TurnSeconds : int.Parse(Str(Room, "turnTimeOut", "63")); } }
        public int SideOf(Player p) { return S[0].P == p ? 0 : 1; }
        public bool CanDouble(int side) { return Flag(Room, "double") && Mode == "normal" && !Over && DoubleFrom == -1 && Cube < 64 && (CubeOwner == -1 || CubeOwner == side); }

        public Dictionary<string, object> WinnerInfo() { return Winner < 0 ? null : O("id", S[Winner].Id, "name", S[Winner].Name); }

        Dictionary<string, object> SideInfo(int i)
        {
            var s = S[i];
            return O("id", s.Id, "name", s.Name, "levelNumber", s.Level, "avatar", s.P != null ? s.P.Avatar : Int(s.Bot, "avatar"),
                "coin", s.P != null ? s.P.Coin : s.Level * 1000, "matchCount", s.P != null ? s.P.MatchCount : s.Level * 20,
                "currentPieceType", i, "showAd", Str(Data["match"], "showAd", "none"));
        }

        static List<object> Pieces(List<int> ids) { return L(ids.Select(id => O("id", id, "type", Board.SideOf(id)))); }

        // The whole match as the client's handlers read it (eventMatchStart, eventTurnStart,
        // reconnect, game over).
        public Dictionary<string, object> Snapshot()
        {
            long left = Math.Max(0, (Deadline - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 999) / 1000);
            var game = O("id", Id, "turnNumber", TurnNumber, "turnStarted", !Over,
                "turnPlayer", O("id", S[Turn].Id, "name", S[Turn].Name, "currentPieceType", Turn),
                "state", O("points", L(B.Points.Select(Pieces)), "bar", L(B.Bar.Select(Pieces)), "outside", L(B.Off.Select(Pieces))),
                "canDouble", L(new[] { CanDouble(0), CanDouble(1) }), "double", Cube,
                "matchPrize", PrizeBase * Cube * (Over ? Mult : 1), "matchBet", Fee * Cube * (Over ? Mult : 1), "matchCoin", Fee);
            var m = O("id", Id, "isOver", Over, "isStarted", true, "rematch", IsRematch, "chat", Flag(Room, "chat"), "mode", Mode,
                "turnTimeOut", Str(Room, "turnTimeOut", "63"), "remainedTime", S[Turn].P == null ? Limit : (int)left,
                "timeExtended", L(new[] { S[0].Extended, S[1].Extended }), "host", SideInfo(0), "guest", SideInfo(1), "currentGame", game,
                "preDice", O("values", L(Dice), "moves", L(ToPlay)), "pipCount", L(new[] { B.Pip(0), B.Pip(1) }),
                "timeOut", TimedOut, "march", March, "score", L(Score), "rematchTimeout", Int(Data["match"], "rematchTimeout", 15));
            if (Over)
            {
                var texts = Data["texts"]["winReason"][Reason];
                m["winReason"] = L(new[] { texts[Winner == 0 ? 0 : 1].ToString(), texts[Winner == 1 ? 0 : 1].ToString() });
                m["XPdetails"] = L(new[] { S[0].Xp, S[1].Xp });
                m["AGMParams"] = L(new[] { S[0].Agm, S[1].Agm });
                m["shareTextAGM"] = Str(Data["texts"], "shareTextAGM", "").Replace("{opponent}", S[1 - Winner].Name);
            }
            return m;
        }

        public int Mult { get { return March == "black_march" ? 3 : March == "march" ? 2 : 1; } }
    }

    public static class Matches
    {
        static int nextGame = 1, nextTicket = 1;
        static Dictionary<Player, int[]> queue = new Dictionary<Player, int[]>(); // player -> {room, ticket}

        static long NowMs() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        static void Tell(Match m, int side, Dictionary<string, object> msg) { var p = m.S[side].P; if (p != null && p.Match == m) p.Send(msg); }
        static void TellBoth(Match m, Dictionary<string, object> msg) { Tell(m, 0, msg); Tell(m, 1, msg); }
        static bool Running(Player p) { return p.Match != null && !p.Match.Over; }
        static Dictionary<string, object> WithMatch(string comm, Match m) { return O("comm", comm, "match", m.Snapshot()); }

        public static void Handle(Player p, string comm, JsonData j)
        {
            switch (comm)
            {
                case "playRandom": PlayRandom(p, j); break;
                case "playTutorial": PlayTutorial(p, j); break;
                case "leaveQueue": LeaveQueue(p); break;
                case "rollDice": RollDice(p); break;
                case "moveAllPiece": MoveAll(p, j); break;
                case "requestDouble": RequestDouble(p); break;
                case "responseDouble": ResponseDouble(p, j); break;
                case "chatMessage": Chat(p, j); break;
                case "leaveMatch": LeaveMatch(p); break;
                case "rematchRequest": RematchRequest(p); break;
                case "rematchResponse": RematchResponse(p, j); break;
                default:
                    if (!Players.NeedsNoAnswer(comm)) Log("   (" + comm + " needs no answer here)");
                    break;
            }
        }

        // ---- matchmaking ----
        static void PlayRandom(Player p, JsonData j)
        {
            int roomId = Int(j, "queueID", 0);
            JsonData room = Players.Find("rooms", roomId);
            if (Running(p)) { Resend(p, "playRandom"); return; }
            if (room == null) { p.Send(Players.Fail("playRandom", "This room does not exist")); return; }
            if (p.Level < Int(room, "unlockLevel")) { p.Send(Players.Fail("playRandom", "This room is locked")); return; }
            if (p.Coin < Int(room, "entryFee")) { p.Send(Players.Fail("playRandom", "not enough coins", "coin")); return; }
            p.Send(O("comm", "playRandom", "result", true, "upperVSText", Str(Data["texts"], "upperVSText"), "userKnowRobotStuff", null));
            queue.Remove(p);
            Player other = queue.Keys.FirstOrDefault(q => queue[q][0] == roomId && q.Session != null && !Running(q));
            if (other != null)
            {
                queue.Remove(other);
                Start(NewMatch(room, other, p, "normal"));
                return;
            }
            int ticket = nextTicket++;
            queue[p] = new[] { roomId, ticket };
            After(MatchWait, () =>
            {
                int[] q;
                if (!queue.TryGetValue(p, out q) || q[1] != ticket) return;
                queue.Remove(p);
                if (NoRobot || !Flag(Data["robot"], "enabled")) p.Send(O("comm", "eventOpponentNotFound"));
                else Start(NewMatch(room, p, null, "normal"));
            });
        }

        static void Resend(Player p, string comm)
        {
            p.Send(O("comm", comm, "result", true, "upperVSText", Str(Data["texts"], "upperVSText")));
            p.Send(WithMatch("eventMatchStart", p.Match));
        }

        static void PlayTutorial(Player p, JsonData j)
        {
            if (Running(p)) { Resend(p, "playTutorial"); return; }
            bool skip = Flag(j, "skipTutorial");
            queue.Remove(p);
            p.Send(O("comm", "playTutorial", "result", true));
            if (skip) p.Send(O("comm", "skipTutorial", "result", true));
            Start(NewMatch(Players.Find("rooms", Int(Data["tutorial"], "roomId")), p, null, skip ? "tutorialSkip" : "tutorial"));
        }

        static void LeaveQueue(Player p)
        {
            queue.Remove(p);
            p.Send(O("comm", "leaveQueue", "result", true, "match", Running(p) ? p.Match.Snapshot() : null));
        }

        static Match NewMatch(JsonData room, Player host, Player guest, string mode)
        {
            var m = new Match { Room = room, Mode = mode };
            m.S[0] = new Side { P = host };
            var bots = Data["robots"];
            int bot = Rng.Next(bots.Count);
            m.S[1] = guest != null ? new Side { P = guest } : new Side { Bot = bots[bot], BotId = 101 + bot };
            return m;
        }

        static void Start(Match m)
        {
            m.Id = nextGame++;
            m.B = Board.Start(Data["startLayout"]);
            foreach (var s in m.S)
            {
                if (s.P == null) continue;
                s.CoinBefore = s.P.Coin; s.LevelBefore = s.P.Level; s.LevelXpBefore = s.P.LevelXp;
                s.P.Coin -= Math.Min(m.Fee, s.P.Coin);
                s.P.Match = m;
                queue.Remove(s.P);
            }
            // Opening roll: one die each, the higher one moves first with both (the tutorial's host starts).
            int a, b;
            do { a = Rng.Next(1, 7); b = Rng.Next(1, 7); } while (a == b);
            // A player's first real match (only tutorials played before) opens with the client's drag lesson: piece 13 moves 5 then 6.
            if (m.Mode == "normal" && m.S[0].P != null && m.S[0].P.MatchCount == m.S[0].P.Tutorials) { a = 6; b = 5; }
            m.Turn = m.Mode == "normal" ? (a > b ? 0 : 1) : 0;
            m.TurnNumber = 1;
            Roll(m, a, b);
            m.Deadline = NowMs() + VsDelay + m.Limit * 1000L;
            Log("   match " + m.Id + " (" + m.Mode + ", room " + Int(m.Room, "id") + "): " + m.S[0].Name + " vs " + m.S[1].Name + ", side " + m.Turn + " starts with " + m.Dice[0] + "-" + m.Dice[1]);
            if (m.Mode == "normal") TellBoth(m, O("comm", "eventMatchReady"));
            TellBoth(m, WithMatch("eventMatchStart", m));
            Arm(m, VsDelay);
        }

        // ---- turns ----
        static void Roll(Match m, int a, int b)
        {
            // The tutorial deals each side its scripted k-th roll: each piece Tutorial.cs has the player tap must find a legal die.
            var script = Data["tutorial"][m.Turn == 0 ? "hostDice" : "guestDice"];
            int k = (m.TurnNumber - 1) / 2;
            if (m.Mode != "normal" && k < script.Count) { a = (int)script[k][0]; b = (int)script[k][1]; }
            m.Dice = new[] { a, b };
            m.Rolled = false;
            m.Plays = Rules.Plays(m.B, m.Turn, a, b);
            m.ToPlay = Rules.DiceToPlay(m.Plays, a, b);
        }

        static void BeginTurn(Match m, int side)
        {
            m.Turn = side;
            m.TurnNumber++;
            Roll(m, Rng.Next(1, 7), Rng.Next(1, 7));
            m.Deadline = NowMs() + m.Limit * 1000L;
            TellBoth(m, WithMatch("eventTurnStart", m));
            Arm(m, 0);
        }

        // Starts what the turn player's side does next: the robot plays, a player's timer runs.
        static void Arm(Match m, int delay)
        {
            int seq = ++m.Seq;
            if (m.S[m.Turn].P == null) Later(m, delay + RobotDelay, () => RobotTurn(m));
            else TimerAt(m, seq);
        }

        // Runs the action after `ms` unless the match has moved on (a new turn) or ended by then.
        static void Later(Match m, int ms, Action a)
        {
            int seq = m.Seq;
            After(ms, () => { if (m.Seq == seq && !m.Over) a(); });
        }

        static void TimerAt(Match m, int seq)
        {
            After((int)Math.Max(0, m.Deadline - NowMs()), () =>
            {
                if (m.Seq != seq || m.Over) return;
                if (NowMs() < m.Deadline - 20) { TimerAt(m, seq); return; }
                if (m.DoubleFrom >= 0) { m.Deadline = NowMs() + 5000; TimerAt(m, seq); return; }
                var side = m.S[m.Turn];
                if (m.ToPlay.Count == 0) { EndTurn(m, new List<Move>()); return; }
                if (!side.Extended)
                {
                    side.Extended = true;
                    m.Deadline = NowMs() + Int(Data["match"], "turnExtendSeconds", 15) * 1000L;
                    Tell(m, 1 - m.Turn, O("comm", "eventTurnExtend"));
                    TimerAt(m, seq);
                    return;
                }
                GameOver(m, 1 - m.Turn, "timeOut");
            });
        }

        static void RollDice(Player p)
        {
            var m = p.Match;
            if (!Running(p) || m.SideOf(p) != m.Turn || m.Rolled) return;
            m.Rolled = true;
            Tell(m, 1 - m.Turn, WithMatch("eventDiceRoll", m));
            if (m.ToPlay.Count == 0) Later(m, 2 * RobotDelay, () => EndTurn(m, new List<Move>()));
        }

        static void MoveAll(Player p, JsonData j)
        {
            var m = p.Match;
            if (!Running(p)) { p.Send(Players.Fail("moveAllPiece", "match is over or not exists")); return; }
            string error = m.SideOf(p) != m.Turn || m.DoubleFrom >= 0 ? "requested move is not allowed!" : null;
            var applied = new List<Move>();
            string why = error == null ? Rules.Check(m.B, m.Turn, m.ToPlay, Has(j, "moves") ? j["moves"] : null, applied) : null;
            if (why != null) error = "requested move is not valid! (" + why + ")";
            if (error != null)
            {
                Log("   rejected: " + error);
                p.Send(O("comm", "moveAllPiece", "result", false, "errorMessage", error, "moveError", "", "match", m.Snapshot()));
                return;
            }
            p.Send(O("comm", "moveAllPiece", "result", true, "errorMessage", "", "moveError", "", "match", null));
            EndTurn(m, applied);
        }

        static void EndTurn(Match m, List<Move> moves)
        {
            int side = m.Turn, hits = 0;
            foreach (var mv in moves) { if (mv.Hit != 0) hits++; m.B.Apply(mv); }
            m.S[side].Hits += hits;
            int hitXp = hits * Int(Data["match"], "hitXp", 2);
            if (hitXp > 0) Tell(m, side, O("comm", "eventPlayerGainXP", "xp", hitXp));
            var msg = WithMatch("eventAllPieceMove", m);
            msg["moves"] = L(moves.Select(mv => O("piece", O("id", mv.Id, "type", side), "steps", mv.Die)));
            Tell(m, 1 - side, msg);
            if (m.B.Off[side].Count == 15) GameOver(m, side, "bearOff");
            else BeginTurn(m, 1 - side);
        }

        static void RobotTurn(Match m)
        {
            int side = m.Turn;
            if (!m.Rolled && m.CanDouble(side) && Robot.Doubles(m, side)) { Offer(m, side, m.Cube * 2); return; }
            RobotRoll(m);
        }

        static void RobotRoll(Match m)
        {
            m.Rolled = true;
            Tell(m, 1 - m.Turn, WithMatch("eventDiceRoll", m));
            Later(m, RobotDelay, () => EndTurn(m, Robot.Choose(m)));
        }

        // ---- doubling ----
        static void RequestDouble(Player p)
        {
            var m = p.Match;
            if (!Running(p) || m.SideOf(p) != m.Turn || !m.CanDouble(m.Turn)) { Log("   double not allowed now"); return; }
            Offer(m, m.Turn, m.Cube * 2);
        }

        // An offer not answered within a turn's time counts as declined.
        static void Offer(Match m, int from, int value)
        {
            m.DoubleFrom = from;
            int to = 1 - from, offer = ++m.Offers;
            bool robot = m.S[to].P == null;
            After(robot ? RobotDelay : m.Limit * 1000, () =>
            {
                if (m.Offers == offer && !m.Over && m.DoubleFrom == from) Respond(m, to, robot && Robot.TakesDouble(m, to) ? "accept" : "deny");
            });
            if (robot) return;
            var msg = WithMatch("eventDoubleRequest", m);
            ((Dictionary<string, object>)((Dictionary<string, object>)msg["match"])["currentGame"])["double"] = value;
            msg["canDoubleAgain"] = value * 2 <= 64;
            Tell(m, to, msg);
        }

        static void ResponseDouble(Player p, JsonData j)
        {
            var m = p.Match;
            string response = Str(j, "response", "");
            if (!Running(p) || m.DoubleFrom != 1 - m.SideOf(p) || (response != "accept" && response != "deny" && response != "doubleAgain"))
            { p.Send(Players.Fail("responseDouble", "There is no double to answer")); return; }
            Respond(m, m.SideOf(p), response);
        }

        // `side` answers the other side's offer of twice the cube.
        static void Respond(Match m, int side, string response)
        {
            int asker = 1 - side;
            m.DoubleFrom = -1;
            if (response != "deny") { m.Cube *= 2; m.CubeOwner = side; }
            Log("   side " + side + " answers the double: " + response + " (cube " + m.Cube + ")");
            var reply = WithMatch("responseDouble", m);
            reply["result"] = true; reply["response"] = response;
            Tell(m, side, reply);
            if (response == "deny") { GameOver(m, asker, "denied"); return; }
            if (response == "doubleAgain") { Offer(m, side, m.Cube * 2); return; }
            Tell(m, asker, WithMatch("eventDoubleResponse", m));
            if (m.S[m.Turn].P == null && !m.Rolled) Later(m, RobotDelay, () => { if (!m.Rolled) RobotRoll(m); });
        }

        // ---- chat ----
        static void Chat(Player p, JsonData j)
        {
            var m = p.Match;
            int message = Int(j, "message"), pack = Int(j, "packId");
            if (m == null || !Flag(m.Room, "chat")) { p.Send(Players.Fail("chatMessage", "Chat is off here")); return; }
            if (!Players.OwnsSticker(p, pack)) { p.Send(Players.Fail("chatMessage", "Buy this sticker pack first")); return; }
            p.Send(O("comm", "chatMessage", "result", true, "message", message, "packId", pack));
            int other = 1 - m.SideOf(p);
            if (m.S[other].P != null) { Tell(m, other, O("comm", "eventChatMessage", "newMessage", message, "packId", pack)); return; }
            var bot = Data["robot"];
            if (Rng.NextDouble() >= Dbl(bot, "chatReplyChance", 0.5)) return;
            int answer = (int)bot["chatMessages"][Rng.Next(bot["chatMessages"].Count)];
            After(RobotDelay, () => { if (p.Match == m) p.Send(O("comm", "eventChatMessage", "newMessage", answer, "packId", 0)); });
        }

        // ---- end of a match ----
        static void LeaveMatch(Player p)
        {
            if (!Running(p)) { p.Send(Players.Fail("leaveMatch", "match is over or not exists")); return; }
            var m = p.Match;
            p.Send(O("comm", "leaveMatch", "result", true));
            GameOver(m, 1 - m.SideOf(p), "left");
        }

        static void GameOver(Match m, int winner, string reason)
        {
            if (m.Over) return;
            int loser = 1 - winner;
            m.Over = true; m.Winner = winner; m.Reason = reason; m.TimedOut = reason == "timeOut"; m.DoubleFrom = -1; m.Seq++;
            if (reason == "bearOff" && m.B.Off[loser].Count == 0)
            {
                bool back = m.B.Bar[loser].Count > 0 || (winner == 0 ? m.B.AnyIn(0, 5, loser) : m.B.AnyIn(18, 23, loser));
                m.March = back ? "black_march" : "march";
            }
            int points = m.Cube * m.Mult;
            m.Score[winner] += points;
            var rows = Data["texts"]["xpRows"];
            for (int i = 0; i < 2; i++)
            {
                var s = m.S[i];
                bool won = i == winner;
                int[] xp = { 5, won ? 20 : 0, s.Hits * Int(Data["match"], "hitXp", 2), m.Cube > 1 ? m.Cube * 5 : 0, m.B.Off[i].Count };
                int sum = xp.Sum(), marchXp = won ? sum * (m.Mult - 1) : 0;
                s.Xp = O("xp", L(xp.Select((x, k) => O("scoreText", rows[k].ToString(), "scoreSumNumber", x))),
                    "TotalSum", sum + marchXp, "OtherScoresSum", sum - xp[4], "MarchOrBlackMarchScoreSum", marchXp);
                var p = s.P;
                if (p == null)
                {
                    s.Agm = O("coinBefore", 0, "coin", 0, "levelNumberBefore", s.Level, "levelNumberAfter", s.Level, "levelParameterBefore", 0,
                        "levelParameterAfter", 0, "maxLevelParameterBefore", Players.MaxXp(s.Level), "maxLevelParameterAfter", Players.MaxXp(s.Level));
                    continue;
                }
                if (won) p.Coin += m.PrizeBase * points;
                else p.Coin -= Math.Min(p.Coin, m.Fee * (points - 1));
                int maxBefore = Players.MaxXp(p.Level);
                Players.AddXp(p, sum + marchXp);
                p.MatchCount++;
                if (m.Mode != "normal") p.Tutorials++;
                if (won) { p.WinCount++; p.Streak++; p.BestStreak = Math.Max(p.BestStreak, p.Streak); if (m.Mult > 1) p.MarchCount++; }
                else p.Streak = 0;
                s.Agm = O("coinBefore", s.CoinBefore, "coin", p.Coin, "levelNumberBefore", s.LevelBefore, "levelNumberAfter", p.Level,
                    "levelParameterBefore", s.LevelXpBefore, "levelParameterAfter", p.LevelXp, "maxLevelParameterBefore", maxBefore, "maxLevelParameterAfter", Players.MaxXp(p.Level));
            }
            Log("   match " + m.Id + " over: " + m.S[winner].Name + " wins (" + reason + ", " + m.March + ", cube " + m.Cube + ")");
            string comm = m.TimedOut ? "eventTurnTimeOut" : "eventGameOver";
            var over = WithMatch(comm, m);
            over["winner"] = m.WinnerInfo();
            TellBoth(m, over);
            for (int i = 0; i < 2; i++)
            {
                var s = m.S[i];
                if (s.P != null && s.P.Level > s.LevelBefore && s.P.LevelUp != null)
                    Tell(m, i, O("comm", "eventPlayerLevelUp", "level", s.P.LevelUp["level"], "prize", s.P.LevelUp["prize"]));
            }
            // A robot that lost asks for a rematch, unless the player asked first.
            int bot = m.S[1].P == null ? 1 : 0;
            if (m.Mode == "normal" && m.S[bot].P == null && winner != bot)
                After(RobotDelay, () => { if (m.RematchFrom == -1 && m.S[winner].P.Match == m) Ask(m, bot); });
        }

        // ---- hit and run: a player whose socket closed mid-match is told of it on logging in again ----
        public static void Dropped(Player p) { if (Running(p)) p.Match.S[p.Match.SideOf(p)].Drops++; }

        public static void Rejoined(Player p)
        {
            var s = Running(p) ? p.Match.S[p.Match.SideOf(p)] : null;
            if (s == null || s.Drops == s.DropsTold) return;
            s.DropsTold = s.Drops;
            p.Send(O("comm", "eventHitAndRun", "text", Str(Data["texts"], "hitAndRun").Replace("{count}", s.Drops.ToString())));
        }

        // ---- rematch ----
        static void RematchRequest(Player p)
        {
            var m = p.Match;
            if (m == null || !m.Over || m.Mode != "normal") { p.Send(Players.Fail("rematchRequest", "match is over or not exists")); return; }
            if (p.Coin < m.Fee) { p.Send(Players.Fail("rematchRequest", "not enough coins", "coin")); return; }
            int side = m.SideOf(p), other = 1 - side;
            // Both asked: the later request answers the earlier one.
            if (m.RematchFrom == other) { p.Send(O("comm", "rematchResponse", "result", true, "accepted", true)); AnswerRematch(m, side, true); return; }
            int timeout = Int(Data["match"], "rematchTimeout", 15);
            p.Send(O("comm", "rematchRequest", "result", true, "waitingMessage", Str(Data["texts"], "waitingMessage"), "rematchTimeout", timeout));
            if (m.S[other].P == null)
            {
                m.RematchFrom = side;
                After(RobotDelay, () => { if (p.Match == m && m.RematchFrom == side) AnswerRematch(m, other, true); });
                return;
            }
            Ask(m, side);
        }

        // `side` asks the other for a rematch; unanswered, it times out for both.
        static void Ask(Match m, int side)
        {
            m.RematchFrom = side;
            Tell(m, 1 - side, O("comm", "eventRematchRequest"));
            After(Int(Data["match"], "rematchTimeout", 15) * 1000, () =>
            {
                if (m.RematchFrom != side) return;
                m.RematchFrom = -1;
                TellBoth(m, O("comm", "eventRematchTimeOut"));
            });
        }

        static void RematchResponse(Player p, JsonData j)
        {
            var m = p.Match;
            if (m == null || !m.Over || m.RematchFrom != 1 - m.SideOf(p)) { p.Send(Players.Fail("rematchResponse", "There is no rematch request")); return; }
            bool accepted = Flag(j, "accepted");
            if (accepted && p.Coin < m.Fee) { p.Send(Players.Fail("rematchResponse", "not enough coins", "coin")); accepted = false; }
            else p.Send(O("comm", "rematchResponse", "result", true, "accepted", accepted));
            AnswerRematch(m, m.SideOf(p), accepted);
        }

        static void AnswerRematch(Match m, int side, bool accepted)
        {
            int asker = 1 - side;
            m.RematchFrom = accepted ? -2 : -1;   // -2: the rematch is on, nobody asks again
            Tell(m, asker, O("comm", "eventRematchResponse", "accepted", accepted));
            if (!accepted) return;
            var next = new Match { Room = m.Room, Mode = m.Mode, IsRematch = true, Score = (int[])m.Score.Clone() };
            next.S[0] = new Side { P = m.S[0].P, Bot = m.S[0].Bot, BotId = m.S[0].BotId };
            next.S[1] = new Side { P = m.S[1].P, Bot = m.S[1].Bot, BotId = m.S[1].BotId };
            After(500, () => Start(next));
        }
    }
}
