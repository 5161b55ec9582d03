/// <summary>
/// Names six aspect ratios; ordinals run from RATIO_9_16 at 0 to RATIO_2_2 at 5.
/// </summary>
public enum AspectRatio
{
	RATIO_9_16,
	RATIO_3_5,
	RATIO_3_4,
	RATIO_2_3,
	RATIO_5_8,
	RATIO_2_2
}
