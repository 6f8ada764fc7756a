// The typed commands: what a touch, the back key or the OS would do to the running game, plus a few
// looks at its state (texts, board, legal moves). Run one line at a time on the main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Commands
{
    public static TextWriter Out = Console.Out;
    public static double FrameSeconds = 1.0 / 30;
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double last;
    static readonly List<string> logs = new List<string>();

    public const string Help =
        "press <object>            click a Button (its listeners); <object> is a name, tag or name/child/path\n" +
        "call <object> <Component> <Method> [args]   call a public method of a live component (an object argument by its name)\n" +
        "type <object> <text>      type text into an input field\n" +
        "push <key=value; ...>     a push message (Firebase data) reaches the device\n" +
        "config <key=value; ...>   the remote config's values on the Firebase side (the game fetches them)\n" +
        "drag <pieceId 1-30> <point 0-23|off>        drag a piece onto a board point (client's numbering)\n" +
        "moves | board | texts | scene               legal drags now / the board / visible texts / active scene\n" +
        "auto                      one step of the local turn: roll, the first legal move the game takes (drag, or tap in the tutorial), or done\n" +
        "key <KeyCode> | wait <s> | until <s> <text> | pause | resume | quit";

    public static void Init()
    {
        Application.logMessageReceivedThreaded += (text, stack, type) => { lock (logs) logs.Add(text); };
    }

    // One engine frame, paced to real time, plus the animation events that came due.
    public static void Step()
    {
        double t = clock.Elapsed.TotalSeconds, wait = FrameSeconds - (t - last);
        if (wait > 0) { Thread.Sleep(TimeSpan.FromSeconds(wait)); t = clock.Elapsed.TotalSeconds; }
        float dt = (float)(t - last);
        last = t;
        EngineHost.Frame(dt);
        Animations.Tick(dt);
    }

    // Runs game code the way the engine runs an event: an exception is logged, not thrown on.
    public static object Guard(Func<object> f)
    {
        object r = null;
        EngineHost.Run(() => r = f());
        return r;
    }
    public static void Guard(Action a) { Guard(() => { a(); return null; }); }

    // Runs one command line; false once the player has quit.
    public static bool Run(string line)
    {
        var w = (line ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        try { return Do(w); }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException) { Say("bad command: " + e.Message); return true; }
    }

    // Where the log stood when the last command other than wait and until began: until looks at what
    // was logged since, so a line the game logs while that command runs is not missed.
    static int since;

    static bool Do(string[] w)
    {
        string c = w[0].ToLowerInvariant();
        if (c != "wait" && c != "until") lock (logs) since = logs.Count;
        switch (c)
        {
            case "press": Press(string.Join(" ", w.Skip(1))); break;
            case "call": if (w.Length < 4) Say("usage: call <object> <Component> <Method> [args]"); else Call(w[1], w[2], w[3], w.Skip(4).ToArray()); break;
            case "drag": if (w.Length != 3) Say("usage: drag <pieceId> <point|off>"); else Drag(int.Parse(w[1]), w[2] == "off" ? 25 : int.Parse(w[2])); break;
            case "moves": Say(string.Join(" ", Moves().Select(m => m.Key + ">" + (m.Value == 25 ? "off" : m.Value.ToString())))); break;
            case "board": Board(); break;
            case "auto": Auto(); break;
            case "texts": foreach (var t in Texts()) Say(t); break;
            case "scene": Say(SceneManager.GetActiveScene().name); break;
            case "push": Push(string.Join(" ", w.Skip(1))); break;
            case "config": foreach (var kv in Pairs(string.Join(" ", w.Skip(1)))) lock (Firebase.RemoteConfig.FirebaseRemoteConfig.ServerValues) Firebase.RemoteConfig.FirebaseRemoteConfig.ServerValues[kv[0]] = kv[1]; break;
            case "type": TypeText(w[1], string.Join(" ", w.Skip(2))); break;
            case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Step(); break;
            case "wait": Wait(Num(w[1]), null); break;
            case "until": Say(Wait(Num(w[1]), string.Join(" ", w.Skip(2))) ? "ok" : "timeout"); break;
            case "pause": EngineHost.Pause(true); break;
            case "resume": EngineHost.Pause(false); break;
            case "quit": EngineHost.Quit(); return false;
            case "help": Say(Help); break;
            default: Say("unknown command; " + Help); break;
        }
        return !EngineHost.HasQuit;
    }

    static void Say(string s) { Out.WriteLine(s); Out.Flush(); }
    static double Num(string s) { return double.Parse(s, CultureInfo.InvariantCulture); }

    // Runs frames for up to `seconds`; with a text, stops as soon as a log line or a visible text contains it.
    static bool Wait(double seconds, string text)
    {
        double end = clock.Elapsed.TotalSeconds + seconds;
        int seen = since;
        while (clock.Elapsed.TotalSeconds < end && !EngineHost.HasQuit)
        {
            Step();
            if (text == null) continue;
            lock (logs) for (; seen < logs.Count; seen++) if (logs[seen].Contains(text)) return true;
            if (Texts().Any(t => t.Contains(text))) return true;
        }
        return false;
    }

    // An active object by name, by tag, or by "name/child/..." (the first step any object's name).
    public static GameObject Find(string what)
    {
        var parts = what.Split(new[] { '/' }, 2);
        GameObject g = null;
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>()) if (t.name == parts[0]) { g = t.gameObject; break; }
        if (g == null) g = GameObject.FindGameObjectWithTag(parts[0]);
        if (g == null || parts.Length == 1) return g;
        var c = g.transform.Find(parts[1]);
        return c != null && c.gameObject.activeInHierarchy ? c.gameObject : null;
    }

    static void Press(string what)
    {
        var g = Find(what);
        var b = g == null ? null : g.GetComponent<Button>();
        if (b == null) { Say("no active button " + what); return; }
        if (!b.isActiveAndEnabled || !b.interactable) { Say(what + " is not clickable"); return; }
        Guard(() => b.onClick.Invoke());
        Step();
    }

    static IEnumerable<string[]> Pairs(string data) { return data.Split(';').Select(x => x.Split(new[] { '=' }, 2)).Where(x => x.Length == 2).Select(x => new[] { x[0].Trim(), x[1].Trim() }); }

    // A push message reaching the device: its data pairs "key=value; key=value ...".
    static void Push(string data)
    {
        var m = new Firebase.Messaging.FirebaseMessage { From = "host", MessageType = "data" };
        foreach (var kv in Pairs(data)) m.Data[kv[0]] = kv[1];
        Guard(() => Firebase.Messaging.FirebaseMessaging.Deliver(m));
        Step();
    }

    // Types into an input field (the on-screen keyboard's part).
    static void TypeText(string what, string text)
    {
        var g = Find(what);
        var f = g == null ? null : g.GetComponent<TMPro.TMP_InputField>();
        if (f == null) Say("no input field " + what); else f.text = text;
    }

    static void Call(string what, string component, string method, string[] args)
    {
        var g = Find(what);
        var c = g == null ? null : g.GetComponents<Component>().FirstOrDefault(x => x.GetType().Name == component);
        if (c == null) { Say("no " + component + " on an active " + what); return; }
        var m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == method
            && x.GetParameters().Length >= args.Length && x.GetParameters().Skip(args.Length).All(p => p.IsOptional));
        if (m == null) { Say("no method " + component + "." + method + " taking " + args.Length + " arguments"); return; }
        var ps = m.GetParameters();
        var values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            var pt = ps[i].ParameterType;
            values[i] = i >= args.Length ? ps[i].DefaultValue : typeof(Component).IsAssignableFrom(pt) ? Find(args[i])?.GetComponent(pt) : pt.IsEnum ? Enum.Parse(pt, args[i], true) : Convert.ChangeType(args[i], pt, CultureInfo.InvariantCulture);
        }
        var r = Guard(() => m.Invoke(c, values));
        if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
        else if (m.ReturnType != typeof(void)) Say(r == null ? "null" : r.ToString());
        Step();
    }

    // ---- the board ----

    static PrepareStartGame Game() { var g = GameObject.FindGameObjectWithTag("StartGame"); return g == null ? null : g.GetComponent<PrepareStartGame>(); }
    static BoardSegments Segments() { return GameObject.FindGameObjectWithTag("BoardSegments").GetComponent<BoardSegments>(); }

    // Drags a piece (1-based id, as on the wire) onto a client point: 0-23, 24 the bar, 25 off the board.
    static void Drag(int pieceId, int point)
    {
        var game = Game();
        if (game == null) { Say("no board in this scene"); return; }
        var piece = game.mohrehList[pieceId - 1];
        var mt = piece.GetComponent<MoveAndTouch>();
        if (!mt.isActiveAndEnabled) { Say("piece " + pieceId + " cannot be dragged now"); return; }
        var target = ((RectTransform[])Scenes.Get(Segments(), "sectionRects"))[point].anchoredPosition;
        Guard(() =>
        {
            mt.OnBeginDrag(Pointer(mt, piece.localPosition));
            mt.OnDrag(Pointer(mt, target));
            mt.OnEndDrag(Pointer(mt, target));
        });
        Step();
    }

    // The screen point MoveAndTouch maps back onto a board position (its mapping is linear).
    static PointerEventData Pointer(MoveAndTouch mt, Vector2 boardPos)
    {
        Vector2 c = mt.UnscaleEventDelta(Vector3.zero), k = (Vector2)mt.UnscaleEventDelta(new Vector3(1, 1, 0)) - c;
        return new PointerEventData(null) { position = new Vector2((boardPos.x - c.x) / k.x, (boardPos.y - c.y) / k.y) };
    }

    static void Auto()
    {
        var game = Game();
        if (game == null) { Say("auto: no board"); return; }
        var rules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();
        var roll = (Button)Scenes.Get(rules, "rollDiceButton");
        var done = (GameObject)Scenes.Get(rules, "doneButtonSlider");
        var moves = Moves();
        var data = GameData.GetPlayerDataInstance();
        if (roll.isActiveAndEnabled && roll.interactable) { Say("auto: roll"); Press(roll.name); }
        else if (moves.Count > 0 && data.FinishedTutorial && !PrepareMainMenu.AreWeInTutorialInSetting)
        {
            // A drag the game refuses (the first match's drag lesson takes only its own) or takes back (its special
            // case: the move leaves a die it must play unplayable) is remembered for this board and dice; the next is tried.
            string before = BoardText();   // a refused drag leaves the board as it was
            foreach (var m in moves)
            {
                Say("auto: drag " + m.Key + " " + (m.Value == 25 ? "off" : m.Value.ToString()));
                int left = rules.remainedMoves;
                Drag(m.Key, m.Value);
                if (rules.remainedMoves != left) return;
                refused.Add(before + " " + m.Key + ">" + m.Value);
                Say("auto: the game refused it");
            }
        }
        else if (moves.Count > 0)
        {
            // In the tutorial, tap the piece it lifted out of the board, if any.
            var m = moves.Find(x => game.mohrehList[x.Key - 1].parent.name != "Board");
            if (m.Key == 0) m = moves[0];
            Say("auto: tap " + m.Key);
            Press(game.mohrehList[m.Key - 1].name);
        }
        else if (done.activeInHierarchy) { Say("auto: done"); Guard(() => done.GetComponent<DoneButtonAnimation>().CallDoneAction()); Step(); }
        else Say("auto: nothing to do");
    }

    // Drags the game refused, by the board and dice they were tried on.
    static readonly HashSet<string> refused = new HashSet<string>();

    // Legal drags for the local player now (less those the game refused on this board): piece id -> client point (25 = off).
    public static List<KeyValuePair<int, int>> Moves()
    {
        var r = new List<KeyValuePair<int, int>>();
        var game = Game();
        if (game == null) return r;
        var rules = GameObject.FindGameObjectWithTag("InGameRules").GetComponent<InGameRules>();
        if (!rules.HasRemainingMoves()) return r;
        bool host = RecieveWsCommand.isClientHost(), log = EngineHost.LogToConsole;
        string board = BoardText();
        EngineHost.LogToConsole = false;
        for (int i = host ? 0 : 15; i < (host ? 15 : 30); i++)
        {
            var mt = game.mohrehList[i].GetComponent<MoveAndTouch>();
            int from = Segments().GetPointBoardSegmentsId(game.mohrehList[i].localPosition);
            var stack = from == 24 ? PrepareStartGame.BarState[host ? 0 : 1] : from >= 0 && from < 24 ? PrepareStartGame.SegmentsState[from] : null;
            if (!mt.isActiveAndEnabled || stack == null || stack.Count == 0 || stack[stack.Count - 1].Id != i) continue;
            for (int to = from == 24 ? 0 : from + 1; to <= 25; to++)
                if (to != 24 && (bool)(Guard(() => game.CanMohrehMove(from, to, true)) ?? false) && !refused.Contains(board + " " + (i + 1) + ">" + to)) r.Add(new KeyValuePair<int, int>(i + 1, to));
        }
        EngineHost.LogToConsole = log;
        return r;
    }

    static void Board() { Say(Game() == null ? "no board in this scene" : BoardText()); }

    static string BoardText()
    {
        var sb = new StringBuilder();
        Func<IEnumerable<Mohreh>, string> ids = l => string.Join(",", l.Select(m => (m.Id < 15 ? "w" : "b") + (m.Id + 1)));
        for (int i = 0; i < 24; i++) if (PrepareStartGame.SegmentsState[i].Count > 0) sb.Append(i + ":" + ids(PrepareStartGame.SegmentsState[i]) + " ");
        sb.Append("| bar " + ids(PrepareStartGame.BarState[0]) + "/" + ids(PrepareStartGame.BarState[1]));
        sb.Append(" | off " + PrepareStartGame.OutsideState[0].Count + "/" + PrepareStartGame.OutsideState[1].Count);
        sb.Append(" | dice " + string.Join(",", InGameRules.DicesInfo.Select(d => d.DiceNumber + (d.DiceUsed ? "x" : ""))));
        sb.Append(" | you are " + (RecieveWsCommand.isClientHost() ? "white" : "black") + (PrepareStartGame.IsClientTurn ? ", your turn" : ""));
        return sb.ToString();
    }

    // "object: text" for every non-empty text on an active object.
    public static List<string> Texts()
    {
        var r = new List<string>();
        foreach (var c in UnityEngine.Object.FindObjectsOfType<Component>())
        {
            var p = c.GetType().GetProperty("text", typeof(string));
            if (p == null || !(c is Graphic || c is Selectable)) continue;
            var s = p.GetValue(c) as string;
            if (string.IsNullOrWhiteSpace(s)) continue;
            var name = c.name;   // a plain "Text" is named by its path (Room0/RewardCoinImage/Text)
            for (var t = c.transform.parent; c.name == "Text" && t != null && t.parent != null; t = t.parent) name = t.name + "/" + name;
            r.Add(name + ": " + s.Replace("\n", " "));
        }
        return r;
    }
}
