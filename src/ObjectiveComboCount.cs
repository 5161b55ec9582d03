/*
 * Counts combos of one ComboType toward a required total. IncreaseDoneCombos raises the count,
 * IsCompleted compares it with the target, and UpdateUI writes the fill ratio and the description
 * into the bound ObjectiveUI when one is set.
 */
using System;

[Serializable]
public class ObjectiveComboCount : Objective {
  private int doneCombos;

  private ComboType comboType = ComboType.MULTIBLAST;

  private int requiredCombos = 1;

  public ObjectiveComboCount(ObjectiveUI objectiveUI, ComboType type, int requiredCombos) : base(objectiveUI) {
    this.requiredCombos = requiredCombos;
    this.comboType = type;
  }

  public ObjectiveComboCount(ComboType type, int requiredCombos) {
    this.requiredCombos = requiredCombos;
    this.comboType = type;
  }

  public ComboType ComboType => this.comboType;

  public int RequiredCombos => this.requiredCombos;

  public int DoneCombos => this.doneCombos;

  public void IncreaseDoneCombos(int value = 1) {
    this.doneCombos += value;
  }

  public override bool IsCompleted() {
    return this.doneCombos >= this.requiredCombos;
  }

  public override void UpdateUI() {
    if (this.objectiveUI != null) {
      // The float cast keeps partial progress: 3 of 10 combos fills 0.3, where integer division
      // would give 0.
      if (this.objectiveUI.objectiveProgress != null)
        this.objectiveUI.objectiveProgress.fillAmount = (float)this.doneCombos / this.requiredCombos;
      if (this.objectiveUI.objectiveText != null)
        this.objectiveUI.objectiveText.text = this.GetDescription();
    }
  }

  public override string GetDescription() {
    // Underscores become spaces: TRIPLE_BLAST with 5 required and 2 done gives "Make 5 TRIPLE
    // BLAST combos" and then "2 / 5" on the next line.
    return "Make " + this.RequiredCombos + " " + this.ComboType.ToString().Replace('_', ' ') + " combos\n" + this.doneCombos + " / " + this.requiredCombos;
  }

  public override string GetRawDescription() {
    return "Make " + this.RequiredCombos + " " + this.ComboType.ToString().Replace('_', ' ') + " combos";
  }

  public override void Reset() {
    this.doneCombos = 0;
    this.UpdateUI();
  }
}
