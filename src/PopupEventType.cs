/// <summary>
/// Eight popup events; NONE sits at ordinal 0 and is the default value.
/// </summary>
public enum PopupEventType
{
	NONE,
	TIME_WARP,
	RAINBOW_BLOCK,
	RAINBOW_BLAST,
	CLOSE_ONE,
	MULTIKILL,
	POWER_CHANGE,
	FLARES
}
