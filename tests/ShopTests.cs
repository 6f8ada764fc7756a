/*
 * Drives the game with scripted commands (press, call, until, wait, texts) through Game.Play,
 * Game.PlayIn and PurchaseTests.PlayHere, then asserts on the text log each run returns. Most
 * tests start from fresh data from Game.NewData, but the spinner and invite tests play the same
 * data directory more than once so a later start sees what an earlier one saved. Coin balances are
 * followed through the coinNumberText lines in the log. Answers pulls the line printed right after
 * each run of one command, and WithVitrin plays one start with data.json's vitrin entry swapped in
 * through Game.WithData.
 */
using System.Text.RegularExpressions;
using Xunit;

// Shops, free coins and rewards, from a new guest's main menu (1000 coins) against the stand-in server.
public class ShopTests
{
    /// <summary>
    /// Every test here starts only once the main menu's coin text shows the new guest's 1000 coins,
    /// waiting with a limit of 20.
    /// </summary>
    const string Menu = "until 20 coinNumberText: 1000";

    [Fact]
    public void AvatarShopBuysAnAvatarUsesAnOwnedOneAndSendsALowBalanceToTheCoinShop()
    {
        // Coins: avatar 1 at 500 leaves 1000 - 500 = 500. BuyAvatar 3 asks 2500, more than the 500
        // held, so the coin shop button is queried next. Avatar 2 at 400 then leaves 500 - 400 =
        // 100.
        string output = Game.Play(Game.NewData(), Menu,
            "press _avatarShopButton",
            "press avatarShopItemGameObjectTransform(Clone)/PurchaseButton",   // avatar 1, 500 coins
            "until 5 coinNumberText: 500",
            "call avatarImage Image get_sprite",
            "call ShopController PrepareAvatarShop BuyAvatar 3 2500",           // too few coins
            "call coinShopActiveButton Button get_isActiveAndEnabled",
            "call ShopController PrepareAvatarShop BuyAvatar 2 400",
            "until 5 coinNumberText: 100", "wait 1",                             // avatar 2's image downloaded
            "press avatarShopItemGameObjectTransform(Clone)/SelectAvatarButton", // back to avatar 1
            "wait 0.5",
            "call avatarImage Image get_sprite");
        // Each run's output goes through Game.AssertReached before the specific checks.
        Game.AssertReached(output);
        // Both sprite reads must give avatar 1's image: the first right after buying it, the
        // second after selecting it again once avatar 2 was bought.
        Assert.Equal(new[] { "http://localhost:8085/assets/avatars/1.png (UnityEngine.Sprite)", "http://localhost:8085/assets/avatars/1.png (UnityEngine.Sprite)" }, Answers(output, "call avatarImage Image get_sprite"));
        // One True means the coin shop button was active after the BuyAvatar call that asked more
        // coins than the player held.
        Assert.Equal(new[] { "True" }, Answers(output, "call coinShopActiveButton Button get_isActiveAndEnabled"));
    }

    [Fact]
    public void StickerShopChargesThePriceOfTheDaysChosenAndCountsThemDown()
    {
        // 1000 - 150 for seven days of pack 1 leaves 850, and the pack's use count starts at the
        // seven days chosen.
        string output = Game.Play(Game.NewData(), Menu,
            "press _stickerShopButton",
            "call ShopController PrepareStickerShop BuyStickerPack 1 1 7 150",   // 7 days of pack 1: 150 (for good: 300)
            "until 5 coinNumberText: 850",
            "until 3 UseCountText: 7");
        Game.AssertReached(output);
    }

    [Fact]
    public void DailyCoinAndItsDoubleThroughAVideoAd()
    {
        // Coins: the daily claim gives 1000 + 100 = 1100, the doubling ad another 100 for 1200,
        // and the second claim on the same day must add nothing.
        string output = Game.Play(Game.NewData(), Menu,
            "call MainMenuInfo PrepareMainMenu ClaimDailyCoin",
            "until 5 coinNumberText: 1100",
            "call Tapsell PrepareTapsell Show dailyCoin2x",
            "until 5 coinNumberText: 1200",
            "call MainMenuInfo PrepareMainMenu ClaimDailyCoin",                 // once a day
            "wait 2", "texts");
        Game.AssertReached(output);
        // The trailing newline, with carriage returns removed, keeps a longer number such as 12000
        // from matching, so the final balance is exactly 1200.
        Assert.Contains("coinNumberText: 1200\n", output.Replace("\r", ""));
    }

    [Fact]
    public void VideoAdsPayFreeCoinsAndTheStepByStepVideosPayEachStep()
    {
        // Coins: the freeCoin ad gives +50 for 1050, step video 0 gives +20 for 1070, and step
        // video 1 gives +30 for 1100.
        string output = Game.Play(Game.NewData(), Menu,
            "call Tapsell PrepareTapsell Show freeCoin",
            "until 5 coinNumberText: 1050",
            "press freeCoinVideoButton",
            "until 3 CoinCountText: +30",
            "press VideoStepsWatchButtonArray (0)",
            "until 5 coinNumberText: 1070",
            "press VideoStepsWatchButtonArray (1)",
            "until 5 coinNumberText: 1100");
        Game.AssertReached(output);

        // Google Play's players get "appodeal" (the default above is adMob_Appodeal_Tapsell): an ad is loaded first.
        output = Game.PlayIn("GooglePlay", Game.NewData(), Menu,
            "call Tapsell PrepareTapsell Request freeCoin",
            "call Tapsell PrepareTapsell Show freeCoin",
            "until 5 coinNumberText: 1050");
        // The GooglePlay run must reach the same +50 credit as the default market, with Request
        // called before Show.
        Game.AssertReached(output);
    }

    // After the tutorial (left at once), the next start shows the spinner: each spin credits one of
    // the server's segments (data.json rewards.spinner), the second one after a video ad.
    [Fact]
    public void SpinnerCreditsTheServersSegmentAndASecondRollAfterAVideo()
    {
        // One data directory serves both plays, so the second start sees what the first one saved
        // after leaving the tutorial match.
        string data = Game.NewData();
        // Only reaching the end is checked here: the match is entered, left at once, and the
        // player returns to the rooms.
        Game.AssertReached(Game.Play(data, Menu,
            "call ChangeScene ChangeScene StartSceneLoading GameScene",
            "until 10 eventMatchStart", "wait 0.3",
            "call StartGame PrepareStartGame LeaveMatchButtonListener",
            "until 5 IncrementLevelAction",
            "press BackToMenuGameObject",
            "until 10 RoomsScrollAnimation.FinishAnimation", "wait 0.5"));
        // The second start waits for the Spinner popup to be registered. It then spins, dumps the
        // texts, shows the spinnerSecondRoll ad and spins again.
        string output = Game.Play(data, "until 20 popups.ContainsKey Spinner",
            "call SpinnerController SpinnerController OnSpinButtonTrigger",
            "until 5 UpdateProfileAfterAnimation", "wait 3", "texts",
            "call Tapsell PrepareTapsell Show spinnerSecondRoll", "wait 0.5",
            "call SpinnerController SpinnerController OnSpinButtonTrigger",
            "until 5 UpdateProfileAfterAnimation", "wait 3", "texts");
        Game.AssertReached(output);
        // Anchoring on a newline picks up only the coinNumberText lines of the two texts dumps
        // (command echoes start with "> "), so exactly one balance per spin is expected.
        var coins = Regex.Matches(output, @"\ncoinNumberText: (\d+)");
        Assert.Equal(2, coins.Count);
        int first = int.Parse(coins[0].Groups[1].Value), second = int.Parse(coins[1].Groups[1].Value);
        var segments = new[] { 50, 100, 150, 200, 300, 500, 750, 1000 };
        // Each roll is checked only for being one of the segments. Example: balances 1150 then
        // 1450 give rolls 150 and 300, both in the list.
        Assert.Contains(first - 1000, segments);
        Assert.Contains(second - first, segments);
    }

    [Fact]
    public void SocialFreeOffersPayOnce()
    {
        // Coins: the first instagram claim gives +100 for 1100. The instagramButton press is then
        // refused, the second instagram claim adds nothing, and telegram gives +100 for 1200.
        string output = Game.Play(Game.NewData(), Menu,
            "call FreeCoin PrepareFreeCoin ClaimFreeCoin instagram",
            "until 5 coinNumberText: 1100",
            "press instagramButton",
            "call FreeCoin PrepareFreeCoin ClaimFreeCoin instagram",
            "call FreeCoin PrepareFreeCoin ClaimFreeCoin telegram",
            "until 5 coinNumberText: 1200",
            "wait 2", "texts");
        Game.AssertReached(output);
        Assert.Contains("instagramButton is not clickable", output);
        // The newline makes 1200 the exact final balance, so a second instagram payout would fail
        // the check.
        Assert.Contains("coinNumberText: 1200\n", output.Replace("\r", ""));
    }

    [Fact]
    public void InviteCodeIsSharedEnteredByAFriendAndPaysBoth()
    {
        // The inviter's data directory is played twice so its later start sees the friend's
        // accepted code.
        string inviter = Game.NewData();
        string first = Game.Play(inviter, Menu, "texts");
        Game.AssertReached(first);
        // \D* skips any non-digit text after the label, and the digits that follow are the code;
        // an empty capture fails the next assert.
        string code = Regex.Match(first, @"inviteFriendCodeText: \D*(\d+)").Groups[1].Value;
        Assert.NotEqual("", code);

        // The friend first enters 7, which must be rejected, then the inviter's code, which shows
        // a 100 reward and brings the balance to 1100 once claimed.
        string friend = Game.Play(Game.NewData(), Menu,
            "call InviteFriend PrepareInviteFriend OpenInviteFriendCanvasAction",
            "call userInviteCodeInputText TMP_InputField set_text 7",
            "call InviteFriend PrepareInviteFriend ConfirmInviteCodeAction",
            "until 5 inviteCodeErrorMessageText: This code is not valid",
            "call userInviteCodeInputText TMP_InputField set_text " + code,
            "call InviteFriend PrepareInviteFriend ConfirmInviteCodeAction",
            "until 5 inviteSuccessfulRewardAmountText: 100",
            "press inviteSuccessfulClaimButton",
            "until 5 coinNumberText: 1100");
        Game.AssertReached(friend);

        // The inviter's later start waits for 1200 coins, 200 above the starting 1000.
        string back = Game.Play(inviter, "until 20 coinNumberText: 1200",
            "until 3 activeInvitePopupText1: Friends who joined:",
            "call inviteFriendButtonNotifGameObject Button get_isActiveAndEnabled",
            "call InviteFriend PrepareInviteFriend OpenInviteFriendCanvasAction",
            "call inviteFriendButtonNotifGameObject Button get_isActiveAndEnabled",
            "call InviteFriend PrepareInviteFriend ShareToSpecificApp org.telegram.messenger");
        Game.AssertReached(back);
        Assert.Contains("[share sheet] ", back);
        Assert.Contains("My invite code: " + code, back);
        // Two answers are expected: True before the invite canvas opens, and the player's message
        // instead of a value after it opens.
        Assert.Equal(new[] { "True", "no Button on an active inviteFriendButtonNotifGameObject" },
            Answers(back, "call inviteFriendButtonNotifGameObject Button get_isActiveAndEnabled"));
    }

    // The line the player printed after each time it ran this command.
    static string[] Answers(string output, string command)
    {
        // Carriage returns are stripped before splitting so the exact match on the echoed ">
        // command" line holds for CRLF logs too.
        var lines = output.Replace("\r", "").Split('\n');
        var r = new System.Collections.Generic.List<string>();
        // Each echo is paired with the line after it, and an echo on the last line has no answer
        // and is skipped. Example: "> x", "True", "> x", "False" gives True, False.
        for (int i = 0; i + 1 < lines.Length; i++) if (lines[i] == "> " + command) r.Add(lines[i + 1]);
        return r.ToArray();
    }

    // The remote config's offer (its abtest_array holds every key the game reads) matching data.json's "offerA".
    const string OfferConfig = "config abtest_array={\"offer_enabled\":\"true\",\"current_offer\":\"offerA\",\"offer_id\":\"7\",\"offer_type\":\"basic\"," +
        "\"surePopup_enabled\":\"false\",\"offerA_showTime\":\"level_1\",\"offerA_initPrice\":\"10\",\"offerA_currentPrice\":\"5\",\"offerA_discountPercent\":\"50\"," +
        "\"offerA_timeRemained\":\"3600\",\"offerA_productName\":\"SpecialOfferPack1\",\"offerA_coinValue\":\"9000\",\"assetIndex\":\"0\",\"notif_enabled\":\"false\",\"offerBox_text\":\"Half price\"}";

    /// <summary>
    /// OfferConfig goes in as the first command, so the offer's remote config is set before the
    /// menu loads.
    /// </summary>
    [Fact]
    public void ASpecialOfferStartsAtItsTriggerShowsItsTimerInThePopupAndBoxAndIsBoughtThroughTheMarket()
    {
        // The popup's own purchase button is pressed twice: unpaid first, then after "pay bazaar".
        const string Buy = "press BasicPopupGameObject(Clone)/SpecialPackPopupGameObject/PurchaseButton";
        // The profile after the config is fetched checks the trigger (level 1): the offer starts, its bundle is downloaded.
        string output = PurchaseTests.PlayHere("CafeBazaar", "com.farsitel.bazaar", OfferConfig, Menu, "wait 0.5", "call MainMenuInfo PrepareMainMenu ClaimDailyCoin", "until 5 coinNumberText: 1100",
            "until 5 TimerText: 1 : 0 :", "texts", Buy, "wait 0.5", "pay bazaar", Buy, "until 5 coinNumberText: 10100", "wait 1", "texts").Replace("\r", "");
        // Coins: 1000 + 100 daily = 1100, plus the offer's coinValue of 9000 = 10100, which the
        // play waits for.
        Game.AssertReached(output);
        Assert.Contains("\"comm\":\"startSpecialOffer\",\"result\":true", output);
        // The slice runs from the first texts echo to the last one, so it holds the popup's dump
        // and the log of the first, unpaid press.
        int shown = output.IndexOf("> texts\n"), bought = output.LastIndexOf("> texts\n");
        string popup = output.Substring(shown, bought - shown);
        foreach (var t in new[] { "CoinNumberText: 9000 ", "PercentText: 50%", "PriceText: 10 ", "DiscountedPriceText: 5 ", "TitleText: Half price",
            "BasicPopupGameObject(Clone)/SpecialPackPopupGameObject/TimerBackgroundImage/Text: 1 ", "TimerText: 1 : 0 :" })
            Assert.Contains(t, popup);
        // The cancel of the unpaid press must fall inside that slice, before the paid one.
        Assert.Contains("purchaseFailedEvent: User canceled.", popup);
        Assert.Contains("productId SpecialOfferPack1 orderId BAZAAR.TEST.1", output);
        // Bought, the offer is over: the next profile ends it and the box goes.
        Assert.DoesNotContain("TitleText: Half price", output.Substring(bought));
    }

    // Plays one start with data.json's vitrin set to this (restored after); its state follows start/end (unix seconds).
    static string WithVitrin(string vitrin, params string[] commands)
    {
        // Set by the lambda that Game.WithData runs, then returned.
        string output = null;
        // Game.WithData gets the exact text of the null vitrin entry to find and the text to put
        // in its place.
        Game.WithData(edit => output = Game.Play(Game.NewData(), commands).Replace("\r", ""), "\"vitrin\": null,", "\"vitrin\": " + vitrin + ",");
        return output;
    }

    [Fact]
    public void TheCompetitionVitrinShowsEachStateWithItsBoardAndTheSmartVitrinPlaysItsBanners()
    {
        // Cup ends in an open comma, so each state appends its own start, end and closing brace.
        const string Cup = "{ \"itemType\": \"competition\", \"file\": \"bundles/vitrin\", \"objectName\": \"VitrinGameObject\", \"version\": 1, " +
            "\"texts\": { \"text1\": \"Weekly cup\", \"text2\": \"Most XP wins\", \"text3\": \"Prize:\", \"text4\": \"5000 coins\" }, " +
            "\"rulesText\": { \"text1\": \"Weekly cup\", \"text2\": \"Rules\", \"text3\": \"Top three win\", \"button\": \"Got it\" }, " +
            "\"buttonText\": [\"Rules\", \"Standings\", \"Results\"], \"leaderBoardText\": \"Weekly cup standings\", \"competitionType\": \"xp\", ";
        // Pressing the vitrin icon's button opens what belongs to the current state.
        const string Button = "press VitrinGameObject(Clone)/VitrinIconGameObject/BackgroundImage/Button";
        // Prefix of the button's label line in a texts dump; the label after it names the state.
        const string ButtonText = "VitrinGameObject(Clone)/VitrinIconGameObject/BackgroundImage/Button/Text: ";
        // States are set around now in seconds. A start 90000 ahead (25 hours) gives the
        // announcement, a start 100 back with a future end gives the running cup, and an end 100
        // back gives the finished one.
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Announcement (starts in a day): the button opens the rules.
        string soon = WithVitrin(Cup + "\"start\": " + (now + 90000) + ", \"end\": " + (now + 200000) + " }", Menu, "until 5 Text4: 5000 coins", "wait 1.2", Button, "texts");
        // The announcement's button opens the rules, whose third text shows up as the description.
        Game.AssertReached(soon);
        Assert.Contains(ButtonText + "Rules\n", soon);
        Assert.Matches("\nTimerText: 1 .+ " + Regex.Escape("تا شروع"), soon);
        Assert.Contains("\nDescriptionText: Top three win\n", soon);
        // Running: the board comes from the server (getCompetitionLeaderBoard) and opens from the button.
        string running = WithVitrin(Cup + "\"start\": " + (now - 100) + ", \"end\": " + (now + 200000) + " }", Menu, "until 5 Text4: 5000 coins", "wait 1.2", "texts", Button, "texts");
        // The board title must be absent before the button press and present after it.
        Game.AssertReached(running);
        // The index of the press echo splits the log into before and after the button.
        int press = running.IndexOf("> " + Button);
        Assert.Contains(ButtonText + "Standings\n", running);
        Assert.DoesNotContain("LeaderboardTitleText: Weekly cup standings", running.Substring(0, press));
        Assert.Contains("\nLeaderboardTitleText: Weekly cup standings\n", running.Substring(press));
        // The board's win count line is expected with an empty value before the dash.
        Assert.Contains("\nClientWinCount:  - XP this week\n", running.Substring(press));
        // Over: the results with the end stamp and no timer.
        string over = WithVitrin(Cup + "\"start\": " + (now - 200000) + ", \"end\": " + (now - 100) + " }", Menu, "until 5 Text4: 5000 coins", "wait 1", Button, "texts");
        // The finished cup's button reads Results and opens the board.
        Game.AssertReached(over);
        Assert.Contains(ButtonText + "Results\n", over);
        // With the end passed, no timer line may be printed at all.
        Assert.DoesNotContain("\nTimerText: ", over);
        Assert.Contains("\nLeaderboardTitleText: Weekly cup standings\n", over);
        // The smart vitrin shows its banners in the server's order; the banner's animation end plays the next.
        string smart = WithVitrin("{ \"itemType\": \"smartVitrin\", \"file\": \"bundles/smart\", \"objectName\": \"SmartVitrinGameObject\", \"version\": 1, \"vitrins\": [[2], [0]] }",
            Menu, "until 5 Banner", "texts", "call Controller SmartVitrinController PlaySmartVitrin", "texts");
        // The smart vitrin's vitrins array lists banner 2 before banner 0.
        Game.AssertReached(smart);
        // Each text line ending in "Banner" and a digit is collected. Exactly two must appear, one
        // from each dump, in the server's order.
        var banners = Regex.Matches(smart, "\n[^\n]*Text: (Banner \\d)\n");
        Assert.Equal(new[] { "Banner 2", "Banner 0" }, System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(banners, m => m.Groups[1].Value)));
    }
}
