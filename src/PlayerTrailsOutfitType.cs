/// <summary>
/// Eight trail outfits, with STANDARD first at ordinal 0 and so the default.
/// </summary>
public enum PlayerTrailsOutfitType
{
	STANDARD,
	MAGIC_ORBS,
	THIN,
	DROP,
	SPACED,
	SPARKS,
	RAINBOW,
	WARPED_RAINBOW
}
