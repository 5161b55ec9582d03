/*
 * Spawns pooled enemies and launches them onto the board in formations. SpawnEnemy picks a pool
 * prefab by type and initializes it with size, lifetime and speed multipliers, sometimes as a
 * faster variant. It freezes the enemy's own movement, attaches an incoming-enemy indicator and
 * registers the enemy in the game manager's enemy list. SpawnGroup works out entry and target
 * positions, in screen percentages, for each formation slot, calls SpawnEnemy and then gives each
 * enemy a delayed MoveTo. The move's completion events switch the collider and movement back on.
 * Awake must run before any group spawns so target heights are capped at the top panel's height.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
public class EnemySpawner : MonoBehaviour {
	public GameManager gameManager;
	public PowerBar powerBar;

	/// <summary>
	/// Highest target height as a screen percentage. It stays at 90 until Awake replaces it with
	/// the top panel hook's Y percentage.
	/// </summary>
	private float maxYTargetPct = 90f;

	/// <summary>
	/// Scratch list shared by every MoveTo call in SpawnGroup; it is cleared and refilled before
	/// each enemy is sent.
	/// </summary>
	private List<MoveCompletedEventType> moveEventTypes = new List<MoveCompletedEventType>(5);

	/// <summary>
	/// Entry delays in seconds. Non-sequential groups draw one per enemy so that group members
	/// arrive staggered.
	/// </summary>
	private readonly float[] entryTimes = { 0.6f, 0.8f, 1f, 1.2f, 1.4f };

	private void Awake() {
		maxYTargetPct = TransformUtils.YInPercent(gameManager.topPanelHook.transform);
	}

	/// <summary>
	/// Multipliers default to 1, which leaves the prefab's base values. The returned enemy is
	/// already in gameManager.Enemies with movement disabled, so the caller must position it and
	/// start it moving.
	/// </summary>
	public Enemy SpawnEnemy(EnemyType type, float targetSizeMultiplier = 1f, float secondsToDieMultiplier = 1f, float movementSpeedMultiplier = 1f) {
		// Integer Random.Range excludes its upper bound, so this draws 0 to 7; any value not
		// matched below falls to the yellow default.
		if(type == EnemyType.RANDOM) type = (EnemyType) UnityEngine.Random.Range(0, 8);
		
		Enemy e;
		switch(type) {
			case EnemyType.BLUE: e = ObjectPool.Instance().SpawnEnemy(ObjectPool.BLUEENEMY).GetComponent<BlueEnemy>(); break;
			case EnemyType.NATURE_GREEN: e = ObjectPool.Instance().SpawnEnemy(ObjectPool.NATUREGREENENEMY).GetComponent<NatureGreenEnemy>(); break;
			case EnemyType.ORANGE: e = ObjectPool.Instance().SpawnEnemy(ObjectPool.ORANGEENEMY).GetComponent<OrangeEnemy>(); break;
			case EnemyType.RED: e = ObjectPool.Instance().SpawnEnemy(ObjectPool.REDENEMY).GetComponent<RedEnemy>(); break;
			case EnemyType.PURPLE: e = ObjectPool.Instance().SpawnEnemy(ObjectPool.PURPLEENEMY).GetComponent<PurpleEnemy>(); break;
			case EnemyType.GREEN: e = ObjectPool.Instance().SpawnEnemy(ObjectPool.GREENENEMY).GetComponent<GreenEnemy>(); break;
			case EnemyType.SILVER: e = ObjectPool.Instance().SpawnEnemy(ObjectPool.SILVERENEMY).GetComponent<SilverEnemy>(); break;
			default: e = ObjectPool.Instance().SpawnEnemy(ObjectPool.YELLOWENEMY).GetComponent<YellowEnemy>(); break;
		}

		// The faster variant is a 40% roll. It happens only in campaign past level 80, or in
		// survival past wave 25 once more than 80 levels are unlocked.
		bool moreSpeedy = false;
		if(gameManager.GameMode == GameMode.CAMPAIGN) {
			if(gameManager.CampaignLevel > 80) moreSpeedy = UnityEngine.Random.value <= 0.4f;
		} else if(gameManager.GameMode == GameMode.SURVIVAL) {
			if(gameManager.CurrentWave > 25) {
				int unlockedLevels = LevelManager.Instance().LEVELS_UNLOCKED;
				if(unlockedLevels > 80) moreSpeedy = UnityEngine.Random.value <= 0.4f;
			}
		}

		e.Initialize(targetSizeMultiplier, secondsToDieMultiplier, movementSpeedMultiplier, moreSpeedy);

		// Each enemy gets a random spin between -300 and 300.
		e.Movement.RotationSpeed = UnityEngine.Random.Range(-300f, 300f);
		// Kept off so the enemy stays still until the caller's move completion turns movement back
		// on.
		e.Movement.MovementEnabled = false;

		// Pooled instances are reused, so type-specific state is reset here: red enemies start
		// unreplicated and purple ones start in state 3.
		if(e is RedEnemy) {
			RedEnemy re = e as RedEnemy;
			re.Replicated = false;
		} else if(e is PurpleEnemy) {
			PurpleEnemy pe = e as PurpleEnemy;
			pe.State = 3;
		}
		
		// The indicator is placed at X 50%, Y 150%, the same height the top formations spawn from.
		IncomingEnemyIndicator indicator = ObjectPool.Instance().Spawn(ObjectPool.INCOMINGENEMYINDICATOR, Vector3.zero, Vector3.zero).GetComponent<IncomingEnemyIndicator>();
		TransformUtils.SetPercentXY(indicator, 50f, 150f);

		indicator.SetEnemy(e);

		gameManager.Enemies.Add(e);

		return e;
	}

	/// <summary>
	/// A null or empty type list falls back to a single RANDOM entry, so each slot rolls its own
	/// type. With forward set, enemies head for the target matching their spawn column or row
	/// instead of a random one. With sequential set, every enemy gets the same 0.5 s delay. Group
	/// types not listed here spawn nothing.
	/// </summary>
	public void SpawnGroup(EnemyGroupType groupType, List<EnemyType> enemyTypes, bool forward = false, bool sequential = false) {
		if(enemyTypes == null || enemyTypes.Count == 0) {
			enemyTypes = new List<EnemyType> { EnemyType.RANDOM };
		}

		switch(groupType) {
			case EnemyGroupType.TOP_2:
			case EnemyGroupType.TOP_3:
			case EnemyGroupType.TOP_4:
			case EnemyGroupType.TOP_5:
				// Nothing spawns when the board is full. The loop also rechecks on each iteration,
				// so a group can be cut short part way through.
				if(gameManager.EnemyBoardFull) break;

				#region Top row only
				int enemyCount = 1;
				if(groupType == EnemyGroupType.TOP_2) enemyCount = 2;
				else if(groupType == EnemyGroupType.TOP_3) enemyCount = 3;
				else if(groupType == EnemyGroupType.TOP_4) enemyCount = 4;
				else if(groupType == EnemyGroupType.TOP_5) enemyCount = 5;

				// The slots split the width into enemyCount + 1 equal bands. For TOP_3 the band is
				// 25, which gives X at 25, 50 and 75.
				float bandWidthX = 100f / (enemyCount + 1);
				float spawnXPct = bandWidthX;
				float spawnYPct = 0f;

				float targetXPct = 0f;

				for(int i=0;i<enemyCount;i++) {
					if(gameManager.EnemyBoardFull) break;

					targetXPct = bandWidthX + i * spawnXPct;

					Vector3 spawnPos = TransformUtils.PercentToXY(targetXPct, 150f);
					// With forward false, target X is random between 10 and 90 whatever the spawn
					// column is, so entry paths can cross.
					Vector3 targetPos = TransformUtils.PercentToXY(forward ? targetXPct : UnityEngine.Random.Range(10f, 90f), maxYTargetPct);
					Vector3 direction = (targetPos - spawnPos).normalized;
			
					// speed
					float speedMultiplier = UnityEngine.Random.Range(0.8f, 1.2f);
					float sizeMultiplier = UnityEngine.Random.Range(0.9f, 1.5f);
					float secondsToDieMultiplier = UnityEngine.Random.Range(0.9f, 1.2f);

					if(gameManager.GameMode == GameMode.CAMPAIGN && gameManager.CampaignLevel % 10 == 3) {
						speedMultiplier = 0.5f;
						sizeMultiplier = 1.3f;
						secondsToDieMultiplier = 0.5f;
					}

					if(gameManager.GameMode == GameMode.CAMPAIGN && gameManager.CampaignLevel % 10 == 5) {
						speedMultiplier = 0.7f;
						sizeMultiplier = 1.6f;
						secondsToDieMultiplier = 0.5f;
					}

					speedMultiplier = 0.75f;
					sizeMultiplier = 1.4f;
					secondsToDieMultiplier = 0.6f;
					if(gameManager.GameMode == GameMode.SURVIVAL) {
						if(gameManager.CurrentWave < 30) {
							sizeMultiplier = UnityEngine.Random.Range(0.9f, 1.2f);
						} else if(gameManager.CurrentWave >= 30 && gameManager.CurrentWave < 50) {
							sizeMultiplier = UnityEngine.Random.Range(1.1f, 1.3f);
						} else if(gameManager.CurrentWave >= 50 && gameManager.CurrentWave < 80) {
							sizeMultiplier = UnityEngine.Random.Range(1.4f, 1.7f);
						} else {
							sizeMultiplier = UnityEngine.Random.Range(1.7f, 2.2f);
						}
					}

					// Each slot picks a random entry from enemyTypes, so a type listed twice is
					// twice as likely.
					Enemy e = SpawnEnemy(enemyTypes[UnityEngine.Random.Range(0, enemyTypes.Count)], sizeMultiplier, secondsToDieMultiplier, speedMultiplier);
					e.thisTransform.position = spawnPos;
					e.Movement.Direction = (targetPos - spawnPos).normalized;
					// The collider stays off during the entry move. The completion list re-enables
					// the collider and movement, and for top formations also adds
					// MOVE_TO_POWER_SOURCE.
					e.Movement.ColliderEnabled = false;
					e.Movement.InitialSpeedUp = false;

					// Sequential groups use a fixed 0.5 s delay; other groups draw from
					// entryTimes, 0.6 to 1.4 s.
					float enterDelay = sequential ? 0.5f : entryTimes[UnityEngine.Random.Range(0, entryTimes.Length)];
					moveEventTypes.Clear();
					moveEventTypes.Add(MoveCompletedEventType.ENABLE_COLLIDER);
					moveEventTypes.Add(MoveCompletedEventType.ENABLE_MOVEMENT);
					moveEventTypes.Add(MoveCompletedEventType.MOVE_TO_POWER_SOURCE);
					e.MoveTo(spawnPos, targetPos, direction, enterDelay, moveEventTypes);
				}
				#endregion
				break;
			case EnemyGroupType.TOP_1_AND_1:
			case EnemyGroupType.TOP_2_AND_2:
			case EnemyGroupType.TOP_3_AND_3:
				if(gameManager.EnemyBoardFull) break;

				#region Top rows
				// Slots come in mirrored pairs, so the counts are 2, 4 or 6.
				enemyCount = 2;
				if(groupType == EnemyGroupType.TOP_1_AND_1) enemyCount = 2;
				else if(groupType == EnemyGroupType.TOP_2_AND_2) enemyCount = 4;
				else if(groupType == EnemyGroupType.TOP_3_AND_3) enemyCount = 6;

				bandWidthX = 10f;
				spawnXPct = bandWidthX;
				spawnYPct = 0f;

				targetXPct = 0f;

				for(int i=0;i<enemyCount;i++) {
					if(gameManager.EnemyBoardFull) break;

					// Slots fill inward from the edges in pairs: 10/90, then 20/80, then 30/70.
					// TOP_2_AND_2 therefore uses X 10, 90, 20 and 80.
					if(i == 0) targetXPct = 10;
					else if(i == 1) targetXPct = 90;
					else if(i == 2) targetXPct = 20;
					else if(i == 3) targetXPct = 80;
					else if(i == 4) targetXPct = 30;
					else if(i == 5) targetXPct = 70;
				
					Vector3 spawnPos = TransformUtils.PercentToXY(targetXPct, 150f);
					Vector3 targetPos = TransformUtils.PercentToXY(forward ? targetXPct : UnityEngine.Random.Range(10f, 90f), maxYTargetPct);
					Vector3 direction = (targetPos - spawnPos).normalized;
			
					// speed
					float speedMultiplier = UnityEngine.Random.Range(0.8f, 1.2f);
					float sizeMultiplier = UnityEngine.Random.Range(0.9f, 1.5f);
					float secondsToDieMultiplier = UnityEngine.Random.Range(0.9f, 1.2f);

					if(gameManager.GameMode == GameMode.CAMPAIGN && gameManager.CampaignLevel % 10 == 3) {
						speedMultiplier = 0.5f;
						sizeMultiplier = 1.3f;
						secondsToDieMultiplier = 0.5f;
					}

					if(gameManager.GameMode == GameMode.CAMPAIGN && gameManager.CampaignLevel % 10 == 5) {
						speedMultiplier = 0.7f;
						sizeMultiplier = 1.6f;
						secondsToDieMultiplier = 0.5f;
					}

					speedMultiplier = 0.75f;
					sizeMultiplier = 1.4f;
					secondsToDieMultiplier = 0.6f;
					if(gameManager.GameMode == GameMode.SURVIVAL) {
						if(gameManager.CurrentWave < 30) {
							sizeMultiplier = UnityEngine.Random.Range(0.9f, 1.2f);
						} else if(gameManager.CurrentWave >= 30 && gameManager.CurrentWave < 50) {
							sizeMultiplier = UnityEngine.Random.Range(1.1f, 1.3f);
						} else if(gameManager.CurrentWave >= 50 && gameManager.CurrentWave < 80) {
							sizeMultiplier = UnityEngine.Random.Range(1.4f, 1.7f);
						} else {
							sizeMultiplier = UnityEngine.Random.Range(1.7f, 2.2f);
						}
					}

					Enemy e = SpawnEnemy(enemyTypes[UnityEngine.Random.Range(0, enemyTypes.Count)], sizeMultiplier, secondsToDieMultiplier, speedMultiplier);
					e.thisTransform.position = spawnPos;
					e.Movement.Direction = (targetPos - spawnPos).normalized;
					e.Movement.ColliderEnabled = false;
					e.Movement.InitialSpeedUp = false;

					float enterDelay = sequential ? 0.5f : entryTimes[UnityEngine.Random.Range(0, entryTimes.Length)];
					moveEventTypes.Clear();
					moveEventTypes.Add(MoveCompletedEventType.ENABLE_COLLIDER);
					moveEventTypes.Add(MoveCompletedEventType.ENABLE_MOVEMENT);
					moveEventTypes.Add(MoveCompletedEventType.MOVE_TO_POWER_SOURCE);
					e.MoveTo(spawnPos, targetPos, direction, enterDelay, moveEventTypes);
				}
				#endregion
				break;
			case EnemyGroupType.SIDES_1_AND_1:
			case EnemyGroupType.SIDES_2_AND_2:
			case EnemyGroupType.SIDES_3_AND_3:
			case EnemyGroupType.SIDES_4_AND_4:
				// In side rows, even slots enter from the left at -30% X and odd slots from the
				// right at 130%.
				if(gameManager.EnemyBoardFull) break;

				#region Sideway rows
				enemyCount = 1;
				if(groupType == EnemyGroupType.SIDES_1_AND_1) enemyCount = 2;
				else if(groupType == EnemyGroupType.SIDES_2_AND_2) enemyCount = 4;
				else if(groupType == EnemyGroupType.SIDES_3_AND_3) enemyCount = 6;
				else if(groupType == EnemyGroupType.SIDES_4_AND_4) enemyCount = 8;

				spawnYPct = 0f;

				for(int i=0;i<enemyCount;i++) {
					if(gameManager.EnemyBoardFull) break;

					if(i % 2 == 0) spawnXPct = -30f;
					else spawnXPct = 130f;
					// Each left/right pair shares a row, and the rows step down through 90, 78, 66
					// and 54; SIDES_4_AND_4 uses all four rows.
					if(i < 2) spawnYPct = 90;
					else if(i >= 2 && i < 4) spawnYPct = 78;
					else if(i >= 4 && i < 6) spawnYPct = 66;
					else if(i >= 6 && i < 8) spawnYPct = 54;
					Vector3 spawnPos = TransformUtils.PercentToXY(spawnXPct, spawnYPct);
					// Targets sit at X 10 or 90 on the entry side. With forward set the row height
					// is kept; otherwise Y is random between 54 and maxYTargetPct.
					Vector3 targetPos = TransformUtils.PercentToXY(i % 2 == 0 ? 10f : 90f, forward ? spawnYPct : UnityEngine.Random.Range(54f, maxYTargetPct));
			
					// speed
					float speedMultiplier = UnityEngine.Random.Range(0.8f, 1.2f);
					float sizeMultiplier = UnityEngine.Random.Range(0.9f, 1.5f);
					float secondsToDieMultiplier = UnityEngine.Random.Range(0.9f, 1.2f);

					if(gameManager.GameMode == GameMode.CAMPAIGN && gameManager.CampaignLevel % 10 == 3) {
						speedMultiplier = 0.5f;
						sizeMultiplier = 1.3f;
						secondsToDieMultiplier = 0.5f;
					}

					speedMultiplier = 0.75f;
					sizeMultiplier = 1.4f;
					secondsToDieMultiplier = 0.6f;
					if(gameManager.GameMode == GameMode.CAMPAIGN && gameManager.CampaignLevel % 10 == 5) {
						speedMultiplier = 0.7f;
						sizeMultiplier = 1.6f;
						secondsToDieMultiplier = 0.5f;
					}

					if(gameManager.GameMode == GameMode.SURVIVAL) {
						if(gameManager.CurrentWave < 30) {
							sizeMultiplier = UnityEngine.Random.Range(0.9f, 1.2f);
						} else if(gameManager.CurrentWave >= 30 && gameManager.CurrentWave < 50) {
							sizeMultiplier = UnityEngine.Random.Range(1.1f, 1.3f);
						} else if(gameManager.CurrentWave >= 50 && gameManager.CurrentWave < 80) {
							sizeMultiplier = UnityEngine.Random.Range(1.4f, 1.7f);
						} else {
							sizeMultiplier = UnityEngine.Random.Range(1.7f, 2.2f);
						}
					}

					Enemy e = SpawnEnemy(enemyTypes[UnityEngine.Random.Range(0, enemyTypes.Count)], sizeMultiplier, secondsToDieMultiplier, speedMultiplier);
					e.thisTransform.position = spawnPos;
					e.Movement.ColliderEnabled = false;
					e.Movement.InitialSpeedUp = false;
					// A random vertical nudge of up to ±0.5 is added after normalizing, so the
					// direction passed to MoveTo is generally not unit length.
					Vector2 entryDirection = (targetPos - spawnPos).normalized;
					entryDirection += new Vector2(0, UnityEngine.Random.Range(-0.5f, 0.5f));

					float enterDelay = sequential ? 0.5f : entryTimes[UnityEngine.Random.Range(0, entryTimes.Length)];
					// Side entries leave out MOVE_TO_POWER_SOURCE and only re-enable the collider
					// and movement.
					moveEventTypes.Clear();
					moveEventTypes.Add(MoveCompletedEventType.ENABLE_COLLIDER);
					moveEventTypes.Add(MoveCompletedEventType.ENABLE_MOVEMENT);
					e.MoveTo(spawnPos, targetPos, entryDirection, enterDelay, moveEventTypes);
				}
				#endregion
				break;
		}
	}
}
