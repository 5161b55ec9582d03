/*
 * Names five combo kinds and carries the Serializable attribute.
 */
using System;

[Serializable]
public enum ComboType
{
	TRIPLE_BLAST,
	QUADRA_BLAST,
	MULTIBLAST,
	TIME_WARP,
	THAT_WAS_CLOSE
}
