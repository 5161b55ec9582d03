/*
 * Checks that a first launch starts the tutorial in the game UI, and a later launch shows the main
 * menu instead.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstLaunchPlaysTheTutorialAndLaterLaunchesShowTheMenu()
    {
        Launch(firstLaunch: true);
        Do("wait 2");
        Assert.True(EntryScript.TUTORIAL_ACTIVE);
        Assert.Contains("GameUIPanel", Screen());

        Launch();
        Do("wait 2");
        // The flag is static, so this proves the second launch left it false and did not keep the
        // first launch's value.
        Assert.False(EntryScript.TUTORIAL_ACTIVE);
        Assert.Contains("MainMenuPanel", Screen());
    }
}
