/*
 * Eases a CanvasGroup's alpha with a small state machine. The four-argument Animate fades to
 * toAlpha and then to endAlpha, while the two-argument one fades only to endAlpha. Each phase ends
 * when alpha comes within 0.01 of its target.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupAlphaAnimation : MonoBehaviour
{
	public CanvasGroup cg;

	private float toAlpha;
	private float endAlpha;
	private float toTime;
	private float endTime;

	public enum State
	{
		IN,
		OUT,
		IDLE
	}

	private State state = State.IDLE;

	void Awake ()
	{
		cg = GetComponent<CanvasGroup> ();
	}

	public void Animate (float toAlpha, float toTime, float endAlpha, float endTime)
	{
		this.toAlpha = toAlpha;
		this.endAlpha = endAlpha;
		this.toTime = toTime;
		this.endTime = endTime;
		state = State.IN;
	}

	public void Animate (float endAlpha, float endTime)
	{		
		this.endAlpha = endAlpha;
		this.endTime = endTime;
		state = State.OUT;
	}

	void Update ()
	{
		if (state == State.IN) {
			// Lerping by deltaTime/toTime each frame gives an exponential approach, so toTime sets
			// the rate, not an exact duration; Mathf.Lerp clamps the factor at 1.
			cg.alpha = Mathf.Lerp (cg.alpha, toAlpha, 1 / toTime * Time.deltaTime);

			if (Mathf.Abs (cg.alpha - toAlpha) < 0.01f) {
				state = State.OUT;
			}
		}

		// There is no else here, so the OUT phase starts in the same frame that IN finishes.
		if (state == State.OUT) {
			cg.alpha = Mathf.Lerp (cg.alpha, endAlpha, 1 / endTime * Time.deltaTime);

			if (Mathf.Abs (cg.alpha - endAlpha) < 0.01f) {
				state = State.IDLE;
			}
		}
	}
}
