/*
 * Exercises reward edge cases by writing save state directly, then launching and checking the
 * screen, the prefs and the file. The save state includes an unreadable or hand-serialized
 * challenge file in the test's data folder, a challenge-finish time set to now, a seeded random
 * state, and star and level counts in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// The rules under the rewards: the challenge file's bad-file and once-a-day branches, the gifts' types,
// and when the chests open.
public class RewardsRulesTests : GameTest
{
    /// <summary>
    /// This is the challenge file's name inside the data folder that GameTest points the game to.
    /// </summary>
    string ChallengeFile { get { return Path.Combine(DataDir, "challengesData.data"); } }

    /// <summary>
    /// Writes the objectives as a BinaryFormatter list, the same shape the test below deserializes
    /// back.
    /// </summary>
    void SaveChallenge(params Objective[] objectives)
    {
        using (FileStream file = File.Create(ChallengeFile))
            new BinaryFormatter().Serialize(file, new List<Objective>(objectives));
    }

    [Fact]
    public void AnUnreadableChallengeFileIsReplacedUnlessTodaysChallengeIsDone()
    {
        // This text does not deserialize; with no recent finish, the game replaces it with a fresh
        // four-objective challenge.
        File.WriteAllText(ChallengeFile, "not a challenge");
        Launch();
        Do("wait 2");
        Assert.Contains("NEW DAILY CHALLENGE", Screen());
        using (FileStream file = File.OpenRead(ChallengeFile))
            Assert.Equal(4, ((List<Objective>)new BinaryFormatter().Deserialize(file)).Count);

        File.WriteAllText(ChallengeFile, "not a challenge");
        // The finish time, set to now as seconds since 1970, marks today's challenge done, so the
        // bad file is deleted and no new challenge is made.
        PlayerPrefs.SetString("DAILY_CHALLENGE_PREVIOUS_FINISH", (DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds.ToString());
        Launch();
        Do("wait 2", "press ObjectiveMgr.ShowChallengeDialog");
        Assert.DoesNotContain("NEW DAILY CHALLENGE", Screen());
        Assert.DoesNotContain(" / 0 / ", Screen());
        Assert.False(File.Exists(ChallengeFile));
    }

    [Fact]
    public void AChallengeGiftHoldsRainbowBlastsOrTimeWarpsByTheCoinFlip()
    {
        var boss = new ObjectiveKillBoss(EnemyType.BLUE);
        // A completed objective makes the saved challenge claimable at the menu, which grants the
        // gift.
        boss.Complete();
        foreach (int seed in new[] { 8, 10 })   // the bonus gift's draw passes; the coin falls one way, then the other
        {
            SaveChallenge(boss);
            Launch();
            // The seed is set after Launch but before any frames run, so the gift's draws come
            // from it.
            UnityEngine.Random.InitState(seed);
            Do("wait 6");   // the menu checks the challenge once its panel has shown
            bool rainbow = seed == 8;
            Assert.Contains(rainbow ? "rainbow blast x" : "time warps x", Screen());
            Assert.DoesNotContain(rainbow ? "time warps x" : "rainbow blast x", Screen());
            Assert.True(PlayerPrefs.GetInt(rainbow ? "PLAYER_RAINBOW_BLASTS" : "PLAYER_TIME_WARPS") > 0);
        }
    }

    [Fact]
    public void ChestsOpenOnlyAtTwentyStarsOrAfterATenthLevel()
    {
        // 19 plus the 2 stars left to hand out makes 21; the chest takes 20, leaving the count at
        // 1.
        PlayerPrefs.SetInt("STARS_MODULE_STARS_COUNT", 19);
        PlayerPrefs.SetInt("STARS_MODULE_STARS_LEFT", 2);   // what a won level leaves to hand out on the level map
        PlayerPrefs.SetInt("LEVELS_UNLOCKED", 10);
        Launch();
        Do("wait 7", "press ModulesPanel.StarsModuleButtonClicked", "press ModulesPanel.LevelsModuleButtonClicked", "wait 1");
        Assert.DoesNotContain("ChestRewardDialog", Screen());
        Assert.Contains("19/20", Screen());
        Assert.Contains("complete level 10", Screen());

        Do("press MenuCube.CampaignClicked", "wait 5", "press ModulesPanel.StarsModuleButtonClicked", "wait 1");
        Assert.Contains("star chest", Screen());
        Assert.Equal(1, PlayerPrefs.GetInt("STARS_MODULE_STARS_COUNT"));

        // Past level 10, the level chest's next target moves to level 20.
        PlayerPrefs.SetInt("LEVELS_UNLOCKED", 11);
        Launch();
        Do("wait 7");
        Assert.Contains("complete level 20", Screen());
    }
}
