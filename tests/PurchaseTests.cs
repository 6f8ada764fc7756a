using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

// The coin shop in each market: the store stand-ins answer unpaid, and only the test's own call
// ("pay <store>" below) makes the next purchase paid; the server then checks it and the coins show.
public class PurchaseTests
{
    // The player's assemblies, loaded afresh (new statics, as in a new process of the player).
    class PlayerContext : AssemblyLoadContext
    {
        readonly string bin;
        public PlayerContext(string bin) : base(true) { this.bin = bin; }
        protected override Assembly Load(AssemblyName name)
        {
            string file = Path.Combine(bin, name.Name + ".dll");
            return name.Name.StartsWith("System") || !File.Exists(file) ? null : LoadFromAssemblyPath(file);
        }
    }

    // Runs the player in this process as its Program.Main does, with the commands typed in order;
    // "pay <store>" is the test's own call that makes that store stand-in's next purchase paid.
    internal static string PlayHere(string market, string installed, params string[] commands)
    {
        Game.StartServer();
        var context = new PlayerContext(Path.GetDirectoryName(Game.Built("player", "Player.dll")));
        Assembly stubs = context.LoadFromAssemblyName(new AssemblyName("Stubs")), player = context.LoadFromAssemblyName(new AssemblyName("Player")),
            game = context.LoadFromAssemblyName(new AssemblyName("Backgammon"));
        Type host = stubs.GetType("UnityEngine.EngineHost"), cmds = player.GetType("Commands");
        Func<Type, string, object[], object> call = (t, m, a) => t.GetMethod(m).Invoke(null, a);
        // Tests run in parallel and may write to the console too, so the log goes through a synchronized writer.
        var text = new StringWriter();
        var output = TextWriter.Synchronized(text);
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            cmds.GetField("Out").SetValue(null, output);
            host.GetProperty("DataPath").SetValue(null, Game.NewData());
            host.GetMethod("SetScreen").Invoke(null, new object[] { 1920, 1080 });
            if (installed != null) ((System.Collections.Generic.HashSet<string>)host.GetField("InstalledApps").GetValue(null)).Add(installed);
            call(player.GetType("Scenes"), "Register", new object[] { market });
            call(player.GetType("Animations"), "Hook", new object[0]);
            call(cmds, "Init", new object[0]);
            call(host, "Start", new object[] { "MainScene" });
            foreach (var c in commands)
            {
                output.WriteLine("> " + c);
                if (!c.StartsWith("pay ")) { call(cmds, "Run", new object[] { c }); continue; }
                string store = c.Substring(4);
                Type t = store == "bazaar" ? stubs.GetType("BazaarPlugin.BazaarIAB") : store == "myket" ? stubs.GetType("MyketPlugin.MyketIAB")
                    : store == "google" ? stubs.GetType("UnityEngine.Purchasing.UnityPurchasing") : game.GetType("StoreHandler");
                t.GetField("TestPaysNextPurchase", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).SetValue(null, true);
                output.WriteLine("the next " + store + " purchase is paid");
            }
            call(cmds, "Run", new object[] { "quit" });
        }
        finally { Console.SetOut(console); }
        lock (output) return text.ToString();
    }

    const string Buy = "press brandNewShopItems (5)/BuyButton";   // the last slot: ShopCoinPack1, 1000 coins

    // Game.PlayIn with the game's log kept in the output (a store's answer can come within the press),
    // the apps installed on the phone, and its time zone.
    static string PlayOn(string market, string installed, string timeZone, params string[] commands)
    {
        return Game.Run(new[] { "--market", market, "--data", Game.NewData(), "--installed", installed ?? "" }, timeZone, null, commands);
    }

    static void Before(string output, string first, string then)
    {
        int a = output.IndexOf(first, StringComparison.Ordinal), b = a < 0 ? -1 : output.IndexOf(then, a, StringComparison.Ordinal);
        Assert.True(a >= 0 && b > a, "expected \"" + first + "\" before \"" + then + "\":\n" + output);
    }

    [Fact]
    public void CafeBazaarCancelsUnpaidAndCreditsAPaidPurchaseAfterTheServerCheck()
    {
        string output = PlayHere("CafeBazaar", "com.farsitel.bazaar",
            "until 20 coinNumberText: 1000", "wait 0.5",
            Buy, "wait 0.5", "call IAP InAppStore purchaseProduct pack1",
            "wait 0.5", "pay bazaar", Buy, "until 5 coinNumberText: 2000",
            "pay subs", "call IAP InAppStore purchaseProduct pack1", "wait 1", "texts");
        Game.AssertReached(output);
        Before(output, "purchaseFailedEvent: User canceled.", "the next bazaar purchase is paid");
        Before(output, "OnError 1", "the next bazaar purchase is paid");
        Assert.Contains("productId ShopCoinPack1 orderId BAZAAR.TEST.1", output);   // CheckIABValidate sends it to the server
        Assert.Contains("consumePurchaseSucceededEvent: <BazaarPurchase> productId: ShopCoinPack1", output);
        // The paid subscription goes through StoreHandler to the server, whose check knows no such package.
        Before(output, "productId pack1 orderId SH.TEST.1", "purchase is not valid");
        Assert.Contains("SuccessMessageText: خرید با موفقیت انجام شد", output);
    }

    [Fact]
    public void MyketCancelsUnpaidAndCreditsAPaidPurchase()
    {
        string output = PlayHere("Myket", "ir.mservices.market",
            "until 20 coinNumberText: 1000", "wait 0.5",
            Buy, "wait 0.5",
            "pay myket", Buy, "until 5 coinNumberText: 2000");
        Game.AssertReached(output);
        Before(output, "iapMyket purchaseFailedEvent: User canceled.", "the next myket purchase is paid");
        Before(output, "the next myket purchase is paid", "\"comm\":\"checkPurchase\",\"result\":true");
    }

    [Fact]
    public void GlobalGooglePlayCancelsUnpaidAndChecksAPaidReceiptToken()
    {
        string output = PlayHere("GooglePlay", null,
            "until 20 coinNumberText: 1000", "wait 0.5",
            Buy, "wait 0.5",
            "pay google", Buy, "until 5 coinNumberText: 2000");
        Game.AssertReached(output);
        Before(output, "PurchaseFailureReason: UserCancelled", "the next google purchase is paid");
        Before(output, "purchaseTokenString iap-token-1", "\"comm\":\"checkInappPurchase\",\"result\":true");
    }

    // CafeBazaar with no Bazaar app on the phone becomes NoBazaar; GooglePlay and itunes in Iran's time zone use the gateway too.
    [Fact]
    public void GatewayMarketsOpenTheOrderPageAndReadBackTheLastOrder()
    {
        foreach (var m in new[] { new[] { "CafeBazaar", null, "http://test-orders.example/createOrder/" },
            new[] { "GooglePlay", "Asia/Tehran", "http://test-orders.example/createOrder/" }, new[] { "itunes", "Asia/Tehran", "https://ios-orders.example/createOrderIOS/" } })
        {
            string output = PlayOn(m[0], null, m[1],
                "until 20 coinNumberText: 1000", "wait 0.5", Buy,
                "until 3 \"comm\":\"checkLastOrder\",\"result\":false,\"errorMessage\":\"no paid order\"",
                "texts");
            Game.AssertReached(output);
            Before(output, "Application.OpenURL: " + m[2], "\"comm\":\"checkLastOrder\"");
            Assert.Contains("coinNumberText: 1000", output);
        }
    }

    // The pack of the room (agmCoinPack) is set up by the after-match profile; the player leaves the match to end it.
    [Fact]
    public void TheCoinPackOfferedAfterAMatchIsBoughtTheSameWay()
    {
        string output = PlayHere("CafeBazaar", "com.farsitel.bazaar",
            "until 20 coinNumberText: 1000", "wait 1", "press Room0/RoomButton", "wait 2",
            "call StartGame PrepareStartGame LeaveMatchButtonListener", "until 10 CoinPackPopupDescriptionText",
            "press CoinPackPopupPurchaseButton", "wait 0.5",
            "pay bazaar", "press CoinPackPopupPurchaseButton", "until 5 UpdateUserCoinAfterInGamePurchase 2000");
        Game.AssertReached(output);
        Before(output, "purchaseFailedEvent: User canceled.", "the next bazaar purchase is paid");
        Before(output, "the next bazaar purchase is paid", "productId ShopCoinPack1 orderId BAZAAR.TEST.1");
    }
}
