/*
 * Purple enemy: type, 3.3% size and 0.6 s drain set before base Awake copies them, then speeds and
 * the purple theme.
 */
using UnityEngine;

public class PurpleEnemy : Enemy {

	[HideInInspector]
	private int state = 3;
	[HideInInspector]
	public int State {
		get { return state; }
		// Values above 1 show the two-squares animation; the initial 3 never passes through this
		// setter, so the object starts as the scene left it.
		set {
			state = value;
			twoSquaresAnimationGameobject.SetActive(value > 1);
		}
	}

	public TwoSquaresAnimation twoSquaresAnimation;
	public GameObject twoSquaresAnimationGameobject;

	protected override void Awake () {
		twoSquaresAnimationGameobject = twoSquaresAnimation.gameObject;

		EnemyType = EnemyType.PURPLE;

		DefaultTargetSize = 3.3f;
		DefaultSecondsToDie = 0.6f;
		base.Awake ();

		Movement.NormalMoveSpeed = 6.28f;
		Movement.SlowmoMoveSpeed = 2.1f;

		ApplyTheme(GlobalAssets.Instance().themeLibrary.purple);
	}
	
	protected override void Start () {
		base.Start ();
	}
}
