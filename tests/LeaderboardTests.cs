using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// Leaderboards, local notifications, push messages, downloads and remote config, played from the
// program's start against the stand-in server.
public class LeaderboardTests
{
    const string MainMenu = "until 20 coinNumberText: 1000";

    // Game.Play with the game's log kept in the output (what a command logs itself is printed only so).
    static string PlayLogged(string market, params string[] commands)
    {
        return Game.Run(new[] { "--market", market, "--data", Game.NewData() }, null, null, commands);
    }

    // A new player earns the match's XP by leaving their first match, then takes a name (the
    // boards ask for one) and opens the leaderboard.
    static string[] Ranked(string name) => new[]
    {
        MainMenu, "press Room0/RoomButton", "until 10 EnableRollDiceButton",
        "call StartGame PrepareStartGame LeaveMatchButtonListener", "until 10 IncrementLevelAction",
        "press BackToMenuGameObject", "until 10 userNameText: Guest",
        "type changeNameInputField " + name, "call ProfileInfo PrepareProfileCanvas ChangeName changeNameInputField",
        "until 5 userNameText: " + name,
    };
    static string NewName() { return "P" + Guid.NewGuid().ToString("N").Substring(0, 8); }

    static string[] With(string[] first, params string[] more) { var l = new System.Collections.Generic.List<string>(first); l.AddRange(more); return l.ToArray(); }

    [Fact]
    public void OldLeaderboardRanksThePlayerOnceUnlocked()
    {
        string name = NewName();
        string output = Game.PlayIn("GooglePlay", Game.NewData(), With(Ranked(name),
            "call Leaderboard Leaderboard LeaderboardButtonAction", "until 5 ClientUsername: " + name, "texts"));
        Game.AssertReached(output);
        Assert.Matches(@"ClientRank: \d+\r?\n", output);
        Assert.Contains("ClientExperience: 5 XP", output);
        Assert.Contains("UsernameText: " + name, output);

        // The same below the unlock level (the running server rereads its data file).
        Game.StartServer();
        string path = Game.Built("stubs/GameServer", "data.json"), data = File.ReadAllText(path);
        try
        {
            File.WriteAllText(path, data.Replace("\"leaderBoardLevel\": 1,", "\"leaderBoardLevel\": 3,"));
            System.Threading.Thread.Sleep(700);
            name = NewName();
            output = Game.PlayIn("GooglePlay", Game.NewData(), With(Ranked(name), "call Leaderboard Leaderboard LeaderboardButtonAction", "wait 1", "texts"));
        }
        finally { File.WriteAllText(path, data); System.Threading.Thread.Sleep(700); }
        Game.AssertReached(output);
        Assert.Contains("_leaderboardNotAvailablePopupGameObject/Text: The leaderboard opens at level 3.", output);
        Assert.DoesNotContain("ClientUsername: " + name, output);
    }

    [Fact]
    public void LeagueLeaderboardShowsTabsRulesAndAProvinceCanBeChosen()
    {
        string output = Game.Play(Game.NewData(), With(Ranked(NewName()),
            "press leaderboardButton", "until 5 leaderboardTitleText: Leaderboard",
            "press LeaderboardItemPrefab(Clone)", "until 5 UserDetailDescriptionText: Stats of ",
            "press ChooseOstanLeaderboardItemPrefab(Clone)", "call NewLeaderboard NewLeaderboardController SendChoosedOstanAction",
            "until 5 OstanNameText: Tehran", "texts"));
        Game.AssertReached(output);
        Assert.Contains("LeagueTabText: League", output);
        Assert.Contains("UserDetailLeagueNameText: عضو لیگ Bronze", output);
        Assert.Contains("SarasariTabLockAlertText: رده‌بنـدي سراسری از سطـح 3 بـاز مي‌شـود", output);
        Assert.Contains("GhavaninLeagueNames (1): Silver", output);
        Assert.Contains("LastWeekSarasariDescriptionText: The national board opens at level 3", output);
    }

    [Fact]
    public void LocalRemindersAreScheduledAndCancelledAsRewardsAreClaimed()
    {
        // The stand-in logs a cancel only for a notification that was scheduled.
        string output = PlayLogged("CafeBazaar", "until 20 notification 4 scheduled in 1.00:00:00",
            "call MainMenuInfo PrepareMainMenu ClaimDailyCoin",
            "until 5 notification 4 cancelled",
            "until 5 notification 5 scheduled in 1.00:00:00",
            "press Room0/RoomButton",
            "until 10 EnableRollDiceButton",
            "call Tutorial Tutorial SkipTutorial");
        Game.AssertReached(output);
        Assert.Contains("notification 1 scheduled in 1.00:00:00", output);
        Assert.Contains("notification 1 cancelled", output);
    }

    [Fact]
    public void PushMessageIsShownOnTheNextProfileAndItsRewardClaimed()
    {
        string output = Game.Play(Game.NewData(), MainMenu,
            "push showPopup=true; task=claimReward; title=A gift for you; buttonText=Claim it; rewardType=100; description=Thanks for playing",
            "call MainMenuInfo PrepareMainMenu ClaimDailyCoin",
            "until 5 NotificationPopupTitleText: A gift for you",
            "press NotificationPopupActionButton",
            "until 5 coinNumberText: 1200", "texts");
        Game.AssertReached(output);
        Assert.Contains("NotificationPopupDescriptionText: Thanks for playing", output);
    }

    [Fact]
    public void RemoteConfigValuesAreFetchedAndServerConfigSentOn()
    {
        string output = PlayLogged("CafeBazaar", MainMenu,
            "config serverConfig_turnSeconds=30; abtest_array={\"offer_enabled\":\"false\"}",
            "call MainMenuInfo PrepareMainMenu ClaimDailyCoin", "until 5 GetRemoteConfigs isEnabled false");
        Game.AssertReached(output);
        Assert.Contains("GetRemoteConfigs serverConfig_ serverConfig_turnSeconds 30", output);
    }
}
