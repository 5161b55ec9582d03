/*
 * Stretches a glass particle emitter across the screen width at top center and fires it in an
 * enemy type's body color, with a sound.
 */
using UnityEngine;

public class ProgressGlassBreak : MonoBehaviour {

	public ParticleSystem glassPS;

	public ThemeLibrary themeLibrary;

	private void Awake() {
		ParticleSystem.ShapeModule shape = glassPS.shape;
		shape.scale = new Vector2 (TransformUtils.ScreenWidth (), 1f);

		// 50% X and 100% Y put it at the top center of the screen.
		TransformUtils.SetPercentXY (this.transform, 50f, 100f);
	}

	public void InitializeAndBreak(EnemyType type) {
		ParticleSystem.MainModule main = glassPS.main;
		main.startColor = themeLibrary.FindByEnemyType (type).bodyColor;

		glassPS.Play ();

		SoundMgr.Instance ().PlayGlassBreak ();
	}


}
