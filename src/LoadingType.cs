/*
 * Eight Serializable loading kinds, from CURRENCY at ordinal 0 to RAINBOW_BLAST at 7.
 */
using System;

[Serializable]
public enum LoadingType
{
	CURRENCY,
	LOGO,
	MULTIKILL,
	TRIPLE_KILL,
	QUADRA_KILL,
	STAR,
	NEAR_DEATH,
	RAINBOW_BLAST
}
