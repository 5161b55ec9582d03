/*
 * Nine Serializable enemy colors, with RANDOM last at ordinal 8.
 */
using System;

[Serializable]
public enum EnemyType
{
	BLUE,
	GREEN,
	ORANGE,
	RED,
	NATURE_GREEN,
	PURPLE,
	YELLOW,
	SILVER,
	RANDOM
}
