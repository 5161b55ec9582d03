/*
 * Binds objectives to a fixed array of UI slots: each one is linked, its completion mark is shown
 * or hidden, and its progress, image and text are refreshed.
 */
using UnityEngine;

public class Objectives1 : MonoBehaviour
{
  public ObjectiveUI[] uis;

  public void SetFirst(Objective objective)
  {
    this.Populate(0, objective);
  }

  protected void Populate(int index, Objective objective)
  {
    objective.ObjectiveUI = this.uis[index];
    objective.ObjectiveUI.objectiveMark.gameObject.SetActive(objective.IsCompleted());
    objective.UpdateUI();
    ObjectiveMgr.Instance().FillObjectiveUI(objective);
  }
}
