/*
 * Keeps an enemy type and looks up its theme variant in the theme library, starting with RANDOM on
 * Awake.
 */
using UnityEngine;

public class PowerParticles : MonoBehaviour {
	private EnemyType currentEnemyType;
	public EnemyType CurrentEnemyType;

	public ThemeLibrary themeLibrary;

	private ThemeVariant theme;

	public void Awake() {
		SetType (EnemyType.RANDOM);
	}

	public void SetType(EnemyType enemyType) {
		this.currentEnemyType = enemyType;
		this.theme = themeLibrary.FindByEnemyType (enemyType);
	}
}
