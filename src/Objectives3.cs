/// <summary>
/// Fills the third objective slot, index 2, through the inherited Populate.
/// </summary>
public class Objectives3 : Objectives2
{
    public void SetThird(Objective objective)
    {
        this.Populate(2, objective);
    }
}
