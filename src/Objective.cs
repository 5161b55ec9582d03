/*
 * Abstract base for a trackable goal. Subclasses keep their own progress, report completion, build
 * display text and push it into an ObjectiveUI, whose link is excluded from serialization.
 */
using System;
using UnityEngine;

[Serializable]
public abstract class Objective
{
  [NonSerialized]
  protected ObjectiveUI objectiveUI;

  public Objective(ObjectiveUI objectiveUI)
  {
    this.objectiveUI = objectiveUI;
  }

  public Objective()
  {
  }

  public abstract bool IsCompleted();

  public abstract void UpdateUI();

  public abstract string GetDescription();

  public abstract string GetRawDescription();

  public abstract void Reset();

  public ObjectiveUI ObjectiveUI
  {
    get
    {
      return this.objectiveUI;
    }
    set
    {
      this.objectiveUI = value;
    }
  }
}
