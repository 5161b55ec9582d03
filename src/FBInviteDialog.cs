/*
 * Shows or hides its UI panel while tweening the star's scale to 1 or 0 over 0.8 s. DOKill stops
 * any running star tween first.
 */
using DG.Tweening;
using UnityEngine;
public class FBInviteDialog : MonoBehaviour {
	public UIPanel uIPanel;
	public GameObject star;

	public void Show() {
		uIPanel.Show();
		star.transform.DOKill();
		star.transform.DOScale(1f, 0.8f);
	}

	public void Hide() {
		uIPanel.Hide();
		star.transform.DOKill();
		star.transform.DOScale(0f, 0.8f);
	}
}
