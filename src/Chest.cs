/*
 * Drives the chest's Animator by playing named states from their start, rebinding first so each
 * call resets the animator before the switch. Opening also plays whichever of the three particle
 * systems are assigned, and Awake starts the chest idle.
 */
using UnityEngine;

public class Chest : MonoBehaviour
{
	private Animator animator;

	public ParticleSystem fillPS;
	public ParticleSystem dotsUpPS;
	public ParticleSystem blastPS;

	void Awake ()
	{
		animator = GetComponent<Animator> ();
		SetIdle ();
	}

	public void SetJumping ()
	{
		animator.Rebind ();
		animator.Play ("skakanie", -1, 0f);
	}

	public void SetIdle ()
	{
		animator.Rebind ();
		animator.Play ("none", -1, 0f);
	}

	public void SetOpening ()
	{
		animator.Rebind ();
		animator.Play ("otwieranie", -1, 0f);

		if (fillPS != null) {
			fillPS.Play ();
		}

		if (dotsUpPS != null) {
			dotsUpPS.Play ();
		}

		if (blastPS != null) {
			blastPS.Play ();
		}
	}
}
