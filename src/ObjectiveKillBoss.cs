/*
 * Tracks a single boss defeat as a yes/no flag. Complete sets the flag, and Reset clears it and
 * refreshes the bound UI. Neither text names a boss or an enemy type.
 */
using System;

[Serializable]
public class ObjectiveKillBoss : Objective {
  private bool bossKilled;

  private EnemyType enemyType;

  public ObjectiveKillBoss(ObjectiveUI objectiveUI) : base(objectiveUI) {
  }

  public ObjectiveKillBoss(EnemyType enemyType) {
    this.enemyType = enemyType;
  }

  public EnemyType EnemyType => this.enemyType;

  public void Complete() {
    this.bossKilled = true;
  }

  public override bool IsCompleted() {
    return this.bossKilled;
  }

  public override void UpdateUI() {
    if (this.objectiveUI != null) {
      // Progress is all-or-nothing: an empty bar and 0 / 1 until Complete, then a full bar and 1 /
      // 1.
      if (this.objectiveUI.objectiveProgress != null)
        this.objectiveUI.objectiveProgress.fillAmount = this.bossKilled ? 1f : 0f;
      if (this.objectiveUI.objectiveText != null)
        this.objectiveUI.objectiveText.text = this.GetDescription();
    }
  }

  public override string GetDescription() {
    return "Defeat a boss\n" + (this.bossKilled ? 1 : 0) + " / 1";
  }

  public override string GetRawDescription() {
    return "Defeat a boss";
  }

  public override void Reset() {
    this.bossKilled = false;
    this.UpdateUI();
  }
}
