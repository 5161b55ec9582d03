/// <summary>
/// Two chest kinds; an unset ChestType field reads as GREEN.
/// </summary>
public enum ChestType
{
	GREEN,
	PURPLE
}
