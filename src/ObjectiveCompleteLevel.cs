/*
 * Tracks one finish of a numbered level as a yes/no flag. Complete sets the flag, Reset clears it
 * and refreshes the bound UI, and both descriptions name the level.
 */
using System;

[Serializable]
public class ObjectiveCompleteLevel : Objective {
  private bool levelDone;

  private int levelNumber = 1;

  public ObjectiveCompleteLevel(ObjectiveUI objectiveUI, int levelNumber) : base(objectiveUI) {
    this.levelNumber = levelNumber;
  }

  public ObjectiveCompleteLevel(int levelNumber) {
    this.levelNumber = levelNumber;
  }

  public int LevelNumber => this.levelNumber;

  public void Complete() {
    this.levelDone = true;
  }

  public override bool IsCompleted() {
    return this.levelDone;
  }

  public override void UpdateUI() {
    if (this.objectiveUI != null) {
      // Progress is all-or-nothing: the bar stays empty until Complete, then fills, and the text
      // counts 0 / 1 or 1 / 1.
      if (this.objectiveUI.objectiveProgress != null)
        this.objectiveUI.objectiveProgress.fillAmount = this.levelDone ? 1f : 0.0f;
      if (this.objectiveUI.objectiveText != null)
        this.objectiveUI.objectiveText.text = this.GetDescription();
    }
  }

  public override string GetDescription() {
    return "Complete level " + this.LevelNumber + "\n" + (this.levelDone ? "1" : "0") + " / 1";
  }

  public override string GetRawDescription() {
    return "Complete level " + this.LevelNumber;
  }

  public override void Reset() {
    this.levelDone = false;
    this.UpdateUI();
  }
}
