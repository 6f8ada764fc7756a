/*
 * Plays the game from its start with scripted commands and checks the printed log. Each test
 * builds a command list, often PlayOnce extended by Then, and runs it through one of Game's play
 * methods on a fresh or reused data folder. It then asserts that the run reached its end and
 * searches the output, either as raw text or as exact lines from Lines. Passing the same data
 * folder to a second Play checks what a new start remembers. Tests that change server settings run
 * inside Game.WithData, whose trailing strings come in pairs, current text first and then its
 * replacement, in the same order that the edit callback takes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

// The main menu, profile, settings and the menu's popups, played from the program's start. Server
// states (maintenance, an update, showComment, gprating, a quick level-up) come from the stand-in
// server's data file, which it reloads when the file changes; each test puts the file back.
public class MenuTests
{
    /// <summary>
    /// Waits, with a limit of 20, for the menu's coin label to show the 1000 coins a new player
    /// starts with; most runs begin with this so later steps act on a filled menu.
    /// </summary>
    const string Loaded = "until 20 coinNumberText: 1000";

    // A player who has played once: skips the tutorial, leaves the match and goes back to the menu.
    static readonly string[] PlayOnce =
    {
        Loaded, "call MainMenuInfo PrepareMainMenu SkipTutorial", "press Room0/RoomButton", "until 15 EventMatchStartAnswer",
        "call StartGame PrepareStartGame LeaveMatchButtonListener", "wait 2", "press BackToMenuGameObject", "until 15 userNameText:", "wait 2",
    };

    /// <summary>
    /// Appends steps to a shared script such as PlayOnce without changing the shared array.
    /// </summary>
    static string[] Then(string[] first, params string[] more) { return first.Concat(more).ToArray(); }

    /// <summary>
    /// Drops carriage returns before splitting, so exact-line checks such as
    /// Assert.Contains("False", lines) match whatever newline style the log uses.
    /// </summary>
    static List<string> Lines(string output) { return output.Replace("\r", "").Split('\n').ToList(); }

    [Fact]
    public void MainMenuLoadFillsProfileRoomsAndShopAndShowsTheQueuedTooltip()
    {
        // The get_name call on the loading overlay's RectTransform prints the object's name while
        // it is active, and a "no RectTransform on an active ..." line once it is hidden; several
        // tests below use this to check visibility.
        string output = Game.Play(Game.NewData(), "until 20 tooltips.ContainsKey InviteFriend", Loaded, "call loadingGameObject RectTransform get_name", "texts");
        Game.AssertReached(output);
        var lines = Lines(output);
        Assert.Contains(lines, l => l.StartsWith("userNameText: Guest"));
        Assert.Contains("LevelNumberText: 1", lines);
        Assert.Contains("levelProgressPercentText: 0%", lines);
        Assert.Contains("Room0/EnterCoinImage/Text: ورودی : 50", lines);
        Assert.Contains("Room0/RewardCoinImage/Text: جایزه : 90", lines);
        Assert.Contains("UnlockText: 16", lines);                                 // the last room is locked at level 1
        // This is an exact-line check, so "UnlockText: 16" does not match it: no room shows level
        // 1 as its unlock requirement.
        Assert.DoesNotContain("UnlockText: 1", lines);
        Assert.Contains("CoinCountText: 80000 سکه", lines);                      // the shop
        // The loading overlay, shown when the socket opened, is hidden once the menu is filled.
        Assert.Contains("no RectTransform on an active loadingGameObject", lines);
    }

    [Fact]
    public void ProfileShowsTheStatsAndMedalsAfterAMatch()
    {
        string output = Game.Play(Game.NewData(), Then(PlayOnce, "until 10 matchCountText: تعداد بازی : 1", "texts"));
        Game.AssertReached(output);
        var lines = Lines(output);
        // Substring(14) skips the 14 characters of "userNameText: ", so the profile's usernameText
        // must repeat the name shown in the menu.
        Assert.Contains("usernameText: " + lines.First(l => l.StartsWith("userNameText: ")).Substring(14), lines);
        // One match gives the new player 5 XP; it was left, so the win count and the win percent
        // below stay at 0.
        Assert.Contains("xpNumberText: 5 امتیاز ", lines);
        Assert.Contains("winCountText: تعداد برد : 0", lines);
        Assert.Contains("winPercentText: درصد برد : 0 درصد", lines);
        Assert.Contains("SarasariCounterTexts (0): 0 بار ", lines);   // medals
        Assert.Contains("OstaniCounterTexts (2): 0 بار ", lines);
    }

    [Fact]
    public void LevelUpPopupShowsAfterAMatchAndTheVideoDoublesItsReward()
    {
        // Every level takes 1 XP: the match's 5 XP make a new player level 6 (prizes 150+200+250+300+350).
        Game.WithData(edit =>
        {
            string data = Game.NewData();
            // Worked numbers: 1000 starting coins plus the level prizes 150+200+250+300+350 = 1250
            // gives 2250. The doubling video then adds the last prize of 350 again, giving 2600.
            string output = Game.Play(data, Then(PlayOnce, "until 10 newLevelNumberText: 6", "until 5 coinNumberText: 2250",
                "call LevelUpCanvasGameObject RectTransform get_name", "texts",
                "call Tapsell PrepareTapsell Show levelUp2x", "until 10 coinNumberText: 2600", "call levelUp2xResultPopupGameObject RectTransform get_name",
                "call LevelUp PrepareLevelUp DisableLevelUpCanvas", "call LevelUpCanvasGameObject RectTransform get_name"));
            Game.AssertReached(output);
            var lines = Lines(output);
            Assert.Contains(lines, l => l.StartsWith("newLevelCoinRewardNumberText: 350"));
            Assert.Contains("levelUp2xResultPopupGameObject", lines);
            // The canvas name is printed once, while the popup is up; the call after
            // DisableLevelUpCanvas prints the hidden line instead.
            Assert.Equal(1, lines.Count(l => l == "LevelUpCanvasGameObject"));
            // The reward was claimed and reset: the next start shows no level-up.
            output = Game.Play(data, "until 20 coinNumberText: 2600", "wait 2", "call LevelUpCanvasGameObject RectTransform get_name");
            Game.AssertReached(output);
            Assert.Contains("no RectTransform on an active LevelUpCanvasGameObject", output);
        }, "\"firstMax\": 100, \"maxStep\": 50", "\"firstMax\": 1, \"maxStep\": 0");
    }

    // The player quits during a match and starts again: the match ends by time-out while the menu is
    // open, and the server's eventPlayerLevelUp shows the popup there; continue resets it on the server.
    [Fact]
    public void LevelUpEventShowsThePopupInTheMenuAndContinueResetsIt()
    {
        Game.WithData(edit =>
        {
            string data = Game.NewData();
            // The first run enters a room and stops once an opponent appears, leaving that match
            // to end by time-out on the server; the shortened turn settings below make the
            // time-out come soon.
            Game.AssertReached(Game.Play(data, Loaded, "call MainMenuInfo PrepareMainMenu SkipTutorial", "press Room0/RoomButton", "until 15 OpponentUserNameText"));
            // Waits in the log for the server's eventPlayerLevelUp message, then plays continue:
            // the server reset call first, then hiding the canvas. The null argument passes no
            // mid-run data edit.
            string output = Game.PlayLoud("CafeBazaar", data, null, "until 20 userNameText:", "until 20 \"comm\":\"eventPlayerLevelUp\"", "until 2 newLevelNumberText: 6",
                "call LevelUp PrepareLevelUp CallServerForResetLevelUp", "call LevelUp PrepareLevelUp DisableLevelUpCanvas", "until 5 coinNumberText: 2250", "wait 1",
                "call LevelUpCanvasGameObject RectTransform get_name");
            Game.AssertReached(output);
            Assert.Contains("no RectTransform on an active LevelUpCanvasGameObject", output);
            // Neither this start's profile nor the one after continue queued a level-up.
            Assert.DoesNotContain("AddPopup LevelUp", output);
        }, "\"firstMax\": 100, \"maxStep\": 50", "\"firstMax\": 1, \"maxStep\": 0",
           "\"turnTimeOut\": \"63\"", "\"turnTimeOut\": \"9\"", "\"turnExtendSeconds\": 15", "\"turnExtendSeconds\": 1");
    }

    [Fact]
    public void SettingsKeepMusicAndSoundOffAcrossStartsOpenSupportAndAskBeforeExit()
    {
        string data = Game.NewData();
        // Turns music and sound effects off, opens support from settings, then checks the exit
        // popup before and after Escape.
        string output = Game.PlayLoud("CafeBazaar", data, null, Then(PlayOnce, "call SoundController SoundController ChangeMusicState",
            "call SoundController SoundController ChangeSoundEffectState", "call _mainMusicAudioSource AudioSource get_isPlaying",
            "press supportInSettingButton", "call _exitPopupGameObject RectTransform get_name", "key Escape", "call _exitPopupGameObject RectTransform get_name"));
        Game.AssertReached(output);
        var lines = Lines(output);
        Assert.Contains("False", lines);
        Assert.Contains(lines, l => l.StartsWith("Application.OpenURL: mailto:support@example.com?subject=Need%20Support"));
        // The hidden line must come before the name line: the exit popup was closed until Escape
        // opened it.
        Assert.True(lines.IndexOf("no RectTransform on an active _exitPopupGameObject") < lines.IndexOf("_exitPopupGameObject"), output);

        // A new start on the same data folder: music must still be off, and both toggles must show
        // the disabled sprite.
        output = Game.Play(data, Loaded, "call _mainMusicAudioSource AudioSource get_isPlaying", "call _musicToggleImage Image get_sprite",
            "call _soundEffectToggleImage Image get_sprite", "call SoundController SoundController ChangeMusicState", "call _mainMusicAudioSource AudioSource get_isPlaying");
        Game.AssertReached(output);
        lines = Lines(output);
        // The first "False" is the music still off after the restart; the "True" after it comes
        // from toggling music on again.
        Assert.True(lines.IndexOf("False") >= 0 && lines.IndexOf("False") < lines.IndexOf("True"), output);
        Assert.Equal(2, lines.Count(l => l == "_disableToggleSprite (UnityEngine.Sprite)"));
    }

    [Fact]
    public void GlobalGooglePlayShowsEnglishAndTheOtherMarketsFarsi()
    {
        // The GooglePlay market starts in English with the English font; the default market used
        // by Play starts in Farsi.
        string english = Game.PlayIn("GooglePlay", Game.NewData(), Loaded, "texts", "call userNameText RTLTextMeshPro get_font");
        string farsi = Game.Play(Game.NewData(), Loaded, "texts", "call userNameText RTLTextMeshPro get_font");
        Game.AssertReached(english);
        Game.AssertReached(farsi);
        // A build for GlobalGooglePlay or NoBazaar starts in its own market's language.
        Assert.Contains("xpNumberText: 0 XP ", Game.PlayIn("GlobalGooglePlay", Game.NewData(), Loaded, "texts"));
        Assert.Contains("xpNumberText: 0 امتیاز ", Game.PlayIn("NoBazaar", Game.NewData(), Loaded, "texts"));
        Assert.Contains("xpNumberText: 0 XP ", english);
        Assert.Contains("Room0/EnterCoinImage/Text: Entry : 50", english);
        Assert.Contains("Regular En SDF (TMPro.TMP_FontAsset)", english);
        Assert.Contains("xpNumberText: 0 امتیاز ", farsi);
        Assert.Contains("Room0/EnterCoinImage/Text: ورودی : 50", farsi);
        Assert.Contains("Regular Fa SDF (TMPro.TMP_FontAsset)", farsi);
    }

    [Fact]
    public void BlacklistedVersionGetsABlockingUpdatePopupAndMaintenanceShowsWhenSwitchedOn()
    {
        Game.WithData(edit =>
        {
            string data = Game.NewData();
            // Maintenance goes on while the player is in the menu: the server pushes it.
            var switchOn = Tuple.Create("until 15 eventMaintenance", (Action)(() => edit("\"maintenance\": { \"on\": false", "\"maintenance\": { \"on\": true")));
            // Worked case: minVersion 2.0 is above the player's version, so the update popup is
            // blocking and its close button is inactive. With coinValue 100, the settings screen
            // offers +100 coins for updating, and pressing that button opens the update link.
            string output = Game.PlayLoud("CafeBazaar", data, switchOn, Loaded, "until 5 _updatePopupDescriptionText: Please update", "press _updatePopupCloseButtonGameObject",
                "until 5 updateCoinInSettingText: +100", "press updateWithCoinInSettingButton", "until 15 eventMaintenance",
                "until 2 _MaintenanceDescriptionText: The server is being updated.");
            Game.AssertReached(output);
            Assert.Contains("no active button _updatePopupCloseButtonGameObject", output);
            Assert.Contains("Application.OpenURL: https://example.com/update", output);
            // The next start hears of it in getProfile.
            output = Game.Play(data, "until 20 _MaintenanceDescriptionText: The server is being updated.", "texts");
            Game.AssertReached(output);
            Assert.Contains("_MaintenaceTitleText: Maintenance", output);
        }, "\"latestVersion\": \"0\", \"minVersion\": \"0\", \"link\": \"\", \"message\": \"A new version is available.\"",
           "\"latestVersion\": \"2.0\", \"minVersion\": \"2.0\", \"link\": \"https://example.com/update\", \"message\": \"Please update\"",
           "\"coinValue\": 0 }", "\"coinValue\": 100 }");
    }

    [Fact]
    public void RatingPopupAfterAMatchOpensTheInAppReviewAndIsNotAskedAgain()
    {
        Game.WithData(edit =>
        {
            // With commentAfterMatches set to 1, the rating popup follows the first match; after
            // the review flow, a second match must not bring it back.
            string output = Game.PlayIn("GooglePlay", Game.NewData(), Then(PlayOnce,
                "call GoogleFeedbackPopupGameObject RectTransform get_name",
                "call Misc InAppReviewController SendShowCommentAccepted", "call Misc InAppReviewController ShowInAppReview", "wait 0.5",
                "call GoogleFeedbackPopupGameObject RectTransform get_name",   // the review flow ran and closed it
                // Another match: the server has the comment done, so no rating popup.
                "press Room0/RoomButton", "until 15 EventMatchStartAnswer", "call StartGame PrepareStartGame LeaveMatchButtonListener", "wait 2",
                "press BackToMenuGameObject", "until 15 userNameText:", "wait 2", "call GoogleFeedbackPopupGameObject RectTransform get_name"));
            Game.AssertReached(output);
            var lines = Lines(output);
            Assert.Equal(1, lines.Count(l => l == "GoogleFeedbackPopupGameObject"));
            // Hidden twice: once after the review closed it and once after the second match.
            Assert.Equal(2, lines.Count(l => l == "no RectTransform on an active GoogleFeedbackPopupGameObject"));
            Assert.True(lines.IndexOf("GoogleFeedbackPopupGameObject") < lines.IndexOf("no RectTransform on an active GoogleFeedbackPopupGameObject"), output);
        }, "\"commentAfterMatches\": 5", "\"commentAfterMatches\": 1");
    }

    // With Bazaar on the phone the rating popup is Bazaar's: shown once (resetShowComment goes with it),
    // five stars lead to Bazaar's comment page, and the next start does not ask again.
    [Fact]
    public void BazaarRatingPopupOpensBazaarsCommentPageAndIsNotAskedAgain()
    {
        Game.WithData(edit =>
        {
            string data = Game.NewData();
            // Command-line style arguments for Game.Run; the installed package makes the phone
            // appear to have the market's app.
            string[] bazaar = { "--market", "CafeBazaar", "--data", data, "--installed", "com.farsitel.bazaar" };
            // AcceptCommentAction stands for the five-star answer, and ShowBazaarRateWindow opens
            // the market's comment page, which the log records as an Android intent.
            string output = Game.Run(bazaar, null, null, Then(PlayOnce, "call CommentInBazaarCanvas RectTransform get_name",
                "call Misc CommentController AcceptCommentAction", "call commentInBazaarGameObject RectTransform get_name", "call MainMenuInfo PrepareMainMenu ShowBazaarRateWindow", "texts"));
            Game.AssertReached(output);
            var lines = Lines(output);
            Assert.Contains("CommentInBazaarCanvas", lines);
            Assert.Contains("commentInMarketButtonText: نظر در بازار", output);
            Assert.Contains("commentInBazaarGameObject", lines);
            Assert.Contains("Android startActivity: android.content.Intent Action=android.content.Intent.ACTION_EDIT Data=bazaar://details?id=com.galveno.backgammon Package=com.farsitel.bazaar", lines);
            output = Game.Run(bazaar, null, null, Loaded, "wait 2", "call PopupsOrderController PopupsOrderController ContainsPopup Rating");
            Game.AssertReached(output);
            // Reads the line right after the echoed command, which holds the call's return value:
            // the new start queued no Rating popup.
            Assert.Equal("False", Lines(output)[Lines(output).IndexOf("> call PopupsOrderController PopupsOrderController ContainsPopup Rating") + 1]);
        }, "\"commentAfterMatches\": 5", "\"commentAfterMatches\": 1");
    }

    // Both modes: the menu, a match (is its chat button shown?) and back (is the spinner queued?).
    [Fact]
    public void GooglePlayRestrictionModesHideCoinsRoomFeesChatAndSpinner()
    {
        // Ends with the spinner query, so spinnerQueued below can find that command's echo and
        // read the result on the next line.
        string[] matchAndBack = { "call MainMenuInfo PrepareMainMenu SkipTutorial", "press Room0/RoomButton", "until 15 OpponentUserNameText", "wait 0.5",
            "call chatButtonGameObject RectTransform get_name", "call StartGame PrepareStartGame LeaveMatchButtonListener", "wait 2", "press BackToMenuGameObject",
            "until 15 RoomsScrollAnimation.FinishAnimation", "wait 1", "call PopupsOrderController PopupsOrderController ContainsPopup Spinner" };
        Game.WithData(edit =>
        {
            // High mode hides the coin label, so this run waits for the guest name instead of
            // Loaded.
            string high = Game.PlayIn("GooglePlay", Game.NewData(), Then(new[] { "until 20 userNameText: Guest", "wait 2", "texts" }, matchAndBack));
            // Switches the mode from high to low before the second start.
            edit("\"gprating\": \"high\"", "\"gprating\": \"low\"");
            string low = Game.PlayIn("GooglePlay", Game.NewData(), Then(new[] { Loaded, "texts" }, matchAndBack));
            Game.AssertReached(high);
            Game.AssertReached(low);
            // High hides the match's chat; neither mode queues the spinner (the unrestricted menu does).
            Assert.Contains("no RectTransform on an active chatButtonGameObject", high);
            Assert.Contains("chatButtonGameObject", Lines(low));
            Func<string, string> spinnerQueued = o => { var l = Lines(o); return l[l.IndexOf("> " + matchAndBack[matchAndBack.Length - 1]) + 1]; };
            Assert.Equal("False", spinnerQueued(high));
            Assert.Equal("False", spinnerQueued(low));
            // The coin shop count shows that the profile arrived, even though the menu's coin
            // label, the room fees and daily coins stay hidden.
            Assert.Contains("inCoinShopCoinNumberText: 1000", high);   // the profile came
            Assert.DoesNotContain("coinNumberText:", high);
            Assert.DoesNotContain("EnterCoinImage", high);
            Assert.DoesNotContain("DailyCoinText: Daily coins", high);
            Assert.Contains("UnlockText: 16", low);                     // the rooms came
            Assert.DoesNotContain("EnterCoinImage", low);
            Assert.DoesNotContain("RewardCoinImage", low);
        }, "\"gprating\": \"null\"", "\"gprating\": \"high\"");
    }
}
