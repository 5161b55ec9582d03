/// <summary>
/// Three difficulty levels; default(Difficulty) is EASY, at ordinal 0.
/// </summary>
public enum Difficulty
{
	EASY,
	MEDIUM,
	HARD
}
