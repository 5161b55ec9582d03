/*
 * Counts drained crystals of one EnemyType toward a required total. IncreaseKilledEnemies raises
 * the count, IsCompleted compares it with the target, and UpdateUI pushes the fill ratio and a
 * two-line description into the bound ObjectiveUI. The fields are protected so a subclass can
 * reuse them in its own text.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveKillCount : Objective {
  protected EnemyType enemyType;
  protected int killedEnemies;

  protected int requiredEnemies = 1;

  public ObjectiveKillCount(ObjectiveUI objectiveUI, EnemyType type, int requiredEnemies) : base(objectiveUI) {
    this.requiredEnemies = requiredEnemies;
    this.enemyType = type;
  }

  public ObjectiveKillCount(EnemyType type, int requiredEnemies) {
    this.requiredEnemies = requiredEnemies;
    this.enemyType = type;
  }

  public EnemyType EnemyType => this.enemyType;

  public int RequiredEnemies => this.requiredEnemies;

  public int KilledEnemies => this.killedEnemies;

  /// <summary>
  /// The count has no upper cap here; ObjectiveMgr stops calling this once the objective is
  /// complete.
  /// </summary>
  public void IncreaseKilledEnemies(int value = 1) {
    this.killedEnemies += value;
  }

  public override bool IsCompleted() {
    return this.killedEnemies >= this.requiredEnemies;
  }

  public override void UpdateUI() {
    if (this.objectiveUI != null) {
      // The float cast keeps partial progress: 7 of 20 kills fills 0.35.
      if (this.objectiveUI.objectiveProgress != null)
        this.objectiveUI.objectiveProgress.fillAmount = (float)this.killedEnemies / this.requiredEnemies;
      if (this.objectiveUI.objectiveText != null)
        this.objectiveUI.objectiveText.text = this.GetDescription();
    }
  }

  public override string GetDescription() {
    // The enemy type name is shown with underscores turned into spaces, and the count follows on a
    // second line, such as "7 / 20".
    return "Drain " + this.RequiredEnemies + " " + this.EnemyType.ToString().Replace('_', ' ') + " crystals\n" + this.killedEnemies + " / " + this.requiredEnemies;
  }

  public override string GetRawDescription() {
    return "Drain " + this.RequiredEnemies + " " + this.EnemyType.ToString().Replace('_', ' ') + " crystals";
  }

  public override void Reset() {
    this.killedEnemies = 0;
    this.UpdateUI();
  }
}
