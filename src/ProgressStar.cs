/*
 * Pops a star in or out: ScaleUp plays a burst and hit effect while growing to full scale,
 * ScaleDown shrinks to zero, and Update eases toward the target.
 */
using UnityEngine;

public class ProgressStar : MonoBehaviour {
    public ParticleSystem blastPS;
    public HittableGameobject hittable;
	private bool scaling = false;
	private Vector3 targetScale = Vector3.one;
	private Vector3 scaleMax = Vector3.one;
	private Vector3 scaleMin = Vector3.zero;

	public void ScaleUp() {
		scaling = true;
		targetScale = scaleMax;
        blastPS.Play();
        hittable.Hit();
    }

	public void ScaleDown() {
		scaling = true;
		targetScale = scaleMin;
	}

	// Update is called once per frame
	void Update () {
		if (scaling) {
			transform.localScale = Vector3.Lerp (transform.localScale, targetScale, Time.deltaTime * 20f);
			// Only x is compared, and easing stops within 0.01 of the target rather than exactly
			// on it.
			if (Mathf.Abs (transform.localScale.x - targetScale.x) < 0.01f) {
				scaling = false;
			}
		}
	}
}
