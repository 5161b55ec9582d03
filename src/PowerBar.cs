/*
 * Splits a horizontal bar into colored regions, one per enemy type, and tracks which region the
 * player is over to decide the current power type. InitializeAndShow builds equal-width region
 * data. Initialize then returns the old regions to the pool and lays the new ones out left to
 * right through AddRegion, and Show scales them in. Update calls CheckRegion about every 50 ms,
 * which maps the player's screen-X percentage to a region index. Only a change of index runs
 * UpdateCurrentPowerType, which plays the dot particles on the matching region, stops them on the
 * rest and records that region's enemy type.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerBar : MonoBehaviour {

	public RectTransform powerBarHook;
	public PlayerController player;
	public PowerBarRegion powerBarRegionPrefab;

	public List<PowerBarRegion> regions = new List<PowerBarRegion> ();
	/// <summary>
	/// Scratch list reused by GetRegionPosition so a call doesn't allocate a new list.
	/// </summary>
	private List<PowerBarRegion> selectedRegions = new List<PowerBarRegion> (3);

	private ThemeLibrary themeLibrary;
	/// <summary>
	/// Running left edge, in screen percent, where AddRegion places the next region; Initialize
	/// resets it to 0.
	/// </summary>
	private float currentX;

	private float playerPercentX;
	private float min;
	private float max;

	private Vector3 shownPosition;
	private Vector3 hiddenPosition;

	private EnemyType currentPowerType = EnemyType.BLUE;
	private int currentRegionIndex = 0;

	/// <summary>
	/// Time in milliseconds (Time.time * 1000) after which Update runs the next CheckRegion.
	/// </summary>
	private float nextRegionChangeCheck;

	void Awake() {
		themeLibrary = GlobalAssets.Instance ().themeLibrary;
		
		// Places the bar at the same vertical screen percentage as powerBarHook.
		TransformUtils.SetPercentY (this, TransformUtils.YInPercent (powerBarHook));

		shownPosition = this.transform.localPosition;
		hiddenPosition = this.transform.localPosition;
	}

	public void InitializeAndShow(List<EnemyType> enemyTypes) {
		if (enemyTypes == null || enemyTypes.Count == 0) {
			throw new Exception ("Couldn't initialize a power bar with empty input");
		}

		//Calculate all regions to have equal sizes
		float sizePerRegion = 100f / enemyTypes.Count;

		// With three types, each region gets 100 / 3, about 33.33 percent.
		PowerBarRegionData[] regionDatas = new PowerBarRegionData[enemyTypes.Count];
		for(int i = 0; i < enemyTypes.Count; i++) {
			regionDatas [i] = new PowerBarRegionData () {
				percentAmount = sizePerRegion,
				enemyType = enemyTypes[i]
			};
		}

		Initialize (regionDatas);

		Show ();

		// Checks at once so the power type matches the player's position without waiting for the
		// next Update tick.
		CheckRegion ();

	}

	public void Show() {
		for(int i = 0; i < regions.Count; i++) {
			PowerBarRegion powerBarRegion = regions [i];

			powerBarRegion.ToggleParticles (true);
			powerBarRegion.transform.localScale = Vector3.zero;

			// DOKill drops any scale tween still running, such as one from Hide, so the 0.7 s grow
			// from zero starts cleanly.
			powerBarRegion.transform.DOKill ();
			powerBarRegion.transform.DOScale (Vector3.one, 0.7f);
		}
	}

	public void Hide() {
		for(int i = 0; i < regions.Count; i++) {
			PowerBarRegion powerBarRegion = regions [i];

			// Stops the colored dots first, then all particles, while the region shrinks to zero.
			powerBarRegion.SetActive (false);
			powerBarRegion.ToggleParticles (false);

			powerBarRegion.transform.DOKill ();
			powerBarRegion.transform.DOScale (Vector3.zero, 0.7f);
		}
	}


	private void AddRegion(EnemyType enemyType, float percentAmount) {
		PowerBarRegion powerBarRegion = ObjectPool.Instance ().Spawn (ObjectPool.POWERBARREGION, this.transform).GetComponent<PowerBarRegion>();
		powerBarRegion.transform.localPosition = Vector3.zero;

		// A region is positioned by its center, which is the running left edge plus half its
		// width; widths of 50 and 50 give centers 25 and 75.
		powerBarRegion.Initialize (currentX + (percentAmount / 2f), percentAmount, enemyType);
		currentX += percentAmount;

		ThemeVariant theme = themeLibrary.FindByEnemyType (enemyType);
		powerBarRegion.SetColors (theme.progressBarColor);

		regions.Add (powerBarRegion);
	}

	private void Initialize(params PowerBarRegionData[] regionDatas) {
		currentX = 0;

		// Old regions go back to the pool before the new layout is built; null entries are
		// skipped.
		for (int i = 0; i < regions.Count; i++) {
			if (regions [i] != null) {
				ObjectPool.Instance ().Despawn (regions [i].gameObject);
			}
		}
		regions.Clear ();
		// -1 means no region is selected, so the next CheckRegion sees a change as soon as the
		// player is inside any region.
		currentRegionIndex = -1;

		// With no data, the bar falls back to a single full-width BLUE region.
		if (regionDatas == null || regionDatas.Length == 0) {
			regionDatas = new PowerBarRegionData[1] {
				new PowerBarRegionData() {
					percentAmount = 100f,
					enemyType = EnemyType.BLUE
				}
			};
		}

		float totalPercentAmount = 0f;
		for (int i = 0; i < regionDatas.Length; i++) {
			totalPercentAmount += regionDatas [i].percentAmount;
		}

		// Exact float comparison: unless the widths sum to exactly 100, every region gets an equal
		// share instead, so three regions of 33.33 (sum 99.99) each become 100 / 3.
		if (totalPercentAmount != 100f) {
			//They don't fill the entire thing so we manually set them
			for (int i = 0; i < regionDatas.Length; i++) {
				regionDatas [i].percentAmount = 100f / regionDatas.Length;
			}
		}

		//Finally add all of the regions generated
		for(int i = 0; i < regionDatas.Length; i++) {
			AddRegion(regionDatas[i].enemyType, regionDatas[i].percentAmount);
		}

	}

	/// <summary>
	/// Returns the world position of a randomly chosen region of the given type, or, if there is
	/// none, a point at a random X percentage and 0 Y percent.
	/// </summary>
	public Vector3 GetRegionPosition(EnemyType type) {
		selectedRegions.Clear ();

		for (int i = 0; i < regions.Count; i++) {
			if (regions [i].EnemyType == type) {
				selectedRegions.Add (regions [i]);
			}
		}

		if (selectedRegions.Count > 0) {
			// The integer Random.Range excludes its upper bound, so the index is always valid.
			return selectedRegions [UnityEngine.Random.Range (0, selectedRegions.Count)].colorBar.transform.position;
		} else {
			return TransformUtils.PercentToXY (UnityEngine.Random.Range (0, 100f), 0);
		}
	}

	public EnemyType GetCurrentPowerType() {
		return currentPowerType;
	}

	private void Update() {
		float currentTime = Time.time * 1000;
		if (currentTime > nextRegionChangeCheck) {
			nextRegionChangeCheck = currentTime + 50;

			CheckRegion ();
		}
	}
		
	public void CheckRegion() {
		// While no game is running, the current region and power type stay as they were.
		if (!GameManager.Instance ().GameRunning) {
			return;
		}

		playerPercentX = TransformUtils.XInPercent (player.transform);

		PowerBarRegion r = null;
		// Stays -1 when the player is outside every region, and UpdateCurrentPowerType turns that
		// into BLUE.
		int newRegionIndex = -1;
		for (int i = 0; i < regions.Count; i++) {
			r = regions [i];

			// Bounds are the center plus or minus half the width and include both ends, so a
			// player exactly on a shared edge matches the left region first because of the break.
			min = r.PercentX - (r.PercentWidth / 2f);
			max = r.PercentX + (r.PercentWidth / 2f);

			if (playerPercentX >= min && playerPercentX <= max) {
				newRegionIndex = i;
				break;
			}
		}

		if (currentRegionIndex != newRegionIndex) {
			currentRegionIndex = newRegionIndex;
			UpdateCurrentPowerType ();
		}
	}

	private void UpdateCurrentPowerType() {
		if (player == null || player.gameObject == null || regions.Count == 0) {
			currentPowerType = EnemyType.BLUE;
		}

		PowerBarRegion currentRegion = null;

		PowerBarRegion region;
		// Only the region at currentRegionIndex keeps its colored dots playing; with -1, all of
		// them are stopped.
		for (int i = 0; i < regions.Count; i++) {
			region = regions [i];

			if (i == currentRegionIndex) {
				currentRegion = region;

				region.SetActive (true);
			} else {
				region.SetActive (false);
			}
		}

		currentPowerType = (currentRegion == null) ? EnemyType.BLUE : currentRegion.EnemyType;
	}

	/// <summary>
	/// Plays each region's glass-break burst.
	/// </summary>
	public void BreakGlass() {
		for (int i = 0; i < regions.Count; i++) {
			regions [i].GlassBreak ();
		}
	}

}
