/*
 * Manages two sets of objectives: per-level ones handed in through ReloadObjectives, and a daily
 * challenge of four randomly generated objectives. Kills, power kills, combos, boss kills and
 * level finishes advance matching entries in both lists, and a challenge entry that reaches its
 * target is scheduled on the completion dialog. The challenge list is kept in a binary file under
 * the persistent data path and reloaded at start. The last finish time, kept in PlayerPrefs,
 * decides whether a new challenge may be generated. Once every challenge objective is done,
 * CheckChallengeAndReward clears that state and grants gifts.
 */
using Assets.SimpleAndroidNotifications;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class ObjectiveMgr : MonoBehaviour
{
  private static readonly string DAILY_CHALLENGE_ACTIVE_KEY = "DAILY_CHALLENGE_ACTIVE";
  private static readonly string DAILY_CHALLENGE_PREVIOUS_FINISH = "DAILY_CHALLENGE_PREVIOUS_FINISH";
  /// <summary>
  /// The file name carries its own leading slash because it is appended directly to
  /// Application.persistentDataPath.
  /// </summary>
  private static readonly string DAILY_CHALLENGE_DATA_FILE = "/challengesData.data";
  /// <summary>
  /// This list is shuffled in place on each generation, and its first four entries pick the day's
  /// objective kinds, so one of the five kinds is left out.
  /// </summary>
  private readonly List<Type> OBJECTIVE_TYPES = new List<Type>()
  {
    typeof (ObjectiveKillCount),
    typeof (ObjectiveKillCountWithPower),
    typeof (ObjectiveKillBoss),
    typeof (ObjectiveComboCount),
    typeof (ObjectiveCompleteLevel)
  };
  /// <summary>
  /// The list is replaced on load and cleared on reward, but generation only appends to it, so it
  /// must be empty before GenerateNewDailyChallenge runs.
  /// </summary>
  private List<Objective> challengeObjectives = new List<Objective>();
  public ChallengeDialog challengeDialog;
  public ThemeLibrary themeLibrary;
  public ObjectiveCompleteDialog objectiveCompleteDialog;
  public GlobalAssets assets;
  /// <summary>
  /// Holds the current level's objectives. The same events advance them as the challenge
  /// objectives, but no completion dialog is scheduled for them.
  /// </summary>
  private List<Objective> levelObjectives = new List<Objective>();
  /// <summary>
  /// Game time in milliseconds (Time.time × 1000) before which Update skips its check.
  /// </summary>
  private float nextChallengeCheck;
  private static ObjectiveMgr instance;

  private void Start()
  {
    this.CheckDailyChallenge();
    // When the notification manager returns a callback, free crystals are computed, added to the
    // score and announced on the completion dialog.
    NotificationCallback notificationCallback = NotificationManager.GetNotificationCallback();
    if (notificationCallback != null)
    {
      int freeCrystals = this.CalculateFreeCrystals();
      PlayerData.Instance().AddScores((ulong) freeCrystals);
      this.ShowFreeCrystalsObjective(freeCrystals);
    }
    // Counts the whole seconds until the next local midnight. At 23:00:00 this is 3600, so the
    // notice below fires after 3630 seconds, just after the day changes.
    int secondsToMidnight = (int) DateTime.Today.AddDays(1.0).Subtract(DateTime.Now).TotalSeconds;
    NotificationManager.Send(new TimeSpan(0, 0, secondsToMidnight + 30), "New Daily Challenge!", "Get into Lumos and win some gifts!", Color.white, NotificationIcon.Gift, true);
    TimeSpan delay = new TimeSpan(18, 0, 0);
    // One roll picks one of three reminder texts, each about a third of the time, and each is sent
    // 18 hours ahead.
    float reminderRoll = UnityEngine.Random.value;
    if (reminderRoll < 0.33f)
      NotificationManager.Send(delay, "We miss you... Come back to Lumos", "Take your free crystals!", Color.white, NotificationIcon.LumosLogo, true);
    else if (reminderRoll >= 0.33f && reminderRoll < 0.66f)
      NotificationManager.Send(delay, "Free crystals!", "Get back to Lumos and claim your free crystals now!", Color.white, NotificationIcon.Multikill, true);
    else
      NotificationManager.Send(delay, "Claim Free Crystals!", "Journey awaits! Get back to Lumos and buy new stuff!", Color.white, NotificationIcon.LumosCurrency, true);
  }

  private void Update()
  {
    // Limits the check to one run every 10 seconds and skips it while a challenge is available.
    // Time.time is in seconds, so it is scaled to milliseconds to match nextChallengeCheck.
    if (Time.time * 1000.0 <= this.nextChallengeCheck || this.challengeDialog.ChallengeAvailable)
      return;
    // At 5 s of game time the next check is set to 15000 ms, so the next run comes at 15 s at the
    // earliest.
    this.nextChallengeCheck = Time.time * 1000f + 10000f;
    // Compares the whole date. The default string is read as seconds since 1970, not as a date.
    if (DateTime.Now.Date == ObjectiveMgr.ConvertUnixTimeStamp(PlayerPrefs.GetString(ObjectiveMgr.DAILY_CHALLENGE_PREVIOUS_FINISH, "20140112180244")).Date)
      return;
    // This is reached only when the stored finish falls on another day, so a saved challenge may
    // be loaded or a new one made.
    this.CheckDailyChallenge();
  }

  public void ShowChallengeDialog()
  {
    // Refreshes every challenge row before showing the dialog, since progress may have changed
    // during play.
    for (int index = 0; index < this.challengeObjectives.Count; ++index)
      this.challengeObjectives[index].UpdateUI();
    this.challengeDialog.Show();
  }

  public void CheckDailyChallenge()
  {
    // A saved file means a challenge that has not yet been rewarded, and it takes priority over
    // the date check.
    if (this.LoadChallengeFromFile())
    {
      for (int index = 0; index < this.challengeObjectives.Count; ++index)
      {
        Objective challengeObjective = this.challengeObjectives[index];
        // The UI link is not serialized, so loaded objectives come back without one and are bound
        // to dialog slots by position. The dialog needs at least as many slots as there are saved
        // objectives.
        challengeObjective.ObjectiveUI = this.challengeDialog.objectiveUIs[index];
        this.FillObjectiveUI(challengeObjective);
      }
      this.challengeDialog.SetChallengeAvailable(true);
    }
    else
    {
      // This default cannot be read as a time, so a player who never finished gets a new
      // challenge.
      if (DateTime.Now.Date != ObjectiveMgr.ConvertUnixTimeStamp(PlayerPrefs.GetString(ObjectiveMgr.DAILY_CHALLENGE_PREVIOUS_FINISH, "19700000000000")).Date)
      {
        this.GenerateNewDailyChallenge();
        this.challengeDialog.SetChallengeAvailable(true);
      }
      else
        this.challengeDialog.SetChallengeAvailable(false);
    }
  }

  private void GenerateNewDailyChallenge()
  {
    // Because the shared type list is shuffled in place, each call may leave out a different kind,
    // and indexes 0 to 3 also choose the dialog slot.
    MathUtils.Shuffle<Type>(this.OBJECTIVE_TYPES);
    int levelsUnlocked = LevelManager.Instance().LEVELS_UNLOCKED;
    // Four objectives are made, so challengeDialog.objectiveUIs must hold at least four entries.
    for (int index = 0; index < 4; ++index)
    {
      Type objectiveType = this.OBJECTIVE_TYPES[index];
      // Integer Random.Range excludes its upper bound. Kill targets are 20 to 29 plus three per
      // unlocked level, so 10 levels gives 50 to 59. Power kill targets are 15 to 24 plus two per
      // level.
      if (objectiveType == typeof (ObjectiveKillCount))
        this.challengeObjectives.Add(new ObjectiveKillCount(this.challengeDialog.objectiveUIs[index], Enemy.GetRandomUnlockedType(), UnityEngine.Random.Range(20, 30) + levelsUnlocked * 3));
      else if (objectiveType == typeof (ObjectiveKillCountWithPower))
        this.challengeObjectives.Add(new ObjectiveKillCountWithPower(this.challengeDialog.objectiveUIs[index], Enemy.GetRandomUnlockedType(), UnityEngine.Random.Range(15, 25) + levelsUnlocked * 2));
      else if (objectiveType == typeof (ObjectiveComboCount))
      {
        // Range(0, 5) picks among the first five ComboType values. Below 15 unlocked levels, a
        // THAT_WAS_CLOSE roll is redrawn once from the first four values.
        ComboType comboType = (ComboType) UnityEngine.Random.Range(0, 5);
        if (levelsUnlocked < 15 && comboType == ComboType.THAT_WAS_CLOSE)
          comboType = (ComboType) UnityEngine.Random.Range(0, 4);
        // THAT_WAS_CLOSE and TIME_WARP ask for 3 to 4 plus levels/10 + 1, and other combos ask for
        // 5 to 7 plus levels/10 + 2, with the bonus at least 1. With 25 levels that gives 6 to 7,
        // or 9 to 11.
        int requiredCombos = comboType != ComboType.THAT_WAS_CLOSE && comboType != ComboType.TIME_WARP ? UnityEngine.Random.Range(5, 8) + Mathf.Clamp(levelsUnlocked / 10 + 2, 1, 999999) : UnityEngine.Random.Range(3, 5) + Mathf.Clamp(levelsUnlocked / 10 + 1, 1, 999999);
        this.challengeObjectives.Add(new ObjectiveComboCount(this.challengeDialog.objectiveUIs[index], comboType, requiredCombos));
      }
      else if (objectiveType == typeof (ObjectiveCompleteLevel))
      {
        // Picks a level below levelsUnlocked. When more than 10 are unlocked it draws from the
        // five just below, otherwise from level 1 up. With 12 unlocked the result is 7 to 11, and
        // with 8 it is 1 to 7.
        int levelNumber = UnityEngine.Random.Range(levelsUnlocked > 10 ? levelsUnlocked - 5 : 1, levelsUnlocked);
        this.challengeObjectives.Add(new ObjectiveCompleteLevel(this.challengeDialog.objectiveUIs[index], levelNumber));
      }
      else if (objectiveType == typeof (ObjectiveKillBoss))
        this.challengeObjectives.Add(new ObjectiveKillBoss(this.challengeDialog.objectiveUIs[index]));
    }
    // Each new objective gets its image, text and progress before the dialog is marked available
    // and the list is saved.
    for (int index = 0; index < this.challengeObjectives.Count; ++index)
    {
      Objective challengeObjective = this.challengeObjectives[index];
      this.FillObjectiveUI(challengeObjective);
      challengeObjective.UpdateUI();
    }
    this.challengeDialog.SetChallengeAvailable(true);
    // Saving right away keeps the same challenge across restarts, because LoadChallengeFromFile
    // picks it up before any date check.
    this.SaveNewChallengeToFile();
    this.objectiveCompleteDialog.ScheduleNewDailyChallenge();
  }

  private void SaveNewChallengeToFile()
  {
    // A null or empty list writes nothing and leaves the active flag as it was.
    if (this.challengeObjectives == null || this.challengeObjectives.Count == 0)
      return;
    BinaryFormatter binaryFormatter = new BinaryFormatter();
    // Writes the whole list, including each objective's progress fields; the ObjectiveUI links are
    // skipped because they are non-serialized.
    FileStream fileStream = File.Open(Application.persistentDataPath + ObjectiveMgr.DAILY_CHALLENGE_DATA_FILE, FileMode.OpenOrCreate);
    binaryFormatter.Serialize(fileStream, this.challengeObjectives);
    fileStream.Close();
    PlayerPrefs.SetInt(ObjectiveMgr.DAILY_CHALLENGE_ACTIVE_KEY, 1);
  }

  public void SaveChallengeProgress()
  {
    // Also does nothing when no challenge is available, so after a reward has cleared the
    // challenge, nothing is written again.
    if (this.challengeObjectives == null || this.challengeObjectives.Count == 0 || !this.challengeDialog.ChallengeAvailable)
      return;
    BinaryFormatter binaryFormatter = new BinaryFormatter();
    FileStream fileStream = File.Open(Application.persistentDataPath + ObjectiveMgr.DAILY_CHALLENGE_DATA_FILE, FileMode.OpenOrCreate);
    binaryFormatter.Serialize(fileStream, this.challengeObjectives);
    fileStream.Close();
    PlayerPrefs.SetInt(ObjectiveMgr.DAILY_CHALLENGE_ACTIVE_KEY, 1);
  }

  public void DeleteChallengeFile()
  {
    // A missing file makes this a no-op, so it can be called after every reward or failed load.
    if (!File.Exists(Application.persistentDataPath + ObjectiveMgr.DAILY_CHALLENGE_DATA_FILE))
      return;
    File.Delete(Application.persistentDataPath + ObjectiveMgr.DAILY_CHALLENGE_DATA_FILE);
  }

  private bool LoadChallengeFromFile()
  {
    if (!File.Exists(Application.persistentDataPath + ObjectiveMgr.DAILY_CHALLENGE_DATA_FILE))
      return false;
    try
    {
      BinaryFormatter binaryFormatter = new BinaryFormatter();
      // The binder refuses any type outside the objective classes and their enums, and that error
      // reaches the catch below like any other read failure.
      binaryFormatter.Binder = new ChallengeDataBinder();
      using (FileStream fileStream = File.Open(Application.persistentDataPath + ObjectiveMgr.DAILY_CHALLENGE_DATA_FILE, FileMode.Open))
      {
        List<Objective> objectiveList = (List<Objective>) binaryFormatter.Deserialize(fileStream);
        // The list is cleared only after deserialization has succeeded, so a failed load leaves
        // the current objectives as they were.
        this.challengeObjectives.Clear();
        this.challengeObjectives.AddRange(objectiveList);
      }
    }
    catch (Exception ex)
    {
      // On any failure, such as an unreadable file, a refused type or a failed cast, the file is
      // deleted and false returned. CheckDailyChallenge then falls back to the date rule and may
      // generate a new challenge.
      this.DeleteChallengeFile();
      return false;
    }
    return true;
  }

  public static DateTime ConvertUnixTimeStamp(string unixTimeStamp)
  {
    try
    {
      // Adds the parsed seconds to the Unix epoch with no time zone applied, so "86400" gives one
      // day after the epoch.
      DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0);
      dateTime = dateTime.AddSeconds(Convert.ToDouble(unixTimeStamp));
      return dateTime;
    }
    catch (Exception ex)
    {
      // Input that cannot be parsed or is out of range gives MaxValue, whose Date never equals
      // today, so callers treat it as not finished today.
      return DateTime.MaxValue;
    }
  }

  public bool CheckChallengeCompletion()
  {
    // An unavailable challenge never counts as complete, which stops a second reward after
    // CheckChallengeAndReward has marked it unavailable.
    if (!this.challengeDialog.ChallengeAvailable)
      return false;
    for (int index = 0; index < this.challengeObjectives.Count; ++index)
    {
      if (!this.challengeObjectives[index].IsCompleted())
        return false;
    }
    // Reached when every objective is done; an empty list also reaches this point.
    return true;
  }

  public void CheckChallengeAndReward()
  {
    if (!this.CheckChallengeCompletion())
      return;
    // Saved as local seconds, since ConvertUnixTimeStamp builds the date without a time zone and it
    // is compared with local DateTime.Now.
    PlayerPrefs.SetString(ObjectiveMgr.DAILY_CHALLENGE_PREVIOUS_FINISH, DateTime.Now.Subtract(new DateTime(1970, 1, 1)).TotalSeconds.ToString());
    // The flag, file, availability and list are all cleared before gifts are granted, so any
    // repeat call stops at CheckChallengeCompletion.
    PlayerPrefs.SetInt(ObjectiveMgr.DAILY_CHALLENGE_ACTIVE_KEY, 0);
    this.DeleteChallengeFile();
    this.challengeDialog.SetChallengeAvailable(false);
    this.challengeObjectives.Clear();
    GiftDialog giftDialog = DialogMgr.Instance().CreateGiftDialog();
    // Gifts are credited to PlayerData first, and the shuffle afterwards only changes the order
    // they are shown in.
    List<Gift> giftList = this.GenerateGifts();
    for (int index = 0; index < giftList.Count; ++index)
    {
      Gift gift = giftList[index];
      // Any other gift type is shown but credits nothing.
      switch (gift.giftType)
      {
        case GiftType.CRYSTALS:
          PlayerData.Instance().AddScores((ulong) gift.count);
          continue;
        case GiftType.COLOR_POWER:
          PlayerData.Instance().AddFreeScoreColorPower(gift.enemyType, gift.count);
          continue;
        case GiftType.RAINBOW_BLASTS:
          PlayerData.Instance().AddRainbowBlasts(gift.count);
          continue;
        case GiftType.TIME_WARPS:
          PlayerData.Instance().AddTimeWarps(gift.count);
          continue;
        default:
          continue;
      }
    }
    MathUtils.Shuffle<Gift>(giftList);
    giftDialog.SetGiftsAndShow("challenge complete!", "here's your reward", giftList);
    PlayerData playerData = PlayerData.Instance();
    // Counts this reward as one more opened gift, then stores the total and passes it to
    // GooglePlayMgr.
    int giftsOpened = playerData.GiftsOpened + 1;
    playerData.GiftsOpened = giftsOpened;
    GooglePlayMgr.Instance().GiftsOpened(giftsOpened);
  }

  private List<Gift> GenerateGifts()
  {
    List<Gift> giftList = new List<Gift>();
    int levelsUnlocked = LevelManager.Instance().LEVELS_UNLOCKED;
    // About 10% of rewards start with 1 or 2 time warps or rainbow blasts, chosen by coin flip,
    // and 10% of those also get 1 or 2 of the other kind.
    if (UnityEngine.Random.value > 0.9f)
    {
      bool coinFlip = UnityEngine.Random.value > 0.5f;
      if (coinFlip)
        giftList.Add(new Gift(GiftType.TIME_WARPS, UnityEngine.Random.Range(1, 3), EnemyType.BLUE));
      else
        giftList.Add(new Gift(GiftType.RAINBOW_BLASTS, UnityEngine.Random.Range(1, 3), EnemyType.BLUE));
      if (UnityEngine.Random.value > 0.9f)
      {
        if (coinFlip)
          giftList.Add(new Gift(GiftType.RAINBOW_BLASTS, UnityEngine.Random.Range(1, 3), EnemyType.BLUE));
        else
          giftList.Add(new Gift(GiftType.TIME_WARPS, UnityEngine.Random.Range(1, 3), EnemyType.BLUE));
      }
    }
    // The scale is levelsUnlocked / 10, clamped to 1..4. With 35 levels the factor is 3, giving
    // 1800 base crystals and 6 color powers. Crystals then vary from 1620 to 1980, and powers from
    // 6 to 6.6, which truncates to 6.
    int factor = Mathf.Clamp(levelsUnlocked / 10, 1, 4);
    int baseCrystals = 600 * factor;
    int basePowers = 2 * factor;
    int crystals = (int) (baseCrystals * (double) UnityEngine.Random.Range(0.9f, 1.1f));
    int colorPowers = (int) (basePowers * (double) UnityEngine.Random.Range(1f, 1.1f));
    giftList.Add(new Gift(GiftType.CRYSTALS, crystals, EnemyType.BLUE));
    // COLOR_POWER uses a random unlocked enemy type as its color. The BLUE type on other gifts is
    // not read when CheckChallengeAndReward credits them.
    giftList.Add(new Gift(GiftType.COLOR_POWER, colorPowers, Enemy.GetRandomUnlockedType()));
    // The list now holds 2 to 4 gifts and is padded below to exactly four.
    if (giftList.Count == 4)
      return giftList;
    if (giftList.Count == 3)
    {
      // Filler gifts are the main amounts divided by 1.8 and truncated, so 1800 crystals give 1000
      // and 6 powers give 3.
      if (UnityEngine.Random.value < 0.5f)
        giftList.Add(new Gift(GiftType.CRYSTALS, (int) (crystals / 1.8f), EnemyType.BLUE));
      else
        giftList.Add(new Gift(GiftType.COLOR_POWER, (int) (colorPowers / 1.8f), Enemy.GetRandomUnlockedType()));
      return giftList;
    }
    if (giftList.Count == 2)
    {
      for (int index = 0; index < 2; ++index)
      {
        if (UnityEngine.Random.value < 0.5f)
          giftList.Add(new Gift(GiftType.CRYSTALS, (int) (crystals / 1.8f), EnemyType.BLUE));
        else
          giftList.Add(new Gift(GiftType.COLOR_POWER, (int) (colorPowers / 1.8f), Enemy.GetRandomUnlockedType()));
      }
    }
    return giftList;
  }

  public void FillObjectiveUI(Objective objective)
  {
    // Objectives with no bound UI are ignored. Otherwise objectiveImage and objectiveText must be
    // assigned, because they are used directly below.
    ObjectiveUI objectiveUi = objective.ObjectiveUI;
    if (objectiveUi == null)
      return;
    // Non-kill objectives get their image rotation and scale reset before the icon is swapped,
    // while kill objectives keep their image's current transform.
    if (!(objective is ObjectiveKillCount) && !(objective is ObjectiveKillCountWithPower) && !(objective is ObjectiveKillBoss))
    {
      objectiveUi.objectiveImage.transform.rotation = Quaternion.identity;
      objectiveUi.objectiveImage.transform.localScale = Vector3.one;
    }
    if (objective is ObjectiveKillCount || objective is ObjectiveKillCountWithPower)
    {
      // The as-cast also matches the power-boost subclass. When the theme library has no variant
      // for that enemy type, the sprite is left unchanged.
      ThemeVariant themeVariant = this.themeLibrary.FindByEnemyType((objective as ObjectiveKillCount).EnemyType);
      if (themeVariant != null)
        objectiveUi.objectiveImage.sprite = themeVariant.bodySprite;
    }
    else if (objective is ObjectiveComboCount)
    {
      // A combo type outside these five cases keeps the previous sprite.
      switch ((objective as ObjectiveComboCount).ComboType)
      {
        case ComboType.MULTIBLAST:
          objectiveUi.objectiveImage.sprite = this.assets.MULTIBLAST_SPRITE;
          break;
        case ComboType.QUADRA_BLAST:
          objectiveUi.objectiveImage.sprite = this.assets.QUADRABLAST_SPRITE;
          break;
        case ComboType.TRIPLE_BLAST:
          objectiveUi.objectiveImage.sprite = this.assets.TRIPLEBLAST_SPRITE;
          break;
        case ComboType.TIME_WARP:
          objectiveUi.objectiveImage.sprite = this.assets.TIME_WARP_SPRITE;
          break;
        case ComboType.THAT_WAS_CLOSE:
          objectiveUi.objectiveImage.sprite = this.assets.THATWASCLOSE_SPRITE;
          break;
      }
    }
    else if (objective is ObjectiveCompleteLevel)
    {
      objectiveUi.objectiveImage.sprite = this.assets.LEVEL_OBJECTIVE_SPRITE;
    }
    else if (objective is ObjectiveKillBoss)
    {
      objectiveUi.objectiveImage.sprite = this.assets.BOSS_SPRITE;
    }
    // UpdateUI writes the text again when objectiveText is present, together with the progress
    // fill.
    objectiveUi.objectiveText.text = objective.GetDescription();
    objective.UpdateUI();
  }

  public void ReloadObjectives(List<Objective> objectives)
  {
    // Each objective is reset, which zeroes its progress and refreshes its UI, before it becomes a
    // level objective. The list keeps the caller's instances.
    this.levelObjectives.Clear();
    for (int index = 0; index < objectives.Count; ++index)
      objectives[index].Reset();
    this.levelObjectives.AddRange(objectives);
  }

  public void OnEnemyKilled(EnemyType enemyType)
  {
    for (int index = 0; index < this.levelObjectives.Count; ++index)
    {
      Objective levelObjective = this.levelObjectives[index];
      // The exact type match means power-boost kill objectives, a subclass, are not advanced by
      // ordinary kills.
      if (levelObjective.GetType() == typeof(ObjectiveKillCount))
      {
        ObjectiveKillCount objectiveKillCount = levelObjective as ObjectiveKillCount;
        // Skipping completed entries stops the count at the target.
        if (!objectiveKillCount.IsCompleted() && objectiveKillCount.EnemyType == enemyType)
          objectiveKillCount.IncreaseKilledEnemies(1);
      }
    }
    for (int index = 0; index < this.challengeObjectives.Count; ++index)
    {
      Objective challengeObjective = this.challengeObjectives[index];
      if (challengeObjective.GetType() == typeof(ObjectiveKillCount))
      {
        ObjectiveKillCount objectiveKillCount = challengeObjective as ObjectiveKillCount;
        if (!objectiveKillCount.IsCompleted() && objectiveKillCount.EnemyType == enemyType)
        {
          objectiveKillCount.IncreaseKilledEnemies(1);
          // The dialog is scheduled only on the kill that reaches the target, because completed
          // entries are skipped above.
          if (objectiveKillCount.IsCompleted())
            this.objectiveCompleteDialog.Schedule(challengeObjective);
        }
      }
    }
  }

  public void OnEnemyKilledWithPower(EnemyType enemyType)
  {
    for (int index = 0; index < this.levelObjectives.Count; ++index)
    {
      Objective levelObjective = this.levelObjectives[index];
      // Matches only the power-boost kind, so plain kill objectives ignore these kills here.
      if (levelObjective is ObjectiveKillCountWithPower)
      {
        ObjectiveKillCountWithPower objectiveKillCountWithPower = levelObjective as ObjectiveKillCountWithPower;
        if (!objectiveKillCountWithPower.IsCompleted() && objectiveKillCountWithPower.EnemyType == enemyType)
          objectiveKillCountWithPower.IncreaseKilledEnemies(1);
      }
    }
    for (int index = 0; index < this.challengeObjectives.Count; ++index)
    {
      Objective challengeObjective = this.challengeObjectives[index];
      if (challengeObjective is ObjectiveKillCountWithPower)
      {
        ObjectiveKillCountWithPower objectiveKillCountWithPower = challengeObjective as ObjectiveKillCountWithPower;
        if (!objectiveKillCountWithPower.IsCompleted() && objectiveKillCountWithPower.EnemyType == enemyType)
        {
          objectiveKillCountWithPower.IncreaseKilledEnemies(1);
          if (objectiveKillCountWithPower.IsCompleted())
            this.objectiveCompleteDialog.Schedule(challengeObjective);
        }
      }
    }
  }

  public void OnCombo(ComboType comboType)
  {
    for (int index = 0; index < this.levelObjectives.Count; ++index)
    {
      Objective levelObjective = this.levelObjectives[index];
      if (levelObjective is ObjectiveComboCount)
      {
        ObjectiveComboCount objectiveComboCount = levelObjective as ObjectiveComboCount;
        if (!objectiveComboCount.IsCompleted() && objectiveComboCount.ComboType == comboType)
          objectiveComboCount.IncreaseDoneCombos(1);
      }
    }
    for (int index = 0; index < this.challengeObjectives.Count; ++index)
    {
      Objective challengeObjective = this.challengeObjectives[index];
      if (challengeObjective is ObjectiveComboCount)
      {
        ObjectiveComboCount objectiveComboCount = challengeObjective as ObjectiveComboCount;
        if (!objectiveComboCount.IsCompleted() && objectiveComboCount.ComboType == comboType)
        {
          objectiveComboCount.IncreaseDoneCombos(1);
          if (objectiveComboCount.IsCompleted())
            this.objectiveCompleteDialog.Schedule(challengeObjective);
        }
      }
    }
  }

  public void OnBossKilled(EnemyType enemyType)
  {
    for (int index = 0; index < this.levelObjectives.Count; ++index)
    {
      Objective levelObjective = this.levelObjectives[index];
      if (levelObjective is ObjectiveKillBoss)
      {
        ObjectiveKillBoss objectiveKillBoss = levelObjective as ObjectiveKillBoss;
        // Any boss kill completes every pending boss objective, whatever enemyType holds.
        if (!objectiveKillBoss.IsCompleted())
          objectiveKillBoss.Complete();
      }
    }
    for (int index = 0; index < this.challengeObjectives.Count; ++index)
    {
      Objective challengeObjective = this.challengeObjectives[index];
      if (challengeObjective is ObjectiveKillBoss)
      {
        ObjectiveKillBoss objectiveKillBoss = challengeObjective as ObjectiveKillBoss;
        if (!objectiveKillBoss.IsCompleted())
        {
          objectiveKillBoss.Complete();
          // Complete always sets the flag, so this check passes and each boss objective schedules
          // the dialog once.
          if (objectiveKillBoss.IsCompleted())
            this.objectiveCompleteDialog.Schedule(challengeObjective);
        }
      }
    }
  }

  public void OnLevelCompleted(int levelNum)
  {
    for (int index = 0; index < this.levelObjectives.Count; ++index)
    {
      Objective levelObjective = this.levelObjectives[index];
      if (levelObjective is ObjectiveCompleteLevel)
      {
        ObjectiveCompleteLevel objectiveCompleteLevel = levelObjective as ObjectiveCompleteLevel;
        // Only the objective for the finished level number completes, and the others stay pending.
        if (!objectiveCompleteLevel.IsCompleted() && objectiveCompleteLevel.LevelNumber == levelNum)
          objectiveCompleteLevel.Complete();
      }
    }
    for (int index = 0; index < this.challengeObjectives.Count; ++index)
    {
      Objective challengeObjective = this.challengeObjectives[index];
      if (challengeObjective is ObjectiveCompleteLevel)
      {
        ObjectiveCompleteLevel objectiveCompleteLevel = challengeObjective as ObjectiveCompleteLevel;
        if (!objectiveCompleteLevel.IsCompleted() && objectiveCompleteLevel.LevelNumber == levelNum)
        {
          objectiveCompleteLevel.Complete();
          if (objectiveCompleteLevel.IsCompleted())
            this.objectiveCompleteDialog.Schedule(challengeObjective);
        }
      }
    }
  }

  public void ShowTutorialCompleteObjective()
  {
    this.objectiveCompleteDialog.ScheduleTutorialComplete();
  }

  public void ShowFreeCrystalsObjective(int crystals)
  {
    this.objectiveCompleteDialog.ScheduleFreeCrystals(crystals);
  }

  public void ShowPurchasedCrystalsObjective(int crystals)
  {
    this.objectiveCompleteDialog.SchedulePurchasedCrystals(crystals);
  }

  public int CalculateFreeCrystals()
  {
    int levelsUnlocked = LevelManager.Instance().LEVELS_UNLOCKED;
    // Normalized color power times 250, truncated, plus 15 to 22 for each ten unlocked levels.
    // With 0.4 and 27 levels the result is 100 + 2 × (15..22) = 130 to 144. Under 10 levels the
    // second term is 0.
    return (int) (PlayerData.Instance().GetNormalizedScoreColorPower() * 250.0) + levelsUnlocked / 10 * UnityEngine.Random.Range(15, 23);
  }

  public static ObjectiveMgr Instance()
  {
    // Unity's object test also treats a destroyed manager as missing, so the scene is searched
    // again. If none is found, a message is logged and null is returned.
    if (!ObjectiveMgr.instance)
    {
      ObjectiveMgr.instance = UnityEngine.Object.FindObjectOfType(typeof (ObjectiveMgr)) as ObjectiveMgr;
      if (!ObjectiveMgr.instance)
        Debug.Log("There need to be at least one active ObjectiveMgr on the scene");
    }
    return ObjectiveMgr.instance;
  }

  /// <summary>
  /// Used only when loading challenge data, to limit which types the formatter may create.
  /// </summary>
  private sealed class ChallengeDataBinder : SerializationBinder
  {
    private static readonly HashSet<Type> AllowedTypes = new HashSet<Type>()
    {
      typeof (List<Objective>),
      typeof (Objective[]),
      typeof (Objective),
      typeof (ObjectiveKillCount),
      typeof (ObjectiveKillCountWithPower),
      typeof (ObjectiveKillBoss),
      typeof (ObjectiveComboCount),
      typeof (ObjectiveCompleteLevel),
      typeof (EnemyType),
      typeof (ComboType)
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
      // Resolves the type from its name and assembly. A type that does not resolve or is not
      // listed throws, which ends the deserialization.
      Type type = Type.GetType(typeName + ", " + assemblyName);
      if (type == null || !ChallengeDataBinder.AllowedTypes.Contains(type))
        throw new SerializationException("Unexpected type in challenge data: " + typeName);
      return type;
    }
  }
}
