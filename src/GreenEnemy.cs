/*
 * Green enemy: sets type and defaults before base Awake copies them, then speeds, once Movement
 * exists, and the green theme.
 */
using UnityEngine;

public class GreenEnemy : Enemy {
	
	protected override void Awake () {
		EnemyType = EnemyType.GREEN;

		DefaultTargetSize = 3.20f;
		DefaultSecondsToDie = 0.57f;
		base.Awake ();

		Movement.NormalMoveSpeed = 6f;
		Movement.SlowmoMoveSpeed = 1.7f;

		ApplyTheme(GlobalAssets.Instance().themeLibrary.green);
	}
	
	protected override void Start () {
		base.Start ();
	}
}
