using UnityEngine;
using DG.Tweening;

public class MoveUpDown : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Moves up 10 units over one second. -1 repeats forever, and DOTween's default loop type
		// restarts each cycle from the start position.
		transform.DOLocalMoveY (transform.localPosition.y + 10f, 1f).SetLoops (-1);
	}
}
