using System.Text.RegularExpressions;
using Xunit;

// Shops, free coins and rewards, from a new guest's main menu (1000 coins) against the stand-in server.
public class ShopTests
{
    const string Menu = "until 20 coinNumberText: 1000";

    [Fact]
    public void AvatarShopBuysAnAvatarUsesAnOwnedOneAndSendsALowBalanceToTheCoinShop()
    {
        string output = Game.Play(Game.NewData(), Menu,
            "press _avatarShopButton",
            "press avatarShopItemGameObjectTransform(Clone)/PurchaseButton",   // avatar 1, 500 coins
            "until 5 coinNumberText: 500",
            "call avatarImage Image get_sprite",
            "call ShopController PrepareAvatarShop BuyAvatar 3 2500",           // too few coins
            "call coinShopActiveButton Button get_isActiveAndEnabled",
            "call ShopController PrepareAvatarShop BuyAvatar 2 400",
            "until 5 coinNumberText: 100",
            "press avatarShopItemGameObjectTransform(Clone)/SelectAvatarButton", // back to avatar 1
            "wait 0.5",
            "call avatarImage Image get_sprite");
        Game.AssertReached(output);
        Assert.Equal(new[] { "http://assets.example/avatars/1.png (UnityEngine.Sprite)", "http://assets.example/avatars/1.png (UnityEngine.Sprite)" }, Answers(output, "call avatarImage Image get_sprite"));
        Assert.Equal(new[] { "True" }, Answers(output, "call coinShopActiveButton Button get_isActiveAndEnabled"));
    }

    [Fact]
    public void StickerShopChargesThePriceOfTheDaysChosenAndCountsThemDown()
    {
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
        string output = Game.Play(Game.NewData(), Menu,
            "call MainMenuInfo PrepareMainMenu ClaimDailyCoin",
            "until 5 coinNumberText: 1100",
            "call Tapsell PrepareTapsell Show dailyCoin2x",
            "until 5 coinNumberText: 1200",
            "call MainMenuInfo PrepareMainMenu ClaimDailyCoin",                 // once a day
            "wait 2", "texts");
        Game.AssertReached(output);
        Assert.Contains("coinNumberText: 1200\n", output.Replace("\r", ""));
    }

    [Fact]
    public void VideoAdsPayFreeCoinsAndTheStepByStepVideosPayEachStep()
    {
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
        Game.AssertReached(output);
    }

    // After the tutorial (left at once), the next start shows the spinner: each spin credits one of
    // the server's segments (data.json rewards.spinner), the second one after a video ad.
    [Fact]
    public void SpinnerCreditsTheServersSegmentAndASecondRollAfterAVideo()
    {
        string data = Game.NewData();
        Game.AssertReached(Game.Play(data, Menu,
            "call ChangeScene ChangeScene StartSceneLoading GameScene",
            "until 10 eventMatchStart", "wait 0.3",
            "call StartGame PrepareStartGame LeaveMatchButtonListener",
            "until 5 IncrementLevelAction",
            "press BackToMenuGameObject",
            "until 10 RoomsScrollAnimation.FinishAnimation", "wait 0.5"));
        string output = Game.Play(data, "until 20 popups.ContainsKey Spinner",
            "call SpinnerController SpinnerController OnSpinButtonTrigger",
            "until 5 UpdateProfileAfterAnimation", "wait 3", "texts",
            "call Tapsell PrepareTapsell Show spinnerSecondRoll", "wait 0.5",
            "call SpinnerController SpinnerController OnSpinButtonTrigger",
            "until 5 UpdateProfileAfterAnimation", "wait 3", "texts");
        Game.AssertReached(output);
        var coins = Regex.Matches(output, @"\ncoinNumberText: (\d+)");
        Assert.Equal(2, coins.Count);
        int first = int.Parse(coins[0].Groups[1].Value), second = int.Parse(coins[1].Groups[1].Value);
        var segments = new[] { 50, 100, 150, 200, 300, 500, 750, 1000 };
        Assert.Contains(first - 1000, segments);
        Assert.Contains(second - first, segments);
    }

    [Fact]
    public void SocialFreeOffersPayOnce()
    {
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
        Assert.Contains("coinNumberText: 1200\n", output.Replace("\r", ""));
    }

    [Fact]
    public void InviteCodeIsSharedEnteredByAFriendAndPaysBoth()
    {
        string inviter = Game.NewData();
        string first = Game.Play(inviter, Menu, "texts");
        Game.AssertReached(first);
        string code = Regex.Match(first, @"inviteFriendCodeText: \D*(\d+)").Groups[1].Value;
        Assert.NotEqual("", code);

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

        string back = Game.Play(inviter, "until 20 coinNumberText: 1200",
            "until 3 activeInvitePopupText1: Friends who joined:",
            "call inviteFriendButtonNotifGameObject Button get_isActiveAndEnabled",
            "call InviteFriend PrepareInviteFriend OpenInviteFriendCanvasAction",
            "call inviteFriendButtonNotifGameObject Button get_isActiveAndEnabled",
            "call InviteFriend PrepareInviteFriend ShareToSpecificApp org.telegram.messenger");
        Game.AssertReached(back);
        Assert.Contains("[share sheet] ", back);
        Assert.Contains("My invite code: " + code, back);
        Assert.Equal(new[] { "True", "no Button on an active inviteFriendButtonNotifGameObject" },
            Answers(back, "call inviteFriendButtonNotifGameObject Button get_isActiveAndEnabled"));
    }

    // The line the player printed after each time it ran this command.
    static string[] Answers(string output, string command)
    {
        var lines = output.Replace("\r", "").Split('\n');
        var r = new System.Collections.Generic.List<string>();
        for (int i = 0; i + 1 < lines.Length; i++) if (lines[i] == "> " + command) r.Add(lines[i + 1]);
        return r.ToArray();
    }
}
