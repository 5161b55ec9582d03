/*
 * Tests that drive the campaign through GameTest's text commands: each test may seed PlayerPrefs,
 * launches the scene, plays by touch, drag, press and wait, then checks the live objects, the
 * printed screen and the saved prefs. CampaignTest holds the shared moves that these checks build
 * on: entering the newest level, sweeping the orb, draining crystals through the kill handler,
 * turning world positions into screen percentages and polling for text. Prefs have to be set
 * before Launch, because Launch saves them and then builds the scene that reads them. Tests run
 * one at a time, each on a fresh save folder.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// The campaign's way in and the player's moves, shared by the campaign's job and rule tests.
public abstract class CampaignTest : GameTest
{
    // The menu's campaign wall, then a tap on the focused (newest) level; the level is running after the wait.
    protected static GameManager StartNewestLevel()
    {
        // The tap at 50 50 lands in the middle of the map, where the focused button sits. The map
        // test shows that button at y 50 in the same 0–100 units that OnScreen returns.
        Do("wait 2", "press MenuCube.CampaignClicked", "wait 3", "tap 50 50", "wait 5");
        return Get<GameManager>();
    }

    // The start's example: the orb swept from side to side just above the power bar.
    protected static void Sweep(int times)
    {
        // Each pass takes 1.2 s of game time. The orb must already be held by an earlier "touch",
        // so callers touch first.
        for (int i = 0; i < times; i++) Do("drag 35 15", "wait 0.6", "drag 65 15", "wait 0.6");
    }

    // Crystals drained through the game's own kill handler (as flares and blasts do), a few at a time, the board kept clear.
    protected static void Drain(GameManager game, EnemyType type, int count)
    {
        // Counting from 1 makes i % 15 zero at 15, 30 and so on. For 149 the board is cleared nine
        // times (at 15 through 135), and the last 14 kills get no clear-up pass.
        for (int i = 1; i <= count; i++)
        {
            // Spawning and killing in one step makes every crystal count as drained without it
            // ever moving.
            game.Kill(game.enemySpawner.SpawnEnemy(type));
            if (i % 15 > 0) continue;
            Do("wait 0.5");
            // The copy keeps the loop valid even if Kill removes entries from Enemies.
            foreach (Enemy e in game.Enemies.ToList()) game.Kill(e);
        }
    }

    /// <summary>
    /// Turns pixels into percent of screen width and height and drops z. For example, pixel x 480
    /// on a 960-wide screen gives 50.
    /// </summary>
    protected static Vector3 OnScreen(Component c)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(c.transform.position);
        return new Vector3(p.x / UnityEngine.Screen.width * 100, p.y / UnityEngine.Screen.height * 100, 0);
    }

    protected static bool WaitFor(string text, float seconds)
    {
        // Each wait is half a second, so a budget of 5 allows at most 10 waits. The check after
        // the loop still counts text that appears on the final wait.
        for (float t = 0; t < seconds && !Screen().Contains(text); t += 0.5f) Do("wait 0.5");
        return Screen().Contains(text);
    }
}

public class CampaignTests : CampaignTest
{
    [Fact]
    public void TutorialTeachesDrainingTimeWarpAndRainbowBlastThenOpensTheMenu()
    {
        // Each power-up count starts at 1, so the later checks show the lessons spent none.
        PlayerPrefs.SetInt("PLAYER_TIME_WARPS", 1);
        PlayerPrefs.SetInt("PLAYER_RAINBOW_BLASTS", 1);
        // With firstLaunch set, FIRST_APP_LAUNCH is left unset, and that plays the tutorial
        // instead of opening the menu.
        Launch(firstLaunch: true);
        Do("wait 44", "touch 50 45");   // the timed steps, then the orb held where the crystals stop
        Assert.True(WaitFor("time warp", 40));
        Do("press GameManager.TimeWarpClicked");
        Assert.True(WaitFor("rainbow blast", 15));
        Do("press GameManager.RainbowBlastClicked");
        Assert.True(WaitFor("TUTORIAL COMPLETED", 5));
        Assert.True(WaitFor("MainMenuPanel", 5));
        Do("wait 2");

        Assert.False(EntryScript.TUTORIAL_ACTIVE);
        Assert.False(Get<GameManager>().GameRunning);
        Assert.DoesNotContain("GameUIPanel", Screen());
        // The default of 1 means a missing key fails, so the tutorial must have written 0.
        Assert.Equal(0, PlayerPrefs.GetInt("FIRST_APP_LAUNCH", 1));
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYER_TIME_WARPS"));   // the lessons' power-ups are free
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYER_RAINBOW_BLASTS"));
    }

    [Fact]
    public void LevelMapShowsEachUnlockedLevelScrollsAndStartsTheFocusedOne()
    {
        // Three unlocked levels should give exactly three buttons on the map.
        PlayerPrefs.SetInt("LEVELS_UNLOCKED", 3);
        Launch();
        Do("wait 2", "press MenuCube.CampaignClicked", "wait 1");
        Vector3 orb = OnScreen(Get<PlayerController>());   // the orb slides in to the left of the buttons
        // The tolerance is one percentage point of the screen.
        Assert.Equal(15, orb.x, 1.0);
        Assert.Equal(65, orb.y, 1.0);
        Assert.All(Object.FindObjectsOfType<LevelButton>(), b => Assert.Equal(50, OnScreen(b).x, 1.0));   // and the list with it
        Do("wait 2");
        Assert.Contains("LevelSelectionPanel", Screen());
        // Sorted by world height from lowest to highest, so index 2 is the top button.
        LevelButton[] buttons = Object.FindObjectsOfType<LevelButton>().OrderBy(b => b.transform.position.y).ToArray();
        Assert.Equal(new[] { "1", "2", "3" }, buttons.Select(b => b.levelText.text));
        Assert.Equal(50, OnScreen(buttons[2]).y, 1.0);   // the newest level in focus

        // Dragging from 40 to 50 scrolls the list by one step, while the orb keeps its height.
        Do("touch 30 40", "drag 30 50", "release", "wait 1");   // a drag up brings the level below into focus
        Assert.Equal(50, OnScreen(buttons[1]).y, 1.0);
        Assert.Equal(65, OnScreen(Get<PlayerController>()).y, 1.0);
        Do("tap 50 50", "wait 5");

        GameManager game = Get<GameManager>();
        Assert.True(game.GameRunning);
        Assert.Equal(GameMode.CAMPAIGN, game.GameMode);
        // The level that starts is the scrolled-to level 2, not the newest one.
        Assert.Equal(2, game.CampaignLevel);
        Assert.DoesNotContain("LevelSelectionPanel", Screen());
        Assert.Contains("drain 89 blue crystals", Screen());
    }

    [Fact]
    public void PlayingLevelOneSpawnsCrystalsTheOrbFollowsAndDrainsThemFromThePool()
    {
        Launch();
        GameManager game = StartNewestLevel();
        Do("touch 50 15");
        Sweep(8);
        Do("drag 35 15", "wait 0.3");
        Vector3 orb = OnScreen(game.player);
        Assert.Equal(35, orb.x, 1.0);
        Assert.InRange(orb.y, 15, 20);
        Assert.True(game.GameRunning);
        Assert.NotEmpty(game.Enemies);
        int drained = int.Parse(game.killedCountText.text);
        // The upper bound keeps the level unfinished after about ten seconds of sweeping.
        Assert.InRange(drained, 10, 82);
        Assert.True(game.scores.Score > drained);

        // Issue 8: drained crystals wait in the pool, and the next spawn of their key takes one back, OnSpawned run again.
        List<Enemy> made = ObjectPool.Instance().GetAllEnemies();
        int madeCount = made.Count;
        // Fewer objects than drained plus live crystals is only possible if drained ones were
        // reused.
        Assert.True(madeCount < drained + game.Enemies.Count);
        List<Enemy> idle = made.Where(e => e is BlueEnemy && !e.gameObject.activeSelf).ToList();
        Assert.NotEmpty(idle);
        Enemy reused = ObjectPool.Instance().SpawnEnemy(ObjectPool.BLUEENEMY).GetComponent<Enemy>();
        Assert.Contains(reused, idle);
        Assert.True(reused.gameObject.activeInHierarchy);
        Assert.Equal(0.5f, reused.transform.Find("Body/Trails/1").GetComponent<TrailRenderer>().time);
        // An unchanged count shows the spawn took an idle object and created none.
        Assert.Equal(madeCount, ObjectPool.Instance().GetAllEnemies().Count);
    }

    [Fact]
    public void WinningLevelOneSavesItsStarsCreditsCrystalsAndUnlocksLevelTwo()
    {
        Launch();
        GameManager game = StartNewestLevel();
        Do("touch 50 15");
        // At most 40 sweeps; the loop stops as soon as the level ends.
        for (int i = 0; i < 40 && game.GameRunning; i++) Sweep(1);
        Do("release", "wait 8");

        Assert.Contains("open: LevelCompletedDialog", Screen());
        Assert.Contains("LEVEL COMPLETE", Screen());
        LevelCompletedDialog dialog = Get<LevelCompletedDialog>();
        Assert.True(dialog.timeInnerBadge.fillAmount > 0.99f);   // the third badge: full marks
        Assert.Equal(3, PlayerPrefs.GetInt("LEVEL_STARS_EARNED_1"));
        Assert.Equal((int)LevelState.COMPLETE, PlayerPrefs.GetInt("LEVEL_STATE_1"));
        Assert.Equal(2, PlayerPrefs.GetInt("LEVELS_UNLOCKED"));
        // The credit is the achieved score times 1.25, cut to a whole number. For example, 1000
        // gives 1250, and 999 gives 1248.
        Assert.Equal((ulong)(dialog.GameData.achievedScore * 1.25f), PlayerData.Instance().GetAvailableScore());

        // The same save folder is reused, so this launch reads the progress just saved.
        Launch();
        Do("wait 2", "press MenuCube.CampaignClicked", "wait 3");
        // Single fails unless exactly one button sits within one point of the centre.
        LevelButton focused = Object.FindObjectsOfType<LevelButton>().Single(b => System.Math.Abs(OnScreen(b).y - 50) < 1);
        Assert.Equal("2", focused.levelText.text);
        Assert.Equal(2, Object.FindObjectsOfType<LevelButton>().Length);
        // Multiline mode anchors a single row of the map that ends in level 1.
        Assert.Matches(@"(?m)^ +50% +17%  1$", Screen());   // level 1 below it
        Assert.Contains("carbon", Screen());   // the first tier's label on the map
    }

    [Fact]
    public void WinningBossLevelTenOpensSurvivalAndTheLevelChestWithTheirNotices()
    {
        PlayerPrefs.SetInt("LEVELS_UNLOCKED", 10);
        Launch();
        GameManager game = StartNewestLevel();
        Assert.Equal(10, game.CampaignLevel);
        // 149 kills, which bring on the boss here.
        Drain(game, EnemyType.BLUE, 149);   // the boss without minutes of play
        Assert.True(game.BossActive);

        // Issue 12, item 4: the boss's single shots fan out, each angled further than the last.
        var angles = new HashSet<float>();
        // Killing every crystal each frame means only shots fired since the last frame are
        // measured.
        for (int frame = 0; frame < 300; frame++)
        {
            Do("wait 0");
            foreach (Enemy e in game.Enemies.ToList())
            {
                Vector2 d = e.Movement.Direction;
                // Rounding to two places merges near-equal values, so each entry in the set is a
                // distinctly different angle.
                if (d.y == -1 && d.x > 0 && d.x < 0.95f) angles.Add((float)System.Math.Round(d.x, 2));
                game.Kill(e);
            }
        }
        // If the check fails, the message lists the angles that were seen.
        Assert.True(angles.Count >= 4, string.Join(" ", angles));

        Drain(game, EnemyType.GREEN, 240);
        string notices = "";
        // A second-by-second screen capture catches notices that show only briefly.
        for (int i = 0; i < 10; i++) notices += Do("wait 1", "screen");

        Assert.Contains("LEVEL COMPLETE", notices);
        Assert.Contains("survival unlocked", notices);
        Assert.Contains("Welcome, to the GREEN chapter!", notices);
        Assert.Equal(11, PlayerPrefs.GetInt("LEVELS_UNLOCKED"));
        Assert.True(LevelsModule.Instance().Available);
        Assert.Equal("open", LevelsModule.Instance().buttonText.text);
        // The level number, 10, is what gets reported as the score on that leaderboard.
        Assert.Equal(10, PlayGamesPlatform.Instance.Scores["CgkI1oX2nokNEAIQAg"]);
    }

    [Fact]
    public void AnIdleLevelIsLostWhenACrystalReachesThePowerBar()
    {
        Launch();
        GameManager game = StartNewestLevel();
        // Up to 30 seconds without touching anything.
        for (int i = 0; i < 30 && game.GameRunning; i++) Do("wait 1");
        Assert.False(game.GameRunning);
        Do("wait 6");

        Assert.Contains("open: LevelCompletedDialog", Screen());
        Assert.Contains("LEVEL FAILED", Screen());
        Assert.Equal(Vector3.one, Get<LevelCompletedDialog>().restartButton.transform.localScale);
        // Defaulting to 1 lets a missing key pass too; either way, nothing was unlocked.
        Assert.Equal(1, PlayerPrefs.GetInt("LEVELS_UNLOCKED", 1));
        Assert.False(PlayerPrefs.HasKey("LEVEL_STATE_1"));
        Assert.Equal(0, PlayerPrefs.GetInt("LEVEL_STARS_EARNED_1"));
        // A lost level still counts as a game played.
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYER_GAMES_PLAYED"));
    }

    [Fact]
    public void PowerUpsSpendTheirSavedCountsAndTheFullPowerBallBarFiresFlares()
    {
        PlayerPrefs.SetInt("PLAYER_TIME_WARPS", 3);
        PlayerPrefs.SetInt("PLAYER_RAINBOW_BLASTS", 2);
        Launch();
        GameManager game = StartNewestLevel();
        Do("touch 50 15");
        Sweep(3);

        // Both values are taken just before the blast so it can be measured on its own.
        int onBoard = game.Enemies.Count, drained = int.Parse(game.killedCountText.text);
        Do("release", "tap 90 5", "wait 1", "touch 50 15");   // the in-game rainbow-blast button, bottom right
        // At least half the board has to be drained. For example, 12 crystals on the board need 6
        // more kills.
        Assert.True(int.Parse(game.killedCountText.text) - drained >= onBoard / 2);
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYER_RAINBOW_BLASTS"));
        Assert.Equal("1", game.rainbowBlastsTextCount.text);

        Sweep(2);
        Do("release", "tap 10 5");   // the in-game time-warp button, bottom left
        Assert.NotEmpty(game.Enemies);
        Assert.All(game.Enemies, e => Assert.True(e.Movement.Direction.y > 0));   // every crystal flies up
        Assert.Equal(2, PlayerPrefs.GetInt("PLAYER_TIME_WARPS"));
        Assert.Equal("2", game.rainbowBlocksTextCount.text);

        Do("touch 50 15");
        // Passing true includes inactive children, so the loop stops once any flare exists,
        // whether it is live or back in the pool.
        for (int i = 0; i < 20 && ObjectPool.Instance().GetComponentsInChildren<PowerBallBullet>(true).Length == 0; i++) Sweep(1);
        Assert.Single(ObjectPool.Instance().GetComponentsInChildren<PowerBallBullet>(true));   // one flare at the first upgrade level
    }
}
