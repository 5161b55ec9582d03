/*
 * Endlessly bobs the object 0.45 units up and back at linear speed.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialArrow : MonoBehaviour {
	// Use this for initialization
	void Start () {
		transform.DOMoveY (transform.position.y +.45f, .8f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.Linear);
	}
}
