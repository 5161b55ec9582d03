/// <summary>
/// Four gift contents, with CRYSTALS first at ordinal 0.
/// </summary>
public enum GiftType
{
	CRYSTALS,
	COLOR_POWER,
	TIME_WARPS,
	RAINBOW_BLASTS
}
