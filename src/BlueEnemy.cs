/*
 * Configures a blue enemy: type, target size and death time are set before base Awake, then move
 * speeds and its theme after it.
 */
using UnityEngine;

public class BlueEnemy : Enemy {
	protected override void Awake()
	{
		this.EnemyType = EnemyType.BLUE;
		DefaultTargetSize = 3.2f;
		DefaultSecondsToDie = .5f;

		base.Awake();

		this.Movement.NormalMoveSpeed = 6.3f;
		this.Movement.SlowmoMoveSpeed = 2f;

		ApplyTheme(GlobalAssets.Instance().themeLibrary.blue);
	}

	protected override void Start(){
		base.Start();
	}
}
