/// <summary>
/// Three game modes; TUTORIAL is ordinal 0 and the default.
/// </summary>
public enum GameMode
{
	TUTORIAL,
	SURVIVAL,
	CAMPAIGN
}
