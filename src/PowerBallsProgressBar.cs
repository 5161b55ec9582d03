/*
 * Power ball progress bar whose image fill eases toward a stored progress value in 0..1 each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerBallsProgressBar : MonoBehaviour
{
    public Image progressImage;

    float progress;
    bool locked;

    void Awake()
    {
        progress = 0;
    }

    public float Progress
    {
        get
        {
            return progress;
        }
        set
        {
            progress = value;
        }
    }

    public bool FullProgress
    {
        get
        {
            return progress >= 0.99f;
        }
    }

    public bool Locked
    {
        get
        {
            return locked;
        }
        set
        {
            locked = value;
        }
    }

    public void IncreaseProgress(float amount)
    {
        // Capped at 1 here, while the Progress setter stores any value unchanged.
        progress += amount;
        if(progress >= 1)
        {
            progress = 1;
        }
    }

    void Update()
    {
        if (progressImage.fillAmount != progress)
        {
            // Mathf.Lerp clamps its factor, so on a frame of 1/15 second or longer the fill jumps
            // straight to progress.
            progressImage.fillAmount = Mathf.Lerp(progressImage.fillAmount, progress, Time.deltaTime * 15);
        }
    }
}
