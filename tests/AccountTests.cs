/*
 * Drives the player program through account flows by writing command scripts to Game.Play and
 * checking what it printed; Game.AssertReached fails a run in which any step timed out. A folder
 * from Game.NewData starts as a fresh guest, and handing the same folder to a later Play continues
 * that saved player, which is how persistence and recovery are checked. Join flattens single
 * commands and reusable sequences (FinishTutorial, the resign steps) into one script. Name reads
 * the shown user name from one run's output, so a later run can wait for that name. Unique keeps
 * e-mails and names apart from accounts the shared server already holds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The account jobs: returning player, e-mail register and recovery, Google sign-in, change name.
// The stand-in server sends the fixed code of its data file to addresses at its test domain.
public class AccountTests
{
    const string Domain = "@test.example", Code = "24680";

    static string Unique(string prefix) { return prefix + Guid.NewGuid().ToString("N").Substring(0, 8); }

    /// <summary>
    /// Returns the first run of non-space characters after "userNameText: ", or an empty string
    /// when the output has no such line.
    /// </summary>
    static string Name(string output) { return Regex.Match(output, @"userNameText: (\S+)").Groups[1].Value; }

    // Skips the tutorial and resigns its match, as a new player who knows the game would.
    static readonly string[] FinishTutorial =
    {
        "call MainMenuInfo PrepareMainMenu SkipTutorial", "call ChangeScene ChangeScene StartSceneLoading GameScene",
        "until 20 OpponentUserNameText:", "call StartGame PrepareStartGame LeaveMatchButtonListener", "until 10 GameStatusText: You left the match",
    };

    /// <summary>
    /// Each string becomes one command and anything else is cast to string[] and spliced in, so
    /// Join("a", new[] { "b", "c" }, "d") gives a, b, c, d; an argument of any other type throws
    /// InvalidCastException.
    /// </summary>
    static string[] Join(params object[] parts)
    {
        var list = new List<string>();
        foreach (var p in parts) if (p is string s) list.Add(s); else list.AddRange((string[])p);
        return list.ToArray();
    }

    /// <summary>
    /// A fresh guest verifies the address with Code and stops once the reward text is shown,
    /// without confirming the reward; the output is returned so the caller can read the player's
    /// name.
    /// </summary>
    static string Register(string data, string email)
    {
        return Game.Play(data, "until 20 coinNumberText: 1000", "texts", "type EmailInputText " + email,
            "call RegisterLogin RegisterLoginController VerifyEmailButtonAction", "until 5 EnterCodeDescriptionText", "type CodeInputText " + Code,
            "call RegisterLogin RegisterLoginController VerifyCodeButtonAction", "until 5 RewardDescriptionText");
    }

    /// <summary>
    /// Three starts share one data folder: a new guest, the same save again, then the save with its
    /// token replaced by one the server refuses.
    /// </summary>
    [Fact]
    public void ReturningPlayerLogsInWithItsSavedTokenAndARefusedTokenStartsOverAsGuest()
    {
        string data = Game.NewData();
        string first = Game.Play(data, Join("until 20 coinNumberText: 1000", "texts", "call WelcomeCanvas Image IsActive", FinishTutorial));
        Game.AssertReached(first);
        // AppendLine ends lines with "\r\n" on Windows, so "\r" is dropped before looking for a
        // call's result on the line after it.
        Assert.Contains("IsActive\nTrue", first.Replace("\r", ""));

        // The save is kept (no welcome canvas), and its id and token log in.
        string second = Game.Play(data, "until 20 userNameText: " + Name(first), "wait 1", "call WelcomeCanvas Image IsActive");
        Game.AssertReached(second);
        Assert.Contains("no Image on an active WelcomeCanvas", second);

        // 32 hex digits, the same shape as a real token, so only its value differs and the pattern
        // at 511 can tell it apart.
        const string Fake = "0123456789abcdef0123456789abcdef";
        string prefs = Path.Combine(data, "PlayerPrefs.json");
        // The prefs file keeps this value inside an escaped JSON string; in the verbatim pattern,
        // \\ matches a backslash and "" a quote, so it matches AccessToken\":\" and then the hex
        // token, and ${1} keeps that key part while the digits are swapped for Fake.
        File.WriteAllText(prefs, Regex.Replace(File.ReadAllText(prefs), @"(AccessToken\\"":\\"")[0-9a-f]+", "${1}" + Fake));
        // The refused token clears the save: a new guest, shown the welcome canvas, with the server's token saved.
        string third = Game.Play(data, "until 20 userNameText: Guest", "wait 2", "call WelcomeCanvas Image IsActive");
        Game.AssertReached(third);
        Assert.Contains("IsActive\nTrue", third.Replace("\r", ""));
        // A fresh 32-digit token is saved, and the next line checks that it is not the refused
        // one.
        Assert.Matches(@"AccessToken\\"":\\""[0-9a-f]{32}", File.ReadAllText(prefs));
        Assert.DoesNotContain(Fake, File.ReadAllText(prefs));
    }

    [Fact]
    public void RegisteringAnEmailAfterTheReminderPaysItsRewardAndShowsTheEmail()
    {
        string email = Unique("reg") + Domain;
        // Back to the menu, wait for room 0's entry price, enter the room, wait for an opponent,
        // then leave the match.
        string[] resign = { "press BackToMenuGameObject", "until 10 Room0/EnterCoinImage/Text", "press Room0/RoomButton",
            "until 20 OpponentUserNameText:", "call StartGame PrepareStartGame LeaveMatchButtonListener", "until 10 GameStatusText: You left the match" };
        // The register popup is checked on the third return to the menu, after the tutorial and
        // two resigned matches. A malformed address and then the wrong code 11111 must each show
        // their error before the right address and Code go through, and confirming the reward must
        // show the e-mail.
        string output = Game.Play(Game.NewData(), Join("until 20 coinNumberText: 1000", FinishTutorial, resign, resign,
            "press BackToMenuGameObject", "until 10 Room0/EnterCoinImage/Text", "wait 2", "call registerPopup Image IsActive",
            "type EmailInputText not-an-email", "call RegisterLogin RegisterLoginController VerifyEmailButtonAction",
            "until 5 ErrorMessageText: This email is not valid",
            "type EmailInputText " + email, "call RegisterLogin RegisterLoginController VerifyEmailButtonAction", "until 5 EnterCodeDescriptionText",
            "type CodeInputText 11111", "call RegisterLogin RegisterLoginController VerifyCodeButtonAction",
            "wait 1", "call EnterCodeErrorGameObject Image IsActive",
            "type CodeInputText " + Code, "call RegisterLogin RegisterLoginController VerifyCodeButtonAction", "until 5 RewardDescriptionText",
            "press ConfirmRewardButton", "until 5 EmailGameObject/Text: " + email));
        Game.AssertReached(output);
        output = output.Replace("\r", "");
        // Each call prints its result on the next line, so the pairs check that both the popup and
        // the code error were active.
        Assert.Contains("registerPopup Image IsActive\nTrue", output);
        Assert.Contains("EnterCodeErrorGameObject Image IsActive\nTrue", output);
    }

    [Fact]
    public void RecoveringByEmailReplacesTheSavedPlayer()
    {
        string email = Unique("rec") + Domain;
        // The owner registers the address on one data folder; the recovery below runs on a second,
        // fresh folder.
        string owner = Register(Game.NewData(), email);
        Game.AssertReached(owner);

        string data = Game.NewData();
        // An unknown address is tried first ("nobody" plus the unique e-mail was never
        // registered), then the owner's; the run ends when the owner's name is shown.
        string output = Game.Play(data, "until 20 coinNumberText: 1000",
            "type LoginEmailInputText nobody" + email, "call RegisterLogin RegisterLoginController LoginVerifyEmailButtonAction",
            "until 5 LoginErrorMessageText: No account has this email",
            "type LoginEmailInputText " + email, "call RegisterLogin RegisterLoginController LoginVerifyEmailButtonAction",
            "until 5 LoginEnterCodeDescriptionText", "type LoginCodeInputText " + Code,
            "call RegisterLogin RegisterLoginController LoginVerifyCodeButtonAction", "until 10 userNameText: " + Name(owner));
        Game.AssertReached(output);
        // The next start logs in as the recovered player.
        output = Game.Play(data, "until 20 userNameText: " + Name(owner), "wait 1", "call WelcomeCanvas Image IsActive");
        Game.AssertReached(output);
        Assert.Contains("no Image on an active WelcomeCanvas", output);
    }

    /// <summary>
    /// The signed-in account is given through GPG_ACCOUNT, which each started player inherits. Runs
    /// one to three use one account on three fresh folders: it registers, is connected to a second
    /// player, and then recovers that second player.
    /// </summary>
    [Fact]
    public void GoogleSignInRegistersConnectsRecoversOrFails()
    {
        string account = Unique("g") + Domain;
        string before = Environment.GetEnvironmentVariable("GPG_ACCOUNT");
        // The finally block puts back the old value, or removes the variable when it was unset, so
        // later tests don't see this account.
        try
        {
            Environment.SetEnvironmentVariable("GPG_ACCOUNT", account);
            // The first sign-in of a new account pays a reward: 1000 starting coins plus 400 gives
            // the 1400 waited for.
            string first = Game.Play(Game.NewData(), "until 20 coinNumberText: 1000", "call PlayGamesController PlayGamesController Authenticate",
                "until 5 claimRewardPopupDescriptionText", "texts", "press claimRewardButton", "until 5 coinNumberText: 1400");
            Game.AssertReached(first);
            Assert.Contains("400", Regex.Match(first, "claimRewardPopupDescriptionText: .*").Value);

            // The account's email now belongs to the first player: ask, then connect it here ("true").
            string second = Game.Play(Game.NewData(), "until 20 coinNumberText: 1000", "texts", "call PlayGamesController PlayGamesController Authenticate",
                "wait 1", "call conflictAccountPopupGameObject Image IsActive",
                "press ConnectToThisAccountButton", "until 5 claimRewardPopupDescriptionText");
            Game.AssertReached(second);
            Assert.Contains("IsActive\nTrue", second.Replace("\r", ""));

            // Ask again on a third device and recover that player ("false").
            string third = Game.Play(Game.NewData(), "until 20 coinNumberText: 1000", "call PlayGamesController PlayGamesController Authenticate",
                "wait 1",
                "press RecoverOldAccountButton", "until 10 userNameText: " + Name(second));
            Game.AssertReached(third);

            // An empty value removes the variable, so this start has no signed-in account and must
            // show the error popup.
            Environment.SetEnvironmentVariable("GPG_ACCOUNT", "");
            string none = Game.Play(Game.NewData(), "until 20 coinNumberText: 1000", "call PlayGamesController PlayGamesController Authenticate",
                "call errorPopupGameObject Image IsActive");
            Game.AssertReached(none);
            Assert.Contains("IsActive\nTrue", none.Replace("\r", ""));
        }
        finally { Environment.SetEnvironmentVariable("GPG_ACCOUNT", before); }
    }

    /// <summary>
    /// An empty name is refused with the length message; then a unique name must appear both in the
    /// profile's usernameText and in the menu's userNameText.
    /// </summary>
    [Fact]
    public void ChangingTheNameShowsItOrTheServersRefusal()
    {
        // "Zed" plus 8 hex digits is 11 letters, inside the 3 to 16 the refusal names.
        string name = Unique("Zed");
        string output = Game.Play(Game.NewData(), "until 20 coinNumberText: 1000",
            "type changeNameInputField", "call ProfileInfo PrepareProfileCanvas ChangeName changeNameInputField",
            "until 5 changeNameStatusText: A name has 3 to 16 letters",
            "type changeNameInputField " + name, "call ProfileInfo PrepareProfileCanvas ChangeName changeNameInputField",
            "until 5 usernameText: " + name, "until 5 userNameText: " + name);
        Game.AssertReached(output);
    }
}
