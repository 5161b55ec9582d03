/*
 * Nature-green enemy: type, 3.4% size and 0.6 s drain before base Awake copies them, then speeds
 * and the ltGreen theme.
 */
using UnityEngine;

public class NatureGreenEnemy : Enemy {
	
	protected override void Awake () {
		EnemyType = EnemyType.NATURE_GREEN;

		DefaultTargetSize = 3.4f;
		DefaultSecondsToDie = 0.6f;
		base.Awake ();

		Movement.NormalMoveSpeed = 5.8f;
		Movement.SlowmoMoveSpeed = 1.8f;

		ApplyTheme(GlobalAssets.Instance().themeLibrary.ltGreen);
	}
	
	protected override void Start () {
		base.Start ();
	}
}
