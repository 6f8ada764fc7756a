// Stand-in for the game's server (the real one is not on this machine): settings, the WebSocket
// listener, lenient parsing of the client's hand-built JSON frames, sending and logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LitJson;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace GameServer
{
    public static class Server
    {
        // Every command and every timed action runs under this one lock.
        public static readonly object Gate = new object();
        public static JsonData Data;
        public static Random Rng = new Random();
        public static int RobotDelay, MatchWait, VsDelay, TurnSeconds, Port;
        public static bool NoRobot;
        static string[] args;

        public static void Main(string[] argv)
        {
            args = argv;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            int port = int.Parse(Setting("port", "8085"));
            RobotDelay = int.Parse(Setting("robot-delay-ms", "900"));
            MatchWait = int.Parse(Setting("match-wait-ms", "1500"));
            VsDelay = int.Parse(Setting("vs-delay-ms", "3000"));
            TurnSeconds = int.Parse(Setting("turn-seconds", "0"));
            NoRobot = Setting("no-robot", "false") == "true";
            string seed = Setting("seed", "");
            if (seed != "") Rng = new Random(int.Parse(seed));
            string dataPath = Setting("data", Path.Combine(AppContext.BaseDirectory, "data.json"));
            Data = JsonMapper.ToObject(File.ReadAllText(dataPath));
            Players.Init();
            WatchData(dataPath, File.GetLastWriteTimeUtc(dataPath));

            Port = port;
            // One port for the WebSocket and the asset files (HTTP GET under data.json's assetBaseUrl).
            var httpServer = new HttpServer(IPAddress.Parse(Setting("listen", "127.0.0.1")), port, false);
            httpServer.OnGet += (s, e) => Players.ServeFile(e.Request.RawUrl, e.Response);
            httpServer.KeepClean = false;
            httpServer.Log.Output = (d, path) => Log("   (socket) " + d.Message.Split('\n')[0]);
            httpServer.AddWebSocketService<Session>("/");
            httpServer.Start();
            Log("game server stand-in listening on ws://localhost:" + port + "/ (data " + dataPath + ", robot delay " + RobotDelay + " ms); Ctrl+C stops it");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        // --name value (or --name=value, or a bare --flag) wins over GAME_SERVER_NAME in the environment.
        public static string Setting(string name, string def)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--" + name) return i + 1 < args.Length && !args[i + 1].StartsWith("--") ? args[i + 1] : "true";
                if (args[i].StartsWith("--" + name + "=")) return args[i].Substring(name.Length + 3);
            }
            string env = Environment.GetEnvironmentVariable("GAME_SERVER_" + name.ToUpperInvariant().Replace('-', '_'));
            return string.IsNullOrEmpty(env) ? def : env;
        }

        public static void Log(string s) { Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + s); }

        public static void After(int ms, Action a)
        {
            Task.Delay(Math.Max(ms, 0)).ContinueWith(_ =>
            {
                lock (Gate)
                {
                    try { a(); } catch (Exception e) { Log("!! timed action failed: " + e); }
                }
            });
        }

        // An edited data file takes effect at once; maintenance switched on is pushed to every online player.
        static void WatchData(string path, DateTime seen)
        {
            After(300, () =>
            {
                var t = File.GetLastWriteTimeUtc(path);
                if (t != seen)
                {
                    try
                    {
                        bool wasOn = Flag(Data["maintenance"], "on");
                        Data = JsonMapper.ToObject(File.ReadAllText(path));
                        seen = t;
                        Log("   data file reloaded");
                        var mt = Data["maintenance"];
                        long end = (long)Dbl(mt, "endUnixTime");
                        if (!wasOn && Flag(mt, "on"))
                            foreach (var p in Players.ById.Values)
                                if (p.Session != null) p.Send(O("comm", "eventMaintenance", "title", Str(mt, "title"), "description", Str(mt, "description"), "end", end > 0 ? (int)(end - Now()) : 0));
                    }
                    catch (Exception e) { Log("!! data file not reloaded: " + e.Message); }
                }
                WatchData(path, seen);
            });
        }

        public static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        // The client concatenates its frames, so values like 1.2.3 or an empty value reach us
        // unquoted: quote what is not a JSON literal and turn empty values into null.
        public static JsonData ParseLenient(string text)
        {
            try { return JsonMapper.ToObject(text); }
            catch (Exception) { }
            try { return JsonMapper.ToObject(Repair(text)); }
            catch (Exception) { return null; }
        }

        static readonly Regex Literal = new Regex(@"^(true|false|null|-?\d+(\.\d+)?([eE][+-]?\d+)?)$");

        static string Repair(string s)
        {
            var sb = new StringBuilder();
            bool inStr = false;
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                sb.Append(c);
                if (inStr) { if (c == '\\' && i + 1 < s.Length) sb.Append(s[++i]); else if (c == '"') inStr = false; continue; }
                if (c == '"') { inStr = true; continue; }
                if (c != ':') continue;
                int k = i + 1;
                while (k < s.Length && char.IsWhiteSpace(s[k])) k++;
                if (k < s.Length && (s[k] == '"' || s[k] == '{' || s[k] == '[')) continue;
                int e = k;
                while (e < s.Length && s[e] != ',' && s[e] != '}' && s[e] != ']') e++;
                string v = s.Substring(k, e - k).Trim();
                sb.Append(v == "" ? "null" : Literal.IsMatch(v) ? v : "\"" + v.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
                i = e - 1;
            }
            return sb.ToString();
        }

        // Small readers for received frames and data.json: a missing key gives the default.
        public static bool Has(JsonData j, string k) { return j != null && j.IsObject && ((IDictionary)j).Contains(k); }
        public static string Str(JsonData j, string k, string def = null) { return Has(j, k) && j[k] != null ? j[k].ToString() : def; }
        public static int Int(JsonData j, string k, int def = 0)
        {
            double d;
            return double.TryParse(Str(j, k), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : def;
        }
        public static double Dbl(JsonData j, string k, double def = 0)
        {
            double d;
            return double.TryParse(Str(j, k), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : def;
        }
        public static bool Flag(JsonData j, string k) { return (Str(j, k) ?? "").ToLowerInvariant() == "true"; }

        // A JSON object for an answer: O("comm", "x", "result", true, ...).
        public static Dictionary<string, object> O(params object[] kv)
        {
            var d = new Dictionary<string, object>();
            for (int i = 0; i + 1 < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
            return d;
        }
        // LitJson cannot write a JsonData nested in other objects, so data.json parts become plain values first.
        public static object Plain(object o)
        {
            var j = o as JsonData;
            if (j != null)
            {
                if (j.IsObject) { var d = new Dictionary<string, object>(); foreach (string k in ((IDictionary)j).Keys) d[k] = Plain(j[k]); return d; }
                if (j.IsArray) { var l = new List<object>(); foreach (JsonData x in j) l.Add(Plain(x)); return l; }
                if (j.IsString) return (string)j;
                if (j.IsBoolean) return (bool)j;
                if (j.IsInt) return (int)j;
                if (j.IsLong) return (long)j;
                return (double)j;
            }
            var dict = o as Dictionary<string, object>;
            if (dict != null) { var d = new Dictionary<string, object>(); foreach (var kv in dict) d[kv.Key] = Plain(kv.Value); return d; }
            var list = o as IList;
            if (list != null && !(o is string)) { var l = new List<object>(); foreach (var x in list) l.Add(Plain(x)); return l; }
            return o;
        }

        public static List<object> L(IEnumerable items) { var l = new List<object>(); foreach (var x in items) l.Add(x); return l; }
    }

    // One client connection; ?ID= in the URL is the device id.
    public class Session : WebSocketBehavior
    {
        public string DeviceId = "";
        public Player Player;

        static readonly BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly FieldInfo InMessage = typeof(WebSocket).GetField("_inMessage", Hidden), QueueLock = typeof(WebSocket).GetField("_forMessageEventQueue", Hidden);
        static readonly MethodInfo NextMessage = typeof(WebSocket).GetMethod("message", Hidden, null, Type.EmptyTypes, null);

        protected override void OnOpen()
        {
            DeviceId = Context.QueryString["ID"] ?? "";
            Server.Log("== connect device " + DeviceId);
            // websocket-sharp passes a frame that arrived during OnOpen to Delegate.BeginInvoke,
            // which .NET does not support (the connection dies), and the client sends at once:
            // let such frames through now.
            var ws = Context.WebSocket;
            lock (QueueLock.GetValue(ws)) InMessage.SetValue(ws, false);
            NextMessage.Invoke(ws, null);
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            if (!e.IsText) return;
            JsonData j = Server.ParseLenient(e.Data);
            string comm = Server.Str(j, "comm");
            lock (Server.Gate)
            {
                Server.Log("<- " + Who() + " " + (comm ?? "(unreadable: " + e.Data + ")"));
                if (comm == null) return;
                try { Players.Handle(this, comm, j); }
                catch (Exception ex) { Server.Log("!! " + comm + " failed: " + ex); }
            }
        }

        protected override void OnClose(CloseEventArgs e)
        {
            lock (Server.Gate)
            {
                Server.Log("== disconnect " + Who());
                if (Player != null && Player.Session == this) { Player.Session = null; Matches.Dropped(Player); }
            }
        }

        string Who() { return Player != null ? "player " + Player.Id : "device " + DeviceId; }

        public void Reply(Dictionary<string, object> msg)
        {
            string text = JsonMapper.ToJson(Server.Plain(msg));
            object ok, why;
            bool failed = msg.TryGetValue("result", out ok) && ok is bool && !(bool)ok && msg.TryGetValue("errorMessage", out why);
            Server.Log("-> " + Who() + " " + msg["comm"] + (failed ? " (refused: " + msg["errorMessage"] + ")" : ""));
            try { if (State == WebSocketState.Open) Send(text); }
            catch (Exception ex) { Server.Log("!! send failed: " + ex.Message); }
        }
    }
}
