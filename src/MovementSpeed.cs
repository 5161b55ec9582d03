/// <summary>
/// Two movement speeds; NORMAL is ordinal 0 and the default.
/// </summary>
public enum MovementSpeed
{
	NORMAL,
	SLOWMO
}
