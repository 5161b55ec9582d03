/*
 * Uses the same kill counter as its base and changes only the texts, which ask for drains using
 * the power boost. Progress, completion and reset are inherited, and ObjectiveMgr advances it
 * through a separate power-kill event.
 */
using System;

[Serializable]
public class ObjectiveKillCountWithPower : ObjectiveKillCount {
  public ObjectiveKillCountWithPower(ObjectiveUI objectiveUI, EnemyType type, int requiredEnemies) : base(objectiveUI, type, requiredEnemies) {
  }

  public ObjectiveKillCountWithPower(EnemyType type, int requiredEnemies) : base(type, requiredEnemies) {
  }

  public override string GetDescription() {
    return "Drain " + this.RequiredEnemies + " " + this.EnemyType.ToString().Replace('_', ' ') + " crystals using the power boost\n" + this.killedEnemies + " / " + this.requiredEnemies;
  }

  public override string GetRawDescription() {
    return "Drain " + this.RequiredEnemies + " " + this.EnemyType.ToString().Replace('_', ' ') + " crystals using the power boost";
  }
}
