/*
 * Serializable pair of percentage coordinates that Unity can store in inspector fields.
 */
using System;
using UnityEngine;
[Serializable]
public class WellPosition {
	public float pctX, pctY;
}
