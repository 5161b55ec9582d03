/*
 * Adds a click handler that plays the menu click sound and pulses a transform, shrinking it to
 * 0.85 in 0.1 s and then back to 1 in 0.15 s. It pulses other when that is assigned and this
 * object otherwise. DOKill stops any running pulse, so rapid clicks start over from the current
 * scale.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Button))]
public class ButtonScaleAnimation : MonoBehaviour
{
	public GameObject other;

	// Use this for initialization
	void Awake () 
	{
		GetComponent<Button> ().onClick.AddListener (ButtonClick);
	}
	
	void ButtonClick ()
	{
		SoundMgr.Instance ().PlayMenuClick (1);

		if (null == other) {
			transform.DOKill (false);

			transform.DOScale (0.85f, 0.1f).SetEase (Ease.OutFlash).OnComplete (() => {
				transform.DOScale (1.0f, 0.15f).SetEase(Ease.OutFlash);
			});
		} else {
			other.transform.DOKill (false);

			other.transform.DOScale (0.85f, 0.1f).SetEase (Ease.OutFlash).OnComplete (() => {
				other.transform.DOScale (1.0f, 0.15f).SetEase(Ease.OutFlash);
			});
		}
	}
}
