/*
 * Drives a progress slider and its milestone rewards. Initialize runs first each round: it picks
 * the mode, resets progress, and shows the three campaign stars, the survival icon, or neither.
 * SetProgress fires effects when a threshold is crossed, and Update eases the slider toward the
 * stored target.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreProgressPanel : MonoBehaviour {

	public Slider slider;
	public ProgressStar star1;
	public ProgressStar star2;
	public ProgressStar star3;
    public RectTransform starsWrapper;

    public HittableGameobject survivalIcon;
    public ParticleSystem survivalBlastPS;

	private float targetProgress;
	private float previousProgress;

    private GameMode gameMode = GameMode.SURVIVAL;

    private void Awake()
    {
        starsWrapper.transform.localScale = survivalIcon.transform.localScale = Vector3.zero;
    }

    public void Initialize(GameMode gameMode)
    {
        this.gameMode = gameMode;
        slider.value = previousProgress = targetProgress = 0f;
		star1.ScaleDown ();
		star2.ScaleDown ();
		star3.ScaleDown ();
        // ScaleDown only sets a target eased in Update, so scales are also forced to zero for an
        // instant reset.
        star1.transform.localScale = star2.transform.localScale = star3.transform.localScale = Vector3.zero;
        if (gameMode == GameMode.CAMPAIGN)
        {
            survivalIcon.transform.localScale = Vector3.zero;
            starsWrapper.transform.localScale = Vector3.one;
        }
        else if (gameMode == GameMode.SURVIVAL)
        {
            starsWrapper.transform.localScale = Vector3.zero;
            survivalIcon.transform.localScale = Vector3.one;
        }
        else
        {
            starsWrapper.transform.localScale = survivalIcon.transform.localScale = Vector3.zero;
            // Here SetProgress matches neither mode branch, so it only stores 1 and the slider
            // fills over following frames.
            SetProgress(1f);
        }
    }

	public float GetProgress() {
		return targetProgress;
	}

	public void SetProgress(float progress) {
        if (gameMode == GameMode.CAMPAIGN)
        {
            // Each star fires only on crossing upward past its threshold; e.g. going from 0.2 to
            // 0.7 raises star1 and star2 in one call.
            if (previousProgress <= 0.33f && progress > 0.33f)
            {
                star1.ScaleUp();
            }
            if (previousProgress <= 0.66f && progress > 0.66f)
            {
                star2.ScaleUp();
            }
            if (previousProgress <= 0.99f && progress > 0.99f)
            {
                star3.ScaleUp();
            }
        } else if (gameMode == GameMode.SURVIVAL)
        {
            if (previousProgress <= 0.9999f && progress > 0.9999f)
            {
                survivalIcon.Hit();
                survivalBlastPS.Play();
            }
        }
		targetProgress = progress;
		previousProgress = progress;
	}

	// Update is called once per frame
	void Update () {
		var currentProgress = slider.value;
		if (currentProgress != targetProgress) {
			// Each frame covers a fraction of the gap, e.g. about 0.167 at 60 fps (0.0167 × 10).
			slider.value = Mathf.Lerp (currentProgress, targetProgress, Time.deltaTime * 10f);
		}
	}
}
