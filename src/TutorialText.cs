/*
 * Fades a tutorial caption in while sliding it up into its starting position, fades it out, or
 * blanks it at once, all reusing the color captured in Awake with alpha zero.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class TutorialText : MonoBehaviour {
	public TextMeshProUGUI txt;
	Vector3 homePos;
	Color txtColor;

	void Awake () {
		homePos = transform.position;
		txtColor = txt.color;
		txtColor.a = 0;
		txt.color = txtColor;
	}

	public void Show(string text) {
		SoundMgr.Instance ().PlayTextPopup (1);
		txtColor.a = 0;
		txt.color = txtColor;

		// Killing running tweens first lets each Show restart from one unit below home, even after
		// an interrupted move.
		txt.gameObject.transform.DOKill ();
		txt.gameObject.transform.position = homePos;
		txt.gameObject.transform.Translate (0, -1, 0);

		txt.DOKill ();
		txt.text = text;
		txt.DOFade ( 1, 1);
		txt.gameObject.transform.DOMove (homePos, 1);
	}

	public void Hide() {
		txt.DOKill ();
		txt.DOFade ( 0, 1);
	}

	public void Clear() {
		txt.DOKill ();
		txt.gameObject.transform.DOKill ();

		txtColor.a = 0;
		txt.color = txtColor;
	}
}
