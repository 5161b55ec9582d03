/// <summary>
/// Ten body outfits, with STANDARD first at ordinal 0, so it is the default.
/// </summary>
public enum PlayerBodyOutfitType
{
	STANDARD,
	HEART,
	DISCO,
	BLACKHOLE,
	RAINBOW_STAR,
	POLY_TRIANGLE,
	GEOMETRIC_TRIANGLE,
	POWERBALL,
	DONUT,
	MAGNET
}
