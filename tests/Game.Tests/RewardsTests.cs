using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using Assets.SimpleAndroidNotifications;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Survival, double points, the daily challenge, free crystals, chests, ads, notifications and saved progress.
public class RewardsTests : GameTest
{
    string ChallengeFile { get { return Path.Combine(DataDir, "challengesData.data"); } }

    /// <summary>
    /// The saved score, read fresh on each access.
    /// </summary>
    static float Crystals { get { return PlayerPrefs.GetFloat("PLAYER_SCORE"); } }

    /// <summary>
    /// FindObjectOfType returns null when no such dialog exists, so this is only read once a dialog
    /// has been shown.
    /// </summary>
    static string Notice { get { return Get<ObjectiveCompleteDialog>().descriptionText.text; } }

    // Runs frames until the condition holds, for at most the given seconds of game time.
    static void WaitFor(Func<bool> condition, float seconds)
    {
        // The condition is checked before each quarter-second step, so the loop returns at once if
        // it already holds and may return with it still false once the time is spent; callers
        // assert afterwards.
        for (float t = 0; t < seconds && !condition(); t += 0.25f) Do("wait 0.25");
    }

    static bool ResultShown() { return Get<LevelCompletedDialog>() != null; }

    // From the menu, campaign level 1 left to itself: the crystals reach the bar and the result shows.
    static void LoseLevelOne()
    {
        // Nobody plays, so the level ends on its own; the extra second lets the result dialog
        // settle.
        Do("press MenuCube.CampaignClicked", "wait 3", "tap 50 50");
        WaitFor(ResultShown, 30);
        Do("wait 1");
    }

    // What the game prints meanwhile (the ad stand-in's lines).
    static string Printed(Action play)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        // The real console is restored in finally, so a throwing action cannot leave output
        // captured.
        try { play(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    static string ChallengeTexts()
    {
        Do("press ObjectiveMgr.ShowChallengeDialog");
        // Each objective's text is joined with a bar, so two calls can be compared as one string.
        return string.Join("|", Get<ChallengeDialog>().objectiveUIs.Select(ui => ui.objectiveText.text));
    }

    [Fact]
    public void SurvivalOpensAtElevenLevelsAndSavesAndReportsItsRecords()
    {
        // Ten unlocked levels are one short: Survival shows the locked notice and no game panel.
        PlayerPrefs.SetInt("LEVELS_UNLOCKED", 10);
        Launch();
        Do("wait 2", "press MenuCube.SurvivalClicked", "wait 2");
        Assert.Contains("GenericDialog", Screen());
        Assert.Contains("in order to play Survival Matches", Screen());
        Assert.DoesNotContain("GameUIPanel", Screen());

        PlayerPrefs.SetInt("LEVELS_UNLOCKED", 11);
        Launch();
        Do("wait 2", "press MenuCube.SurvivalClicked");
        // The waves leaderboard notice comes first, then the crystals notice arrives with the
        // result.
        WaitFor(() => Notice.Contains("leaderboard"), 30);
        Assert.Equal("new <b>waves</b> leaderboard position!", Notice);
        WaitFor(() => ResultShown() && Notice.Contains("crystals"), 10);
        int waves = PlayerPrefs.GetInt("PLAYER_SURVIVAL_MAX_WAVES"), drained = PlayerPrefs.GetInt("PLAYER_SURVIVAL_MAX_CRYSTALS");
        Assert.Contains("GAME OVER", Screen());
        Assert.Contains("Waves passed / " + waves, Screen());
        Assert.Contains("Drained crystals / " + drained, Screen());
        Assert.True(waves > 0 && drained > 0);
        // Both records are submitted as leaderboard scores equal to the saved maxima.
        Assert.Equal(waves, PlayGamesPlatform.Instance.Scores[GPGSIds.leaderboard_survival_top_waves]);
        Assert.Equal(drained, PlayGamesPlatform.Instance.Scores["CgkI1oX2nokNEAIQAQ"]);
        Assert.Equal("new <b>crystals</b> leaderboard position!", Notice);
    }

    [Fact]
    public void DoublePointsPlaysTheVideoAndCreditsTheScoreAgain()
    {
        Launch();
        Do("wait 2");
        LoseLevelOne();
        // This is the lost level's score, which the video credits a second time.
        long extra = (long)Get<LevelCompletedDialog>().GameData.achievedScore;
        float before = Crystals;
        Assert.True(extra > 0);

        Assert.Contains("Ad: rewarded video shown", Printed(() => Do("press UIManager.DoublePointsClicked", "wait 1")));
        Assert.Equal(before + extra, Crystals);
        Assert.Contains("Here are your " + extra + " extra crystals!", Screen());

        // A video that fails to load while the result is up tells the player.
        var failed = (EventHandler<AdFailedToLoadEventArgs>)typeof(RewardBasedVideoAd)
            .GetField("OnAdFailedToLoad", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(RewardBasedVideoAd.Instance);
        failed(RewardBasedVideoAd.Instance, new AdFailedToLoadEventArgs());
        Do("wait 1");
        Assert.Contains("Video Failed", Screen());
    }

    [Fact]
    public void DailyChallengeIsMadeShownAdvancedByPlayAndClaimedAtTheMenu()
    {
        Launch();
        Do("wait 2");
        Assert.Equal("A new daily challenge is available!", Notice);
        Assert.True(File.Exists(ChallengeFile));
        // A fresh challenge has four objectives, each shown at 0 progress.
        Assert.Equal(4, Regex.Matches(ChallengeTexts(), @"\n0 / \d+").Count);
        Assert.Contains("ChallengeDialog", Screen());

        // A two-kill objective is saved alone, so one played level fills it.
        var drain = new ObjectiveKillCount(EnemyType.BLUE, 2);
        using (FileStream file = File.Create(ChallengeFile))
            new BinaryFormatter().Serialize(file, new List<Objective> { drain });
        Launch();
        Do("wait 2");
        LoseLevelOne();
        using (FileStream file = File.OpenRead(ChallengeFile))
            Assert.Equal(2, ((ObjectiveKillCount)((List<Objective>)new BinaryFormatter().Deserialize(file))[0]).KilledEnemies);

        float before = Crystals;
        // Going back to the menu claims the finished challenge: the crystals rise, the file is
        // deleted and the active flag is cleared.
        Do("press LevelCompletedDialog.continueButton", "wait 3", "press UIManager.LevelSelectionBackClicked", "wait 2");
        Assert.Contains("GiftDialog", Screen());
        Assert.Contains("challenge complete!", Screen());
        Assert.True(Crystals > before);
        Assert.False(File.Exists(ChallengeFile));
        Assert.Equal(0, PlayerPrefs.GetInt("DAILY_CHALLENGE_ACTIVE"));
        Do("press ObjectiveMgr.ShowChallengeDialog", "wait 2");
        // Once claimed, the dialog only says to come back, with no progress lines.
        Assert.Contains("come back tomorrow", Screen());
        Assert.DoesNotContain(" / ", Screen());
    }

    [Fact]
    public void FreeCrystalsAreGivenEveryFourHoursWithACountdownBetween()
    {
        Launch();
        Do("wait 7");
        Assert.Equal("claim", Get<FreeCrystalsModule>().timeText.text);
        Do("press FreeCrystalsModule.OnRewardClicked", "wait 1");
        float first = Crystals;
        Assert.True(first > 0);
        Assert.Contains("Here are your " + first + " crystals!", Screen());
        // Four hours shows a few seconds in as 03 : 59 : 5x and is saved as a due time 239 to 240
        // minutes ahead.
        Assert.Matches(@"^03 : 59 : 5\d$", Get<FreeCrystalsModule>().timeText.text);
        DateTime due = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("FREE_CRYSTALS_AT")));
        Assert.InRange((due - DateTime.Now).TotalMinutes, 239, 240);

        // A second press before the due time gives nothing.
        Do("press FreeCrystalsModule.OnRewardClicked", "wait 1");
        Assert.Equal(first, Crystals);

        PlayerPrefs.SetString("FREE_CRYSTALS_AT", DateTime.Now.AddSeconds(10).ToBinary().ToString());   // relaunched ten seconds before the next is due
        Launch();
        Do("wait 7");
        // 7 of the 10 seconds have passed, leaving 2 or 3; 3.5 more seconds reach the due time.
        Assert.Matches(@"^00 : 00 : 0[23]$", Get<FreeCrystalsModule>().timeText.text);
        Do("wait 3.5");
        Assert.Equal("claim", Get<FreeCrystalsModule>().timeText.text);
        Do("press FreeCrystalsModule.OnRewardClicked");
        // Each claim gives the same amount, so two claims make twice the first.
        Assert.Equal(2 * first, Crystals);
    }

    [Fact]
    public void StarAndLevelChestsGiveTheirRewards()
    {
        // Twenty stars open the star chest; its crystals equal the whole balance because the save
        // started empty.
        PlayerPrefs.SetInt("STARS_MODULE_STARS_COUNT", 20);
        PlayerPrefs.SetInt("LEVELS_CHEST_AVAILABLE", 1);   // as winning level 10 leaves it
        Launch();
        Do("wait 7", "press ModulesPanel.StarsModuleButtonClicked", "wait 1");
        string screen = Screen();
        Assert.Contains("ChestRewardDialog", screen);
        Assert.Contains("star chest", screen);
        Assert.Contains("+" + Crystals + " crystals", screen);
        Assert.Contains("time warps x" + PlayerPrefs.GetInt("PLAYER_TIME_WARPS"), screen);
        Assert.Contains("rainbow blast x" + PlayerPrefs.GetInt("PLAYER_RAINBOW_BLASTS"), screen);
        Assert.Equal(0, PlayerPrefs.GetInt("STARS_MODULE_STARS_COUNT"));
        // The chest dialog takes two background clicks to close.
        Do("press ChestRewardDialog.OnBackgroundClick", "wait 2", "press ChestRewardDialog.OnBackgroundClick", "wait 2");
        Assert.DoesNotContain("ChestRewardDialog", Screen());

        float before = Crystals;
        // The level chest's gain is read as the balance difference; the chest shows two power
        // rewards and the next target, level 10.
        Do("press ModulesPanel.LevelsModuleButtonClicked", "wait 1");
        screen = Screen();
        Assert.Contains("level chest", screen);
        Assert.Contains("+" + (Crystals - before) + " crystals", screen);
        Assert.Equal(2, Regex.Matches(screen, @"\+ \d power").Count);
        Assert.Contains("complete level 10", screen);
        Assert.Equal(0, PlayerPrefs.GetInt("LEVELS_CHEST_AVAILABLE"));
    }

    [Fact]
    public void AdsShowABannerPerScreenAndOnEverySecondCloseOfTheResultUnlessPremium()
    {
        Launch();
        Assert.Contains("Ad: banner shown", Printed(() => Do("wait 7")));
        Assert.Contains("Ad: banner shown", Printed(() => Do("press MenuCube.ProfileClicked", "wait 2", "press UIManager.ProfileBackClicked", "wait 2")));
        LoseLevelOne();
        // The dialog's Hide at start counts as the first close.
        Assert.Matches("Ad: (interstitial|rewarded video) shown", Printed(() => Do("press LevelCompletedDialog.restartButton", "wait 3")));
        WaitFor(ResultShown, 30);
        // The close right after an ad shows none, since ads come on every second close.
        Assert.DoesNotContain("Ad:", Printed(() => Do("press LevelCompletedDialog.continueButton", "wait 2")));

        Launch();
        Do("wait 7", "press MenuCube.ProfileClicked", "wait 2", "press UIManager.ProfileShopClicked", "wait 2");
        // After buying premium and relaunching, a whole play shows no banners and no result ads.
        UnityPurchasing.TestPayNextPurchase = true;
        Do("press ShopManager.BuyPremium");
        Launch();
        Assert.DoesNotContain("Ad:", Printed(() => { Do("wait 7"); LoseLevelOne(); Do("press LevelCompletedDialog.continueButton", "wait 2"); }));
        Assert.Contains("LevelSelectionPanel", Screen());
    }

    [Fact]
    public void RemindersAreScheduledCancelledAtStartAndOpeningOneGivesCrystals()
    {
        Launch();
        Do("wait 7", "press FreeCrystalsModule.OnRewardClicked");
        // Claiming free crystals schedules three reminders: the daily challenge within a day, one
        // at 18 hours, and free crystals at 4 hours.
        Assert.Equal(3, NotificationManager.Scheduled.Count);
        Assert.Contains(NotificationManager.Scheduled, n => n.Title == "New Daily Challenge!" && n.Delay < TimeSpan.FromHours(24));
        Assert.Contains(NotificationManager.Scheduled, n => n.Delay == TimeSpan.FromHours(18));
        Assert.Contains(NotificationManager.Scheduled, n => n.Title == "Crystals! So many crystals!" && n.Delay == TimeSpan.FromHours(4));

        float before = Crystals;
        // The flag is reset in finally so later tests do not start as if opened from a
        // notification.
        NotificationManager.OpenedFromNotification = true;
        try
        {
            Launch();
            Do("wait 1");
        }
        finally
        {
            NotificationManager.OpenedFromNotification = false;
        }
        // Opened from a notification, the launch leaves only two reminders, drops the 4-hour one,
        // and grants crystals.
        Assert.Equal(2, NotificationManager.Scheduled.Count);
        Assert.DoesNotContain(NotificationManager.Scheduled, n => n.Delay == TimeSpan.FromHours(4));
        Assert.True(Crystals > before);
        WaitFor(() => Notice.StartsWith("Here are your"), 10);
        Assert.Equal("Here are your " + (Crystals - before) + " crystals!", Notice);
    }

    [Fact]
    public void ProgressIsKeptAcrossARestart()
    {
        Launch();
        // Music is turned off and a level is lost before restarting, so the settings, the
        // challenge and the crystals all have something to keep.
        Do("wait 2", "press SettingsMgr.ToggleMusic");
        LoseLevelOne();
        string challenge = ChallengeTexts();
        float crystals = Crystals;
        Assert.True(crystals > 0);

        Launch();
        Do("wait 2");
        Assert.DoesNotContain("NEW DAILY CHALLENGE", Screen());
        Assert.Equal(challenge, ChallengeTexts());
        Assert.Equal(crystals, Crystals);
        Assert.False(Get<SettingsMgr>().Music);
        Assert.Equal(0, PlayerPrefs.GetInt("MUSIC_ENABLED"));
        Do("press MenuCube.ProfileClicked", "wait 2");
        // The profile shows a line with two 50% values and ends with the kept balance.
        Assert.Matches(@"(?m)^ +50% +50%  " + crystals + "$", Screen());
    }
}
