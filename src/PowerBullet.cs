/*
 * Pooled projectile that homes in on a target enemy, speeding up over time. On arrival it deals a
 * health fraction, then shrinks away before going back to the pool. The dying flag switches Update
 * from chasing to shrinking; it is set on arrival, or when the target is missing or dead.
 */
using UnityEngine;

public class PowerBullet : PoolableObject {

	public Enemy targetEnemy;
	public ChildParticlesColor childParticlesColor;

	private Transform thisTransform;
	private float speed = 2f;

	private float healthPct = 0.13f;

	private bool dying = false;

	private void Awake() {
		thisTransform = this.transform;
	}

	public override void OnSpawned() {
		// Pool reuse: resets speed to 5, clears dying and restores the scale, so a reused bullet
		// starts fresh.
		speed = 5f;
		dying = false;

		thisTransform.localScale = Vector3.one;
	}

	private void Update() {
		if (!dying) {
			if (targetEnemy == null || targetEnemy.transform == null || targetEnemy.IsDead) {
				dying = true;
				// A dead target makes the bullet vanish at once, while a missing target lets it
				// shrink away below.
				if (targetEnemy != null && targetEnemy.IsDead) {
					thisTransform.localScale = Vector3.zero;
					ObjectPool.Instance ().Despawn (thisTransform);
				}
			}
		}

		// Speed grows by 2 units per second every second, both while chasing and while dying.
		speed += Time.deltaTime * 2;

		if (dying) {
			thisTransform.localScale = Vector3.Lerp (thisTransform.localScale, Vector3.zero, Time.deltaTime * 5);
			// Lerping toward zero never quite reaches it, so the 0.01 threshold ends the shrink.
			if (thisTransform.localScale.x <= 0.01f) {
				ObjectPool.Instance ().Despawn (thisTransform);
			}
		} else {
			thisTransform.position = Vector3.MoveTowards (thisTransform.position, targetEnemy.transform.position, Time.deltaTime * speed);
			// Arrival within 0.01 units deals damage once, because dying then stops further
			// chasing.
			if (Vector3.Distance (thisTransform.position, targetEnemy.transform.position) < 0.01f) {
				targetEnemy.TakeDamage (healthPct);
				dying = true;
			}
		}
	}
		
	public void SetTarget(Enemy targetEnemy) {
		this.targetEnemy = targetEnemy;
		// The bullet takes on the target's scale.
		thisTransform.localScale = targetEnemy.transform.localScale;
	}

	public void SetColors(ThemeVariant theme) {
		childParticlesColor.SetColors (theme);
	}

	public void SetPower(float healthPct) {
		this.healthPct = healthPct;
	}

	public void SetSpeed(float speed) {
		this.speed = speed;
	}

}
