/// <summary>
/// Fills the second objective slot, index 1, through the inherited Populate.
/// </summary>
public class Objectives2 : Objectives1
{
    public void SetSecond(Objective objective)
    {
        this.Populate(1, objective);
    }
}
