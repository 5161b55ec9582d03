/*
 * Builds one level's gameplay parameters from its number and keeps its progress in PlayerPrefs.
 * The constructor works in a fixed order. It takes a base enemy count from the last digit, then
 * the enemy-type pattern from an 80-level cycle, then a cut when red or purple dominates. Next
 * come the objectives, which capture the reduced count, and last the maximum score from pattern
 * length, variety and special types. State and stars are stored under keys made of a prefix plus
 * the level number. LoadData and the LevelState setter push the stored star count to the level's
 * button.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level
{
    /// <summary>
    /// PlayerPrefs keys are these prefixes with the level number appended, e.g. "LEVEL_STATE_13",
    /// so each level has its own slots.
    /// </summary>
    private static readonly string LEVEL_STATE_KEY = "LEVEL_STATE_";
    private static readonly string LEVEL_ACHIEVED_SCORE_KEY = "LEVEL_ACHIEVED_SCORE_";
    private static readonly string LEVEL_STARS_EARNED_KEY = "LEVEL_STARS_EARNED_";
    /// <summary>
    /// Filled by GenerateObjectives during construction, so the kill-count objective is always the
    /// first entry; AddObjective can append more afterwards.
    /// </summary>
    private List<Objective> objectives = new List<Objective>();
    private int levelNumber;
    /// <summary>
    /// Cached copy of the persisted state; LoadData fills it from PlayerPrefs, and the LevelState
    /// setter writes both the field and PlayerPrefs.
    /// </summary>
    private LevelState levelState;
    private float maxScore;
    private EnemyType mainEnemyType;
    /// <summary>
    /// Set once by GenerateEnemyTypes; every later step of the constructor reads it, so it must be
    /// generated before them.
    /// </summary>
    private EnemyType[] enemyTypes;
    private int requiredEnemyCount;
    private LevelButton button;
    /// <summary>
    /// Small bonus added to the enemy count, chosen by an index the constructor derives from the
    /// level number.
    /// </summary>
    private static readonly int[] randomCounts = new int[] { 0, 1, 2, 3 };

    public Level(int levelNumber, EnemyType mainEnemyType, LevelButton button)
    {
        this.levelNumber = levelNumber;
        this.button = button;
        this.mainEnemyType = mainEnemyType;
        // Ranges 0..9 for non-negative level numbers, and the switch below has a case for each of
        // those values.
        int lastDigit = this.levelNumber % 10;

        // The base count grows with the last digit, so the digit-0 level of each decade is the
        // largest; e.g. level 13 starts at 91.
        switch (lastDigit)
        {
            case 1: this.requiredEnemyCount = 81; break;
            case 2: this.requiredEnemyCount = 86; break;
            case 3: this.requiredEnemyCount = 91; break;
            case 4: this.requiredEnemyCount = 95; break;
            case 5: this.requiredEnemyCount = 100; break;
            case 6: this.requiredEnemyCount = 108; break;
            case 7: this.requiredEnemyCount = 113; break;
            case 8: this.requiredEnemyCount = 120; break;
            case 9: this.requiredEnemyCount = 135; break;
            case 0: this.requiredEnemyCount = 147; break;
        }
        // The index is the truncated half of lastDigit + levelNumber, modulo 4, so it stays within
        // the four entries for non-negative levels. Level 13 gives (3+13)/2 = 8 and 8 % 4 = 0,
        // adding 0; level 14 gives 9 % 4 = 1, adding 1.
        this.requiredEnemyCount += randomCounts[(int)((lastDigit + this.levelNumber) / 2f) % 4];
        // Adds one per started decade: level 10 adds ceil(1.0) = 1, level 13 adds ceil(1.3) = 2,
        // so level 13 reaches 93 here.
        this.requiredEnemyCount += (int)Mathf.Ceil(this.levelNumber / 10f);
        // Levels past 80 reuse the 80-level pattern cycle and get a flat extra 13 enemies on top.
        if (levelNumber > 80)
            requiredEnemyCount += 13;


        // Must run before the red/purple tally below and before GenerateObjectives, since both
        // read enemyTypes.
        GenerateEnemyTypes();

        // Counts repeats within the pattern. One red among other colours does not make red
        // dominant, but two do, e.g. cycle 35: RED, NATURE_GREEN, RED.
        int redCount = 0, purpleCount = 0;
        for (int n = 0; n < this.EnemyTypes.Length; n++)
        {
            if (this.EnemyTypes[n] == EnemyType.RED)
                redCount++;

            else if (this.EnemyTypes[n] == EnemyType.PURPLE)
                purpleCount++;
        }
        bool redDominant = false, purpleDominant = false;
        if (this.MainEnemyType == EnemyType.RED || redCount > 1)
            redDominant = true;

        if (this.MainEnemyType == EnemyType.PURPLE || purpleCount > 1)
            purpleDominant = true;

        // The 25% cut truncates toward zero, so 93 becomes 69. It runs before GenerateObjectives
        // so that the kill objective and the max score both use the reduced count.
        if (redDominant || purpleDominant)
            this.requiredEnemyCount = (int)(this.requiredEnemyCount * .75f);

        // Reads the final requiredEnemyCount, so any change to the count must be made above this
        // call.
        GenerateObjectives();

        // basic scoring
        if (this.enemyTypes.Length == 2 || this.enemyTypes.Length == 1)
            this.maxScore = this.requiredEnemyCount * 2.2f;
        else if (this.enemyTypes.Length == 3)
            this.maxScore = this.requiredEnemyCount * 2.4f;
        else if (this.enemyTypes.Length == 4)
            this.maxScore = this.requiredEnemyCount * 2.9f;
        else if (this.enemyTypes.Length > 4)
            this.maxScore = this.requiredEnemyCount * 3.5f;

        // if it has 3 unique, add a little
        int uniqueCount = UniqueTypesCount();
        // Only exactly three distinct types earn this bonus; two or four distinct types do not.
        if (uniqueCount == 3)
            this.maxScore *= 1.1f;

        // if it has a red or purple enemy, add more
        bool hasRed = HasType(EnemyType.RED), hasPurple = HasType(EnemyType.PURPLE);
        if (hasRed || hasPurple)
        {
            // A two-entry pattern only reaches this point for levels up to 80, because
            // GenerateEnemyTypes expands patterns past level 80 to at least three entries.
            if (this.enemyTypes.Length == 2)
                this.maxScore *= 2;
            else
                this.maxScore *= 1.5f;

            // Having both stacks another 10%, e.g. cycle 48 (NATURE_GREEN, PURPLE, RED) gets × 1.5
            // × 1.1.
            if (hasRed && hasPurple)
                this.maxScore *= 1.1f;
        }

        // Worked example, level 13 whose main type is neither red nor purple: 93 enemies and 4
        // entries give 93 × 2.9 = 269.7. Three unique types raise it to 296.67, there is no
        // red/purple factor, and last digit 3 gives × 0.85 ≈ 252.17.
        if (lastDigit == 3 || lastDigit == 2 || lastDigit == 1)
            this.maxScore *= .85f;

        // Levels ending in 0 are also the ones that get a boss objective, and they receive the
        // largest multiplier.
        if (lastDigit == 0)
            this.maxScore *= 1.7f;
    }

    public LevelButton Button
    {
        get { return this.button; }
    }

    public int LevelNumber
    {
        get { return this.levelNumber; }
    }

    public LevelState LevelState
    {
        get { return this.levelState; }
        // Assigning persists the enum's integer value to PlayerPrefs at once and then refreshes
        // the button.
        set {
            this.levelState = value;
            PlayerPrefs.SetInt(LEVEL_STATE_KEY + this.levelNumber, (int)this.levelState);
            ReloadUI();
        }
    }

    public float MaxScore
    {
        get { return this.maxScore; }
    }

    public EnemyType MainEnemyType
    {
        get { return this.mainEnemyType; }
    }

    public EnemyType[] EnemyTypes
    {
        get { return this.enemyTypes; }
    }

    public int RequiredEnemyCount
    {
        get { return this.requiredEnemyCount; }
    }

    /// <summary>
    /// Read and written straight through PlayerPrefs with no cached field, and a level never saved
    /// reports 0. Setting it does not touch the button; the button only updates on the next
    /// LoadData or LevelState assignment.
    /// </summary>
    public int EarnedStars
    {
        get { return PlayerPrefs.GetInt(LEVEL_STARS_EARNED_KEY + this.levelNumber, 0); }
        set { PlayerPrefs.SetInt(LEVEL_STARS_EARNED_KEY + this.levelNumber, value); }
    }

    public List<Objective> Objectives
    {
        get { return this.objectives; }
    }

    /// <summary>
    /// Assigns the field rather than the property, so loading does not write the value back to
    /// PlayerPrefs. A level never saved loads as the LevelState whose value is 0.
    /// </summary>
    public void LoadData()
    {
        this.levelState = (LevelState)PlayerPrefs.GetInt(LEVEL_STATE_KEY + this.levelNumber, 0);
        ReloadUI();
    }

    /// <summary>
    /// Shows the stored star count on the button; it reads EarnedStars, not the level state.
    /// </summary>
    private void ReloadUI()
    {
        this.button.SetActiveMarks(this.EarnedStars);
    }

    public void AddObjective(Objective objective)
    {
        this.objectives.Add(objective);
    }

    /// <summary>
    /// The kill objective targets the main enemy type, not the pattern. A boss is added when the
    /// cycle position is a multiple of 10. Since 80 is itself a multiple of 10, this is exactly
    /// every level ending in 0, e.g. 90 → cycle 10 → BLUE and 80 → cycle 0 → SILVER.
    /// </summary>
    private void GenerateObjectives()
    {
        AddObjective(new ObjectiveKillCount(this.mainEnemyType, this.requiredEnemyCount));

        int cycleLevel = this.levelNumber % 80;

        if (cycleLevel == 10)
            AddObjective(new ObjectiveKillBoss(EnemyType.BLUE));
        else if (cycleLevel == 20)
            AddObjective(new ObjectiveKillBoss(EnemyType.GREEN));
        else if (cycleLevel == 30)
            AddObjective(new ObjectiveKillBoss(EnemyType.ORANGE));
        else if (cycleLevel == 40)
            AddObjective(new ObjectiveKillBoss(EnemyType.RED));
        else if (cycleLevel == 50)
            AddObjective(new ObjectiveKillBoss(EnemyType.NATURE_GREEN));
        else if (cycleLevel == 60)
            AddObjective(new ObjectiveKillBoss(EnemyType.PURPLE));
        else if (cycleLevel == 70)
            AddObjective(new ObjectiveKillBoss(EnemyType.YELLOW));
        else if (cycleLevel == 0)
            AddObjective(new ObjectiveKillBoss(EnemyType.SILVER));
    }

    /// <summary>
    /// Picks the pattern from a table indexed by levelNumber % 80. The table covers every position
    /// 0..79, so each non-negative level gets an array of 2 to 5 entries, with order and repeats
    /// kept as listed.
    /// </summary>
    private void GenerateEnemyTypes()
    {
        int cycleLevel = this.levelNumber % 80;

        if (cycleLevel == 1) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.GREEN };
        else if (cycleLevel == 2) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.BLUE, EnemyType.GREEN };
        else if (cycleLevel == 3) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.GREEN, EnemyType.BLUE, EnemyType.GREEN };
        else if (cycleLevel == 4) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.BLUE, EnemyType.GREEN };
        else if (cycleLevel == 5) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.GREEN, EnemyType.BLUE };
        else if (cycleLevel == 6) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.GREEN, EnemyType.GREEN, EnemyType.BLUE };
        else if (cycleLevel == 7) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.GREEN, EnemyType.BLUE, EnemyType.GREEN };
        else if (cycleLevel == 8) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.BLUE, EnemyType.BLUE, EnemyType.GREEN };
        else if (cycleLevel == 9) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.BLUE, EnemyType.GREEN };
        else if (cycleLevel == 10) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.BLUE, EnemyType.GREEN, EnemyType.GREEN };
        else if (cycleLevel == 11) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.ORANGE };
        else if (cycleLevel == 12) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.GREEN, EnemyType.ORANGE };
        else if (cycleLevel == 13) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.ORANGE, EnemyType.GREEN, EnemyType.BLUE };
        else if (cycleLevel == 14) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.GREEN, EnemyType.ORANGE };
        else if (cycleLevel == 15) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.ORANGE, EnemyType.BLUE };
        else if (cycleLevel == 16) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.GREEN, EnemyType.ORANGE };
        else if (cycleLevel == 17) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.ORANGE, EnemyType.GREEN, EnemyType.ORANGE };
        else if (cycleLevel == 18) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.GREEN, EnemyType.BLUE };
        else if (cycleLevel == 19) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.ORANGE, EnemyType.BLUE };
        else if (cycleLevel == 20) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.GREEN, EnemyType.ORANGE };
        else if (cycleLevel == 21) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.ORANGE, EnemyType.RED };
        else if (cycleLevel == 22) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.RED, EnemyType.ORANGE };
        else if (cycleLevel == 23) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.BLUE, EnemyType.GREEN, EnemyType.ORANGE };
        else if (cycleLevel == 24) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.GREEN, EnemyType.RED };
        else if (cycleLevel == 25) this.enemyTypes = new EnemyType[] { EnemyType.RED, EnemyType.GREEN, EnemyType.ORANGE };
        else if (cycleLevel == 26) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.ORANGE, EnemyType.RED };
        else if (cycleLevel == 27) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.RED, EnemyType.ORANGE, EnemyType.GREEN };
        else if (cycleLevel == 28) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.GREEN, EnemyType.ORANGE };
        else if (cycleLevel == 29) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.ORANGE, EnemyType.BLUE };
        else if (cycleLevel == 30) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.RED, EnemyType.GREEN };
        else if (cycleLevel == 31) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.RED, EnemyType.GREEN };
        else if (cycleLevel == 32) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.BLUE, EnemyType.RED };
        else if (cycleLevel == 33) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.RED, EnemyType.NATURE_GREEN, EnemyType.BLUE };
        else if (cycleLevel == 34) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.NATURE_GREEN, EnemyType.RED };
        else if (cycleLevel == 35) this.enemyTypes = new EnemyType[] { EnemyType.RED, EnemyType.NATURE_GREEN, EnemyType.RED };
        else if (cycleLevel == 36) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.GREEN, EnemyType.RED };
        else if (cycleLevel == 37) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.NATURE_GREEN, EnemyType.RED, EnemyType.ORANGE };
        else if (cycleLevel == 38) this.enemyTypes = new EnemyType[] { EnemyType.RED, EnemyType.NATURE_GREEN, EnemyType.RED };
        else if (cycleLevel == 39) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.RED, EnemyType.NATURE_GREEN };
        else if (cycleLevel == 40) this.enemyTypes = new EnemyType[] { EnemyType.NATURE_GREEN, EnemyType.RED, EnemyType.BLUE, EnemyType.ORANGE };
        else if (cycleLevel == 41) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.NATURE_GREEN, EnemyType.GREEN };
        else if (cycleLevel == 42) this.enemyTypes = new EnemyType[] { EnemyType.RED, EnemyType.NATURE_GREEN, EnemyType.RED };
        else if (cycleLevel == 43) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.PURPLE, EnemyType.NATURE_GREEN, EnemyType.RED };
        else if (cycleLevel == 44) this.enemyTypes = new EnemyType[] { EnemyType.NATURE_GREEN, EnemyType.PURPLE, EnemyType.NATURE_GREEN };
        else if (cycleLevel == 45) this.enemyTypes = new EnemyType[] { EnemyType.NATURE_GREEN, EnemyType.BLUE, EnemyType.ORANGE };
        else if (cycleLevel == 46) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.ORANGE, EnemyType.NATURE_GREEN };
        else if (cycleLevel == 47) this.enemyTypes = new EnemyType[] { EnemyType.PURPLE, EnemyType.BLUE, EnemyType.GREEN, EnemyType.NATURE_GREEN };
        else if (cycleLevel == 48) this.enemyTypes = new EnemyType[] { EnemyType.NATURE_GREEN, EnemyType.PURPLE, EnemyType.RED };
        else if (cycleLevel == 49) this.enemyTypes = new EnemyType[] { EnemyType.RED, EnemyType.NATURE_GREEN, EnemyType.GREEN };
        else if (cycleLevel == 50) this.enemyTypes = new EnemyType[] { EnemyType.NATURE_GREEN, EnemyType.RED, EnemyType.PURPLE, EnemyType.ORANGE };
        else if (cycleLevel == 51) this.enemyTypes = new EnemyType[] { EnemyType.PURPLE, EnemyType.YELLOW };
        else if (cycleLevel == 52) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.PURPLE, EnemyType.GREEN };
        else if (cycleLevel == 53) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.PURPLE, EnemyType.ORANGE };
        else if (cycleLevel == 54) this.enemyTypes = new EnemyType[] { EnemyType.RED, EnemyType.YELLOW, EnemyType.PURPLE };
        else if (cycleLevel == 55) this.enemyTypes = new EnemyType[] { EnemyType.PURPLE, EnemyType.NATURE_GREEN, EnemyType.BLUE };
        else if (cycleLevel == 56) this.enemyTypes = new EnemyType[] { EnemyType.YELLOW, EnemyType.NATURE_GREEN, EnemyType.PURPLE };
        else if (cycleLevel == 57) this.enemyTypes = new EnemyType[] { EnemyType.RED, EnemyType.BLUE, EnemyType.PURPLE };
        else if (cycleLevel == 58) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.PURPLE, EnemyType.YELLOW };
        else if (cycleLevel == 59) this.enemyTypes = new EnemyType[] { EnemyType.PURPLE, EnemyType.ORANGE, EnemyType.NATURE_GREEN, EnemyType.PURPLE };
        else if (cycleLevel == 60) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.PURPLE, EnemyType.GREEN };
        else if (cycleLevel == 61) this.enemyTypes = new EnemyType[] { EnemyType.YELLOW, EnemyType.GREEN };
        else if (cycleLevel == 62) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.YELLOW };
        else if (cycleLevel == 63) this.enemyTypes = new EnemyType[] { EnemyType.YELLOW, EnemyType.RED, EnemyType.YELLOW };
        else if (cycleLevel == 64) this.enemyTypes = new EnemyType[] { EnemyType.PURPLE, EnemyType.YELLOW, EnemyType.ORANGE };
        else if (cycleLevel == 65) this.enemyTypes = new EnemyType[] { EnemyType.NATURE_GREEN, EnemyType.YELLOW, EnemyType.GREEN };
        else if (cycleLevel == 66) this.enemyTypes = new EnemyType[] { EnemyType.YELLOW, EnemyType.BLUE, EnemyType.BLUE, EnemyType.YELLOW };
        else if (cycleLevel == 67) this.enemyTypes = new EnemyType[] { EnemyType.YELLOW, EnemyType.RED, EnemyType.YELLOW, EnemyType.RED };
        else if (cycleLevel == 68) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.YELLOW, EnemyType.NATURE_GREEN };
        else if (cycleLevel == 69) this.enemyTypes = new EnemyType[] { EnemyType.YELLOW, EnemyType.NATURE_GREEN, EnemyType.RED };
        else if (cycleLevel == 70) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.YELLOW, EnemyType.YELLOW, EnemyType.RED };
        else if (cycleLevel == 71) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.SILVER, EnemyType.BLUE };
        else if (cycleLevel == 72) this.enemyTypes = new EnemyType[] { EnemyType.GREEN, EnemyType.SILVER, EnemyType.GREEN };
        else if (cycleLevel == 73) this.enemyTypes = new EnemyType[] { EnemyType.ORANGE, EnemyType.SILVER, EnemyType.ORANGE };
        else if (cycleLevel == 74) this.enemyTypes = new EnemyType[] { EnemyType.RED, EnemyType.SILVER, EnemyType.RED };
        else if (cycleLevel == 75) this.enemyTypes = new EnemyType[] { EnemyType.NATURE_GREEN, EnemyType.SILVER, EnemyType.NATURE_GREEN };
        else if (cycleLevel == 76) this.enemyTypes = new EnemyType[] { EnemyType.PURPLE, EnemyType.SILVER, EnemyType.PURPLE };
        else if (cycleLevel == 77) this.enemyTypes = new EnemyType[] { EnemyType.YELLOW, EnemyType.SILVER, EnemyType.YELLOW };
        else if (cycleLevel == 78) this.enemyTypes = new EnemyType[] { EnemyType.BLUE, EnemyType.SILVER, EnemyType.YELLOW };
        else if (cycleLevel == 79) this.enemyTypes = new EnemyType[] { EnemyType.RED, EnemyType.PURPLE, EnemyType.SILVER, EnemyType.GREEN, EnemyType.BLUE };
        else if (cycleLevel == 0) this.enemyTypes = new EnemyType[] { EnemyType.SILVER, EnemyType.SILVER, EnemyType.SILVER };

        // enemy pattern changes for levels beyond 80
        if (this.levelNumber > 80)
        {
            // Past level 80 each pattern gains one entry; a pair becomes a, b, a, so level 81
            // turns BLUE, GREEN into BLUE, GREEN, BLUE.
            if (this.enemyTypes.Length == 2)
                this.enemyTypes = new EnemyType[] { this.enemyTypes[0], this.enemyTypes[1], this.enemyTypes[0] };
            else if (this.enemyTypes.Length > 2)
            {
                // Longer patterns repeat one entry in place at index mid. Lengths 3 and 5 use the
                // middle index (1 and 2), while a length divisible by 4 moves one step left. For
                // example, level 93 turns GREEN, ORANGE, GREEN, BLUE into GREEN, ORANGE, ORANGE,
                // GREEN, BLUE.
                int mid = this.enemyTypes.Length / 2;
                if (this.enemyTypes.Length % 2 == 0 && this.enemyTypes.Length % 4 == 0)
                    mid--;
                List<EnemyType> newPattern = new List<EnemyType>();
                for (int n = 0; n < this.enemyTypes.Length; n++)
                {
                    newPattern.Add(this.enemyTypes[n]);
                    if (n == mid)
                    {
                        newPattern.Add(this.enemyTypes[n]);
                    }
                }
                this.enemyTypes = newPattern.ToArray();
            }
        }
    }

    /// <summary>
    /// Counts distinct types by tallying into a dictionary pre-seeded with the enum values 0
    /// through 7. A type with any other underlying value makes the indexer throw
    /// KeyNotFoundException. Unlike HasType it needs enemyTypes to be set. E.g. RED, NATURE_GREEN,
    /// RED gives 2.
    /// </summary>
    public int UniqueTypesCount()
    {
        Dictionary <EnemyType, int> unique = new Dictionary<EnemyType, int>();
        for (int n = 0; n < 8; n++)
        {
            unique.Add((EnemyType)n, 0);
        }

        for (int n = 0; n < this.enemyTypes.Length; n++)
        {
            EnemyType type = this.enemyTypes[n];
            unique[type]++;
        }

        int uniqueTypes = 0;
        foreach (KeyValuePair<EnemyType, int> kvp in unique)
        {
            if (kvp.Value > 0)
                uniqueTypes++;
        }

        return uniqueTypes;
    }

    /// <summary>
    /// Linear scan that stops at the first match, and returns false when no pattern has been
    /// generated yet.
    /// </summary>
    public bool HasType(EnemyType type)
    {
        if (this.enemyTypes == null)
            return false;

        for (int n = 0; n < this.enemyTypes.Length; n++)
        {
            if (this.enemyTypes[n] == type)
            {
                return true;
            }
        }

        return false;
    }
}
