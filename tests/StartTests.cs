/*
 * Checks that a new player's first start makes a guest at level 1 holding 1000 coins on the main
 * menu.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartCreatesAGuestAndShowsTheMainMenu()
    {
        string output = Game.Play(Game.NewData(), "until 20 coinNumberText: 1000", "texts");
        Game.AssertReached(output);
        Assert.Contains("userNameText: Guest", output);
        Assert.Contains("LevelNumberText: 1", output);
    }
}
