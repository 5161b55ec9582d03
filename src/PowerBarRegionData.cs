/// <summary>
/// Pairs an enemy type with a percent amount and has no behavior.
/// </summary>
public class PowerBarRegionData
{
    public float percentAmount;
    public EnemyType enemyType;
}
