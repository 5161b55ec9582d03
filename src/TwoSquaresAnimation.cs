/*
 * Paints both assigned sprites with one shared color on request.
 */
using DG.Tweening;
using UnityEngine;

public class TwoSquaresAnimation : MonoBehaviour {
	public SpriteRenderer first, second;

	public void SetColors(Color color) {
		first.color = second.color = color;
	}
}
