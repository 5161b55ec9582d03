/*
 * Orange enemy: type, 3.2% size and a short 0.44 s drain set before base Awake, then speeds and
 * the orange theme.
 */
using UnityEngine;

public class OrangeEnemy : Enemy {
	
	protected override void Awake () {
		EnemyType = EnemyType.ORANGE;

		DefaultTargetSize = 3.2f;
		DefaultSecondsToDie = 0.44f;
		base.Awake ();

		Movement.NormalMoveSpeed = 6.55f;
		Movement.SlowmoMoveSpeed = 2.2f;

		ApplyTheme(GlobalAssets.Instance().themeLibrary.orange);
	}
	
	protected override void Start () {
		base.Start ();
	}
}
