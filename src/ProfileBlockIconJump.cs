/*
 * Makes an icon hop 100 units up and back at random intervals, and spin on about half of the hops.
 */
using DG.Tweening;
using UnityEngine;

public class ProfileBlockIconJump : MonoBehaviour {

	private float nextJump;
	private bool jumping;
	private Vector3 startPosition;

	private Vector3 targetRotation = new Vector3 (0, 0, 465);

	private void Start() {
		startPosition = transform.localPosition;
		// Next jump time in milliseconds; the integer Random.Range adds 2000 to 11999.
		nextJump = Time.time * 1000 + UnityEngine.Random.Range (2000, 12000);
	}

	private void Update() {
		if(Time.time * 1000 > nextJump) {
			transform.DOKill ();
			// Snaps back to the start first, so a hop cut short by DOKill doesn't shift the
			// resting position.
			transform.localPosition = startPosition;

			nextJump = Time.time * 1000 + UnityEngine.Random.Range (2000, 12000);
			transform.DOLocalMove (transform.localPosition + new Vector3(0, 100, 0), 0.15f).SetEase(Ease.Linear).OnComplete(()=>{
				transform.DOLocalMove(startPosition, 0.15f).SetEase(Ease.Linear);
			});

			if (UnityEngine.Random.value > 0.5f) {
				// FastBeyond360 lets the 465-degree target spin past a full turn instead of taking
				// the short way.
				transform.DORotate (targetRotation, 0.5f, RotateMode.FastBeyond360);
			}
		}
	}

}
