/*
 * Each test feeds the player a list of typed commands ("until <seconds> <text>", "press", "call",
 * "type", "wait", "texts") and then checks the printed output for texts and log lines. Ranked
 * gives every leaderboard test the same opening: a first match is left, the player is renamed, and
 * the name is confirmed on screen. With appends further steps to that opening. Tests that need
 * other server data run inside Game.WithData, which takes before/after text pairs.
 * LastWeeksProvincialPrizeIsClaimed also edits the data between its two starts.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// Leaderboards, local notifications, push messages, downloads and remote config, played from the
// program's start against the stand-in server.
public class LeaderboardTests
{
    /// <summary>
    /// Waits up to 20 seconds for the coin counter to read 1000, the balance the coin traces below
    /// start from.
    /// </summary>
    const string MainMenu = "until 20 coinNumberText: 1000";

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
    /// <summary>
    /// Format "N" gives 32 hex digits with no hyphens, so the name is "P" plus 8 of them (9
    /// characters). A fresh name keeps name checks from matching another run's player on the shared
    /// server.
    /// </summary>
    static string NewName() { return "P" + Guid.NewGuid().ToString("N").Substring(0, 8); }

    /// <summary>
    /// Copies first before appending, so the array returned by Ranked is never changed.
    /// </summary>
    static string[] With(string[] first, params string[] more) { var l = new System.Collections.Generic.List<string>(first); l.AddRange(more); return l.ToArray(); }

    [Fact]
    public void OldLeaderboardRanksThePlayerOnceUnlocked()
    {
        string name = NewName();
        // The final "texts" prints the screen's texts, which the asserts below search.
        string output = Game.PlayIn("GooglePlay", Game.NewData(), With(Ranked(name),
            "call Leaderboard Leaderboard LeaderboardButtonAction", "until 5 ClientUsername: " + name, "texts"));
        Game.AssertReached(output);
        // Only the digits' presence is checked, since the rank depends on every player the server
        // holds; \r?\n accepts either line ending.
        Assert.Matches(@"ClientRank: \d+\r?\n", output);
        // 5 XP is what leaving the first match in Ranked earns.
        Assert.Contains("ClientExperience: 5 XP", output);
        Assert.Contains("UsernameText: " + name, output);

        // The same below the unlock level (the running server rereads its data file).
        name = NewName();
        // The lambda ignores edit; only the trailing pair, which raises leaderBoardLevel from 1 to
        // 3, applies here. A fixed "wait 1" replaces an until because the board is expected not to
        // open.
        Game.WithData(edit => output = Game.PlayIn("GooglePlay", Game.NewData(), With(Ranked(name), "call Leaderboard Leaderboard LeaderboardButtonAction", "wait 1", "texts")),
            "\"leaderBoardLevel\": 1,", "\"leaderBoardLevel\": 3,");
        Game.AssertReached(output);
        Assert.Contains("_leaderboardNotAvailablePopupGameObject/Text: The leaderboard opens at level 3.", output);
        // No ClientUsername line means the player was never listed.
        Assert.DoesNotContain("ClientUsername: " + name, output);
    }

    [Fact]
    public void LeagueLeaderboardShowsTabsRulesAndAProvinceCanBeChosen()
    {
        // The pressed items are prefab clones. The province choice is sent explicitly and then
        // confirmed by its shown name.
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
        string output = Game.PlayLoud("CafeBazaar", Game.NewData(), null, "until 20 notification 4 scheduled in 1.00:00:00",
            "call MainMenuInfo PrepareMainMenu ClaimDailyCoin",
            "until 5 notification 4 cancelled",
            "until 5 notification 5 scheduled in 1.00:00:00",
            "press Room0/RoomButton",
            "until 10 EnableRollDiceButton",
            "call Tutorial Tutorial SkipTutorial");
        // These lines are searched anywhere in the output, in no order; the until steps above
        // already fix the order for notifications 4 and 5.
        Game.AssertReached(output);
        Assert.Contains("notification 1 scheduled in 1.00:00:00", output);
        Assert.Contains("notification 1 cancelled", output);
    }

    [Fact]
    public void PushMessageIsShownOnTheNextProfileAndItsRewardClaimed()
    {
        // The push command's fields are key=value pairs separated by ';'. The popup is awaited
        // only after ClaimDailyCoin.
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
        string output = Game.PlayLoud("CafeBazaar", Game.NewData(), null, MainMenu,
            "config serverConfig_turnSeconds=30; abtest_array={\"offer_enabled\":\"false\"}",
            "call MainMenuInfo PrepareMainMenu ClaimDailyCoin", "until 5 GetRemoteConfigs isEnabled false");
        Game.AssertReached(output);
        // The serverConfig_ key is expected in the log with its prefix and its value 30.
        Assert.Contains("GetRemoteConfigs serverConfig_ serverConfig_turnSeconds 30", output);
    }

    // The server serves its asset files over HTTP on its own port: a new asset bundle is shown once
    // (its prefab's BundleUtils claims coins and sends a raw command), a downloaded room loads before
    // its match, and the splash image is cached until the server raises its version.
    [Fact]
    public void AssetBundlesRoomsAndImagesAreDownloadedFromTheServer()
    {
        // The server's own HTTP port, where the splash entry added to the data below points.
        const string Splash = "http://localhost:8085/assets/splash.png";
        // The trailing pairs add the welcome bundle and room 7 (entry fee 50) with its own asset
        // bundle, give the splash a version 1 URL, and turn the spinner off.
        Game.WithData(edit =>
        {
            // Both starts share one data folder, so the second start sees the first one's image
            // cache and the bundle marked as viewed.
            string data = Game.NewData();
            Func<string[], string> play = cmds => Game.PlayLoud("CafeBazaar", data, null, cmds);
            // Coin trace: 1000 plus the claimed 150 gives 1150, and the sent command then shows
            // 1250. Room 7's fee of 50 later leaves 1200.
            string output = play(new[] { MainMenu, "until 10 Davinci: downloaded " + Splash,
                "call ChangeScene ChangeScene StartSceneLoading GameScene", "until 10 EnableRollDiceButton",
                "call StartGame PrepareStartGame LeaveMatchButtonListener", "until 5 IncrementLevelAction",
                "press BackToMenuGameObject", "until 15 bundle welcome",
                "call WelcomeOffer(Clone) BundleUtils ClaimReward 150", "until 5 coinNumberText: 1150",
                "call WelcomeOffer(Clone) BundleUtils SendCommand {\"comm\":\"claimFreeOffer\",\"offer\":\"telegram\"}", "until 5 coinNumberText: 1250",
                "press RoomIconPrefabGameObject(Clone)/RoomButton", "until 10 EnableRollDiceButton" });
            Game.AssertReached(output);
            Assert.Contains("Davinci: from cache " + Splash, output);
            int loaded = output.IndexOf("GetRoomData :: GameScene send play random for asset bundle room");
            // IndexOf returns -1 when the line is missing, hence > 0. The room's data must be
            // logged before the last roll button shows, proving the room loaded before its match.
            Assert.True(loaded > 0 && loaded < output.LastIndexOf("EnableRollDiceButton"), output);

            // The next start: the viewed bundle is not offered again; a new splash version is fetched anew.
            edit("\"version\": 1, \"url\": \"splash.png\"", "\"version\": 2, \"url\": \"splash.png\"");
            output = play(new[] { "until 20 coinNumberText: 1200", "wait 1" });   // the room's fee was paid
            Game.AssertReached(output);
            int cleared = output.IndexOf("Davinci: ClearCache " + Splash);
            // The download is searched only after the ClearCache line, so the refetch must follow
            // the clearing.
            Assert.True(cleared > 0 && output.IndexOf("Davinci: downloaded " + Splash, cleared) > 0, output);
            // The first start showed the bundle, so it is not offered again.
            Assert.DoesNotContain("bundle welcome", output);
        }, "\"assets\": [],", "\"assets\": [{ \"id\": 1, \"file\": \"bundles/welcome\", \"objectName\": \"WelcomeOffer\", \"version\": 1, \"isForce\": \"false\" }],",
            "\"agmCoinPack\": \"ShopCoinPack6\" }", "\"agmCoinPack\": \"ShopCoinPack6\" },\n    { \"id\": 7, \"name\": \"Lagoon\", \"nameEn\": \"Lagoon\", \"entryFee\": 50, \"prize\": 90, " +
                "\"unlockLevel\": 1, \"turnTimeOut\": \"63\", \"double\": false, \"chat\": true, \"agmCoinPack\": \"ShopCoinPack1\", \"assetBundle\": { \"file\": \"rooms/7\", \"version\": 1 } }",
            "\"cdn\": { \"splash\": { \"version\": 0, \"url\": \"\" } }", "\"cdn\": { \"splash\": { \"version\": 1, \"url\": \"splash.png\" } }",
            "\"enableSpinner\": true,", "\"enableSpinner\": false,");
    }

    // A week after a player earned XP in a province of their own, the next start offers last week's
    // prize (the server's clock is set a week ahead); the claim pays it and the offer ends.
    [Fact]
    public void LastWeeksProvincialPrizeIsClaimed()
    {
        // The trailing pairs drop stateUnlockLevel from 2 to 1 and push leagueUnlockLevel to 99,
        // so the first match's level opens the provincial board but not the league.
        Game.WithData(edit =>
        {
            string data = Game.NewData();
            // The first start only earns XP and picks a province; its output is checked for
            // reaching the end.
            Game.AssertReached(Game.Play(data, MainMenu, "press Room0/RoomButton", "until 10 EnableRollDiceButton",
                "call StartGame PrepareStartGame LeaveMatchButtonListener", "until 10 IncrementLevelAction",
                "press BackToMenuGameObject", "until 10 userNameText: Guest",
                "call NewLeaderboard NewLeaderboardController ChooseOstan 5",   // Gilan, a province no other test picks
                "call NewLeaderboard NewLeaderboardController SendChoosedOstanAction", "until 5 OstanNameText: Gilan"));
            // Seven days on the server's clock is what makes the next start offer last week's
            // prize.
            edit("\"clockDays\": 0,", "\"clockDays\": 7,");
            // The popup's name is asked for twice, once while the prize shows and once after the
            // claim and a 4-second wait.
            string output = Game.PlayLoud("CafeBazaar", data, null,
                "until 20 popups.ContainsKey NewLeaderboardRewardPopop", "texts", "call Claim2RewardPopupGameObject RectTransform get_name",
                "press Claim2RewardButton", "until 5 coinNumberText: 1500", "wait 4", "call Claim2RewardPopupGameObject RectTransform get_name");
            Game.AssertReached(output);
            // Carriage returns are stripped so the two-line expectation holds with either line
            // ending.
            Assert.Contains("Claim2Reward2DetailTexts (0): Provincial\nClaim2Reward2DetailTexts (1): 500", output.Replace("\r", ""));
            int claimed = output.IndexOf("\"reward\":\"league\",\"rewardCoins\":500");
            // The claim message must come after the popup's name was printed, that is, while the
            // popup was active.
            Assert.True(claimed > output.IndexOf("\nClaim2RewardPopupGameObject"), output);
            // Searching from the claim's index requires the disabled prize popup to be reported
            // after the claim.
            Assert.True(output.IndexOf("\"prizePopup\":{\"enable\":\"false\"", claimed) > 0, output);
            // The second name query found no active popup, so the claim closed it.
            Assert.Contains("no RectTransform on an active Claim2RewardPopupGameObject", output);
        }, "\"stateUnlockLevel\": 2,", "\"stateUnlockLevel\": 1,", "\"leagueUnlockLevel\": 1,", "\"leagueUnlockLevel\": 99,",
            "\"enableSpinner\": true,", "\"enableSpinner\": false,");
    }
}
