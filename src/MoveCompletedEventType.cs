/// <summary>
/// Three move-completed event kinds; ENABLE_MOVEMENT is ordinal 0 and the default.
/// </summary>
public enum MoveCompletedEventType
{
	ENABLE_MOVEMENT,
	ENABLE_COLLIDER,
	MOVE_TO_POWER_SOURCE
}
