/// <summary>
/// A SmallDeathEffect under its own type name, with no members or overrides.
/// </summary>
public class SmallDeathEffectMini : SmallDeathEffect
{
}
