/*
 * Shakes the gift icon endlessly around the pose it held at Start.
 */
using UnityEngine;
using DG.Tweening;

public class GiftIcon : MonoBehaviour
{
    Vector3 defaultPosition;

    Quaternion defaultRotation;

    public void Start()
    {
        defaultPosition = transform.localPosition;
        defaultRotation = transform.localRotation;
    }

    public void StartShaking()
    {
        // Restoring the recorded pose stops repeated shakes from drifting; GiftDialog.Reset kills
        // old shakes first.
        transform.localPosition = defaultPosition;
        transform.localRotation = defaultRotation;
        transform.DOShakePosition(2, 5, 10, 90).SetEase(Ease.InOutCirc).SetDelay(1).SetLoops(-1);
        transform.DOShakeRotation(2, 5, 10, 90, true).SetEase(Ease.InOutCirc).SetDelay(1).SetLoops(-1);
    }

    private void OnDestroy()
    {
        transform.DOKill();
    }
}
