/*
 * Silver enemy: type, 3.2% size and 0.7 s drain set before base Awake, then speeds and the silver
 * theme.
 */
using UnityEngine;

public class SilverEnemy : Enemy {
	
	protected override void Awake () {
		EnemyType = EnemyType.SILVER;

		DefaultTargetSize = 3.20f;
		DefaultSecondsToDie = 0.7f;
		base.Awake ();

		Movement.NormalMoveSpeed = 6f;
		Movement.SlowmoMoveSpeed = 2.3f;

		ApplyTheme(GlobalAssets.Instance().themeLibrary.silver);
	}
	
	protected override void Start () {
		base.Start ();
	}
}
