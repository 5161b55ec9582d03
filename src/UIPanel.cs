/*
 * Shows and hides a panel by fading its CanvasGroup with DOTween, optionally sliding it one unit
 * up into place on show and down out of place on hide. Awake records the start position and leaves
 * the panel transparent and non-interactive. Show brings it to the front, blocks raycasts at once
 * and enables input only when the fade completes, which is when IsFullyVisible turns true. Hide
 * cuts input at once, fades over 0.7 s, then deactivates.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(RectTransform))]
public class UIPanel : MonoBehaviour
{
	public CanvasGroup CanvasGroup
	{
		get
		{
			return canvasGroup;
		}
	}

	public bool IsFullyVisible
	{
		get
		{
			return isFullyVisible;
		}
	}

	[HideInInspector]
	Ease ease = Ease.OutExpo;
	protected CanvasGroup canvasGroup;
	protected RectTransform rectTransform;
	public Vector3 defaultPosition;
	bool isFullyVisible;

	void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		canvasGroup = GetComponent<CanvasGroup>();

		// Captured once in world space; Show and Hide tween back to this spot.
		defaultPosition = rectTransform.position;

		canvasGroup.alpha = 0f;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;
	}

	public virtual void Show(UnityAction onComplete = null, bool move = true, float time = 1f)
	{
		transform.SetAsLastSibling();

		gameObject.SetActive (true);

		canvasGroup.blocksRaycasts = true;
		// Killing running tweens stops a pending Hide callback from deactivating the panel
		// mid-show.
		rectTransform.DOKill ();
		canvasGroup.DOKill ();

		if (move) {			
			rectTransform.Translate (0f, -1, 0f);
			// The slide always lasts one second, whatever time is passed.
			rectTransform.DOMove(defaultPosition, 1, false).SetEase(ease);
		}

		canvasGroup.alpha = 0f;
		canvasGroup.DOFade(1, time).OnComplete(() => {
			canvasGroup.interactable = true;
			isFullyVisible = true;

			if (onComplete != null) {
				onComplete();
			}
		});
	}

	public void HideInstantly()
	{
		isFullyVisible = false;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;

		canvasGroup.DOKill ();		
		rectTransform.DOKill ();

		gameObject.SetActive (false);
	}

	public virtual void Hide(UnityAction onComplete = null, bool move = true)
	{
		if (!gameObject.activeInHierarchy) {
			gameObject.SetActive (true);
		}

		isFullyVisible = false;
		canvasGroup.interactable = false;
		canvasGroup.blocksRaycasts = false;

		canvasGroup.DOKill ();		
		rectTransform.DOKill ();

		canvasGroup.DOFade (0, 0.7f).OnComplete (() => {			
			if (onComplete != null) {
				onComplete ();
			}
			
			gameObject.SetActive (false);
		});

		if (move) {			
			rectTransform.DOMove(defaultPosition - new Vector3(0, 1, 0), 0.7f, false).SetEase(ease);
		}
	}
}
