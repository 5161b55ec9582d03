using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pulses a module's button while its reward is ready. It pulses while enabled (the free-crystals
/// module only switches enabled); each beat grows and shrinks back, so disabling stops it at rest.
/// </summary>
public class WatchAdButton : MonoBehaviour
{
    Tween pulse;

    void Update()
    {
        if (pulse == null || !pulse.IsPlaying())
        {
            pulse = transform.DOScale(1.05f, 0.5f).SetLoops(2, LoopType.Yoyo);
        }
    }

    public void RestartAnimation()
    {
        enabled = true;
    }

    public void StopAnimation()
    {
        enabled = false;
        if (pulse != null)
        {
            pulse.Kill();
        }
        transform.localScale = Vector3.one;
    }
}
