/*
 * One colored segment of the power bar, placed and sized in screen percentages, with particle
 * systems for dots, white dots and a glass-break burst. Initialize stores the center X and width
 * that PowerBar reads back to hit-test the player, and sizes the color bar. SetColors tints the
 * bar and both dot systems.
 */
using DG.Tweening;
using UnityEngine;

public class PowerBarRegion :PoolableObject {

	/// <summary>
	/// Height of the color bar in screen percent.
	/// </summary>
	private float HEIGHT_IN_PCT = 1f;

	public SpriteRenderer colorBar;
	public ParticleSystem dotsPS;
	public ParticleSystem whiteDotsPS;

	private EnemyType enemyType;

	public EnemyType EnemyType {
		get {
			return enemyType;
		}
	}

	public ParticleSystem glassBreakPS;

	private float percentX;
	private float percentWidth;

	private float bgTargetAlpha = 0f;

	public float PercentX {
		get {
			return percentX;
		}
	}

	public float PercentWidth {
		get {
			return percentWidth;
		}
	}

	public SpriteRenderer ColorBar {
		get {
			return colorBar;
		}
	}

	public void Initialize(float percentX, float percentWidth, EnemyType enemyType) {
		this.percentX = percentX;
		this.percentWidth = percentWidth;
		this.enemyType = enemyType;

		TransformUtils.SetPercentHeight (colorBar, HEIGHT_IN_PCT);
		TransformUtils.SetPercentWidth (colorBar, percentWidth);

		// PercentX is the region's center, so the whole object moves there while colorBar takes
		// the width.
		TransformUtils.SetPercentX (this, percentX);
	}

	public void SetColors(Color color) {
		colorBar.color = color;

		ParticleSystem.MainModule dotsMain = dotsPS.main;
		dotsMain.startColor = color;

		dotsMain = whiteDotsPS.main;
		dotsMain.startColor = color;
	}

	public void GlassBreak() {
		ParticleSystem.MainModule main = glassBreakPS.main;
		main.startColor = colorBar.color;
		// Each call picks a lifetime between 1 and 1.7 s, so regions breaking together don't fade
		// in step.
		main.startLifetime = UnityEngine.Random.Range (1f, 1.7f);
		glassBreakPS.Play ();

	}

	/// <summary>
	/// Switches only the colored dots; the white dots keep their state, so the active region stands
	/// out through the colored particles alone.
	/// </summary>
	public void SetActive(bool active) {
		if (active) {
			dotsPS.Play ();
		} else {
			dotsPS.Stop ();
		}
	}

	public void ToggleParticles(bool toggle) {
		if (toggle) {
			dotsPS.Play ();
			whiteDotsPS.Play ();
		} else {
			dotsPS.Stop ();
			whiteDotsPS.Stop ();
		}
	}

}
