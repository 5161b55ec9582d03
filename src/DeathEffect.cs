/*
 * Turns an enemy's death into a themed pooled effect at its position, and defines a read-only
 * record of an enemy type, death time and position.
 */
using UnityEngine;

public class DeathEventManager : MonoBehaviour {

	public PlayerController player;
	public ThemeLibrary themeLibrary;
	public GameManager gameManager;

	public void OnEnemyDeath(Enemy enemy){
		FireMiniEffect(enemy.EnemyType, enemy.transform.position);
	}

	private void FireSmallEffect(EnemyType type, Vector3 position){
		SmallDeathEffect effect = ObjectPool.Instance().Spawn(ObjectPool.SMALLDEATHEFFECT, position, Vector3.zero).GetComponent<SmallDeathEffect>();
		// The theme is looked up by enemy type so the effect's colours match the enemy that died,
		// and the scale is reset to one after spawning.
		effect.ApplyTheme(themeLibrary.FindByEnemyType(type));
		effect.transform.localScale = Vector3.one;
	}

	private void FireMiniEffect(EnemyType type, Vector3 position){
		SmallDeathEffectMini effect = ObjectPool.Instance().Spawn(ObjectPool.SMALLDEATHEFFECTMINI, position, Vector3.zero).GetComponent<SmallDeathEffectMini>();
		effect.ApplyTheme(themeLibrary.FindByEnemyType(type));
		effect.transform.localScale = Vector3.one;
	}
}

/// <summary>
/// All values are fixed in the constructor and exposed only through getter properties.
/// </summary>
public class EnemyDeathEvent {

	float timeOfDeath;
	EnemyType enemyType;
	Vector3 deathPosition;

	public EnemyDeathEvent(EnemyType enemyType, float timeOfDeath, Vector3 deathPosition){
		this.enemyType = enemyType;
		this.timeOfDeath = timeOfDeath;
		this.deathPosition = deathPosition;
	}

	public float TimeOfDeath {
		get { return timeOfDeath; }
	}

	public EnemyType EnemyType {
		get { return enemyType; }
	}

	public Vector3 DeathPosition {
		get { return deathPosition; }
	}
}
