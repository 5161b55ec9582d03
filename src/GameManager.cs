/*
 * Runs one play session in tutorial, survival or campaign mode, and owns the live enemy and well
 * lists and every spawn timer. A caller picks a mode with PrepareTutorial, PrepareSurvival or
 * PrepareCampaign, each of which clears shared state through ResetGame, and then calls Begin,
 * whose DOTween sequence sets gameRunning after a short delay. Update then spawns enemies, wells
 * and boss shots on millisecond deadlines, eases the static slow-motion factor and pays out
 * multikill rewards. Every kill goes through Kill and OnEnemyDeath, which score it, spawn splits,
 * move progress or boss health forward and decide when the boss appears or the session ends.
 * GameOver then packs the result into GameData for the UI manager.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public UIManager uIManager;
    public GameUIPanel gameUIPanel;
    public EnemySpawner enemySpawner;
    public ParticleSystem bossWinPS;

    /// <summary>
    /// Mode set by the last Prepare call; Begin, Update, OnEnemyDeath, GameOver and the button
    /// handlers all branch on it.
    /// </summary>
    private GameMode gameMode;
    /// <summary>
    /// True from Begin's delayed callback until GameOver or EndTutorial. While it is false, Update
    /// does nothing and OnEnemyDeath only plays the death effect, so enemies destroyed during
    /// teardown score nothing.
    /// </summary>
    private bool gameRunning;

    public ProgressBar progressBar;
    public PowerBallsProgressBar powerBallsProgressBar;
    /// <summary>
    /// Shared time-warp value. A warp sets it to 0.1, and Update raises it by a fifth of the
    /// elapsed seconds up to a cap of 0.8, so it takes 3.5 seconds to recover fully.
    /// </summary>
    public static float TIME_WARP;
    /// <summary>
    /// Seconds until an automatic time warp may fire again. Update counts it down and floors it at
    /// zero, and PlayerConnectionAchieved only warps when it is exactly zero.
    /// </summary>
    private float timeWarpAvailableIn;
    public PlayerController player;
    public Scores scores;
    public ThemeLibrary themeLibrary;
    public Walls walls;
    public RectTransform botWallHook;
    public GameObject topPanelHook;
    public PowerBar powerBar;
    public DeathEventManager deathEventManager;
    /// <summary>
    /// Kills in the current chain, each within 500 ms of the previous death; it goes back to zero
    /// when the chain is paid out.
    /// </summary>
    private int multikill;
    /// <summary>
    /// Seconds left before a chain that reached the threshold is paid out; each chained kill sets
    /// it back to 0.3.
    /// </summary>
    private float multikillReadyIn;
    /// <summary>
    /// Cooldown in seconds between two multikill payouts, counted down in Update.
    /// </summary>
    private float nextMultikill;
    public TextMeshProUGUI rainbowBlocksTextCount;
    public TextMeshProUGUI rainbowBlastsTextCount;
    /// <summary>
    /// Height of the top panel hook in screen percent, read once in Awake. Incoming single enemies
    /// fly down to this height before heading for the power bar.
    /// </summary>
    private float maxYTargetPct;

    public ScoreProgressPanel scoreProgressPanel;

    private Sequence startSequence;
    /// <summary>
    /// Spawn deadlines in milliseconds, compared with TimeNowMS in Update; whenever one fires, it
    /// is pushed forward by a freshly computed delay.
    /// </summary>
    private float nextEnemyGroupSpawn;
    private float nextSingleEnemySpawn;
    /// <summary>
    /// Seconds of running play, summed in Update and reported truncated as GameData.seconds.
    /// </summary>
    private float gameRunningTime;

    private float gameStartTime;

    /// <summary>
    /// Kills that count toward the result: every primary kill in survival, and in campaign only
    /// primary kills of the main type before the boss.
    /// </summary>
    private int enemiesKilled;
    /// <summary>
    /// Raised each time a group spawns in survival or campaign; it picks the survival difficulty
    /// bands and GameOver reports it as waveCount.
    /// </summary>
    public int CurrentWave;
    /// <summary>
    /// Survival difficulty step, raised at each difficulty change; GenerateSurvivalEnemyTypes uses
    /// it to decide how many colours are live.
    /// </summary>
    private int currentDifficulty;
    private float nextDifficultyChange;

    public CanvasGroupAlphaAnimation waveAlphaAnimation;
    public TextMeshProUGUI waveText;
    public HittableGameobject waveTextHittable;
    private float nextWellSpawn;
    private bool spawningWells;
    public GameObjectiveDialog gameObjectiveDialog;

    private Level level;
    /// <summary>
    /// Main-type kills needed to finish the campaign level, copied from the level.
    /// </summary>
    private int requiredEnemies;

    public CanvasGroupAlphaAnimation killedCountAlphaAnimation;
    public TextMeshProUGUI killedCountText;
    public TextMeshProUGUI killedCountTotalText;
    public TextMeshProUGUI bossIncomingText;
    public HittableGameobject killedCountHittable;

    /// <summary>
    /// Boss flags. bossActive switches Update to boss logic; bossTransition makes OnEnemyDeath
    /// ignore deaths while the arena is cleared; bossVulnerable lets kills lower boss health;
    /// bossDefeated stops boss shots and splits.
    /// </summary>
    private bool bossActive;
    public bool bossTransition;
    private bool bossDefeated;
    private bool bossVulnerable;
    private Boss boss;
    /// <summary>
    /// Boss deadlines in milliseconds: the next pattern change, the next single sweeping shot and
    /// the next patterned wave.
    /// </summary>
    private float nextBossEnemyGroup;
    private float nextBossSingleShoot;
    /// <summary>
    /// Only the x component is used, as the horizontal aim of single boss shots that sweeps across
    /// the screen.
    /// </summary>
    private Vector2 bossSingleShootDir;
    private float bossGroupShooting;
    private float bossGroupNextShoot;

    /// <summary>
    /// Campaign variants taken from the last digit of the level number in PrepareCampaign: 7 gives
    /// replications, 3 gives rain and 5 gives shooting.
    /// </summary>
    private bool isReplicationsLevel;
    private bool isRainLevel;
    private bool isShootingLevel;
    /// <summary>
    /// Set when the main type is red or purple, or when that colour fills more than one slot of the
    /// level's type list. Such levels get fewer extra main-type copies and pick from the pool more
    /// often.
    /// </summary>
    private bool campaignMostlyRed;
    private bool campaignMostlyPurple;

    public GlowSprite timeWarpGlow;
    public GlowSprite rainbowBlastGlow;

    public TutorialText tutorialText;
    public TutorialArrow tutorialLeftArrow;
    public TutorialArrow tutorialRightArrow;
    public TutorialArrow tutorialBlockArrow;
    public TutorialArrow tutorialBlastArrow;
    private int tutorialStep;
    private int tutorialEnemiesDrained;
    private bool tutorialTimeWarpStep;
    private bool tutorialRainbowBlastStep;
    public GameObject skipTutorialButton;
    private Sequence tutorialDelayedSequence;
    /// <summary>
    /// Enemy spawned at the eighth tutorial drain; the time-warp button sends it upward.
    /// </summary>
    private Enemy warpEnemy;
    public ProgressGlassBreak progressGlassBreak;

    /// <summary>
    /// Live enemies. Kill and DestroyAllEnemies remove from it, and EnemyBoardFull compares its
    /// count with MAX_ENEMIES_ON_BOARD.
    /// </summary>
    private List<Enemy> enemies = new List<Enemy>(20);
    /// <summary>
    /// Live wells. SpawnWell adds to it; Kill(Well) and DestroyAllWells remove from it.
    /// </summary>
    private List<Well> wells = new List<Well>(5);
    private Sequence tutorialSequence;
    private float progress;
    /// <summary>
    /// TimeNowMS value at the previous death, used to decide whether the next death extends a
    /// multikill chain.
    /// </summary>
    private float prevEnemyDeathTime;
    /// <summary>
    /// Cap on live enemies; ResetGame replaces the initial 13 with 12, 14 or 16. Single spawns,
    /// splits, replications and boss shots are skipped while the cap is reached; group spawns do
    /// not check it.
    /// </summary>
    private int MAX_ENEMIES_ON_BOARD = 13;
    /// <summary>
    /// Last spawned power ball, reused as a scratch slot in FirePowerBalls.
    /// </summary>
    PowerBallBullet pb;
    /// <summary>
    /// Global speed factor exposed as GLOBAL_SLOWMO. Update eases it toward TARGET_GLOBAL_SLOWMO,
    /// which falls as the player holds more connections.
    /// </summary>
    private static float _GLOBAL_SLOWMO = 1;
    private static float TARGET_GLOBAL_SLOWMO = 1;

    /// <summary>
    /// TimeNowMS deadline before another small blast effect may appear.
    /// </summary>
    private float nextSmallBlast;
    private GameData gameData;
    /// <summary>
    /// World y at 40 percent of screen height, set in Awake; tutorial enemies below it stop moving.
    /// </summary>
    private float minYTutorialPos = 1;
    /// <summary>
    /// Cached label strings reused for the counters.
    /// </summary>
    private static readonly string TEXT_ZERO = "0";
    private static readonly string TEXT_ONE = "1";
    private static readonly string TEXT_WAVE = "wave ";
    /// <summary>
    /// Actions queued on an enemy's MoveTo; cleared and refilled before each use.
    /// </summary>
    private List<MoveCompletedEventType> moveEventTypes = new List<MoveCompletedEventType>(5);

    private static GameManager instance;

    /// <summary>
    /// Colours allowed to spawn and shown on the power bar. Each Prepare method replaces it, and
    /// survival regenerates it at each difficulty change.
    /// </summary>
    private List<EnemyType> currentEnemyTypes = new List<EnemyType>
    {
        EnemyType.BLUE
    };

    /// <summary>
    /// Survival records loaded in PrepareSurvival; GameOver raises and saves them when they are
    /// beaten.
    /// </summary>
    private int survivalMaxWaves = 1;
    private int survivalMaxCrystals = 1;
    /// <summary>
    /// Share of the score progress panel added per primary survival kill: one over the crystal
    /// record.
    /// </summary>
    private float survivalScoresProgressIndicator = 0.05f;

    /// <summary>
    /// Weighted pool of campaign spawn types, rebuilt by GenerateCampaignSpawnTypes from the
    /// level's types plus extra copies of the main type.
    /// </summary>
    private List<EnemyType> campaignSpawnTypes = new List<EnemyType>(5);
    private EnemyType[] levelEnemyTypes = new EnemyType[1];
    /// <summary>
    /// Number of the current campaign level; it selects wells and scales spawn delays and boss wait
    /// times.
    /// </summary>
    private int campaignLevel = 1;
    /// <summary>
    /// Progress-bar gain per counted main-type kill, in percent.
    /// </summary>
    private float progressIndicator = 0.01f;
    /// <summary>
    /// Boss health removed per primary kill while the boss is vulnerable.
    /// </summary>
    private float bossProgressIndicator = 0.01f;
    private BossShootingType bossShootingType = BossShootingType.MIDDLE;

    /// <summary>
    /// Power balls fired each time the power-ball bar fills; loaded from player data and kept at
    /// least 1.
    /// </summary>
    private int flaresCount = 1;
    /// <summary>
    /// Unlocked-level count copied at reset; it sets the enemy cap and scales survival spawn
    /// delays.
    /// </summary>
    private int levelsUnlocked = 1;
    /// <summary>
    /// Layouts for one campaign well. A row is picked at random and its first entry is used;
    /// entries are screen percentages. Each table's rows must have at least as many entries as the
    /// well count that selects the table, because SpawnCampaignWells indexes them by well number.
    /// </summary>
    private readonly WellPosition[][] well1Positions = new WellPosition[][]
    {
        new WellPosition[]
        {
            new WellPosition{pctX = 25, pctY = 85},
            new WellPosition{pctX = 50, pctY = 60},
            new WellPosition{pctX = 75, pctY = 45},
        },
        new WellPosition[]
        {
            new WellPosition{pctX = 20, pctY = 50},
            new WellPosition{pctX = 50, pctY = 70},
            new WellPosition{pctX = 80, pctY = 80},
        },
        new WellPosition[]
        {
            new WellPosition{pctX = 50, pctY = 35},
            new WellPosition{pctX = 50, pctY = 50},
            new WellPosition{pctX = 50, pctY = 65},
        },
    };

    /// <summary>
    /// Two-well layouts, one well near each side of the screen.
    /// </summary>
    private readonly WellPosition[][] well2Positions = new WellPosition[][]
    {
        new WellPosition[]
        {
            new WellPosition{pctX = 15, pctY = 75},
            new WellPosition{pctX = 85, pctY = 85},
        },
        new WellPosition[]
        {
            new WellPosition{pctX = 10, pctY = 70},
            new WellPosition{pctX = 90, pctY = 80},
        },
        new WellPosition[]
        {
            new WellPosition{pctX = 10, pctY = 35},
            new WellPosition{pctX = 90, pctY = 35},
        },
    };

    /// <summary>
    /// Three-well layouts; SpawnCampaignWells makes the middle entry's well 50 percent larger.
    /// </summary>
    private readonly WellPosition[][] well3Positions = new WellPosition[][]
    {
        new WellPosition[]
        {
            new WellPosition{pctX = 15, pctY = 40},
            new WellPosition{pctX = 50, pctY = 60},
            new WellPosition{pctX = 85, pctY = 80},
        },
        new WellPosition[]
        {
            new WellPosition{pctX = 10, pctY = 80},
            new WellPosition{pctX = 50, pctY = 60},
            new WellPosition{pctX = 90, pctY = 80},
        },
        new WellPosition[]
        {
            new WellPosition{pctX = 13, pctY = 80},
            new WellPosition{pctX = 50, pctY = 65},
            new WellPosition{pctX = 87, pctY = 50},
        },
    };

    /// <summary>
    /// Four-well layouts; wells at entries 0 and 2 are 30 percent larger. Some rows repeat a
    /// position, so two wells start on the same spot.
    /// </summary>
    private readonly WellPosition[][] well4Positions = new WellPosition[][]
    {
        new WellPosition[]
        {
            new WellPosition{pctX = 10, pctY = 30},
            new WellPosition{pctX = 90, pctY = 30},
            new WellPosition{pctX = 90, pctY = 75},
            new WellPosition{pctX = 10, pctY = 75},
        },
        new WellPosition[]
        {
            new WellPosition{pctX = 10, pctY = 75},
            new WellPosition{pctX = 35, pctY = 70},
            new WellPosition{pctX = 65, pctY = 70},
            new WellPosition{pctX = 10, pctY = 75},
        },
        new WellPosition[]
        {
            new WellPosition{pctX = 13, pctY = 35},
            new WellPosition{pctX = 13, pctY = 35},
            new WellPosition{pctX = 87, pctY = 85},
            new WellPosition{pctX = 87, pctY = 85},
        },
    };

    /// <summary>
    /// Campaign levels up to 80 that spawn wells; above 80, SpawnCampaignWells uses levels ending
    /// in 4, 6 or 8 instead.
    /// </summary>
    private List<int> campaignWellLevels = new List<int>
    {
        4, 6, 8, 12, 14, 18, 24, 26, 32, 38, 44, 48, 54, 58, 62, 66, 68, 74, 78, 80
    };

    public GameMode GameMode { get { return gameMode; } }
    public bool GameRunning { get { return gameRunning; } }
    public List<Enemy> Enemies { get { return enemies; } }
    public List<Well> Wells { get { return wells; } }
    public static float GLOBAL_SLOWMO { get { return _GLOBAL_SLOWMO; } }
    /// <summary>
    /// True once the live enemy count reaches the cap.
    /// </summary>
    public bool EnemyBoardFull { get { return enemies.Count >= MAX_ENEMIES_ON_BOARD; } }
    private void Awake()
    {
        // Screen-percent positions are converted once the scene is up: the tutorial stop line and
        // the top panel's height.
        minYTutorialPos = TransformUtils.PercentToY(40);
        maxYTargetPct = TransformUtils.YInPercent(topPanelHook.transform);
    }

    public int CampaignLevel { get { return campaignLevel; } }
    public bool BossActive { get { return bossActive; } }

    /// <summary>
    /// Returns per-session state to defaults. Each Prepare method calls it first and then sets its
    /// own mode-specific values on top. It also locks the player, resets scores and hides every
    /// overlay.
    /// </summary>
    private void ResetGame()
    {
        levelsUnlocked = LevelManager.Instance().LEVELS_UNLOCKED;
        // Enemy cap by unlocked levels: up to 80 gives 12, from 81 to 160 gives 14, and anything
        // higher gives 16.
        if (levelsUnlocked <= 80)
        {
            MAX_ENEMIES_ON_BOARD = 12;
        }
        else if (levelsUnlocked > 80 && levelsUnlocked <= 160)
        {
            MAX_ENEMIES_ON_BOARD = 14;
        }
        else
        {
            MAX_ENEMIES_ON_BOARD = 16;
        }
        // The player stays locked until a Prepare method or a tutorial step unlocks movement.
        player.MovementLocked = true;
        gameRunningTime = 0;
        gameStartTime = Time.time;
        currentDifficulty = 0;
        nextDifficultyChange = 0;
        CurrentWave = 0;
        scores.ResetScore();
        scores.ClearEvents();
        scores.ToggleActive(false);
        skipTutorialButton.gameObject.SetActive(false);
        enemiesKilled = 0;
        powerBallsProgressBar.Progress = 0;
        powerBallsProgressBar.Locked = false;

        waveAlphaAnimation.gameObject.SetActive(false);
        killedCountAlphaAnimation.gameObject.SetActive(false);

        requiredEnemies = 0;
        progressIndicator = 0.01f;

        multikill = 0;
        multikillReadyIn = 0;
        nextMultikill = 0;

        bossActive = false;
        bossTransition = false;
        bossDefeated = false;
        bossVulnerable = false;
        campaignMostlyPurple = campaignMostlyRed = false;
        nextBossEnemyGroup = 0;
        nextBossSingleShoot = 0;
        bossGroupNextShoot = 0;
        bossGroupShooting = 0;
        bossProgressIndicator = 0.01f;

        // Boss banner is hidden by scaling it to zero; SpawnBoss tweens it back in.
        bossIncomingText.gameObject.transform.localScale = Vector3.zero;

        tutorialText.gameObject.SetActive(false);
        tutorialLeftArrow.gameObject.SetActive(false);
        tutorialRightArrow.gameObject.SetActive(false);
        tutorialBlastArrow.gameObject.SetActive(false);
        tutorialBlockArrow.gameObject.SetActive(false);
        tutorialRainbowBlastStep = tutorialTimeWarpStep = false;
        tutorialStep = 0;
        tutorialEnemiesDrained = 0;

        // Counters show the stored consumables; PrepareTutorial then overwrites them with zero.
        rainbowBlocksTextCount.text = PlayerData.Instance().GetAvailableTimeWarps().ToString();
        rainbowBlastsTextCount.text = PlayerData.Instance().GetAvailableRainbowBlasts().ToString();
        flaresCount = PlayerData.Instance().GetPlayerFlares();
        // At least one flare, so FirePowerBalls always fires a ball and its spacing divisor is at
        // least 2.
        if (flaresCount < 1)
        {
            flaresCount = 1;
        }

        isReplicationsLevel = false;
        spawningWells = false;
        isRainLevel = false;
        isShootingLevel = false;
        powerBar.CheckRegion();

        timeWarpGlow.gameObject.SetActive(false);
        rainbowBlastGlow.gameObject.SetActive(false);
    }

    #region TUTORIAL

    /// <summary>
    /// Sets up the tutorial. It hides both panels and the power bar, shrinks the player to zero so
    /// the first step can grow it, and limits colours to blue and green. Begin must follow, and it
    /// starts TutorialNextStep with no delay.
    /// </summary>
    public void PrepareTutorial()
    {
        gameMode = GameMode.TUTORIAL;
        ResetGame();
        gameUIPanel.ToggleBotPanel(false);
        gameUIPanel.ToggleTopPanel(false);
        
        powerBar.Hide();
        tutorialStep = 0;
        tutorialText.Clear();
        tutorialText.gameObject.SetActive(true);
        skipTutorialButton.gameObject.SetActive(true);
        player.transform.DOKill();
        player.transform.localScale = Vector3.zero;
        player.SetGamePosition();
        currentDifficulty = 0;
        currentEnemyTypes = new List<EnemyType> { EnemyType.BLUE, EnemyType.GREEN };

        waveAlphaAnimation.gameObject.SetActive(false);
        killedCountAlphaAnimation.gameObject.SetActive(false);
        progressIndicator = 0.1f;
        // Stops a timeline left over from an earlier tutorial run.
        if (tutorialSequence != null)
        {
            tutorialSequence.Kill();
        }

        rainbowBlocksTextCount.text = TEXT_ZERO;
        rainbowBlastsTextCount.text = TEXT_ZERO;

        progressBar.SetProgress(0);
        gameUIPanel.SetTopColor(EnemyType.RANDOM);
        scoreProgressPanel.Initialize(gameMode);
        scoreProgressPanel.SetProgress(1);
        scores.ToggleActive(true);
        scores.gameObject.SetActive(true);
        progressBar.Hide();
        player.ApplyTrailsColors();
    }

    /// <summary>
    /// Skip button handler; ends the tutorial at once, without waiting for the remaining drains.
    /// </summary>
    public void SkipTutorial()
    {
        EndTutorial();
    }

    /// <summary>
    /// Advances the scripted tutorial. Step 1 builds a 42-second DOTween timeline that reveals the
    /// player, the power bar and the rules, then calls this method again. Step 2 spawns the first
    /// crystal; every later crystal is spawned from OnEnemyDeath, one per drain.
    /// </summary>
    private void TutorialNextStep()
    {
        tutorialStep++;
        // The running timeline is killed before a new one is built, so pending callbacks from the
        // previous step never fire.
        tutorialSequence.Kill();
        tutorialSequence = DOTween.Sequence();
        if (tutorialStep == 1)
        {
            tutorialSequence.InsertCallback(3, () =>
            {
                tutorialText.Show("welcome");
            });
            tutorialSequence.InsertCallback(7, () =>
             {
                 tutorialText.Show("this is you");
                 player.ScaleToGame();
             });
            tutorialSequence.InsertCallback(10, () =>
             {
                 tutorialText.Show("< move around >");
                 // Movement unlocks here, ten seconds in, before any enemy exists.
                 player.MovementLocked = false;
             });
            tutorialSequence.InsertCallback(17, () =>
             {
                 tutorialText.Show("this is the\n<b><color=#5CE4F0E0>power bar</color></b>");
                 tutorialLeftArrow.gameObject.SetActive(true);
                 tutorialRightArrow.gameObject.SetActive(true);
                 gameUIPanel.ToggleBotPanel(true);
                 gameUIPanel.ToggleTopPanel(true);
                 waveAlphaAnimation.gameObject.SetActive(false);
                 killedCountAlphaAnimation.gameObject.SetActive(false);

                 // The power bar appears only now, with the blue and green regions chosen in
                 // PrepareTutorial.
                 powerBar.InitializeAndShow(currentEnemyTypes);
                 progressBar.SetProgress(0);
                 progressBar.SetColor(themeLibrary.FindByEnemyType(EnemyType.BLUE).bodyColor);
                 progressBar.Show();
             });
            tutorialSequence.InsertCallback(23, () =>
             {
                 tutorialText.Show("<b>be careful!</b>\n\nIf anything hits the bar, <b>you will lose!</b>");
             });
            tutorialSequence.InsertCallback(29, () =>
             {
                 tutorialRightArrow.gameObject.SetActive(false);
                 tutorialText.Show("<color=#1F7EEC>blue crystals</color> fly to the <color=#1F7EEC>blue power</color>");
             });
            tutorialSequence.InsertCallback(34, () =>
             {
                 tutorialLeftArrow.gameObject.SetActive(false);
                 tutorialRightArrow.gameObject.SetActive(true);
                 tutorialText.Show("<color=#1FECA0>green crystals</color> fly to the <color=#1FECA0>green power</color>");
             });
            tutorialSequence.InsertCallback(39, () =>
             {
                 tutorialLeftArrow.gameObject.SetActive(false);
                 tutorialRightArrow.gameObject.SetActive(false);
                 tutorialText.Show("now, break 10 crystals");
             });
            // The self-call moves to step 2, which spawns the first of ten crystals.
            tutorialSequence.InsertCallback(42, () =>
             {
                 TutorialNextStep();
             });
        }
        else if (tutorialStep == 2)
        {
            // First crystal, straight above the middle; SpawnTutorialEnemy aims it at the blue
            // power region.
            SpawnTutorialEnemy(50, 95, EnemyType.BLUE, 1);
        }
    }

    /// <summary>
    /// Spawns one enemy at a screen-percent position and aims it in a straight line at the
    /// power-bar region of its own colour, with movement and collision on. Callers use the returned
    /// enemy to freeze or redirect it.
    /// </summary>
    private Enemy SpawnTutorialEnemy(float xPct, float yPct, EnemyType type, float life)
    {
        Enemy e = enemySpawner.SpawnEnemy(type, 1, life, 0.6f);
        TransformUtils.SetPercentXY(e.thisTransform, xPct, yPct);
        e.Movement.Direction = (powerBar.GetRegionPosition(e.EnemyType) - e.thisTransform.position).normalized;
        e.Movement.MovementEnabled = true;
        e.Movement.ColliderEnabled = true;
        e.Movement.InitialSpeedUp = true;
        return e;
    }
    #endregion

    #region SURVIVAL
    /// <summary>
    /// Sets up survival. It unlocks and shows the player, schedules the first single enemy at 4.5
    /// s, the first group at 6.5 s, and the first difficulty change and well at 25 s, then rolls
    /// the first colour set. Wells are only enabled once more than 80 levels are unlocked.
    /// </summary>
    public void PrepareSurvival()
    {
        gameMode = GameMode.SURVIVAL;
        ResetGame();
        gameUIPanel.ToggleBotPanel(true);
        gameUIPanel.ToggleTopPanel(true);
        scores.ToggleActive(true);

        player.MovementLocked = false;
        player.ScaleToGame();
        player.SetGamePosition();

        nextEnemyGroupSpawn = TimeNowMS() + 6500;
        nextSingleEnemySpawn = TimeNowMS() + 4500;
        nextDifficultyChange = TimeNowMS() + 25000;
        nextWellSpawn = TimeNowMS() + 25000;
        currentDifficulty = 0;
        survivalMaxCrystals = PlayerData.Instance().SurvivalMaxCrystals;
        survivalMaxWaves = PlayerData.Instance().SurivalMaxWaves;

        // One record's worth of kills fills the score panel: a crystal record of 200 gives 0.005
        // per kill. A record of 0 makes the float division infinite, and the next check replaces
        // that with 0.05.
        survivalScoresProgressIndicator = 1f / survivalMaxCrystals;
        if (survivalMaxCrystals == 0)
        {
            survivalScoresProgressIndicator = 0.05f;
        }


        scores.gameObject.SetActive(true);
        GenerateSurvivalEnemyTypes(currentDifficulty);
        powerBar.InitializeAndShow(currentEnemyTypes);

        waveText.text = TEXT_ONE;
        waveAlphaAnimation.gameObject.SetActive(true);
        killedCountAlphaAnimation.gameObject.SetActive(false);
        progressBar.Hide();
        spawningWells = LevelManager.Instance().LEVELS_UNLOCKED > 80;

        gameUIPanel.SetTopColor(EnemyType.RANDOM);
        scoreProgressPanel.Initialize(gameMode);
        player.ApplyTrailsColors();
    }

    /// <summary>
    /// Starts the session set up by a Prepare method. At 1 second it shows the objective dialog for
    /// survival or campaign. At 3 seconds (0 for the tutorial) it sets gameRunning so Update starts
    /// working, then starts tutorial step 1 or spawns the campaign wells. A repeated call kills the
    /// earlier start sequence first.
    /// </summary>
    public void Begin()
    {
        if (startSequence != null)
        {
            startSequence.Kill();
        }
        startSequence = DOTween.Sequence();
        startSequence.InsertCallback(1, () =>
        {
            if (gameMode == GameMode.SURVIVAL)
            {
                gameObjectiveDialog.ShowSurvival();
            }
            else if (gameMode == GameMode.CAMPAIGN)
            {
                gameObjectiveDialog.ShowCampaign(level.MainEnemyType, level.RequiredEnemyCount);
            }
        });
        float startDelay = 3;
        if (gameMode == GameMode.TUTORIAL)
        {
            startDelay = 0;
        }
        startSequence.InsertCallback(startDelay, () =>
        {
            gameRunning = true;
            if (gameMode == GameMode.TUTORIAL)
            {
                TutorialNextStep();
            }
            if (gameMode == GameMode.CAMPAIGN && gameMode == GameMode.CAMPAIGN)
            {
                SpawnCampaignWells();
            }
        });
    }
    #endregion

    #region CAMPAIGN
    /// <summary>
    /// Configures a campaign level. It copies the level's types and counts, resets the progress bar
    /// and kill counter, and schedules the first single enemy at 5.5 s and the first group at 7.2
    /// s. It then loads objectives and works out the level variant and red or purple dominance.
    /// Begin must follow.
    /// </summary>
    public void PrepareCampaign(Level level)
    {
        gameMode = GameMode.CAMPAIGN;
        this.level = level;
        ResetGame();
        gameUIPanel.ToggleBotPanel(true);
        gameUIPanel.ToggleTopPanel(true);
        scores.ToggleActive(true);
        scores.gameObject.SetActive(true);

        player.MovementLocked = false;
        player.ScaleToGame();
        player.SetGamePosition();
        requiredEnemies = level.RequiredEnemyCount;
        // Percent of the bar per counted kill: 40 required kills give 2.5, so the bar reaches 100
        // on the fortieth.
        progressIndicator = 100f / requiredEnemies;
        levelEnemyTypes = level.EnemyTypes;
        campaignLevel = level.LevelNumber;

        progressBar.SetProgress(0);
        progressBar.SetColor(themeLibrary.FindByEnemyType(level.MainEnemyType).bodyColor);
        progressBar.Show();

        killedCountAlphaAnimation.gameObject.SetActive(true);
        killedCountText.text = TEXT_ZERO;
        killedCountTotalText.text = MathUtils.GetStringNumber(requiredEnemies);

        nextEnemyGroupSpawn = TimeNowMS() + 7200;
        nextSingleEnemySpawn = TimeNowMS() + 5500;
        nextDifficultyChange = TimeNowMS() + 10000;
        currentDifficulty = 0;
        currentEnemyTypes = new List<EnemyType>(level.EnemyTypes);

        // Health removed per primary boss-phase kill: for 40 required kills it is 1/40/1.55, about
        // 0.0161, so 62 such kills remove a total of 1.
        bossProgressIndicator = 1f / requiredEnemies / 1.55f;
        powerBar.InitializeAndShow(currentEnemyTypes);
        ObjectiveMgr.Instance().ReloadObjectives(this.level.Objectives);

        if (gameMode == GameMode.CAMPAIGN && campaignLevel % 10 == 7)
        {
            isReplicationsLevel = true;
        }
        if (gameMode == GameMode.CAMPAIGN && campaignLevel % 10 == 3)
        {
            isRainLevel = true;
        }
        if (gameMode == GameMode.CAMPAIGN && campaignLevel % 10 == 5)
        {
            isShootingLevel = true;
        }

        // Shooting levels push the first group spawn 1,000,000 ms away, so in practice only single
        // enemies arrive.
        if (isShootingLevel)
        {
            nextEnemyGroupSpawn = TimeNowMS() + 1000000;
        }

        waveAlphaAnimation.gameObject.SetActive(false);
        killedCountAlphaAnimation.gameObject.SetActive(true);

        gameUIPanel.SetTopColor(level.MainEnemyType);
        scoreProgressPanel.Initialize(gameMode);

        // Counts red and purple slots in the level's type list. A main type of that colour, or two
        // or more slots of it, marks the level as dominated by that colour.
        int redCount = 0;
        int purpleCount = 0;
        for (int i = 0; i < level.EnemyTypes.Length; i++)
        {
            if (level.EnemyTypes[i] == EnemyType.RED)
            {
                redCount++;
            }
            else if (level.EnemyTypes[i] == EnemyType.PURPLE)
            {
                purpleCount++;
            }
        }

        if (level.MainEnemyType == EnemyType.RED || redCount > 1)
        {
            campaignMostlyRed = true;
        }
        if (level.MainEnemyType == EnemyType.PURPLE || purpleCount > 1)
        {
            campaignMostlyPurple = true;
        }
        GenerateCampaignSpawnTypes();
        player.ApplyTrailsColors();
    }

    /// <summary>
    /// Called from Begin when a campaign starts. Levels in campaignWellLevels, or levels above 80
    /// ending in 4, 6 or 8, get wells. The level band sets how many; the count then sets the layout
    /// table, size, lifetime, shot limit and shot interval. Example: level 44 gives 2 wells from
    /// well2Positions, size 1.25, 12 s lifetime, limit 4 and a 2500 ms interval jittered by up to
    /// 10 percent.
    /// </summary>
    private void SpawnCampaignWells()
    {
        bool lateLevelEnding4 = campaignLevel > 80 && campaignLevel % 10 == 4;
        bool lateLevelEnding6 = campaignLevel > 80 && campaignLevel % 10 == 6;
        bool lateLevelEnding8 = campaignLevel > 80 && campaignLevel % 10 == 8;

        if (campaignWellLevels.Contains(campaignLevel) || lateLevelEnding4 || lateLevelEnding6 || lateLevelEnding8)
        {
            // Count by level: below 40 one, 40 to 79 two, 80 to 119 three. From 120, levels ending
            // in 6 get three and all others four.
            int count = 1;
            if (campaignLevel < 40)
            {
                count = 1;
            }
            else if (campaignLevel >= 40 && campaignLevel < 80)
            {
                count = 2;
            }
            else if (campaignLevel >= 80 && campaignLevel < 120)
            {
                count = 3;
            }
            else if (campaignLevel % 10 == 6)
            {
                count = 3;
            }
            else
            {
                count = 4;
            }

            // These listed levels use two wells despite their band.
            if (campaignLevel == 8 || campaignLevel == 18 || campaignLevel == 26 || campaignLevel == 38)
            {
                count = 2;
            }

            var maxCount = 2;
            float sizeFactor = 1;
            float wellSecondsToDie = 6;
            float msBetweenShots = 3000;
            WellPosition[][] allWellPositions;
            // Fewer wells are bigger, live longer, hold fewer shots and fire more slowly: one well
            // is 1.45 size for 14 s, four wells are 0.9 size for 8 s.
            if (count == 1)
            {
                allWellPositions = well1Positions;
                sizeFactor = 1.45f;
                wellSecondsToDie = 14;
                // Before level 31, a single well lives 10 s instead of 14.
                if (campaignLevel < 31)
                {
                    wellSecondsToDie = 10;
                }
                maxCount = 3;
                msBetweenShots = 3000;
            }
            else if (count == 2)
            {

                allWellPositions = well2Positions;
                sizeFactor = 1.25f;
                wellSecondsToDie = 12;
                maxCount = 4;
                msBetweenShots = 2500;
            }
            else if (count == 3)
            {
                allWellPositions = well3Positions;
                sizeFactor = 1.0f;
                wellSecondsToDie = 10;
                maxCount = 5;
                msBetweenShots = 2200;
            }
            else if (count == 4)
            {
                allWellPositions = well4Positions;
                sizeFactor = 0.9f;
                wellSecondsToDie = 8;
                maxCount = 6;
                msBetweenShots = 2000;
            }
            else
            {
                allWellPositions = well1Positions;
                sizeFactor = 1.0f;
                wellSecondsToDie = 14;
                maxCount = 3;
                msBetweenShots = 3000;
                if (campaignLevel < 31)
                {
                    wellSecondsToDie = 10;
                }
            }
            
            // One row of the chosen table is used, and the wells take its entries in order.
            var positions = allWellPositions[UnityEngine.Random.Range(0, allWellPositions.Length)];
            for (int i = 0; i < count; i++)
            {
                float tmpSizeFactor = sizeFactor;
                // Three-well layouts enlarge the middle well by half; four-well layouts enlarge
                // wells 0 and 2 by 30 percent.
                if (count == 3 && i == 1)
                {
                    tmpSizeFactor *= 1.5f;
                }
                if (count == 4 && (i % 2) == 0)
                {
                    tmpSizeFactor *= 1.3f;
                }

                EnemyType type = level.EnemyTypes[UnityEngine.Random.Range(0, level.EnemyTypes.Length)];
                // Levels 4 and 8 replace the random colour, size and lifetime with fixed values.
                if (campaignLevel == 4)
                {
                    type = EnemyType.BLUE;
                    tmpSizeFactor = 1;
                    wellSecondsToDie = 8;
                } else  if (campaignLevel == 8)
                {
                    type = EnemyType.GREEN;
                    tmpSizeFactor = 1.2f;
                    wellSecondsToDie = 12;
                }
                SpawnWell(positions[i].pctX, positions[i].pctY, tmpSizeFactor, wellSecondsToDie, msBetweenShots * UnityEngine.Random.Range(0.9f, 1.1f), maxCount, type);
            }
        }
    }

    /// <summary>
    /// Takes a well from the object pool, configures it and registers it in wells so Kill(Well) and
    /// DestroyAllWells can remove it. The well drifts at half speed and ignores the global speed
    /// factors.
    /// </summary>
    private Well SpawnWell(float pctX, float pctY, float size, float secondsToDie, float msBetweenShots, int maxCount, EnemyType type)
    {
        Well w = ObjectPool.Instance().Spawn(ObjectPool.WELL, Vector3.zero, Vector3.zero).GetComponent<Well>();
        w.Initialize(size, secondsToDie, msBetweenShots, maxCount, type);
        TransformUtils.SetPercentXY(w.transform, pctX, pctY);
        wells.Add(w);
        w.Movement.MovementEnabled = true;
        w.Movement.SpeedMultiplier = 0.5f;
        w.Movement.ColliderEnabled = true;
        w.Movement.affectedByGlobalSpeeds = false;
        return w;
    }

    /// <summary>
    /// Rebuilds the weighted campaign pool. Red- or purple-dominated levels get one extra main-type
    /// copy 30 percent of the time. Other levels get no copy 40 percent of the time, one copy 25
    /// percent and two copies 35 percent. Example: blue and green with main type blue and a roll of
    /// 0.7 gives blue, green, blue, blue, so a uniform pick is blue three times in four.
    /// </summary>
    private void GenerateCampaignSpawnTypes()
    {
        campaignSpawnTypes.Clear();
        campaignSpawnTypes.AddRange(levelEnemyTypes);
        float rnd = UnityEngine.Random.value;
        if (campaignMostlyPurple || campaignMostlyRed)
        {
            if (rnd > 0.7f)
            {
                campaignSpawnTypes.Add(level.MainEnemyType);
            }
        }
        else
        {
            if (rnd > 0.4f)
            {
                campaignSpawnTypes.Add(level.MainEnemyType);
                if (rnd > 0.65f)
                {
                    campaignSpawnTypes.Add(level.MainEnemyType);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Scratch list for survival group choices, reused on every call.
    /// </summary>
    private List<EnemyGroupType> tmpSurvivalGroupTypes = new List<EnemyGroupType>(8);
    
    /// <summary>
    /// Picks a survival group pattern uniformly from pools chosen by wave: easy below 10, easy and
    /// medium from 10 to 29, medium and hard from 30 to 49, and hard from 50. Each GetGroupTypes
    /// result is copied at once, because the next call clears the list it returned.
    /// </summary>
    private EnemyGroupType GenerateSurvivalGroupType(int wave)
    {
        tmpSurvivalGroupTypes.Clear();
      
        if (wave < 10)
        {
            tmpSurvivalGroupTypes.AddRange(GetGroupTypes(Difficulty.EASY));
        }
        else if (wave >= 10 && wave < 30)
        {
            tmpSurvivalGroupTypes.AddRange(GetGroupTypes(Difficulty.EASY));
            tmpSurvivalGroupTypes.AddRange(GetGroupTypes(Difficulty.MEDIUM));
        }
        else if (wave >= 30 && wave < 50)
        {
            tmpSurvivalGroupTypes.AddRange(GetGroupTypes(Difficulty.MEDIUM));
            tmpSurvivalGroupTypes.AddRange(GetGroupTypes(Difficulty.HARD));
        }
        else
        {
            tmpSurvivalGroupTypes.AddRange(GetGroupTypes(Difficulty.HARD));
        }
        // Fallback pattern if the pool is empty.
        if (tmpSurvivalGroupTypes.Count < 1)
        {
            return EnemyGroupType.SIDES_2_AND_2;
        }
        return tmpSurvivalGroupTypes[UnityEngine.Random.Range(0, tmpSurvivalGroupTypes.Count)];
    }

    private List<EnemyGroupType> tmpGroupTypes = new List<EnemyGroupType>(5);
    
    /// <summary>
    /// Returns the group patterns for a difficulty: five easy, two medium or four hard. The list
    /// returned is the shared tmpGroupTypes, which the next call overwrites, so callers must use or
    /// copy it before calling again.
    /// </summary>
    private List<EnemyGroupType> GetGroupTypes(Difficulty diff)
    {
        tmpGroupTypes.Clear();
        switch (diff)
        {
            case Difficulty.EASY:
                tmpGroupTypes.Add(EnemyGroupType.TOP_2);
                tmpGroupTypes.Add(EnemyGroupType.TOP_3);
                tmpGroupTypes.Add(EnemyGroupType.TOP_1_AND_1);
                tmpGroupTypes.Add(EnemyGroupType.TOP_2_AND_2);
                tmpGroupTypes.Add(EnemyGroupType.SIDES_1_AND_1);

                break;
            case Difficulty.MEDIUM:
                tmpGroupTypes.Add(EnemyGroupType.TOP_4);
                tmpGroupTypes.Add(EnemyGroupType.SIDES_2_AND_2);

                break;
            case Difficulty.HARD:
                tmpGroupTypes.Add(EnemyGroupType.TOP_5);
                tmpGroupTypes.Add(EnemyGroupType.TOP_3_AND_3);
                tmpGroupTypes.Add(EnemyGroupType.SIDES_3_AND_3);
                tmpGroupTypes.Add(EnemyGroupType.SIDES_4_AND_4);
                break;
        }
        return tmpGroupTypes;
    }

    private List<EnemyType> tmpTypes = new List<EnemyType>(5);
    /// <summary>
    /// Chooses the colours for the next survival stretch. It draws from the unlocked types with
    /// repeats allowed and redraws until ValidateGeneratedTypes accepts. The base count grows with
    /// difficulty only when enough types are unlocked; a 20 percent roll adds one, and the result
    /// is kept between 2 and 5.
    /// </summary>
    private void GenerateSurvivalEnemyTypes(int difficulty)
    {
        List<EnemyType> unlockedTypes = Enemy.GetUnlockedEnemyTypes();
        int count = 2;
        // Example: difficulty 15 with four unlocked types gives 3, or 4 on the bonus roll;
        // difficulty 15 with only two unlocked types stays at 2.
        if (difficulty < 10)
        {
            count = 2;
        }
        else if (difficulty >= 10 && difficulty < 20 && unlockedTypes.Count > 2)
        {
            count = 3;
        }
        else if (difficulty >= 20 && difficulty < 40 && unlockedTypes.Count > 3)
        {
            count = 4;
        }
        else if (difficulty >= 40 && unlockedTypes.Count > 4)
        {
            count = 5;
        }

        if (UnityEngine.Random.value > 0.8f)
        {
            count++;
        }
        count = Mathf.Clamp(count, 2, 5);

        do
        {
            tmpTypes.Clear();
            for (int i = 0; i < count; i++)
            {
                tmpTypes.Add(unlockedTypes[UnityEngine.Random.Range(0, unlockedTypes.Count)]);
            }
        } while (!ValidateGeneratedTypes(ref tmpTypes));
        // currentEnemyTypes now refers to tmpTypes itself, so the next regeneration rewrites the
        // same list in place.
        currentEnemyTypes = tmpTypes;
        
    }

    private Dictionary<EnemyType, int> counts = new Dictionary<EnemyType, int>(8);
    
    List<EnemyType> nonDuplicates = new List<EnemyType>(5);
    List<EnemyType> duplicates = new List<EnemyType>(5);

    /// <summary>
    /// Rejects a draw of two identical types or any type drawn more than twice. An accepted draw is
    /// reordered in place: duplicated types, then singles, then the duplicated types in reverse, so
    /// repeats sit at both ends. Example: red, blue, red, green becomes red, then blue and green,
    /// then red. The length stays the same because no type appears more than twice.
    /// </summary>
    private bool ValidateGeneratedTypes(ref List<EnemyType> types)
    {
        if (types.Count == 2 && types[0] == types[1])
        {
            return false;
        }

        counts.Clear();
        for (int i = 0; i < types.Count; i++)
        {
            if (!counts.ContainsKey(types[i]))
            {
                counts.Add(types[i], 0);
            }
            counts[types[i]]++;
            if (counts[types[i]] > 2)
            {
                return false;
            }
        }
        nonDuplicates.Clear();
        duplicates.Clear();
        foreach (KeyValuePair<EnemyType, int> v in counts)
        {
            if (v.Value > 1)
            {
                duplicates.Add(v.Key);
            }
            else
            {
                nonDuplicates.Add(v.Key);
            }
        }

        types.Clear();
        types.AddRange(duplicates);
        types.AddRange(nonDuplicates);
        duplicates.Reverse();
        types.AddRange(duplicates);

        return true;
    }
    private List<Enemy> newReds = new List<Enemy>(4);
    /// <summary>
    /// Per-frame loop that waits until gameRunning and the test switch allow it. The mode branch
    /// handles spawning: survival runs well, wave, single-enemy and difficulty timers; campaign
    /// scales spawns by the progress bar until the boss and then runs boss fire; the tutorial
    /// freezes low enemies. Every mode then eases slow motion, recovers the time warp and pays out
    /// multikills.
    /// </summary>
    void Update()
    {
        if (!gameRunning)
        {
            return;
        }
        if (!TestSettings.GAMELOOP_RUNNING)
        {
            return;
        }
        gameRunningTime += Time.deltaTime;

        float now = TimeNowMS();
        if (gameMode == GameMode.SURVIVAL)
        {
            // A survival well every 15 s while fewer than three exist, at a random position, with
            // more shots, longer life and larger size from waves 20 and 40.
            if (spawningWells && now > nextWellSpawn && wells.Count < 3)
            {
                nextWellSpawn = now + 15000;
                float posX = UnityEngine.Random.Range(10f, 90f);
                float posY = UnityEngine.Random.Range(30f, 90f);
                float size = 1;
                float secondsToDie = 5;
                int count = 2;
                if (CurrentWave < 20)
                {
                    count = 2;
                    secondsToDie = 5;
                    size = 1;
                }
                else if (CurrentWave >= 20 && CurrentWave < 40)
                {
                    count = 3;
                    secondsToDie = 7;
                    size = 1.2f;
                }
                else
                {
                    count = 4;
                    secondsToDie = 9;
                    size = 1.4f;
                }

                SpawnWell(posX, posY, size, secondsToDie, 3000, count, currentEnemyTypes[UnityEngine.Random.Range(0, currentEnemyTypes.Count)]);
            }

            if (now > nextEnemyGroupSpawn)
            {
                // Each group raises the wave and takes its delay from the wave band, falling from
                // 3700 ms to 2000 ms.
                CurrentWave++;
                float delay;
                if (CurrentWave < 10)
                {
                    delay = 3700;
                }
                else if (CurrentWave >= 10 && CurrentWave < 20)
                {
                    delay = 3500;
                }
                else if (CurrentWave >= 20 && CurrentWave < 30)
                {
                    delay = 3200;
                }
                else if (CurrentWave >= 30 && CurrentWave < 40)
                {
                    delay = 3000;
                }
                else if (CurrentWave >= 40 && CurrentWave < 50)
                {
                    delay = 2700;
                }
                else if (CurrentWave >= 50 && CurrentWave < 60)
                {
                    delay = 2400;
                }
                else
                {
                    delay = 2000;
                }
                // Unlocked-level scaling. Example: wave 25 with 100 levels unlocked waits 3200 ×
                // 0.9 = 2880 ms. The last two branches catch more than 240 unlocked (0.75) and
                // fewer than 21 unlocked (0.8).
                if(levelsUnlocked > 80 && levelsUnlocked <= 160)
                {
                    delay = 0.9f * delay;
                }
                else if (levelsUnlocked > 160 && levelsUnlocked <= 240)
                {
                    delay = 0.85f * delay;
                }
                else if (levelsUnlocked > 160)
                {
                    delay = 0.75f * delay;
                }
                else if (levelsUnlocked < 21)
                {
                    delay = 0.8f * delay;
                }
                nextEnemyGroupSpawn = now + delay;
                enemySpawner.SpawnGroup(GenerateSurvivalGroupType(CurrentWave), currentEnemyTypes, true);
                // The wave label becomes transparent, shows the new number with a hit effect and
                // fades back in over 0.2 s.
                waveAlphaAnimation.cg.alpha = 0;
                waveText.text = MathUtils.GetStringNumber(CurrentWave);
                waveTextHittable.Hit();
                waveAlphaAnimation.Animate(1, 0.2f);
            }

            // Singles pause while the board is full; the delay shrinks from 500 ms to 200 ms with
            // the wave and uses the same unlocked-level scaling.
            if (now > nextSingleEnemySpawn && !EnemyBoardFull)
            {
                float delay;
                if (CurrentWave < 10)
                {
                    delay = 500;
                }
                else if (CurrentWave >= 10 && CurrentWave < 20)
                {
                    delay = 450;
                }
                else if (CurrentWave >= 20 && CurrentWave < 30)
                {
                    delay = 400;
                }
                else if (CurrentWave >= 30 && CurrentWave < 40)
                {
                    delay = 370;
                }
                else if (CurrentWave >= 40 && CurrentWave < 50)
                {
                    delay = 300;
                }
                else if (CurrentWave >= 50 && CurrentWave < 60)
                {
                    delay = 250;
                }
                else
                {
                    delay = 200;
                }
                if (levelsUnlocked > 80 && levelsUnlocked <= 160)
                {
                    delay = 0.9f * delay;
                }
                else if (levelsUnlocked > 160 && levelsUnlocked <= 240)
                {
                    delay = 0.85f * delay;
                }
                else if (levelsUnlocked > 240 )
                {
                    delay = 0.75f * delay;
                }
                else if (levelsUnlocked < 21)
                {
                    delay = 0.8f * delay;
                }
                // Size grows with the wave, from 0.9–1.2 early on to 2.2–2.7 from wave 150.
                float rndSizeFactor = 1;
                if (CurrentWave < 30)
                {
                    rndSizeFactor = UnityEngine.Random.Range(0.9f, 1.2f);
                }
                else if (CurrentWave >= 30 && CurrentWave < 50)
                {
                    rndSizeFactor = UnityEngine.Random.Range(1.1f, 1.3f);
                }
                else if (CurrentWave >= 50 && CurrentWave < 80)
                {
                    rndSizeFactor = UnityEngine.Random.Range(1.4f, 1.7f);
                }
                else if (CurrentWave >= 80 && CurrentWave < 150)
                {
                    rndSizeFactor = UnityEngine.Random.Range(1.7f, 2.2f);
                }
                else
                {
                    rndSizeFactor = UnityEngine.Random.Range(2.2f, 2.7f);
                }

                nextSingleEnemySpawn = TimeNowMS() + delay;

                float rndLifeFactor = UnityEngine.Random.Range(0.75f, 0.85f);
                float rndSpeedFactor = UnityEngine.Random.Range(0.7f, 0.9f);

                // A 4 percent roll makes a faster, longer-lived enemy; another 4 percent makes it
                // half again larger.
                float rndRoll = UnityEngine.Random.value;
                if (rndRoll < 0.04f)
                {
                    rndSpeedFactor = UnityEngine.Random.Range(1.0f, 1.6f);
                    rndLifeFactor = UnityEngine.Random.Range(1.0f, 1.5f);
                }
                else if (rndRoll > 0.96f)
                {
                    rndSizeFactor *= 1.5f;
                }

                Enemy e = enemySpawner.SpawnEnemy(currentEnemyTypes[UnityEngine.Random.Range(0, currentEnemyTypes.Count)], rndSpeedFactor, rndLifeFactor, rndSizeFactor);
                // Enters from above the screen at 150 percent height, possibly beyond either side,
                // with collision off. It flies to a point at the top panel's height, then the
                // queued events enable collision and movement and send it to the power bar.
                Vector3 pos = TransformUtils.PercentToXY(UnityEngine.Random.Range(-20f, 120f), 150);
                Vector3 dest = TransformUtils.PercentToXY(UnityEngine.Random.Range(10f, 90f), maxYTargetPct);
                Vector3 direction = (dest - pos).normalized;


                e.thisTransform.position = pos;
                e.Movement.ColliderEnabled = false;
                moveEventTypes.Clear();
                moveEventTypes.Add(MoveCompletedEventType.ENABLE_COLLIDER);
                moveEventTypes.Add(MoveCompletedEventType.ENABLE_MOVEMENT);
                moveEventTypes.Add(MoveCompletedEventType.MOVE_TO_POWER_SOURCE);
                e.MoveTo(pos, dest, direction, 2, moveEventTypes);
            }

            if (now > nextDifficultyChange)
            {
                // Each difficulty change shows a popup, rerolls colours and rebuilds the power bar
                // and trail colours; the interval falls from 30 s to 12 s after step 15.
                scores.ScheduleEvent(PopupEventType.POWER_CHANGE, 0, 0);
                float delay;
                if (currentDifficulty < 3)
                {
                    delay = 30000;
                }
                else if (currentDifficulty >= 3 && currentDifficulty < 6)
                {
                    delay = 27000;
                }
                else if (currentDifficulty >= 6 && currentDifficulty < 10)
                {
                    delay = 23000;
                }
                else if (currentDifficulty >= 10 && currentDifficulty < 15)
                {
                    delay = 19000;
                }
                else
                {
                    delay = 12000;
                }

                nextDifficultyChange = now + delay;
                currentDifficulty++;
                GenerateSurvivalEnemyTypes(currentDifficulty);
                powerBar.InitializeAndShow(currentEnemyTypes);
                player.ApplyTrailsColors();
            }
        }
        else if (gameMode == GameMode.CAMPAIGN)
        {
            //GENERATE ENEMIES

            float progress = progressBar.Progress;
            if (!bossActive)
            {
                if (now > nextEnemyGroupSpawn)
                {
                    CurrentWave++;
                    // Campaign groups: the delay falls as the progress bar fills, from 2600 ms to
                    // 1500 ms.
                    float delay;
                    if (progress < 10)
                    {
                        delay = 2600;
                    }
                    else if (progress >= 10 && progress < 20)
                    {
                        delay = 2500;
                    }
                    else if (progress >= 20 && progress < 30)
                    {
                        delay = 2300;
                    }
                    else if (progress >= 30 && progress < 40)
                    {
                        delay = 2100;
                    }
                    else if (progress >= 40 && progress < 70)
                    {
                        delay = 1900;
                    }
                    else if (progress >= 70 && progress < 90)
                    {
                        delay = 1800;
                    }
                    else
                    {
                        delay = 1500;
                    }
                    // Level scaling truncates to whole milliseconds, then (level + 20) × 0.8,
                    // capped at 200, is subtracted. Example: level 30 at 50 percent gives 1900 −
                    // 40 = 1860 ms; level 200 at 95 percent gives 1125 − 176 = 949 ms.
                    if (campaignLevel > 80 && campaignLevel <= 160)
                    {
                        delay = (int)(0.85f * delay);
                    }
                    else if (campaignLevel > 160 && campaignLevel <= 240)
                    {
                        delay = (int)(0.75f * delay);
                    }
                    else if (campaignLevel > 240)
                    {
                        delay = (int)(0.7f * delay);
                    }
                    delay-= Mathf.Clamp((campaignLevel + 20) * 0.8f, 0, 200);
                    nextEnemyGroupSpawn = now + delay;
                    List<EnemyGroupType> groupTypes;
                    // Group pattern difficulty follows the progress bar in thirds.
                    if (progress < 33.33f)
                    {
                        groupTypes = GetGroupTypes(Difficulty.EASY);
                    }
                    else if (progress >= 33.33f && progress < 66.66f)
                    {
                        groupTypes = GetGroupTypes(Difficulty.MEDIUM);
                    }
                    else
                    {
                        groupTypes = GetGroupTypes(Difficulty.HARD);
                    }

                    // The weighted pool is rerolled before each group.
                    GenerateCampaignSpawnTypes();
                    enemySpawner.SpawnGroup(groupTypes[UnityEngine.Random.Range(0, groupTypes.Count)], campaignSpawnTypes, true);
                }

                if (now > nextSingleEnemySpawn && !EnemyBoardFull)
                {
                    float delay;
                    if (progress < 10)
                    {
                        delay = 380;
                    }
                    else if (progress >= 10 && progress < 20)
                    {
                        delay = 335;
                    }
                    else if (progress >= 20 && progress < 30)
                    {
                        delay = 315;
                    }
                    else if (progress >= 30 && progress < 40)
                    {
                        delay = 290;
                    }
                    else if (progress >= 40 && progress < 70)
                    {
                        delay = 275;
                    }
                    else if (progress >= 70 && progress < 90)
                    {
                        delay = 245;
                    }
                    else
                    {
                        delay = 190;
                    }
                    // Rain levels spawn singles 20 percent sooner. After level scaling, level + 20
                    // ms is removed, capped at 200. Example: level 13 at 0 percent gives 380 × 0.8
                    // = 304, minus 33, so 271 ms.
                    if (isRainLevel)
                    {
                        delay *= 0.8f;
                    }
                    if (campaignLevel > 80 && campaignLevel <= 160)
                    {
                        delay = (int)(0.85f * delay);
                    }
                    else if (campaignLevel > 160 && campaignLevel <= 240)
                    {
                        delay = (int)(0.75f * delay);
                    }
                    else if (campaignLevel > 240)
                    {
                        delay = (int)(0.7f * delay);
                    }
                    delay -= Mathf.Clamp((campaignLevel + 20) * 1, 0, 200);;
                    nextSingleEnemySpawn = now + delay;
                    float rndSizeFactor = UnityEngine.Random.Range(0.8f, 1.2f);
                    float rndLifeFactor = UnityEngine.Random.Range(0.9f, 1.2f);
                    float rndSpeedFactor = UnityEngine.Random.Range(0.9f, 1.2f);

                    rndSizeFactor = 0.8f;
                    rndLifeFactor = 1.43f;
                    rndSpeedFactor = 0.75f;
                    // Life rises across three progress bands, then gets ±5 percent jitter.
                    if (progress < 30)
                    {
                        rndLifeFactor = 1.43f;
                    }
                    else if (progress >= 30 && progress < 70)
                    {
                        rndLifeFactor = 1.53f;
                    }
                    else
                    {
                        rndLifeFactor = 1.63f;
                    }
                    rndLifeFactor *= UnityEngine.Random.Range(0.95f, 1.05f);

                    // One spawn in five is smaller and slower. A 4 percent roll makes it bigger
                    // and faster, and another 4 percent gives it half again more life.
                    if (UnityEngine.Random.value > 0.8f)
                    {
                        rndSizeFactor = UnityEngine.Random.Range(0.7f, 0.9f);
                        rndSpeedFactor = UnityEngine.Random.Range(0.7f, 0.9f);
                    }

                    float rndRoll = UnityEngine.Random.value;
                    if (rndRoll < 0.04f)
                    {
                        rndSizeFactor = UnityEngine.Random.Range(1.0f, 1.6f);
                        rndSpeedFactor = UnityEngine.Random.Range(1.0f, 1.5f);
                    }
                    else if (rndRoll > 0.96f)
                    {
                        rndLifeFactor *= 1.5f;
                    }

                    GenerateCampaignSpawnTypes();
                    // The main type spawns unless a roll picks from the weighted pool instead: 70
                    // percent of the time on red- or purple-heavy levels, 40 percent otherwise.
                    EnemyType type = level.MainEnemyType;

                    float typeRoll = UnityEngine.Random.value;
                    if (campaignMostlyRed || campaignMostlyPurple || type == EnemyType.RED || type == EnemyType.PURPLE)
                    {
                        if (typeRoll > 0.3f)
                        {
                            type = campaignSpawnTypes[UnityEngine.Random.Range(0, campaignSpawnTypes.Count)];
                        }
                    }
                    else
                    {
                        if (typeRoll > 0.6f)
                        {
                            type = campaignSpawnTypes[UnityEngine.Random.Range(0, campaignSpawnTypes.Count)];
                        }
                    }

                    Enemy e = enemySpawner.SpawnEnemy(type, rndSpeedFactor, rndSizeFactor, rndLifeFactor);
                    // Enters at 120 percent height over a random column and drops straight down to
                    // the top panel height; the queued events then hand it to the power bar.
                    Vector3 pos = TransformUtils.PercentToXY(UnityEngine.Random.Range(10f, 90f), 120);
                    Vector3 dest = new Vector2(pos.x, TransformUtils.PercentToY(maxYTargetPct));
                    Vector3 direction = (dest - pos).normalized;

                    e.thisTransform.position = pos;
                    e.Movement.Direction = (dest - pos).normalized;
                    e.Movement.ColliderEnabled = false;
                    float speed = 1.3f;
                    speed = 0.4f;
                    moveEventTypes.Clear();
                    moveEventTypes.Add(MoveCompletedEventType.ENABLE_COLLIDER);
                    moveEventTypes.Add(MoveCompletedEventType.ENABLE_MOVEMENT);
                    moveEventTypes.Add(MoveCompletedEventType.MOVE_TO_POWER_SOURCE);
                    e.MoveTo(pos, dest, direction, speed, moveEventTypes);
                }
            }
            else //BOSS LOGIC
            {
                // A single boss shot every 600 ms until the boss is beaten. Its x aim steps right
                // by 0.1 each shot and restarts at 0.1 once above 0.9. On a full board
                // SpawnBossEnemy returns null and only the aim moves on.
                if (now > nextBossSingleShoot && !bossDefeated)
                {
                    nextBossSingleShoot = now + 600;
                    var e = SpawnBossEnemy();
                    float xDirection = bossSingleShootDir.x;
                    if (xDirection > 0.9f)
                    {
                        xDirection = 0.1f;
                    }
                    else
                    {
                        xDirection += 0.1f;
                    }
                    bossSingleShootDir.x = xDirection;
                    if (e != null)
                    {
                        e.Movement.Direction = new Vector2(xDirection, -1);
                    }
                }

                // When the pattern timer fires, the next wave is held back briefly and a new
                // pattern is drawn: middle 15 percent, left-right 35 percent, three-way 50
                // percent. Lower health brings pattern changes sooner, every 5.1 to 7.4 s below
                // 0.25.
                if (now > nextBossEnemyGroup)
                {
                    if (boss.Health < 0.25f)
                    {
                        bossGroupNextShoot = now + 300;
                        nextBossEnemyGroup = now + UnityEngine.Random.Range(5100, 7400);
                    }
                    else if (boss.Health >= 0.25f && boss.Health < 0.75f)
                    {
                        bossGroupNextShoot = now + 400;
                        nextBossEnemyGroup = now + UnityEngine.Random.Range(7400, 10600);
                    }
                    else
                    {
                        bossGroupNextShoot = now + 450;
                        nextBossEnemyGroup = now + UnityEngine.Random.Range(10800, 13100);
                    }
                    float rnd = UnityEngine.Random.value;
                    if (rnd < 0.15f)
                    {
                        bossShootingType = BossShootingType.MIDDLE;
                    }
                    else if (rnd >= 0.15f && rnd < 0.5f)
                    {
                        bossShootingType = BossShootingType.LEFT_RIGHT;
                    }
                    else
                    {
                        bossShootingType = BossShootingType.LEFT_MIDDLE_RIGHT;
                    }
                }

                // Waves repeat every time the wait runs out, not only after a pattern change. The
                // wait shrinks with lower health and higher levels. Example: level 100 at health
                // 0.5 waits 650 × 0.8 = 520 ms.
                if (now > bossGroupNextShoot && !bossDefeated)
                {
                    float waitTime = 800;
                    if (boss.Health < 0.25f)
                    {
                        waitTime = 530;
                    }
                    else if (boss.Health >= 0.25f && boss.Health < 0.75f)
                    {
                        waitTime = 650;
                    }
                    else
                    {
                        waitTime = 750;
                    }

                    if (campaignLevel > 80 && campaignLevel <= 160)
                    {
                        waitTime = 0.8f * waitTime;
                    }
                    else if (campaignLevel > 160 && campaignLevel <= 240)
                    {
                        waitTime = 0.7f * waitTime;
                    }
                    else if (campaignLevel > 240)
                    {
                        waitTime = 0.6f * waitTime;
                    }

                    bossGroupNextShoot = now + waitTime;
                    SpawnBossWave();
                }
            }
        }
        else if (gameMode == GameMode.TUTORIAL)
        {
            // Tutorial crystals that sink below the 40 percent line stop, so they wait for the
            // player instead of reaching the bar.
            for (int i = 0; i < enemies.Count; i++)
            {
                Enemy e = enemies[i];
                if (e.thisTransform.position.y < minYTutorialPos)
                {
                    e.Movement.MovementEnabled = false;
                }
            }
        }

        

        // Slowdown by connection count: 0 gives 0.15, 1 gives 0.4, rising to 0.65 beyond four. The
        // speed target is 1 minus that, clamped to 0.1–1, and the lerp at three times deltaTime
        // approaches it gradually. Example: two connections give a target of 0.5.
        float targetSlowmo = 0;
        switch (player.ConnectionsCount)
        {
            case 0:
                targetSlowmo = 0.15f;
                break;
            case 1:
                targetSlowmo = 0.4f;
                break;
            case 2:
                targetSlowmo = 0.5f;
                break;
            case 3:
                targetSlowmo = 0.55f;
                break;
            case 4:
                targetSlowmo = 0.60f;
                break;
        }

        if (player.ConnectionsCount > 4)
        {
            targetSlowmo = 0.65f;
        }

        TARGET_GLOBAL_SLOWMO = Mathf.Clamp(1 - targetSlowmo, 0.1f, 1);
        _GLOBAL_SLOWMO = Mathf.Lerp(_GLOBAL_SLOWMO, TARGET_GLOBAL_SLOWMO, Time.deltaTime * 3);
        // The time-warp value climbs back by 0.2 per second, up to 0.8.
        TIME_WARP += Time.deltaTime / 5f;
        if (TIME_WARP > 0.8f)
        {
            TIME_WARP = 0.8f;
        }
        timeWarpAvailableIn -= Time.deltaTime;
        if (timeWarpAvailableIn < 0)
        {
            timeWarpAvailableIn = 0;
        }

        nextMultikill -= Time.deltaTime;
        if (nextMultikill < 0)
        {
            nextMultikill = 0;
        }

        // A chain needs 3 kills, or 9 on replication levels.
        float multikillThreshold = 3;
        if (isReplicationsLevel)
        {
            multikillThreshold = 9;
        }
        if (multikill >= multikillThreshold)
        {
            multikillReadyIn -= Time.deltaTime;
            if (multikillReadyIn < 0)
            {
                multikillReadyIn = 0;
            }
            // Payout once the chain's 0.3 s wait and the cooldown are both over. Unless the bar is
            // locked, progress rises by 0.01 at exactly the threshold, 0.02 at one more and 0.04
            // beyond; a chain of 4 at threshold 3 gives 0.02. A popup follows, the cooldown
            // restarts at 1 s (3 s on replication levels) and the chain resets.
            if (multikillReadyIn == 0 && nextMultikill <= 0)
            {
                if (!powerBallsProgressBar.Locked)
                {
                    float increaseFactor = 0.015f;
                    if (multikill == multikillThreshold)
                    {
                        increaseFactor = 0.01f;
                    }
                    else if (multikill == multikillThreshold + 1)
                    {
                        increaseFactor = 0.02f;
                    }
                    else if (multikill >  multikillThreshold + 1)
                    {
                        increaseFactor = 0.04f;
                    }
                        powerBallsProgressBar.IncreaseProgress(increaseFactor);
                    CheckPowerBallsProgress();
                }
                scores.ScheduleEvent(PopupEventType.MULTIKILL, multikill, multikill);
                nextMultikill = 1;
                if (isReplicationsLevel)
                {
                    nextMultikill = 3;
                }
                multikill = 0;
            }
        }
    }

    /// <summary>
    /// When the power-ball bar is full, empties it and fires the balls; it is called after every
    /// increase so a fill is acted on immediately.
    /// </summary>
    private void CheckPowerBallsProgress()
    {
        if (powerBallsProgressBar.FullProgress)
        {
            powerBallsProgressBar.Locked = true;
            powerBallsProgressBar.Progress = 0;
            powerBallsProgressBar.Locked = false;
            FirePowerBalls();
        }
    }

    /// <summary>
    /// Fires the current boss pattern through SpawnBossEnemy: straight down, two diagonals, or both
    /// diagonals plus the middle. Null results from a full board are skipped, so a wave may be
    /// partial, and the shoot sound plays either way.
    /// </summary>
    private void SpawnBossWave()
    {
        if (bossShootingType == BossShootingType.MIDDLE)
        {
            var e = SpawnBossEnemy();
            if(e != null)
            {
                e.Movement.Direction = new Vector2(0, -1);
            }
        }
        else if (bossShootingType == BossShootingType.LEFT_RIGHT)
        {
            var e1 = SpawnBossEnemy();
            var e2 = SpawnBossEnemy();
            if (e1 != null)
            {
                e1.Movement.Direction = new Vector2(-0.98f, -1);
            }
            if (e2 != null)
            {
                e2.Movement.Direction = new Vector2(0.98f, -1);
            }
        }
        else if (bossShootingType == BossShootingType.LEFT_MIDDLE_RIGHT)
        {
            var e1 = SpawnBossEnemy();
            var e2 = SpawnBossEnemy();
            var e3 = SpawnBossEnemy();
            if (e3 != null)
            {
                e3.Movement.Direction = new Vector2(0, -1);
            }
            if (e1 != null)
            {
                e1.Movement.Direction = new Vector2(-0.98f, -1);
            }
            if (e2 != null)
            {
                e2.Movement.Direction = new Vector2(0.98f, -1);
            }
        }
        SoundMgr.Instance().PlayBossShoot();
    }

    /// <summary>
    /// Spawns one projectile enemy from the weighted campaign pool at the boss's x and 95 percent
    /// height, already moving and collidable, or returns null when the board is full. Below half
    /// health projectiles are 20 percent larger. Callers set the direction.
    /// </summary>
    private Enemy SpawnBossEnemy()
    {
        if (EnemyBoardFull)
        {
            return null;
        }
        float rndLifeFactor = UnityEngine.Random.Range(0.75f, 0.85f);
        float rndSizeFactor = UnityEngine.Random.Range(1.1f, 1.3f);
        float rndSpeedFactor = UnityEngine.Random.Range(0.8f, 0.9f);
        if (boss.Health < 0.5f)
        {
            rndSizeFactor *= 1.2f;
        }

        GenerateCampaignSpawnTypes();
        Enemy e = enemySpawner.SpawnEnemy(campaignSpawnTypes[UnityEngine.Random.Range(0, campaignSpawnTypes.Count)], rndLifeFactor, rndSpeedFactor, rndSizeFactor);
        e.thisTransform.position = boss.transform.position;
        TransformUtils.SetPercentY(e.thisTransform, 95);
        e.Movement.MovementEnabled = true;
        e.Movement.ColliderEnabled = true;
        e.Movement.InitialSpeedUp = false;
        e.connectionAvailableIn = 0.1f;
        return e;
    }

    #region ENEMY DEATH 
    /// <summary>
    /// Hands the dead enemy to the death event manager for effects; this runs for every death, even
    /// after the session has stopped.
    /// </summary>
    private void OnEnemyDeathAnimation(Enemy enemy)
    {
        deathEventManager.OnEnemyDeath(enemy);
    }
    /// <summary>
    /// Entry point for killing an enemy. An already dead enemy is ignored, so a second call changes
    /// nothing. The enemy dies and leaves the list before OnEnemyDeath, so the board count there no
    /// longer includes it. killedByEnvironment suppresses replications and splits.
    /// </summary>
    public void Kill(Enemy enemy, bool killedByEnvironment = false)
    {
        if(enemy.IsDead)
        {
            return;
        }
        enemy.Die();
        enemies.Remove(enemy);

        OnEnemyDeath(enemy, killedByEnvironment);
    }

    /// <summary>
    /// Kills a well, removes it from the list and runs the well-death hook.
    /// </summary>
    public void Kill(Well well)
    {
        well.Die();
        wells.Remove(well);
        OnWellDeath(well);
    }

    private void OnWellDeath(Well well)
    {

    }
    
    /// <summary>
    /// Applies the consequences of a death. Only the effect runs while the session is stopped or
    /// the arena is being cleared for the boss. In survival and campaign it scores the kill, feeds
    /// objectives, the power-ball bar and the multikill chain, and may spawn replicas or splits;
    /// the tutorial advances its script instead. It then moves survival progress, boss health or
    /// campaign progress, and may spawn the boss or end the level.
    /// </summary>
    private void OnEnemyDeath(Enemy enemy, bool killedByEnvironment = false)
    {
        OnEnemyDeathAnimation(enemy);
        if (!gameRunning)
        {
            return;
        }
        if(bossTransition)
        {
            return;
        }
        float now = TimeNowMS();
        bool replicatedEnemy = false;
        bool purpleSplitEnemy = false;
        // Red replicas and purple pieces below state 3 are secondary enemies: they still feed the
        // power-ball bar, but they score nothing and do not count as kills.
        if (gameMode == GameMode.SURVIVAL || gameMode == GameMode.CAMPAIGN)
        {
            float popupProgressRecharge = PlayerData.Instance().GetNormalizedScoreColorPower(enemy.EnemyType);
            if (enemy is RedEnemy)
            {
                RedEnemy re = enemy as RedEnemy;
                if (re.Replicated)
                {
                    replicatedEnemy = true;
                }
            }
            else if (enemy is PurpleEnemy)
            {
                PurpleEnemy pe = enemy as PurpleEnemy;
                if (pe.State < 3)
                {
                    purpleSplitEnemy = true;
                }
            }
            if (!replicatedEnemy && !purpleSplitEnemy)
            {
                scores.AddScore(popupProgressRecharge);
                ObjectiveMgr.Instance().OnEnemyKilled(enemy.EnemyType);
                if (powerBar.GetCurrentPowerType() == enemy.EnemyType)
                {
                    ObjectiveMgr.Instance().OnEnemyKilledWithPower(enemy.EnemyType);
                }
            }
            // Every death adds 0.02 to the power-ball bar.
            powerBallsProgressBar.IncreaseProgress(0.02f);
            CheckPowerBallsProgress();

            // A death within one world unit of the bottom wall hook earns a close-call popup.
            float positionDiff = enemy.thisTransform.position.y - botWallHook.transform.position.y;
            float absDiff = positionDiff >= 0 ? positionDiff : -positionDiff;

            if (absDiff < 1)
            {
                scores.ScheduleEvent(PopupEventType.CLOSE_ONE, (int)(PlayerData.Instance().GetNormalizedScoreColorPower() * 5), 1);
            }

            // Primary kills within 500 ms of the previous death extend the chain and restart its
            // 0.3 s wait. Any other death releases a chain of 3 or more at once.
            float diff = now - prevEnemyDeathTime;
            float absDiffTime = diff >= 0 ? diff : -diff;
            if (!purpleSplitEnemy && !replicatedEnemy && absDiffTime < 500)
            {
                multikill++;
                multikillReadyIn = 0.3f;
            }
            else
            {
                if (multikill >= 3)
                {
                    multikillReadyIn = 0;
                }
            }

            prevEnemyDeathTime = now;

            // Every spawned child needs a free board slot.
            if (!EnemyBoardFull)
            {
                // Replication levels clone 30 percent of player kills of primary enemies, sending
                // the copy upward at a random angle.
                if (isReplicationsLevel && !killedByEnvironment)
                {
                    if (!(enemy is PurpleEnemy && (enemy as PurpleEnemy).State < 3))
                    {
                        if (!(enemy is RedEnemy && (enemy as RedEnemy).Replicated))
                        {
                            if (UnityEngine.Random.value > 0.7f)
                            {
                                Enemy e = enemySpawner.SpawnEnemy(enemy.EnemyType, enemy.targetSizeMultiplier * 1, enemy.targetSecondsToDieMultiplier * 1, 1);
                                e.thisTransform.position = enemy.thisTransform.position;
                                e.Movement.MovementEnabled = true;
                                e.Movement.ColliderEnabled = true;
                                e.Movement.InitialSpeedUp = false;
                                e.Movement.Direction = new Vector2(UnityEngine.Random.Range(-1f, 1f), 1);
                            }
                        }
                    }
                }

                //PURPLE & SILVER & RED SPLITS
                if (!bossDefeated && !bossTransition)
                {
                    // Purple: 20 percent of player kills above state 1 split into one piece, or
                    // two on a 10 percent roll, each one state lower and 10 percent smaller. The
                    // board check inside the loop stops the second piece if the first one filled
                    // the board.
                    if (enemy is PurpleEnemy && !killedByEnvironment && UnityEngine.Random.value > 0.8f)
                    {
                        PurpleEnemy pe = enemy as PurpleEnemy;
                        int state = pe.State;
                        if (state > 1)
                        {
                            int count = UnityEngine.Random.value > 0.9f ? 2 : 1;
                            for (int i = 0; i < count; i++)
                            {
                                if (EnemyBoardFull)
                                {
                                    break;
                                }
                                int newState = state - 1;
                                Enemy e = enemySpawner.SpawnEnemy(EnemyType.PURPLE, pe.targetSizeMultiplier * 0.9f, pe.targetSecondsToDieMultiplier * 0.9f, 1);
                                (e as PurpleEnemy).State = newState;
                                e.thisTransform.position = enemy.thisTransform.position;
                                e.Movement.Direction = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0.1f, 1f));
                                e.Movement.InitialSpeedUp = false;
                                e.Movement.MovementEnabled = true;
                                e.Movement.ColliderEnabled = true;
                            }
                        }
                    }
                    else if (enemy is SilverEnemy && !killedByEnvironment)
                    {
                        // Silver always leaves a random enemy cast from type index 0 to 6, 10
                        // percent smaller, because the loop rejects index 7. Yellow results fly
                        // straight up.
                        if (!EnemyBoardFull)
                        {
                            int type;
                            do
                            {
                                type = UnityEngine.Random.Range(0, 8);
                            }
                            while (type == 7);

                            Enemy e = enemySpawner.SpawnEnemy((EnemyType)type, enemy.targetSizeMultiplier * 0.9f, enemy.targetSecondsToDieMultiplier * 0.9f, 1);

                            e.thisTransform.position = enemy.thisTransform.position;
                            e.Movement.Direction = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0.1f, 1f));
                            e.Movement.InitialSpeedUp = false;
                            e.Movement.MovementEnabled = true;
                            e.Movement.ColliderEnabled = true;
                            if (e is YellowEnemy)
                            {
                                e.Movement.Direction = new Vector2(0, 1);
                            }
                        }
                    }
                    else if (enemy is RedEnemy && !killedByEnvironment && UnityEngine.Random.value > 0.75f)
                    {
                        RedEnemy re = enemy as RedEnemy;
                        if (!re.Replicated)
                        {
                            newReds.Clear();
                            int count = UnityEngine.Random.value > 0.9f ? 2 : 1; ;
                            for (int i = 0; i < count; i++)
                            {
                                if (EnemyBoardFull)
                                {
                                    break;
                                }
                                RedEnemy newRed = enemySpawner.SpawnEnemy(EnemyType.RED, re.targetSizeMultiplier * 0.9f, re.targetSecondsToDieMultiplier * 0.9f, 1.1f) as RedEnemy;
                                newRed.Replicated = true;
                                newReds.Add(newRed);
                                newRed.thisTransform.position = re.thisTransform.position;
                                newRed.Movement.Direction = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(0.1f, 1f));
                                newRed.Movement.InitialSpeedUp = false;
                                newRed.Movement.MovementEnabled = true;
                                newRed.Movement.ColliderEnabled = true;
                            }
                        }
                    }
                }
            }
        }
        else if (gameMode == GameMode.TUTORIAL)
        {
            // Each drain fills the tutorial bar by 10 percent, and the tenth drain ends the
            // tutorial.
            tutorialEnemiesDrained++;
            progressBar.SetProgress(tutorialEnemiesDrained / 10f * 100);

            if (tutorialEnemiesDrained >= 10)
            {
                timeWarpGlow.gameObject.SetActive(false);
                rainbowBlastGlow.gameObject.SetActive(false);
                tutorialRainbowBlastStep = false;
                EndTutorial();
            }
            else if (tutorialEnemiesDrained == 5)
            {
                tutorialText.Show("Fly above the <color=#1FECA0>green bar</color> to drain faster");
                tutorialRightArrow.gameObject.SetActive(true);
                SpawnTutorialEnemy(25, 95, EnemyType.GREEN, 5);
            }
            else if (tutorialEnemiesDrained == 6)
            {
                tutorialText.Show("Fly above the <color=#1F7EEC>blue bar</color> to drain faster");
                tutorialRightArrow.gameObject.SetActive(false);
                tutorialLeftArrow.gameObject.SetActive(true);
                SpawnTutorialEnemy(75, 95, EnemyType.BLUE, 5);
            }
            else if (tutorialEnemiesDrained == 7)
            {
                tutorialLeftArrow.gameObject.SetActive(false);
                tutorialText.Show("break " + (10 - tutorialEnemiesDrained) + " crystals");
                // Type index 0 or 1 is cast by drain parity.
                SpawnTutorialEnemy(50, 95, (EnemyType)(tutorialEnemiesDrained % 2 == 0 ? 1 : 0), 1);
            }
            else if (tutorialEnemiesDrained == 8)
            {
                tutorialTimeWarpStep = true;
                tutorialBlockArrow.gameObject.SetActive(true);
                player.MovementLocked = true;
                TransformUtils.SetPercentXY(player.transform, 50, 35);
                player.TargetPos = player.transform.position;
                tutorialText.Show("now tap a\n<b><color=#821E8C>time warp</color></b>\n\n\n all of the crystals will fly up");
                rainbowBlocksTextCount.text = TEXT_ONE;
                // A slow falling crystal that only the time warp sends back up; TimeWarpClicked
                // clears the step.
                warpEnemy = SpawnTutorialEnemy(50, 80, EnemyType.GREEN, 1);
                warpEnemy.Movement.MovementEnabled = true;
                warpEnemy.Movement.Direction = new Vector2(0, -1);
                warpEnemy.Movement.SpeedMultiplier = 0.05f;
                timeWarpGlow.gameObject.SetActive(true);
            }
            else if (tutorialEnemiesDrained == 9)
            {
                tutorialBlockArrow.gameObject.SetActive(false);
                tutorialBlastArrow.gameObject.SetActive(true);
                rainbowBlastsTextCount.text = TEXT_ONE;
                player.MovementLocked = true;
                TransformUtils.SetPercentXY(player.transform, 50, 40);
                player.TargetPos = player.transform.position;
                tutorialText.Show("now, tap a\n<b><color=#5CE4F0E0>rainbow blast</color></b> \n\n good luck in the game!");
                var enemy1 = SpawnTutorialEnemy(10, 75, EnemyType.BLUE, 1);
                var enemy2 = SpawnTutorialEnemy(30, 85, EnemyType.GREEN, 1);
                var enemy3 = SpawnTutorialEnemy(50, 90, EnemyType.BLUE, 1);
                var enemy4 = SpawnTutorialEnemy(70, 85, EnemyType.GREEN, 1);
                var enemy5 = SpawnTutorialEnemy(90, 75, EnemyType.BLUE, 1);
                // Five crystals held still as targets for the rainbow blast.
                enemy1.Movement.MovementEnabled = false;
                enemy2.Movement.MovementEnabled = false;
                enemy3.Movement.MovementEnabled = false;
                enemy4.Movement.MovementEnabled = false;
                enemy5.Movement.MovementEnabled = false;
                tutorialTimeWarpStep = false;
                tutorialRainbowBlastStep = true;

                timeWarpGlow.gameObject.SetActive(false);
                rainbowBlastGlow.gameObject.SetActive(true);
            }
            else
            {
                tutorialText.Show("break " + (10 - tutorialEnemiesDrained) + " crystals");
                SpawnTutorialEnemy(50, 95, (EnemyType)(tutorialEnemiesDrained % 2 == 0 ? 0 : 1), 1);
            }
        }

        if (gameMode == GameMode.SURVIVAL)
        {
            // Survival counts primary kills and moves the score panel by one record share for
            // each.
            if (!replicatedEnemy && !purpleSplitEnemy)
            {
                enemiesKilled++;
                scoreProgressPanel.SetProgress(scoreProgressPanel.GetProgress() + survivalScoresProgressIndicator);
            }
        }
        else if (gameMode == GameMode.CAMPAIGN)
        {
            // During the boss phase any colour counts. Primary kills take bossProgressIndicator
            // off the boss's health and secondary ones a tenth of it, and the bar shows the
            // remaining health in percent. Health only drops once the entry tween has set
            // bossVulnerable.
            if (bossActive)
            {
                if (bossVulnerable)
                {
                    if (replicatedEnemy || purpleSplitEnemy)
                    {
                        boss.DecreaseHealth(bossProgressIndicator / 10);
                    }
                    else
                    {
                        boss.DecreaseHealth(bossProgressIndicator);
                    }
                    progressBar.SetProgress(boss.Health * 100);

                    scoreProgressPanel.SetProgress(scores.Score / level.MaxScore);
                }

                if (boss.Health <= 0 && !bossDefeated)
                {
                    BossDefeated();
                }
            }

            // Before the boss, only main-type kills move the level forward.
            if (enemy.EnemyType == level.MainEnemyType && !bossActive)
            {
                if (!replicatedEnemy && !purpleSplitEnemy)
                {
                    enemiesKilled++;

                    scoreProgressPanel.SetProgress(scores.Score / level.MaxScore);
                    progressBar.SetProgress(progressBar.Progress + progressIndicator);

                    killedCountAlphaAnimation.cg.alpha = 0;
                    killedCountText.text = MathUtils.GetStringNumber(enemiesKilled);
                    killedCountHittable.Hit();
                    killedCountAlphaAnimation.Animate(1, 0.2f);
                }

                // The level ends when the bar reaches 100 or enough kills are in. Levels numbered
                // in multiples of 10 spawn the boss instead, and bossActive is set first so later
                // kills skip this block.
                if (progressBar.Progress >= 100 || enemiesKilled >= level.RequiredEnemyCount)
                {
                    if ((level.LevelNumber % 10) == 0)
                    {
                        if (!bossActive)
                        {
                            bossActive = true;
                            SpawnBoss();
                        }
                    }
                    else
                    {
                        GameOver();
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Kills every live enemy, walking backward so RemoveAt never skips an entry. It calls
    /// OnEnemyDeath directly, so callers set gameRunning false or bossTransition true beforehand
    /// when these deaths must not score.
    /// </summary>
    private void DestroyAllEnemies()
    {
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            Enemy e = enemies[i];
            e.Die();
            OnEnemyDeath(e);
            enemies.RemoveAt(i);
        }
    }

    /// <summary>
    /// Kills every live well, walking backward so removal keeps indices valid.
    /// </summary>
    private void DestroyAllWells()
    {
        for (int i = wells.Count - 1; i >= 0; i--)
        {
            Well w = wells[i];
            w.Die();
            OnWellDeath(w);
            wells.RemoveAt(i);
        }
    }

    /// <summary>
    /// Starts the boss phase. bossTransition blocks scoring while the board is cleared, the banner
    /// pops in for 1.5 s, and the boss spawns at 140 percent height and tweens to 97 percent over 3
    /// s. It becomes vulnerable only when that tween completes. Its first shots are due 1.2, 2 and
    /// 4 s after it spawns.
    /// </summary>
    private void SpawnBoss()
    {
        bossTransition = true;
        DestroyAllEnemies();
        DestroyAllWells();
        SoundMgr.Instance().PlayBossLaugh();
        killedCountAlphaAnimation.Animate(0, 0.3f);
        bossIncomingText.gameObject.transform.DOKill();
        bossIncomingText.DOKill();

        bossIncomingText.gameObject.transform.DOScale(1, 1);
        bossIncomingText.gameObject.transform.DOScale(0, 1).SetDelay(1.5f);

        boss = ObjectPool.Instance().Spawn(ObjectPool.BOSS, TransformUtils.PercentToXY(50, 140), Vector3.zero).GetComponent<Boss>();
        nextBossEnemyGroup = TimeNowMS() + 4000;
        bossGroupNextShoot = TimeNowMS() + 2000;
        nextBossSingleShoot = TimeNowMS() + 1200;
        boss.SetColors(themeLibrary.FindByEnemyType(level.MainEnemyType));

        boss.transform.DOMove(TransformUtils.PercentToXY(50, 97), 3).OnComplete(() =>
        {
            bossActive = true;
            boss.Movement = true;
            bossVulnerable = true;
            bossTransition = false;
        });
        var main = bossWinPS.main;
        main.startColor = themeLibrary.FindByEnemyType(level.MainEnemyType).bodyColor;
        bossWinPS.Play();

        // Two stationary wells in the top corners, holding 2 shots, or 3 from level 41.
        int wellCount = campaignLevel < 41 ? 2 : 3;
        var w1 = SpawnWell(10, 85, 0.8f, 12, 1600, wellCount, level.EnemyTypes[UnityEngine.Random.Range(0, level.EnemyTypes.Length)]);
        var w2 = SpawnWell(90, 85, 0.8f, 12, 2100, wellCount, level.EnemyTypes[UnityEngine.Random.Range(0, level.EnemyTypes.Length)]);
        w1.Movement.MovementEnabled = w2.Movement.MovementEnabled = false;
    }

    /// <summary>
    /// Runs once, when health reaches zero. It stops the boss, reports it, breaks the progress
    /// glass and flies the boss off the top, calling GameOver when that 2 s tween ends. The enemies
    /// it clears still go through OnEnemyDeath with the session running, so they score, but
    /// bossDefeated blocks splits and further boss checks.
    /// </summary>
    private void BossDefeated()
    {
        bossDefeated = true;
        boss.Movement = false;
        ObjectiveMgr.Instance().OnBossKilled(level.MainEnemyType);
        progressGlassBreak.InitializeAndBreak(level.MainEnemyType);
        boss.transform.DOMove(TransformUtils.PercentToXY(UnityEngine.Random.Range(20f, 80f), 140), 2).OnComplete(() =>
         {
             ObjectPool.Instance().Despawn(boss.transform);
             GameOver();
         });
        DestroyAllEnemies();
        DestroyAllWells();
        bossWinPS.Stop();
        var cbe = ObjectPool.Instance().Spawn(ObjectPool.CUMULATIONBLASTEFFECT, player.transform.position, Vector3.zero).GetComponent<CumulationBlastEffect>();
        cbe.transform.position = boss.transform.position;
        cbe.visualOnly = true;
        cbe.SetCustomColor(themeLibrary.FindByEnemyType(level.MainEnemyType).deathCircumColor);
        SoundMgr.Instance().PlayEpicSwoosh();
        SoundMgr.Instance().PlayFireworksCrack();
    }

    /// <summary>
    /// Spawns flaresCount balls spread evenly across the screen at 10 percent height. The gap is
    /// 100/(n + 1), so three flares sit at 25, 50 and 75 percent. One or two flares are drawn
    /// larger.
    /// </summary>
    private void FirePowerBalls()
    {
        float delta = 100f / (flaresCount + 1);
        
        for (int i = 0; i < flaresCount; i++)
        {
            pb = ObjectPool.Instance().Spawn(ObjectPool.POWERBALLBULLET, transform.position, Vector3.zero).GetComponent<PowerBallBullet>();
            TransformUtils.SetPercentX(pb, delta + i * delta);
            TransformUtils.SetPercentY(pb, 10);
            if(flaresCount == 1)
            {
                pb.transform.localScale = Vector3.one * 1.5f;
            }
            else if(flaresCount == 2)
            {
                pb.transform.localScale = Vector3.one * 1.3f;
            }
        }
        SoundMgr.Instance().PlayEpicSwoosh();
        scores.ScheduleEvent(PopupEventType.FLARES, 3, (int)(PlayerData.Instance().GetNormalizedScoreColorPower() * flaresCount));
    }

    /// <summary>
    /// Called when the player connects to an enemy. Six or more connections trigger an automatic
    /// time warp once its cooldown is over and no boss is active. If the test flag allows, they
    /// also show a small blast effect at most every 5 s.
    /// </summary>
    public void PlayerConnectionAchieved(Enemy enemy)
    {
        if (player.ConnectionsCount >= 6 && timeWarpAvailableIn == 0 && !bossActive)
        {
            TimeWarp();
        }

        if(player.ConnectionsCount >= 6 && TimeNowMS() > nextSmallBlast && TestSettings.MINIBLAST_PARTICLES)
        {
            nextSmallBlast = TimeNowMS() + 5000;
            SmallBlastEffect sbe = ObjectPool.Instance().Spawn(ObjectPool.SMALLBLASTEFFECT, Vector3.zero, Vector3.zero).GetComponent<SmallBlastEffect>();
            sbe.SetColors(enemy.Theme);
            sbe.transform.position = player.transform.position;
        }
    }

    /// <summary>
    /// Player-triggered warp: resets the warp value, puts automatic warps on a 5 s cooldown and
    /// turns every enemy almost straight up with a small sideways jitter.
    /// </summary>
    void TimeWarpByPlayer()
    {
        TIME_WARP = 0.1f;
        timeWarpAvailableIn = 5;

        Enemy enemy;
        for (int i = 0; i < enemies.Count; i++)
        {
            enemy = enemies[i];
            if (enemy != null)
            {
                enemy.Movement.Direction = new Vector2(UnityEngine.Random.Range(-0.1f, 0.1f), 1);
            }
        }
    }

    /// <summary>
    /// Automatic warp: the same effect with a 10 s cooldown and a score popup.
    /// </summary>
    void TimeWarp()
    {
        TIME_WARP = 0.1f;
        timeWarpAvailableIn = 10;
        scores.ScheduleEvent(PopupEventType.TIME_WARP, (int)(PlayerData.Instance().GetNormalizedScoreColorPower() * 3), 1);
        Enemy enemy;
        for (int i = 0; i < enemies.Count; i++)
        {
            enemy = enemies[i];
            if (enemy != null)
            {
                enemy.Movement.Direction = new Vector2(UnityEngine.Random.Range(-0.1f, 0.1f), 1);
            }
        }
    }

    /// <summary>
    /// Time-warp button handler. In the tutorial it acts only during the warp step, sending the
    /// warp crystal up at normal speed and unlocking the player. Elsewhere it spends one stored
    /// warp, if there is one, and shows the count it read minus one.
    /// </summary>
    public void TimeWarpClicked()
    {
        if (gameMode == GameMode.TUTORIAL)
        {
            if (tutorialTimeWarpStep)
            {
                SoundMgr.Instance().PlayPopupEvent(PopupEventType.RAINBOW_BLOCK);
                tutorialTimeWarpStep = false;
                scores.ScheduleEvent(PopupEventType.TIME_WARP, 0, 1);
                if (warpEnemy != null)
                {
                    warpEnemy.Movement.MovementEnabled = true;
                    warpEnemy.Movement.SpeedMultiplier = 1;
                    warpEnemy.Movement.Direction = new Vector2(0, 1);
                }
                TimeWarpByPlayer();
                player.MovementLocked = false;
                rainbowBlocksTextCount.text = TEXT_ZERO;
            }
        }
        else
        {
            int availableTimeWarps = PlayerData.Instance().GetAvailableTimeWarps();
            if (availableTimeWarps > 0)
            {
                PlayerData.Instance().AddTimeWarps(-1);
                rainbowBlocksTextCount.text = (availableTimeWarps - 1).ToString();
                scores.ScheduleEvent(PopupEventType.TIME_WARP, (int)(PlayerData.Instance().GetNormalizedScoreColorPower() * 10), 1);
                TimeWarpByPlayer();
            }
        }
    }

    /// <summary>
    /// Rainbow-blast button handler with the same structure; the blast itself is an effect object
    /// spawned at the player.
    /// </summary>
    public void RainbowBlastClicked()
    {
        if (gameMode == GameMode.TUTORIAL)
        {
            if (tutorialRainbowBlastStep)
            {
                SoundMgr.Instance().PlayPopupEvent(PopupEventType.RAINBOW_BLAST);
                rainbowBlastsTextCount.text = TEXT_ZERO;
                tutorialRainbowBlastStep = false;
                scores.ScheduleEvent(PopupEventType.RAINBOW_BLAST, 0, 1);
                ObjectPool.Instance().Spawn(ObjectPool.CUMULATIONBLASTEFFECT, player.transform.position, Vector3.zero).GetComponent<CumulationBlastEffect>();
            }
        }
        else
        {
            int availableRainbowBlasts = PlayerData.Instance().GetAvailableRainbowBlasts();
            if (availableRainbowBlasts > 0)
            {
                PlayerData.Instance().AddRainbowBlasts(-1);
                rainbowBlastsTextCount.text = (availableRainbowBlasts - 1).ToString();
                scores.ScheduleEvent(PopupEventType.RAINBOW_BLAST, (int)(PlayerData.Instance().GetNormalizedScoreColorPower() * 10), 1);
                ObjectPool.Instance().Spawn(ObjectPool.CUMULATIONBLASTEFFECT, player.transform.position, Vector3.zero).GetComponent<CumulationBlastEffect>();
            }
        }
    }

    /// <summary>
    /// Any enemy reaching the bottom wall ends a running session. GameOver runs before the glass
    /// breaks, and later hits are ignored once gameRunning is false.
    /// </summary>
    public void BottomWallCollision(Enemy enemy)
    {
        if (!gameRunning)
        {
            return;
        }
        GameOver();
        powerBar.BreakGlass();
        SoundMgr.Instance().PlayGlassBreak();
    }

    /// <summary>
    /// Stops the tutorial. gameRunning goes false first so the cleared enemies do not count;
    /// timelines are then killed and overlays hidden, and after 3 s the UI manager is told the
    /// tutorial is complete. This path does not go through GameOver.
    /// </summary>
    private void EndTutorial()
    {
        gameRunning = false;
        if (tutorialDelayedSequence != null)
        {
            tutorialDelayedSequence.Kill();
        }
        if (tutorialSequence != null)
        {
            tutorialSequence.Kill();
        }
        tutorialText.Hide();
        tutorialLeftArrow.gameObject.SetActive(false);
        tutorialRightArrow.gameObject.SetActive(false);
        tutorialBlastArrow.gameObject.SetActive(false);
        tutorialBlockArrow.gameObject.SetActive(false);
        skipTutorialButton.gameObject.SetActive(false);
        player.transform.DOScale(0, 1);
        DestroyAllEnemies();
        DestroyAllWells();
        ObjectiveMgr.Instance().ShowTutorialCompleteObjective();

        tutorialSequence = DOTween.Sequence();
        tutorialSequence.InsertCallback(3, () =>
        {
            uIManager.TutorialComplete();
        });
    }

    /// <summary>
    /// Ends the session once; the gameRunning check makes repeat calls return. After clearing the
    /// board it sends a surviving boss off screen and fills GameData, and for campaign it decides
    /// completion, stars and level progress. The UI receives the data after 1.1 s.
    /// </summary>
    private void GameOver()
    {
        if (!gameRunning)
        {
            return;
        }
        gameRunning = false;
        DestroyAllEnemies();
        DestroyAllWells();
        scores.ClearEvents();
        progressBar.Hide();
        powerBar.Hide();

        if(bossActive && !bossDefeated)
        {
            boss.Movement = false;
            boss.transform.DOMove(TransformUtils.PercentToXY(UnityEngine.Random.Range(20f, 80f), 140), 2).OnComplete(() =>
            {
                ObjectPool.Instance().Despawn(boss.transform);
            });
        }

        SoundMgr.Instance().ConnectedEntities(0);

        gameData = new GameData();
        gameData.gameMode = gameMode;
        gameData.achievedScore = scores.Score;
        gameData.enemiesKilled = enemiesKilled;
        gameData.waveCount = CurrentWave;
        gameData.seconds = (int)gameRunningTime;
        if (gameMode == GameMode.SURVIVAL)
        {
            Handheld.Vibrate();
        }

        if (gameMode == GameMode.CAMPAIGN)
        {
            gameData.level = level;
            // A campaign level counts as completed only when the kill target is met and every
            // objective is done; otherwise the device vibrates.
            bool allEnemiesKilledGameEnded = enemiesKilled >= level.RequiredEnemyCount;
            bool allObjectivesCompleted = true;
            foreach (Objective o in level.Objectives)
            {
                if (!o.IsCompleted())
                {
                    allObjectivesCompleted = false;
                    break;
                }
            }
            if (allEnemiesKilledGameEnded && allObjectivesCompleted)  //LEVEL COMPLETED
            {
                gameData.completed = true;
                int oldEarnedStar = level.EarnedStars;
                int gainedStars = 0;

                // Stars come from score over MaxScore: above 0.33 one, above 0.66 two, from 0.99
                // three. Example: 700 of 1000 is 0.7, so two stars. Stored stars only ever rise,
                // and the difference is passed to the stars module to award.
                float gainedScoresPct = gameData.achievedScore / level.MaxScore;
                if (gainedScoresPct > 0.33f && gainedScoresPct <= 0.66f)
                {
                    gainedStars = 1;
                }
                else if (gainedScoresPct > 0.66f && gainedScoresPct < 0.99f)
                {
                    gainedStars = 2;
                }
                else if (gainedScoresPct >= 0.99f)
                {
                    gainedStars = 3;
                }
                if (gainedStars > oldEarnedStar)
                {
                    level.EarnedStars = gainedStars;
                    int starsToGive = gainedStars - oldEarnedStar;
                    StarsModule.STARS_LEFT_TO_GIVE = starsToGive;
                }

                ObjectiveMgr.Instance().OnLevelCompleted(level.LevelNumber);
                LevelManager.Instance().OnLevelCompleted(level);

                level.LevelState = LevelState.COMPLETE;
                // Boss levels already broke the glass in BossDefeated.
                if(level.LevelNumber % 10 != 0)
                {
                    progressGlassBreak.InitializeAndBreak(gameData.level.MainEnemyType);
                }
            }
            else
            {
                Handheld.Vibrate();
            }

        }

        player.MovementLocked = true;
        player.transform.DOMove(TransformUtils.PercentToXY(50, 55), 1);

        Sequence sequence = DOTween.Sequence();
        sequence.InsertCallback(1.1f, () =>
        {
            uIManager.GameEnded(gameData);
        });
        // Games played and survival records are updated only outside the tutorial; a beaten record
        // is saved and submitted to the leaderboard.
        if (gameMode != GameMode.TUTORIAL)
        {
            int playedGames = ++PlayerData.Instance().GamesPlayed;
            GooglePlayMgr.Instance().GamesPlayed(playedGames);
            if (gameMode == GameMode.SURVIVAL)
            {
                if (CurrentWave > survivalMaxWaves)
                {
                    survivalMaxWaves = CurrentWave;
                    PlayerData.Instance().SurivalMaxWaves = survivalMaxWaves;
                    GooglePlayMgr.Instance().LeaderboardSurvivalWaves(survivalMaxWaves);
                }
                if (enemiesKilled > survivalMaxCrystals)
                {
                    survivalMaxCrystals = enemiesKilled;
                    PlayerData.Instance().SurvivalMaxCrystals = survivalMaxCrystals;
                    GooglePlayMgr.Instance().LeaderboardSurvivalCrystals(survivalMaxCrystals);
                }
            }
        }
    }

    /// <summary>
    /// Lazy lookup of the scene's GameManager, cached after the first find; if none is active it
    /// logs a message and returns null.
    /// </summary>
    public static GameManager Instance()
    {
        if (!instance)
        {
            instance = FindObjectOfType(typeof(GameManager)) as GameManager;
            if (!instance)
                Debug.Log("There need to be at least one active GameManager on the scene");
        }
        return instance;
    }

    #region Utils

    /// <summary>
    /// Game time in milliseconds; every spawn and boss deadline uses this scale, while the warp and
    /// multikill timers count seconds.
    /// </summary>
    private float TimeNowMS()
    {
        return Time.time * 1000;
    }
    #endregion
}
