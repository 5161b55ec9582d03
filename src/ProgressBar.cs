/*
 * Shows a progress value from 0 to 100 on a slider that eases toward the target each frame,
 * starting at zero and hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {

	public GameObject topBar;
	public Slider slider;
	public Image sliderFillImage;

	private float progress;
	public float Progress {
		get {
			return progress;
		}
	}

	private void Awake() {
		SetProgress (0);
		Hide ();
	}

	public void SetProgress(float progress) {
		// Out-of-range input is clamped, so 130 becomes 100 and -5 becomes 0.
		if (progress > 100) {
			progress = 100f;
		} else if (progress < 0) {
			progress = 0f;
		}

		this.progress = progress;
	}

	private void Update() {
		float currentProgress = slider.value;
		if (currentProgress != progress) {
			// Covers 5 × deltaTime of the remaining gap each frame, so it slows as it nears the
			// target.
			slider.value = Mathf.Lerp (currentProgress, progress, Time.deltaTime * 5);
		}
	}

	public void SetColor(Color color) {
		sliderFillImage.color = color;
	}

	public void Show() {
		slider.gameObject.SetActive (true);
	}

	public void Hide() {
		slider.gameObject.SetActive (false);
	}

}
