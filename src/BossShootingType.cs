/// <summary>
/// Three boss shooting patterns; default(BossShootingType) is LEFT_RIGHT, at ordinal 0.
/// </summary>
public enum BossShootingType
{
	LEFT_RIGHT,
	MIDDLE,
	LEFT_MIDDLE_RIGHT
}
