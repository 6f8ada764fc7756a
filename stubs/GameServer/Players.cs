// Stand-in for the game's server: players kept in memory (keyed by device id for guests), their
// accounts, profile, shop, rewards and leaderboards, and the command dispatcher.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;
using static GameServer.Server;

namespace GameServer
{
    public class Player
    {
        public int Id, Avatar, Coin, Level = 1, LevelXp, Xp, MatchCount, WinCount, MarchCount, Streak, BestStreak, NameChanges, State, Tutorials;
        public string Token, Name, Email, Market = "GlobalGooglePlay";
        public DateTime Created = DateTime.UtcNow;
        public HashSet<int> Avatars = new HashSet<int> { 0 };
        public Dictionary<int, long> Stickers = new Dictionary<int, long>(); // pack id -> end (unix s), 0 = for good
        public Dictionary<string, object> LevelUp;
        public string DailyDay, Daily2xDay, SpinDay, SpinRollDay, VideoDay, AdWatchDay, WeekKey, MonthKey, LeagueClaimWeek;
        public int VideoAds, AdWatchStep, SpinResult, SecondSpinResult, WeekXp, MonthXp, InviteCount, InviteSeen;
        public string LastWeekKey; public int LastWeekXp, SeenLeague; public HashSet<string> ToolTips = new HashSet<string>();
        public bool SecondSpinUsed, Invited, CommentDone, RegisterDismissed;
        public HashSet<string> Offers = new HashSet<string>();
        public HashSet<int> ViewedAssets = new HashSet<int>();
        public Dictionary<string, int> Verified = new Dictionary<string, int>();
        public Dictionary<string, object> LastOrder, StartedOffer;
        public string PendingEmail; public int PendingCode;
        public Session Session;
        public Match Match;

        public void Send(Dictionary<string, object> msg)
        {
            if (Session != null) Session.Reply(msg);
            else Log("-> player " + Id + " " + msg["comm"] + " (offline, dropped)");
        }
    }

    public static class Players
    {
        public static Dictionary<int, Player> ById = new Dictionary<int, Player>();
        static Dictionary<string, int> byDevice = new Dictionary<string, int>();
        static HashSet<string> recoveredDevices = new HashSet<string>();
        static Dictionary<string, int> recoveryCodes = new Dictionary<string, int>();
        static int nextId;

        public static void Init() { nextId = Int(Data["newPlayer"], "firstId", 1001); }

        static Player Create(string device, string market)
        {
            var p = new Player { Id = nextId++, Token = Guid.NewGuid().ToString("N"), Coin = Int(Data["newPlayer"], "coin"), Avatar = Int(Data["newPlayer"], "avatar") };
            p.Name = Str(Data["newPlayer"], "namePrefix", "Guest") + p.Id;
            if (!string.IsNullOrEmpty(market)) p.Market = market;
            ById[p.Id] = p;
            if (!string.IsNullOrEmpty(device)) byDevice[device] = p.Id;
            Log("   new guest " + p.Id + " for device " + device);
            return p;
        }

        static Player Find(JsonData j, string key) { Player p; return ById.TryGetValue(Int(j, key, -1), out p) ? p : null; }

        static void Bind(Session s, Player p) { s.Player = p; p.Session = s; }

        // ---- levels, coins, periods ----
        public static int MaxXp(int level) { var l = Data["levels"]; return Int(l, "firstMax") + Int(l, "maxStep") * (level - 1); }
        static int LevelPrize(int level) { var l = Data["levels"]; return Int(l, "prizeBase") + Int(l, "prizeStep") * (level - 1); }
        // Days, weeks and months follow a clock that data.json's clockDays sets ahead (a test can end a week).
        static DateTime Clock() { return DateTime.UtcNow.AddDays(Dbl(Data, "clockDays")); }
        static string Today() { return Clock().ToString("yyyy-MM-dd"); }
        static string Week() { var d = Clock(); return ISOWeek.GetYear(d) + "-W" + ISOWeek.GetWeekOfYear(d); }
        static string Month() { return Clock().ToString("yyyy-MM"); }
        static string LastWeek() { var d = Clock().AddDays(-7); return ISOWeek.GetYear(d) + "-W" + ISOWeek.GetWeekOfYear(d); }

        public static void AddXp(Player p, int xp)
        {
            if (p.WeekKey != Week()) { p.LastWeekKey = p.WeekKey; p.LastWeekXp = p.WeekXp; p.WeekKey = Week(); p.WeekXp = 0; }
            if (p.MonthKey != Month()) { p.MonthKey = Month(); p.MonthXp = 0; }
            p.Xp += xp; p.WeekXp += xp; p.MonthXp += xp; p.LevelXp += xp;
            while (p.LevelXp >= MaxXp(p.Level))
            {
                p.LevelXp -= MaxXp(p.Level);
                p.Level++;
                int prize = LevelPrize(p.Level);
                p.Coin += prize;
                p.LevelUp = O("level", p.Level, "prize", prize);
                Log("   player " + p.Id + " reached level " + p.Level + " (+" + prize + " coins)");
            }
        }
        static int PeriodXp(Player p, string period)
        {
            if (period == "weekly") return p.WeekKey == Week() ? p.WeekXp : 0;
            if (period == "monthly") return p.MonthKey == Month() ? p.MonthXp : 0;
            if (period == "lastWeek") return p.WeekKey == LastWeek() ? p.WeekXp : p.LastWeekKey == LastWeek() ? p.LastWeekXp : 0;
            return p.Xp;
        }

        static Dictionary<string, object> PlayerBrief(Player p)
        {
            return O("id", p.Id, "name", p.Name, "levelNumber", p.Level, "levelParameter", p.LevelXp, "maxLevelParameter", MaxXp(p.Level),
                "coin", p.Coin, "avatar", p.Avatar, "currentMarket", p.Market, "email", p.Email);
        }

        static Dictionary<string, object> LoginAnswer(string comm, Player p, bool recovered)
        {
            var m = p.Match;
            return O("comm", comm, "result", true, "recoveredDevice", recovered, "accessToken", p.Token, "player", PlayerBrief(p),
                "match", m == null ? null : m.Snapshot(), "winner", m == null ? null : m.WinnerInfo());
        }

        public static Dictionary<string, object> Fail(string comm, string message, string code = "")
        {
            return O("comm", comm, "result", false, "errorMessage", message, "errorCode", code, "moveError", "", "match", null);
        }

        // ---- dispatcher ----
        static readonly HashSet<string> Silent = new HashSet<string> { "rollDice", "startTurn", "requestDouble", "endSession", "setGoogleAId", "resetLevelUp",
            "resetShowComment", "resetShowRegister", "viewAsset", "viewInviteNotification", "viewToolTip", "setTestGroup" };
        public static bool NeedsNoAnswer(string comm) { return Silent.Contains(comm) || comm.StartsWith("serverConfig_"); }

        public static void Handle(Session s, string comm, JsonData j)
        {
            switch (comm)
            {
                case "createGuest": CreateGuest(s, j); return;
                case "loginPlayer": Login(s, j); return;
                case "recoverPlayer": RecoverPlayer(s, j); return;
                case "verifyRecoveryEmail": VerifyRecovery(s, j); return;
            }
            Player p = s.Player;
            if (p == null)
            {
                if (!NeedsNoAnswer(comm)) s.Reply(Fail(comm, "No player found"));
                return;
            }
            p.Session = s;
            switch (comm)
            {
                case "getProfile": p.Send(Profile(p, j)); break;
                case "changeUsername": ChangeName(p, j); break;
                case "registerPlayer": Register(p, j); break;
                case "verifyEmail": VerifyEmail(p, j); break;
                case "googleSignIn": GoogleSignIn(s, p, j); break;
                case "setState": SetState(p, j); break;
                case "buyAvatar": BuyAvatar(p, j); break;
                case "useAvatar": UseAvatar(p, j); break;
                case "buySticker": BuySticker(p, j); break;
                case "claimReward": ClaimReward(p, j); break;
                case "claimFreeOffer": ClaimFreeOffer(p, j); break;
                case "claimNotification": ClaimNotification(p, j); break;
                case "verifyInvitation": VerifyInvitation(p, j); break;
                case "getLeaderBoard": p.Send(Leaderboard(p, "getLeaderBoard")); break;
                case "getCompetitionLeaderBoard": Competition(p); break;
                case "checkPurchase":
                case "checkInappPurchase": CheckPurchase(p, comm, j); break;
                case "checkLastOrder": p.Send(p.LastOrder != null ? Merge(O("comm", comm, "result", true), p.LastOrder) : Fail(comm, "no paid order")); break;
                case "startSpecialOffer": StartSpecialOffer(p, j); break;
                case "resetLevelUp": p.LevelUp = null; break;
                case "resetShowComment": p.CommentDone = true; break;
                case "resetShowRegister": p.RegisterDismissed = true; break;
                case "viewInviteNotification": p.InviteSeen = p.InviteCount; break;
                case "viewToolTip": p.ToolTips.Add(Str(j, "tooltip", "")); break;
                case "viewAsset": p.ViewedAssets.Add(Int(j, "assetId")); break;
                default: Matches.Handle(p, comm, j); break;
            }
        }

        // ---- account ----
        static void CreateGuest(Session s, JsonData j)
        {
            string device = Str(j, "deviceID", s.DeviceId);
            int id;
            Player p = byDevice.TryGetValue(device, out id) ? ById[id] : Create(device, Str(j, "market"));
            Bind(s, p);
            s.Reply(LoginAnswer("createGuest", p, recoveredDevices.Contains(device)));
        }

        static void Login(Session s, JsonData j)
        {
            Player p = Find(j, "playerID");
            if (p == null) { s.Reply(Fail("loginPlayer", "No player found")); return; }
            if (Str(j, "accessToken") != p.Token) { s.Reply(Fail("loginPlayer", "Wrong accessToken")); return; }
            if (Has(j, "market") && Str(j, "market") != "") p.Market = Str(j, "market");
            Bind(s, p);
            s.Reply(LoginAnswer("loginPlayer", p, false));
            Matches.Rejoined(p);
        }

        static readonly Regex EmailRx = new Regex(@"^[^@\s""]+@[^@\s""]+\.[^@\s""]+$");
        static Player ByEmail(string email) { return ById.Values.FirstOrDefault(x => x.Email != null && x.Email.Equals(email, StringComparison.OrdinalIgnoreCase)); }
        static int NewCode(string email) { int code = email.EndsWith(Str(Data["testEmail"], "domain", "\n")) ? Int(Data["testEmail"], "code") : Rng.Next(10000, 100000); Log("   [email to " + email + "] your code is " + code); return code; }

        static void Register(Player p, JsonData j)
        {
            string email = (Str(j, "email") ?? "").Trim();
            Player owner = ByEmail(email);
            if (!EmailRx.IsMatch(email)) { p.Send(Fail("registerPlayer", "This email is not valid", "emailInvalid")); return; }
            if (owner != null && owner != p) { p.Send(Fail("registerPlayer", "This email belongs to another account", "emailUsed")); return; }
            p.PendingEmail = email; p.PendingCode = NewCode(email);
            p.Send(O("comm", "registerPlayer", "result", true));
        }

        static void VerifyEmail(Player p, JsonData j)
        {
            if (p.PendingEmail == null || Int(j, "code", -1) != p.PendingCode) { p.Send(Fail("verifyEmail", "The code is not correct")); return; }
            int reward = SetEmail(p, p.PendingEmail);
            p.PendingEmail = null;
            p.Send(O("comm", "verifyEmail", "result", true, "reward", reward.ToString()));
        }

        // Linking an email pays the registerEmail reward once.
        static int SetEmail(Player p, string email)
        {
            p.Email = email;
            if (!p.Offers.Add("registerEmail")) return 0;
            int reward = Int(Data["rewards"], "emailCoins");
            p.Coin += reward;
            return reward;
        }

        static void RecoverPlayer(Session s, JsonData j)
        {
            string email = (Str(j, "email") ?? "").Trim();
            Player owner = ByEmail(email);
            if (!EmailRx.IsMatch(email)) s.Reply(Fail("recoverPlayer", "This email is not valid", "emailInvalid"));
            else if (owner == null) s.Reply(Fail("recoverPlayer", "No account has this email", "emailNotFound"));
            else if (owner.Match != null && !owner.Match.Over) s.Reply(Fail("recoverPlayer", "This account is in a match now", "playerPlaying"));
            else { recoveryCodes[email.ToLowerInvariant()] = NewCode(email); s.Reply(O("comm", "recoverPlayer", "result", true)); }
        }

        static void VerifyRecovery(Session s, JsonData j)
        {
            string email = (Str(j, "email") ?? "").Trim().ToLowerInvariant();
            int code;
            Player owner = ByEmail(email);
            if (owner == null || !recoveryCodes.TryGetValue(email, out code) || code != Int(j, "code", -1)) { s.Reply(Fail("verifyRecoveryEmail", "The code is not correct")); return; }
            recoveryCodes.Remove(email);
            LinkDevice(Str(j, "deviceID", s.DeviceId), owner);
            Bind(s, owner);
            s.Reply(Merge(LoginAnswer("verifyRecoveryEmail", owner, true), O("recoveredDevice", true)));
        }

        static void LinkDevice(string device, Player p)
        {
            if (string.IsNullOrEmpty(device)) return;
            byDevice[device] = p.Id;
            recoveredDevices.Add(device);
        }

        // A Google account's email: new -> linked to this player; owned by another account ->
        // ask, then "true" moves it here, "false" recovers that account on this device.
        static void GoogleSignIn(Session s, Player p, JsonData j)
        {
            string email = (Str(j, "email") ?? "").Trim();
            string ov = Str(j, "override", "null");
            Player owner = ByEmail(email);
            if (!EmailRx.IsMatch(email)) { p.Send(Fail("googleSignIn", "This account has no valid email")); return; }
            if (owner == null || owner == p || ov == "true")
            {
                if (owner != null && owner != p) owner.Email = null;
                int reward = email.Equals(p.Email, StringComparison.OrdinalIgnoreCase) ? 0 : SetEmail(p, email);
                if (p.Offers.Add("googleSignIn")) { p.Coin += Int(Data["rewards"], "googleSignIn"); reward += Int(Data["rewards"], "googleSignIn"); }
                p.Send(O("comm", "googleSignIn", "result", true, "askPopup", false, "type", "register", "reward", reward.ToString()));
            }
            else if (ov == "false")
            {
                LinkDevice(Str(j, "deviceID", s.DeviceId), owner);
                Bind(s, owner);
                s.Reply(Merge(LoginAnswer("googleSignIn", owner, true), O("askPopup", false, "type", "recovery")));
            }
            else p.Send(O("comm", "googleSignIn", "result", true, "askPopup", true, "email", email, "type", "conflict"));
        }

        static void ChangeName(Player p, JsonData j)
        {
            string name = (Str(j, "name") ?? "").Trim();
            if (p.NameChanges >= Int(Data, "maxNameChanges", 3)) p.Send(Fail("changeUsername", "You cannot change your name any more", "maxLimit"));
            else if (name.Length < 3 || name.Length > 16) p.Send(Fail("changeUsername", "A name has 3 to 16 letters", "length"));
            else if (ById.Values.Any(x => x != p && x.Name.Equals(name, StringComparison.OrdinalIgnoreCase))) p.Send(Fail("changeUsername", "This name is taken", "taken"));
            else { p.Name = name; p.NameChanges++; p.Send(O("comm", "changeUsername", "result", true)); }
        }

        static void SetState(Player p, JsonData j)
        {
            int st = Int(j, "state", -1);
            if (st < 1 || st > Data["leaderboard"]["states"].Count) { p.Send(Fail("setState", "Unknown province")); return; }
            p.State = st;
            p.Send(O("comm", "setState", "result", true));
        }

        // ---- shop ----
        static List<object> AvatarList(Player p)
        {
            var list = new List<object>();
            foreach (JsonData a in Data["avatars"])
            {
                int id = Int(a, "id");
                list.Add(O("id", id, "price", Int(a, "price"), "used", p.Avatar == id, "locked", p.Level < Int(a, "unlockLevel"), "bought", p.Avatars.Contains(id),
                    "unlockLevel", Int(a, "unlockLevel"), "enabled", Flag(a, "enabled"), "filename", Url(Str(a, "filename")), "version", Int(a, "version"),
                    "backgroundFile", Url(Str(a, "backgroundFile")), "backgroundVersion", Int(a, "backgroundVersion")));
            }
            return list;
        }
        static string Url(string file) { return string.IsNullOrEmpty(file) ? "" : BaseUrl() + file; }
        // data.json's assetBaseUrl is a path on this server's own port ("/assets/").
        static string BaseUrl() { return "http://localhost:" + Port + Str(Data, "assetBaseUrl", "/assets/"); }

        // Any file under the asset path is a blank placeholder made here: a 1x1 PNG for images, a
        // few bytes for a bundle (the client's bundle stand-in accepts any file).
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
        public static void ServeFile(string path, WebSocketSharp.Net.HttpListenerResponse res)
        {
            string root = Str(Data, "assetBaseUrl", "/assets/");
            path = path.Split('?')[0];
            Log("<- GET " + path);
            if (!path.StartsWith(root) || path.Length == root.Length) { res.StatusCode = 404; res.Close(); return; }
            bool png = path.EndsWith(".png", StringComparison.OrdinalIgnoreCase);
            res.ContentType = png ? "image/png" : "application/octet-stream";
            WebSocketSharp.Ext.WriteContent(res, png ? Png : System.Text.Encoding.ASCII.GetBytes("blank bundle " + path.Substring(root.Length)));
        }
        // data.json "assets" (new content bundles): all are offered for caching (getAssets), those a
        // player has not yet viewed as new (newAssets, the first shown as a popup).
        static List<object> Assets(Player p, bool unseen)
        {
            return L(Data["assets"].Cast<JsonData>().Where(a => !unseen || !p.ViewedAssets.Contains(Int(a, "id")))
                .Select(a => O("id", Int(a, "id"), "file", Str(a, "file"), "objectName", Str(a, "objectName"), "version", Int(a, "version"), "isForce", Str(a, "isForce", "false"))));
        }
        public static JsonData Find(string listKey, int id) { foreach (JsonData x in Data[listKey]) if (Int(x, "id") == id) return x; return null; }

        static void BuyAvatar(Player p, JsonData j)
        {
            int id = Int(j, "avatar", -1);
            JsonData a = Find("avatars", id);
            if (a == null) { p.Send(Fail("buyAvatar", "Unknown avatar")); return; }
            if (p.Avatars.Contains(id)) { p.Send(Fail("buyAvatar", "You already own this avatar")); return; }
            if (p.Level < Int(a, "unlockLevel")) { p.Send(Fail("buyAvatar", "This avatar is locked")); return; }
            if (p.Coin < Int(a, "price")) { p.Send(Fail("buyAvatar", "not enough coins")); return; }
            p.Coin -= Int(a, "price");
            p.Avatars.Add(id);
            p.Send(O("comm", "buyAvatar", "result", true, "dynamicAvatars", AvatarList(p), "playerCoin", p.Coin, "purchasedAvatar", O("id", id, "price", Int(a, "price"))));
        }

        static void UseAvatar(Player p, JsonData j)
        {
            int id = Int(j, "avatar", -1);
            if (!p.Avatars.Contains(id)) { p.Send(Fail("useAvatar", "You do not own this avatar")); return; }
            p.Avatar = id;
            p.Send(O("comm", "useAvatar", "result", true, "dynamicAvatars", AvatarList(p), "playerCoin", p.Coin, "avatar", id));
        }

        public static bool OwnsSticker(Player p, int pack)
        {
            long end;
            return pack == 0 || (p.Stickers.TryGetValue(pack, out end) && (end == 0 || end > Now()));
        }

        static List<object> StickerList(Player p)
        {
            var list = new List<object>();
            foreach (JsonData st in Data["stickers"])
            {
                int id = Int(st, "id");
                long end;
                p.Stickers.TryGetValue(id, out end);
                list.Add(O("id", id, "name", Str(st, "name"), "bought", OwnsSticker(p, id), "endTime", OwnsSticker(p, id) && end > 0 ? (int)(end - Now()) : 0,
                    "oneTimePrice", Int(st, "oneTimePrice"), "price", st["price"]));
            }
            return list;
        }

        // days 0 (in game) or -1 (the shop) = for good at oneTimePrice, otherwise one of the pack's [days, price] tiers.
        static void BuySticker(Player p, JsonData j)
        {
            int id = Int(j, "sticker", -1), days = Int(j, "days", 0);
            JsonData st = Find("stickers", id);
            int price = -1, tier = -1;
            if (st != null && days <= 0) price = Int(st, "oneTimePrice");
            else if (st != null) for (int i = 0; i < st["price"].Count; i++) if ((int)st["price"][i][0] == days) { price = (int)st["price"][i][1]; tier = i; }
            if (price < 0) { p.Send(Fail("buySticker", "Unknown sticker pack")); return; }
            if (p.Coin < price) { p.Send(Merge(Fail("buySticker", "not enough coins"), O("packId", id, "daysIndex", Math.Max(tier, 0)))); return; }
            p.Coin -= price;
            long end;
            p.Stickers.TryGetValue(id, out end);
            p.Stickers[id] = days <= 0 || (p.Stickers.ContainsKey(id) && end == 0) ? 0 : Math.Max(end, Now()) + days * 86400L;
            p.Send(O("comm", "buySticker", "result", true, "packId", id, "stickerPrice", price, "playerCoin", p.Coin,
                "stickers", StickerList(p), "stickersText", Data["stickersText"]));
        }

        // A product is a data package key ("ShopCoinPack3", "...Off") or Google's "play_coinpack3[_off]".
        static JsonData Package(string product)
        {
            string key = product ?? "";
            var m = Regex.Match(key, @"^play_coinpack(\d+)(_off)?$");
            if (m.Success) key = "ShopCoinPack" + m.Groups[1].Value + (m.Groups[2].Success ? "Off" : "");
            foreach (JsonData pk in Data["brandNewPackages"]) if (Str(pk, "product") == key || Str(pk, "discountProduct") == key) return pk;
            foreach (JsonData pk in Data["packages"]) if (Str(pk, "product") == key) return pk;
            return null;
        }

        static void CheckPurchase(Player p, string comm, JsonData j)
        {
            string product = Str(j, "product"), token = Str(j, "purchase") ?? "";
            JsonData pk = Package(product);
            bool offer = product != null && Str(Data["specialOffer"], "productName") == product;
            int coin = offer ? Int(Data["specialOffer"], "coinValue") : Int(pk, "coin");
            int price = offer ? Int(Data["specialOffer"], "currentPrice") : Int(pk, "price");
            if ((pk == null && !offer) || token == "") { p.Send(Fail(comm, "Unknown product or purchase")); return; }
            int count;
            p.Verified.TryGetValue(token, out count);
            p.Verified[token] = ++count;
            if (count == 1)
            {
                p.Coin += coin;
                p.LastOrder = O("id", token, "product", product, "price", price, "coin", coin, "isSpecialOffer", offer ? "true" : "false", "offerSegment", offer ? Str(Data["specialOffer"], "offerName") : "none");
                if (offer) (p.StartedOffer = p.StartedOffer ?? O("id", ""))["start"] = 0L; // bought: the offer is over
            }
            p.Send(O("comm", comm, "result", true, "verifiedCount", count, "coin", coin, "price", price, "isSpecialOffer", offer ? "true" : "false",
                "offerSegment", offer ? Str(Data["specialOffer"], "offerName") : "none"));
        }

        static void StartSpecialOffer(Player p, JsonData j)
        {
            if (Data["specialOffer"] == null || Str(j, "offer") != Str(Data["specialOffer"], "offerName")) { p.Send(Fail("startSpecialOffer", "No such offer")); return; }
            if (p.StartedOffer == null) p.StartedOffer = O("start", Now(), "id", Str(j, "id"), "showTime", Str(j, "lastStartedOfferShowTime"));
            p.Send(O("comm", "startSpecialOffer", "result", true, "offer", Str(j, "offer")));
        }

        // ---- rewards ----
        static void ClaimReward(Player p, JsonData j)
        {
            string kind = Str(j, "reward", "");
            var r = Data["rewards"];
            object coins = null;
            string answerKind = kind;
            switch (kind)
            {
                case "dailyCoin":
                    if (p.DailyDay == Today()) { p.Send(Fail("claimReward", "Come back tomorrow")); return; }
                    p.DailyDay = Today(); coins = Int(r, "dailyCoin");
                    break;
                case "dailyCoin2x":
                    if (p.DailyDay == Today() && p.Daily2xDay != Today()) { p.Daily2xDay = Today(); coins = Int(r, "dailyCoin"); }
                    break;
                case "videoAd":
                    if (p.VideoDay != Today()) { p.VideoDay = Today(); p.VideoAds = 0; }
                    if (p.VideoAds >= Int(r, "videoAdsPerDay")) { p.Send(Fail("claimReward", "No more video rewards today")); return; }
                    p.VideoAds++; coins = Int(r, "videoAd");
                    break;
                case "adWatch":
                    {
                        var steps = Data["adWatch"]["rewards"];
                        if (p.AdWatchDay != Today()) { p.AdWatchDay = Today(); p.AdWatchStep = 0; }
                        if (p.AdWatchStep >= steps.Count) { p.Send(Fail("claimReward", "No more videos today")); return; }
                        int step = p.AdWatchStep;
                        coins = (int)steps[step];
                        p.AdWatchStep++;
                        p.Coin += (int)coins;
                        p.Send(O("comm", "claimReward", "result", true, "reward", kind, "rewardCoins", coins, "currentStep", step));
                        return;
                    }
                case "levelUp2x":
                    if (p.LevelUp != null) { coins = p.LevelUp["prize"]; p.LevelUp = null; }
                    if (coins != null) p.Coin += (int)coins;
                    p.Send(O("comm", "claimReward", "result", true, "reward", kind, "rewardCoins", coins, "playerCoin", p.Coin));
                    return;
                case "spinner":
                    if (p.SpinDay != Today() && p.SpinResult > 0) { p.SpinDay = Today(); coins = int.Parse(r["spinner"][p.SpinResult - 1].ToString()); }
                    break;
                case "spinnerSecondRoll":
                    if (p.SpinDay == Today() && p.SecondSpinResult > 0)
                    {
                        coins = int.Parse(r["spinner"][p.SecondSpinResult - 1].ToString());
                        if (p.SecondSpinUsed) { p.Send(O("comm", "claimReward", "result", true, "reward", kind, "rewardCoins", coins)); return; }
                        p.SecondSpinUsed = true;
                    }
                    else coins = 0;
                    break;
                case "assetBundle":
                    answerKind = "asset";
                    coins = Math.Max(0, Int(j, "assetCoin"));
                    break;
                case "league":
                    {
                        int prize = LastWeekPrizes(p).Sum();
                        if (prize > 0 && p.LeagueClaimWeek != Week()) { p.LeagueClaimWeek = Week(); coins = prize; }
                        break;
                    }
                default: p.Send(Fail("claimReward", "Unknown reward")); return;
            }
            if (coins != null) p.Coin += (int)coins;
            p.Send(O("comm", "claimReward", "result", true, "reward", answerKind, "rewardCoins", coins, "playerCoin", p.Coin));
        }

        static void ClaimFreeOffer(Player p, JsonData j)
        {
            string type = Str(j, "offer", "");
            JsonData offer = null;
            foreach (JsonData o in Data["freeOffers"]) if (Str(o, "type") == type) offer = o;
            if (offer == null) { p.Send(Fail("claimFreeOffer", "Unknown offer")); return; }
            if (type == "registerEmail" && p.Email == null) { p.Send(Fail("claimFreeOffer", "Register your email first")); return; }
            if (p.Offers.Contains(type) && type != "videoAd") { p.Send(Fail("claimFreeOffer", "Already claimed")); return; }
            p.Offers.Add(type);
            p.Coin += Int(offer, "coin");
            p.Send(O("comm", "claimFreeOffer", "result", true, "type", type, "coin", Int(offer, "coin")));
        }

        // notifCoin is the push's reward: a number of coins, or anything else for the default.
        static void ClaimNotification(Player p, JsonData j)
        {
            string kind = Str(j, "notifCoin", "");
            int coin;
            if (!int.TryParse(kind, out coin) || coin < 0) coin = Int(Data["rewards"], "notification");
            if (!p.Offers.Add("notification:" + kind + ":" + Today())) { p.Send(Fail("claimNotification", "Already claimed")); return; }
            p.Coin += coin;
            p.Send(O("comm", "claimNotification", "result", true, "coin", coin));
        }

        static void VerifyInvitation(Player p, JsonData j)
        {
            Player inviter;
            var r = Data["rewards"];
            if (p.Invited) { p.Send(Fail("verifyInvitation", "You have already entered a code")); return; }
            if (!ById.TryGetValue(Int(j, "code", -1), out inviter) || inviter == p) { p.Send(Fail("verifyInvitation", "This code is not valid")); return; }
            p.Invited = true;
            p.Coin += Int(r, "inviteeReward");
            if (inviter.InviteCount < Int(Data["invitation"], "maxInviteCount")) { inviter.InviteCount++; inviter.Coin += Int(r, "inviterReward"); }
            p.Send(O("comm", "verifyInvitation", "result", true, "reward", Int(r, "inviteeReward").ToString()));
        }

        // ---- leaderboards ----
        static List<Player> Board(string period)
        {
            return ById.Values.Where(x => PeriodXp(x, period) > 0).OrderByDescending(x => PeriodXp(x, period)).ThenBy(x => x.Id).Take(50).ToList();
        }
        static int Rank(Player p, string period) { return Board(period).IndexOf(p) + 1; }
        static List<object> Rows(string period) { return Rows(Board(period), period); }
        static List<object> Rows(List<Player> players, string period)
        {
            return L(players.Select(x => O("name", x.Name, "avatar", x.Avatar, "xp", PeriodXp(x, period), "levelNumber", x.Level,
                "coin", x.Coin, "matchCount", x.MatchCount, "winPercent", WinPercent(x), "registerDays", Days(x), "leagueName", LeagueName(x), "medals", 0, "stateMedals", 0, "leagueMedals", 0)));
        }
        static object RankOf(Player p, string period) { int r = Rank(p, period); return r == 0 ? null : O("rank", r, "xp", PeriodXp(p, period)); }
        static int WinPercent(Player p) { return p.MatchCount == 0 ? 0 : p.WinCount * 100 / p.MatchCount; }
        static int Days(Player p) { return (int)(DateTime.UtcNow - p.Created).TotalDays; }

        static Dictionary<string, object> Leaderboard(Player p, string comm)
        {
            return O("comm", comm, "result", true, "board", O("weekly", Rows("weekly"), "monthly", Rows("monthly"), "allTime", Rows("allTime")),
                "player", O("name", p.Name, "avatar", p.Avatar, "levelNumber", p.Level, "weekly", RankOf(p, "weekly"), "monthly", RankOf(p, "monthly"), "allTime", RankOf(p, "allTime")));
        }

        // data.json's vitrin (null for none): a competition's state follows its start and end (unix seconds), or a smart vitrin's item order.
        static List<object> Vitrin()
        {
            var v = Data["vitrin"];
            if (v == null) return new List<object>();
            long now = Now(), start = Int(v, "start"), end = Int(v, "end");
            var item = O("itemType", Str(v, "itemType"), "vitrinAsset", O("baseUrl", BaseUrl(), "file", Str(v, "file"), "objectName", Str(v, "objectName"), "version", Int(v, "version")));
            foreach (var k in new[] { "texts", "rulesText", "buttonText", "leaderBoardText", "competitionType", "vitrins" }) if (Has(v, k)) item[k] = v[k];
            if (Str(v, "itemType") == "competition")
            {
                item["competitionStartTimestamp"] = start; item["competitionEndTimestamp"] = end;
                item["state"] = now < start ? "announcement" : now < end ? "competition" : "results";
            }
            return L(new[] { item });
        }

        static void Competition(Player p)
        {
            p.Send(O("comm", "getCompetitionLeaderBoard", "result", true, "board", O("competition", Rows("weekly")), "scoreText", Str(Data["texts"], "competitionScoreText"),
                "player", O("name", p.Name, "avatar", p.Avatar, "levelNumber", p.Level, "competition", RankOf(p, "weekly"))));
        }

        // The league/province layout of the other markets. A player's league follows their level
        // (data.json leaderboard.leagues, 1-based, 0 = none); each tab ranks this week's XP among all
        // players, those of the player's province, or of their league, and unlocks at its level.
        static int League(Player p) { var ls = Data["leaderboard"]["leagues"]; int i = 0; while (i < ls.Count && Int(ls[i], "minLevel") <= p.Level) i++; return i; }
        static string LeagueName(Player p) { int l = League(p); return l == 0 ? "" : Str(Data["leaderboard"]["leagues"][l - 1], "name"); }
        static List<Player> Tab(Player p, string tab, string period)
        {
            return Board(period).Where(x => tab == "general" || (tab == "state" ? p.State > 0 && x.State == p.State : League(x) == League(p))).ToList();
        }
        static object TabRank(Player p, string tab, string period) { int r = Tab(p, tab, period).IndexOf(p) + 1; return r == 0 ? null : O("rank", r, "xp", PeriodXp(p, period)); }
        static bool Unlocked(Player p, string tab) { return p.Level >= Int(Data["leaderboard"], tab + "UnlockLevel"); }
        static readonly string[] Tabs = { "general", "state", "league" };
        // Last week's prize per tab (data.json leaderboard.prizes.<tab>[rank - 1][1]).
        static int[] LastWeekPrizes(Player p)
        {
            return Tabs.Select(t =>
            {
                var pr = Data["leaderboard"]["prizes"][t];
                int r = Tab(p, t, "lastWeek").IndexOf(p) + 1;
                return Unlocked(p, t) && r >= 1 && r <= pr.Count ? int.Parse(pr[r - 1][1].ToString()) : 0;
            }).ToArray();
        }
        static long WeekEnd() { var d = DateTime.UtcNow.Date; return new DateTimeOffset(d.AddDays(((8 - (int)d.DayOfWeek) % 7) == 0 ? 7 : (8 - (int)d.DayOfWeek) % 7), TimeSpan.Zero).ToUnixTimeSeconds(); }

        static Dictionary<string, object> NewLeaderboard(Player p)
        {
            var lb = Data["leaderboard"];
            var t = lb["texts"];
            int league = League(p);
            var details = Merge(O("generalLocked", Unlocked(p, "general") ? "false" : "true", "stateLocked", Unlocked(p, "state") ? "false" : "true",
                "leagueLocked", Unlocked(p, "league") ? "false" : "true", "generalUnlockLevel", Int(lb, "generalUnlockLevel"),
                "stateUnlockLevel", Int(lb, "stateUnlockLevel"), "leagueUnlockLevel", Int(lb, "leagueUnlockLevel"),
                "general", lb["prizes"]["general"], "state", lb["prizes"]["state"], "league", lb["prizes"]["league"]), (Dictionary<string, object>)Plain(lb["titles"]));
            var prizes = LastWeekPrizes(p);
            string[] titles = { Str(lb["titles"], "generalTitle"), Str(lb["titles"], "stateTitle"), Str(lb["titles"], "leagueTitle") };
            var tips = L(Tabs.Where(x => Int(lb, x + "UnlockLevel") > 1 && Unlocked(p, x) && !p.ToolTips.Contains(x + "Unlock"))
                .Select(x => O("type", "unlock", "type2", x, "text", Str(t, x + "UnlockTip"))));
            bool tierUp = p.SeenLeague > 0 && league > p.SeenLeague;
            p.SeenLeague = league;
            var r = O("switchLeaderBoard", Flag(lb, "switchLeaderBoard"), "unlockText", Str(lb, "unlockText"), "showOnboarding", Flag(lb, "showOnboarding"),
                "states", lb["states"], "medalTitleText", Str(lb, "medalTitleText"), "remainedTime", (int)(WeekEnd() - Now()),
                "board", O("board", O("general", Rows(Tab(p, "general", "weekly"), "weekly"), "league", Rows(Tab(p, "league", "weekly"), "weekly"), "state", Rows(Tab(p, "state", "weekly"), "weekly")),
                    "allTime", Rows("allTime"), "boardDetails", details,
                    "lastWeek", O("general", Rows(Tab(p, "general", "lastWeek"), "lastWeek"), "state", Rows(Tab(p, "state", "lastWeek"), "lastWeek"),
                        "league", Rows(Tab(p, "league", "lastWeek"), "lastWeek"),
                        "player", O("general", TabRank(p, "general", "lastWeek") ?? O("rank", "-", "xp", 0), "state", TabRank(p, "state", "lastWeek") ?? O("rank", "-", "xp", 0),
                            "league", TabRank(p, "league", "lastWeek") ?? O("rank", "-", "xp", 0))),
                    "player", O("name", p.Name, "avatar", p.Avatar)),
                "leagues", L(lb["leagues"].Cast<JsonData>().Select((x, i) => O("name", Str(x, "name"), "current", i + 1 == league ? "true" : "false",
                    "levelText", Str(x, "levelText"), "prizeText", Str(x, "prizeText")))),
                "lastWeekPopup", O("enable", "true", "title", Str(t, "lastWeekTitle")),
                "leaguePopup", O("enable", tierUp ? "true" : "false", "text", Str(t, "tierUpText").Replace("{league}", LeagueName(p))),
                "prizePopup", O("enable", prizes.Sum() > 0 && p.LeagueClaimWeek != Week() ? "true" : "false",
                    "prize1", L(new object[] { titles[0], prizes[0], 0 }), "prize2", L(new object[] { titles[1], prizes[1], 1 }), "prize3", L(new object[] { titles[2], prizes[2], 2 }),
                    "total", L(new object[] { Str(t, "totalText"), prizes.Sum() }), "text", Str(t, "prizeText")),
                "tooltips", tips,
                "player", O("name", p.Name, "avatar", p.Avatar, "levelNumber", p.Level, "general", TabRank(p, "general", "weekly"),
                    "state", TabRank(p, "state", "weekly"), "league", TabRank(p, "league", "weekly")));
            return Merge(r, (Dictionary<string, object>)Plain(t));
        }

        // ---- profile ----
        static Dictionary<string, object> Merge(Dictionary<string, object> a, Dictionary<string, object> b) { foreach (var kv in b) a[kv.Key] = kv.Value; return a; }

        static int CompareVersion(string a, string b)
        {
            var x = (a ?? "0").Split('.'); var y = (b ?? "0").Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                int u, v;
                int.TryParse(i < x.Length ? x[i] : "0", out u); int.TryParse(i < y.Length ? y[i] : "0", out v);
                if (u != v) return u.CompareTo(v);
            }
            return 0;
        }

        public static Dictionary<string, object> Profile(Player p, JsonData req)
        {
            var r = Data["rewards"];
            bool spinToday = p.SpinDay == Today();
            if (p.SpinRollDay != Today())
            {
                p.SpinRollDay = Today(); p.SecondSpinUsed = false;
                p.SpinResult = Rng.Next(1, r["spinner"].Count + 1); p.SecondSpinResult = Rng.Next(1, r["spinner"].Count + 1);
            }
            if (p.VideoDay != Today()) { p.VideoDay = Today(); p.VideoAds = 0; }
            int videoLeft = Int(r, "videoAdsPerDay") - p.VideoAds;
            string version = Str(req, "version", "0");
            var up = Data["update"];
            bool needUpdate = CompareVersion(version, Str(up, "latestVersion")) < 0;
            var mt = Data["maintenance"];
            long end = (long)Dbl(mt, "endUnixTime");
            bool maintenance = Flag(mt, "on") && (end == 0 || end > Now());
            string adService = Str(Data["adService"], p.Market) ?? Str(Data["adService"], "default");

            var rooms = new List<object>();
            foreach (JsonData rm in Data["rooms"])
                rooms.Add(O("id", Int(rm, "id"), "name", Str(rm, "name"), "nameEn", Str(rm, "nameEn"), "entryFee", Int(rm, "entryFee"), "maxPrize", Int(rm, "prize"),
                    "unlockLevel", Int(rm, "unlockLevel"), "locked", p.Level < Int(rm, "unlockLevel") ? "true" : "false", "enabled", "true",
                    "isAssetBundle", Has(rm, "assetBundle") ? "true" : "false", "isTemporary", "false", "remainedTime", 0, "agmCoinPack", Str(rm, "agmCoinPack"),
                    "assetBundle", Has(rm, "assetBundle") ? O("file", Url(Str(rm["assetBundle"], "file")), "version", Int(rm["assetBundle"], "version")) : null));

            var offers = L(Data["freeOffers"].Cast<JsonData>().Select(o => O("type", Str(o, "type"), "coin", Int(o, "coin"), "claimed", Str(o, "type") != "videoAd" && p.Offers.Contains(Str(o, "type")))));
            var inv = Data["invitation"];
            int maxInvite = Int(inv, "maxInviteCount");
            string code = p.Id.ToString();
            var invitation = O("result", true, "invitePrizes", inv["invitePrizes"], "inviteFriendTitle", Str(inv, "inviteFriendTitle"), "inviteBottomText", Str(inv, "inviteBottomText"),
                "inviteCode", code, "maxInviteCount", maxInvite, "unit", Str(inv, "unit"), "shareText", Str(inv, "shareText").Replace("{code}", code),
                "enableInviteFriendButton", "true", "invited", p.Invited ? "true" : "false", "currentInviteCount", p.InviteCount,
                "enterInviteCodePopupTitle", Str(inv, "enterInviteCodePopupTitle"), "showNotif", p.InviteCount > p.InviteSeen ? "true" : "false", "popupText1", Str(inv, "popupText1"),
                "popupText2", Str(inv, "popupText2"), "inviteReward", (p.InviteCount * Int(r, "inviterReward")).ToString(), "tooltip", "false");
            var aw = Data["adWatch"];
            var adWatch = O("result", true, "dailyTitle", Str(aw, "dailyTitle"), "dailyText", Str(aw, "dailyText"), "dailyReward", Int(r, "dailyCoin").ToString(),
                "dailyVideoReward", (2 * Int(r, "dailyCoin")).ToString(), "rewards", AdSteps(p), "getRewardText1", Str(aw, "getRewardText1"),
                "getRewardText2", Str(aw, "getRewardText2"), "getRewardText3", Str(aw, "getRewardText3"), "waitRewardText1", Str(aw, "waitRewardText1"),
                "waitRewardText2", Str(aw, "waitRewardText2"), "watchTimer", Int(aw, "watchTimer"), "resetTimer", Int(aw, "resetTimer"));
            bool spinAvailable = !spinToday && Flag(Data, "enableSpinner");
            var spinner = O("result", true, "spinner", r["spinner"], "playerSpinner", p.SpinResult, "playerSecondSpinner", p.SecondSpinResult,
                "segment", spinToday && !p.SecondSpinUsed ? "newSpinner" : "oldSpinner");
            var lb = Data["leaderboard"];

            var player = Merge(PlayerBrief(p), O("matchCount", p.MatchCount, "usernameChange", p.NameChanges, "spinner", spinAvailable ? 1 : 0,
                "dailyCoin", p.DailyDay == Today() ? 0 : Int(r, "dailyCoin"), "videoAd", videoLeft, "claimedSpinner", !spinAvailable,
                "showComment", !p.CommentDone && p.MatchCount >= Int(Data, "commentAfterMatches", 5) ? 1 : 0,
                "showRegister", p.Email == null && !p.RegisterDismissed && p.MatchCount >= Int(Data, "registerReminderAfterMatches", 3) ? 1 : 0,
                "levelUp", p.LevelUp, "xp", p.Xp, "winCount", p.WinCount, "winPercent", WinPercent(p), "bestStreak", p.BestStreak,
                "leagueChampion", 0, "marchCount", p.MarchCount, "installTime", Days(p), "league", League(p).ToString(),
                "weekly", RankOf(p, "weekly"), "monthly", RankOf(p, "monthly"), "allTime", RankOf(p, "allTime")));

            var shop = O("result", true, "packages", Data["packages"], "brandNewPackages", Data["brandNewPackages"], "tipText", Str(Data, "tipText"),
                "dynamicAvatars", AvatarList(p), "playerCoin", p.Coin, "stickers", StickerList(p), "stickersText", Data["stickersText"]);

            return O("comm", "getProfile", "result", true,
                "maintenance", O("on", maintenance, "title", Str(mt, "title"), "description", Str(mt, "description"), "end", end > 0 ? (int)(end - Now()) : 0),
                "getShopPackages", shop, "player", player, "itemsShopLevel", Int(Data, "itemsShopLevel"),
                "checkUpdate", O("result", needUpdate, "blackList", CompareVersion(version, Str(up, "minVersion")) < 0, "message", Str(up, "message"),
                    "link", Str(up, "link"), "updateTextInSetting", Str(up, "updateTextInSetting"), "coinValue", Int(up, "coinValue")),
                "newAssets", O("assets", Assets(p, true), "vitrin", Vitrin()), "baseUrl", BaseUrl(),
                "emailCoins", Int(r, "emailCoins"), "cdn", O("splash", O("version", Int(Data["cdn"]["splash"], "version"), "url", Url(Str(Data["cdn"]["splash"], "url")))),
                "getAssets", O("result", true, "baseUrl", BaseUrl(), "assets", Assets(p, false)),
                "getRooms", O("result", true, "coin", p.Coin, "rooms", rooms), "getCustomDimensions", AbTests(p),
                "getFreeOffers", O("result", true, "offers", offers), "getInvitation", invitation, "support", Data["support"],
                "adService", adService, "specialOffer", SpecialOffer(p), "enableSpinner", Flag(Data, "enableSpinner") ? "true" : "false",
                "gprating", Str(Data, "gprating", "null"), "leaderBoardLevel", Int(Data, "leaderBoardLevel"), "leaderboard", NewLeaderboard(p),
                "medals", O("general1", 0, "general2", 0, "general3", 0, "state1", 0, "state2", 0, "state3", 0, "league1", 0, "league2", 0, "league3", 0),
                "state", O("registerText", Str(lb, "registerText"), "state", p.State, "canChange", "true", "changeText", Str(lb, "changeText")),
                "adWatch", adWatch, "dailyType", Str(Data, "dailyType", "oldDaily"), "getSpinner", spinner,
                "board", Leaderboard(p, "")["board"]);
        }

        // The step-by-step video ads: [coins, "1" once watched today] per step.
        static List<object> AdSteps(Player p)
        {
            int done = p.AdWatchDay == Today() ? p.AdWatchStep : 0, i = 0;
            return L(Data["adWatch"]["rewards"].Cast<JsonData>().Select(c => L(new[] { c.ToString(), i++ < done ? "1" : "0" })));
        }

        // The A/B tests (data.json abTests): a player's group follows their id.
        static object AbTests(Player p)
        {
            return O("result", true, "tests", L(Data["abTests"].Cast<JsonData>().Select(t => O("type", Str(t, "type"), "name", Str(t, "name"),
                "value", t["groups"][p.Id % t["groups"].Count].ToString()))));
        }

        // data.json's special offer: enabled, with no lastOffer ("null") until the client starts it
        // (startSpecialOffer, with its id and trigger), then the started one counting down; once
        // ended or bought its id is the last ended one.
        static Dictionary<string, object> SpecialOffer(Player p)
        {
            var so = Data["specialOffer"];
            if (so == null) return O("result", false);
            var st = p.StartedOffer;
            long left = st == null ? 0 : Math.Max(0, Int(so, "durationSeconds", 3600) - (Now() - (long)st["start"]));
            string name = Str(so, "offerName");
            var assets = O(name, O(Str(so, "offerType"), L(so["specialAssets"].Cast<JsonData>().Select(a => L(new object[] { Url(a[0].ToString()), a[1].ToString() })))));
            if (left == 0) return O("result", true, "remainedTime", 0, "lastOffer", "null", "offersStates", O(name, true), "specialAssets", assets,
                "lastEndedOfferId", st == null ? "" : st["id"], "properties", new List<object>());
            var last = O("offerId", st["id"], "currentOfferName", name, "productName", Str(so, "productName"), "showTime", st["showTime"],
                "initPrice", Str(so, "initPrice"), "currentPrice", Str(so, "currentPrice"), "discountPercent", Str(so, "discountPercent"), "timeRemained", left.ToString(),
                "offerType", Str(so, "offerType"), "coinValue", Str(so, "coinValue"), "bundleText", Str(so, "bundleText"), "bundleType", Str(so, "bundleType"),
                "bundleIds", Str(so, "bundleIds", ""), "sureToCloseOffer", Str(so, "sureToCloseOffer"), "assetIndex", Int(so, "assetIndex"),
                "notifEnabled", Str(so, "notifEnabled"), "boxLabelText", Str(so, "boxLabelText"));
            return O("result", true, "remainedTime", (int)left, "lastOffer", last, "offersStates", O(name, true), "specialAssets", assets,
                "lastEndedOfferId", "", "properties", new List<object>());
        }
    }
}
