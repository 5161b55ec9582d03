/*
 * A pooled UI popup that fades and scales in, then fades out while growing past its target, and
 * returns itself to ObjectPool. Initialize resets the timer and the phase flags, and Update moves
 * through the phases according to time elapsed plus the delay field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StaticBonusText : PoolableObject {

	public Image image;
	public CanvasGroup canvasGroup;

	public RectTransform rectTransform;

	private Vector3 targetScale;

	float time;
	bool showing = true, ending = false;

	/// <summary>
	/// With both flags false, Update does nothing until Initialize is called.
	/// </summary>
	private void Awake() {
		rectTransform = GetComponent<RectTransform>();
		canvasGroup.alpha = 0f;
		rectTransform.localScale = Vector3.zero;
		showing = false;
		ending = false;
		time = 0f;
	}

	public void Initialize(PopupEventType type, int multikill = 1) {
		time = 0f;
		showing = true;
		ending = false;
		canvasGroup.alpha = 0f;
		// The target scale is 0.8, and the scale is then set back to zero so the popup grows
		// toward that target.
		rectTransform.localScale = Vector3.one * 0.8f;
		targetScale = rectTransform.localScale * 1f;
		rectTransform.localScale = Vector3.zero;
	}

    public float delay;

    private void Update() {
		if (!showing && !ending) {
			return;
		}
		time += Time.deltaTime;
		// Once time passes 0.7 s plus delay, the in phase gives way to the out phase.
		if (time > 0.7f + delay) {
			showing = false;
			ending = true;
		}
		// When time passes 2 s plus delay, the popup is despawned whatever phase it is in.
		if (time > 2f + delay) {
			ObjectPool.Instance().Despawn(transform);
		}
		else if (showing) {
			canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 1f, Time.deltaTime * 3f);
			rectTransform.localScale = Vector3.Lerp(rectTransform.localScale, targetScale, Time.deltaTime * 3f);
		}
		else if (ending) {
			canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 0f, Time.deltaTime * 7f);
			// The out phase eases alpha toward 0 and scale toward 1.2 times the target, at more
			// than twice the rate of the in phase.
			rectTransform.localScale = Vector3.Lerp(rectTransform.localScale, targetScale * 1.2f, Time.deltaTime * 7f);
			var delta = Mathf.Abs(rectTransform.localScale.x - targetScale.x);
			// If the x scale comes within 0.001 of the target, the popup snaps to its final state
			// and despawns early.
			if (delta < 0.001f) {
				canvasGroup.alpha = 0f;
				rectTransform.localScale = targetScale;
				ending = false;
				ObjectPool.Instance().Despawn(transform);
			}
		}
	}

	private TextMeshProUGUI selected;
}
