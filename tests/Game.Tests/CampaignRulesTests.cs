/*
 * Tests the campaign's level rules in a launched game. One case builds Level objects and checks
 * their numbers directly; the rest drive play through the base class's Do commands ("touch",
 * "drag", "wait", "press") and kill enemies through GameManager. Results are read from the
 * dialog's GameData, PlayerPrefs, PlayerData and private fields. Several tests set PlayerPrefs
 * before Launch so that StartNewestLevel opens a chosen level.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CampaignRulesTests : CampaignTest
{
    /// <summary>
    /// Looks up only private instance fields on the runtime type, so a private field declared on a
    /// base class is not found; a missing name makes GetField return null and the call throws.
    /// </summary>
    static T Field<T>(object o, string name)
    {
        return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    [Fact]
    public void LevelsSetTheirCrystalCountTypesObjectivesAndMaxScoreByNumber()
    {
        // number, required crystals, crystal types, objectives, max score
        var cases = new (int, int, string, int, double)[]
        {
            (1, 83, "BLUE GREEN", 1, 155.21),
            (10, 149, "BLUE BLUE GREEN GREEN", 2, 734.57),                // a boss level
            (22, 89, "ORANGE RED ORANGE", 1, 272.34),
            (35, 78, "RED NATURE_GREEN RED", 1, 280.8),                   // mostly red: a quarter fewer
            (81, 104, "BLUE GREEN BLUE", 1, 212.16),                      // past 80: longer patterns, more crystals
            (90, 170, "BLUE BLUE BLUE GREEN GREEN", 2, 1011.5),
        };
        foreach (var (number, required, types, objectives, maxScore) in cases)
        {
            // Each tuple's level is built with the enemy type that Enemy gives for its number; the
            // expected max score is matched within 0.01.
            var level = new Level(number, Enemy.GetTypeByLevelNumber(number), null);
            Assert.Equal(required, level.RequiredEnemyCount);
            Assert.Equal(types, string.Join(" ", level.EnemyTypes));
            Assert.Equal(objectives, level.Objectives.Count);
            Assert.Equal(maxScore, level.MaxScore, 0.01);
        }
    }

    [Fact]
    public void StarsFollowTheScoresShareOfMaxScoreOnlyGoUpAndFullMarksEarnABonus()
    {
        Launch();
        GameManager game = StartNewestLevel();
        LevelCompletedDialog dialog = Scene.Loader.Get<LevelCompletedDialog>();
        // Each share just below and above the 0.33, 0.66 and 0.99 marks of level 1's max score, then a lower replay.
        foreach (var (share, stars) in new[] { (0.325f, 0), (0.335f, 1), (0.655f, 1), (0.665f, 2), (0.985f, 2), (0.995f, 3), (0.5f, 3) })
        {
            // On the first pass the level from StartNewestLevel is still running and GameData is
            // null; each later pass replays level 1 from the dialog's own level.
            if (dialog.GameData != null)
            {
                Get<UIManager>().LevelClicked(dialog.GameData.level);
                Do("wait 5");
            }
            // Crystal balance taken before the round, so the assertion below compares only this
            // round's reward.
            ulong crystals = PlayerData.Instance().GetAvailableScore();
            for (int i = 0; i < 82; i++) game.Kill(game.enemySpawner.SpawnEnemy(EnemyType.BLUE));
            game.scores.ResetScore();
            // The score is set so that adding the winning kill's own points lands on exactly share
            // × 155.21; for 0.5 that is 77.605.
            game.scores.AddScore(share * 155.21f - PlayerData.Instance().GetNormalizedScoreColorPower(EnemyType.BLUE));
            game.Kill(game.enemySpawner.SpawnEnemy(EnemyType.BLUE));   // the 83rd wins, adding its own points
            Do("wait 1.5");

            float score = dialog.GameData.achievedScore;
            Assert.Equal(share * 155.21f, score, 0.01f);
            Assert.Equal(stars, PlayerPrefs.GetInt("LEVEL_STARS_EARNED_1"));
            // The reward is the score truncated to whole crystals, times 1.25 from 0.99 upward.
            // For 0.5 it is 77; for 0.995 it is 154.434 × 1.25 = 193.04, so 193.
            Assert.Equal((ulong)(share < 0.99f ? score : score * 1.25f), PlayerData.Instance().GetAvailableScore() - crystals);
        }
        Assert.Equal(2, PlayerPrefs.GetInt("LEVELS_UNLOCKED"));   // replays unlock nothing more
    }

    [Fact]
    public void GroupsSpawnTheirCountSizeAndSpeedAndTheirArrowsStayUnderTheTopPanel()
    {
        Launch();
        GameManager game = StartNewestLevel();
        // ToList iterates a copy, so Kill can change game.Enemies without breaking the loop.
        foreach (Enemy e in game.Enemies.ToList()) game.Kill(e);
        game.enemySpawner.SpawnGroup(EnemyGroupType.TOP_1_AND_1, null);
        game.enemySpawner.SpawnGroup(EnemyGroupType.SIDES_4_AND_4, null);
        // With the field cleared, the two groups together must give ten enemies.
        Assert.Equal(10, game.Enemies.Count);
        Assert.All(game.Enemies, e => Assert.Equal(e.DefaultTargetSize * 1.4f, e.TargetSize, 3));   // the groups' fixed size and speed
        Assert.All(game.Enemies, e => Assert.Equal(0.75f, e.Movement.SpeedMultiplier, 3));

        Do("wait 0");   // the side rows at 90 % enter beside the top panel's line (88 %): their arrows sit in its corners
        IncomingEnemyIndicator[] arrows = Object.FindObjectsOfType<IncomingEnemyIndicator>();
        Assert.Equal(10, arrows.Length);
        // Every arrow is between 50 and the panel line at 88, and exactly four sit on that line.
        Assert.All(arrows, a => Assert.InRange(OnScreen(a).y, 50, 88.01f));
        Assert.Equal(4, arrows.Count(a => System.Math.Abs(OnScreen(a).y - 88) < 0.01f));
    }

    [Fact]
    public void ThePowerBarGivesTheColourOfTheRegionUnderTheOrb()
    {
        PlayerPrefs.SetInt("LEVELS_UNLOCKED", 11);   // green and orange halves
        Launch();
        StartNewestLevel();
        Do("wait 0.1");
        Assert.Equal(EnemyType.GREEN, Get<PowerBar>().GetCurrentPowerType());   // the orb starts over the left half
        // The finger drags the orb from 50 to 80 across, into the right, orange half.
        Do("touch 50 40", "drag 80 40", "wait 0.5");
        Assert.Equal(EnemyType.ORANGE, Get<PowerBar>().GetCurrentPowerType());
    }

    [Fact]
    public void CampaignWellsGetTheirLayoutsShotCapAndDrainTime()
    {
        Launch();
        Do("wait 2");
        GameManager game = Get<GameManager>();
        // level, wells, crystals each may have out at once, seconds of draining to die
        foreach (var (number, count, maxCount, secondsToDie) in new[] { (4, 1, 3, 8f), (12, 1, 3, 10f), (32, 1, 3, 14f), (44, 2, 4, 12f) })
        {
            // Each level is opened directly by its number, then given 5.2 seconds to start.
            Get<UIManager>().LevelClicked(new Level(number, Enemy.GetTypeByLevelNumber(number), null));
            Do("wait 5.2");
            Assert.Equal(count, game.Wells.Count);
            foreach (Well well in game.Wells.ToList())
            {
                // The shot cap and drain time are private fields read by reflection.
                Assert.Equal(maxCount, Field<int>(well, "maxCount"));
                Assert.Equal(secondsToDie, Field<float>(well, "secondsToDie"));
                game.Kill(well);
            }
        }
    }

    [Fact]
    public void LevelFoursWellShootsCrystalsUntilThePlayerDrainsIt()
    {
        PlayerPrefs.SetInt("LEVELS_UNLOCKED", 4);
        // Five time warps are banked so the press in the loop below has some to spend.
        PlayerPrefs.SetInt("PLAYER_TIME_WARPS", 5);
        Launch();
        GameManager game = StartNewestLevel();
        Well well = Assert.Single(game.Wells);
        Do("touch 50 30");
        int shots = 0;
        var before = new HashSet<Enemy>(game.Enemies);
        // Gives the well at most 150 steps of 0.1 s (15 s) and stops as soon as it is deactivated.
        for (int i = 0; i < 150 && well.gameObject.activeSelf; i++)
        {
            Do("wait 0.1");
            // A shot is an enemy that is new in this step and within 0.5 units of the well.
            shots += game.Enemies.Count(e => !before.Contains(e) && Vector2.Distance(e.transform.position, well.transform.position) < 0.5f);
            before = new HashSet<Enemy>(game.Enemies);
            Vector3 at = OnScreen(well);
            // The invariant culture keeps a '.' decimal point in the command, whatever the
            // machine's locale.
            Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0:0.0} {1:0.0}", at.x, at.y - 3));   // the orb sits just above the finger
            // A time warp is pressed whenever any enemy is below 40 and still heading down.
            if (game.Enemies.Any(e => OnScreen(e).y < 40 && e.Movement.Direction.y < 0)) Do("press GameManager.TimeWarpClicked");
        }

        Assert.True(shots >= 1);
        Assert.True(well.IsDead);
        Assert.False(well.gameObject.activeSelf);   // back in the pool
        Assert.Empty(game.Wells);
        Assert.True(game.GameRunning);
    }
}
