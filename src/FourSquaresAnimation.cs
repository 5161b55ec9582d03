/*
 * Gives all four square sprites one shared colour.
 */
using UnityEngine;
public class FourSquaresAnimation : MonoBehaviour {
	public SpriteRenderer first, second, third, fourth;

	public void SetColors(Color color) {
		first.color = second.color = third.color = fourth.color = color;
	}
}
