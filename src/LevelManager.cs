using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the campaign's unlocked levels and their buttons, and unlocks the next level when the
/// newest one is won.
/// </summary>
public class LevelManager : MonoBehaviour
{
    private const string LEVELS_UNLOCKED_KEY = "LEVELS_UNLOCKED";

    public LevelSelection levelSelection;
    public UIManager uIManager;
    public ThemeLibrary themeLibrary;

    private List<Level> levels = new List<Level>();

    private static LevelManager instance;

    /// <summary>
    /// The newest playable level, completed levels + 1. Read from PlayerPrefs on every access, so
    /// it holds before Awake.
    /// </summary>
    public int LEVELS_UNLOCKED
    {
        get { return PlayerPrefs.GetInt(LEVELS_UNLOCKED_KEY, 1); }
        private set { PlayerPrefs.SetInt(LEVELS_UNLOCKED_KEY, value); }
    }

    void Awake()
    {
        // Buttons are numbered in the order they are added, so levels go in from 1 upward.
        int levelsUnlocked = LEVELS_UNLOCKED;
        for (int n = 1; n <= levelsUnlocked; n++)
        {
            AddLevel(n);
        }
    }

    private void AddLevel(int levelNumber)
    {
        EnemyType type = Enemy.GetTypeByLevelNumber(levelNumber);
        LevelButton button = levelSelection.AddButton(levelNumber, type);
        Level level = new Level(levelNumber, type, button);
        level.LoadData();
        levels.Add(level);
    }

    public void OnLevelButtonClicked(LevelButton levelButton)
    {
        for (int i = 0; i < levels.Count; i++)
        {
            if (levels[i].Button == levelButton)
            {
                uIManager.LevelClicked(levels[i]);
                return;
            }
        }
    }

    /// <summary>
    /// Only a win of the newest level unlocks, reports and announces; a replay does nothing here.
    /// </summary>
    public void OnLevelCompleted(Level level)
    {
        if (level.LevelNumber != LEVELS_UNLOCKED)
        {
            return;
        }

        int newLevel = level.LevelNumber + 1;
        LEVELS_UNLOCKED = newLevel;
        AddLevel(newLevel);

        GooglePlayMgr.Instance().LevelCompleted(level.LevelNumber);
        GooglePlayMgr.Instance().LeaderBoardCampaignLevels(level.LevelNumber);

        ObjectiveCompleteDialog objectiveCompleteDialog = ObjectiveMgr.Instance().objectiveCompleteDialog;
        // Survival needs ten completed levels.
        if (newLevel == 11)
        {
            objectiveCompleteDialog.ScheduleSurvivalUnlocked();
        }

        EnemyType newType = Enemy.GetTypeByLevelNumber(newLevel);
        if (newType != Enemy.GetTypeByLevelNumber(level.LevelNumber))
        {
            objectiveCompleteDialog.ScheduleChapterUnlocked(newType);
        }

        CampaignTier newTier = themeLibrary.FindTierByLevel(newLevel);
        if (newTier != themeLibrary.FindTierByLevel(level.LevelNumber))
        {
            objectiveCompleteDialog.ScheduleTierUnlocked(newTier);
        }

        // Every tenth level won opens the level chest.
        if (level.LevelNumber % 10 == 0)
        {
            LevelsModule.Instance().Available = true;
            LevelsModule.Instance().UpdateUI();
        }
    }

    public static LevelManager Instance()
    {
        if (!instance)
        {
            instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;
            if (!instance)
                Debug.Log("There need to be at least one active LevelManager on the scene");
        }
        return instance;
    }
}
