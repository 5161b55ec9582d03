/// <summary>
/// Eleven enemy group layouts, from TOP_2 at ordinal 0 to SIDES_4_AND_4 at 10.
/// </summary>
public enum EnemyGroupType
{
	TOP_2,
	TOP_3,
	TOP_4,
	TOP_5,
	TOP_1_AND_1,
	TOP_2_AND_2,
	TOP_3_AND_3,
	SIDES_1_AND_1,
	SIDES_2_AND_2,
	SIDES_3_AND_3,
	SIDES_4_AND_4
}
