/*
 * Red enemy: type and defaults set before base Awake, then a 1.4 radius range multiplier, speeds
 * and the red theme.
 */
using UnityEngine;

public class RedEnemy : Enemy {

	[HideInInspector]
	private bool replicated = false;
	[HideInInspector]
	public bool Replicated {
		get { return replicated; }
		// Setting true hides the four-squares animation and false shows it; the field's initial
		// false never passes through here.
		set {
			replicated = value;
			fourSquaresAnimationGameobject.SetActive(!replicated);
		}
	}

	public FourSquaresAnimation fourSquaresAnimation;
	public GameObject fourSquaresAnimationGameobject;

	protected override void Awake ()
	{
		fourSquaresAnimationGameobject = fourSquaresAnimation.gameObject;

		EnemyType = EnemyType.RED;
		DefaultSecondsToDie = 0.6f;
		DefaultTargetSize = 3.2f;

		base.Awake ();

		RadiusRangeMultip = 1.4f;

		Movement.NormalMoveSpeed = 6.2f;
		Movement.SlowmoMoveSpeed = 2.3f;

		ApplyTheme(GlobalAssets.Instance().themeLibrary.red);
	}
	
	protected override void Start () {
		base.Start ();
	}
}
