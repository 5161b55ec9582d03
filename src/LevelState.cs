/// <summary>
/// Two level states; an unset LevelState reads as INCOMPLETE.
/// </summary>
public enum LevelState
{
	INCOMPLETE,
	COMPLETE
}
