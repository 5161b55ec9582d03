/*
 * Yellow enemy: type, 3.2% size and 0.44 s drain set before base Awake copies them; speeds and the
 * yellow theme follow once Movement exists.
 */
using UnityEngine;

public class YellowEnemy : Enemy {
	
	private CircleCollider2D collider2D;
	
	protected override void Awake () {
		EnemyType = EnemyType.YELLOW;

		DefaultTargetSize = 3.20f;
		DefaultSecondsToDie = 0.44f;
		base.Awake ();

		Movement.NormalMoveSpeed = 6.8f;
		Movement.SlowmoMoveSpeed = 2.25f;

		ApplyTheme(GlobalAssets.Instance().themeLibrary.yellow);
	}
	
	protected override void Start () {
		base.Start ();
	}
}
