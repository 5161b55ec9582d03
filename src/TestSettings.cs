/*
 * Holds global static switches for trails, several particle effects and the game loop, and gives
 * each switch a method that flips it and writes "NAME ON" or "NAME OFF" into its label. The
 * statics are shared by every instance and this class does not save them. A label changes only
 * when its own method runs, so until then it shows whatever text it was given.
 */
using TMPro;
using UnityEngine;

public class TestSettings : MonoBehaviour {

	/// <summary>
	/// Every switch starts as true.
	/// </summary>
	public static bool SETTING_TRAILS = true;
	public TextMeshProUGUI trails;

	public static bool SETTING_TAIL_PARTICLES = true;
	public TextMeshProUGUI tailparts;
	public TextMeshProUGUI squaresparts;
	public TextMeshProUGUI sparkparts;
	public TextMeshProUGUI glowdotsparts;
	public TextMeshProUGUI electricsparkparts;
	public TextMeshProUGUI deathParticles;
	public TextMeshProUGUI miniblastparticles;

	public static bool SETTING_SQUARESBACK_PARTICLES = true;
	public static bool SETTING_SPARK_PARTICLES = true;
	public static bool SETTING_GLOWDOTS_PARTICLES = true;
	public static bool SETTING_ELECTRIC_SPARKS_PARTICLES = true;
	public static bool DEATH_PARTICLES = true;
	public static bool MINIBLAST_PARTICLES = true;
	public static bool GAMELOOP_RUNNING = true;

	public TextMeshProUGUI gameloop;

	/// <summary>
	/// Each toggle method follows the same pattern; for example, if trails are on, calling this
	/// turns them off and the label reads "TRAILS OFF".
	/// </summary>
	public void Trails() {
		TestSettings.SETTING_TRAILS = !TestSettings.SETTING_TRAILS;
		trails.text = "TRAILS " + (TestSettings.SETTING_TRAILS ? "ON" : "OFF");
	}

	public void TailParticles() {
		TestSettings.SETTING_TAIL_PARTICLES = !TestSettings.SETTING_TAIL_PARTICLES;
		tailparts.text = "TailParts " + (TestSettings.SETTING_TAIL_PARTICLES ? "ON" : "OFF");
	}

	public void SquaresBack() {
		TestSettings.SETTING_SQUARESBACK_PARTICLES = !TestSettings.SETTING_SQUARESBACK_PARTICLES;
		squaresparts.text = "SquaresBackparts " + (TestSettings.SETTING_SQUARESBACK_PARTICLES ? "ON" : "OFF");
	}

	public void Spark() {
		TestSettings.SETTING_SPARK_PARTICLES = !TestSettings.SETTING_SPARK_PARTICLES;
		sparkparts.text = "Spark " + (TestSettings.SETTING_SPARK_PARTICLES ? "ON" : "OFF");
	}

	public void GlowDots() {
		TestSettings.SETTING_GLOWDOTS_PARTICLES = !TestSettings.SETTING_GLOWDOTS_PARTICLES;
		glowdotsparts.text = "GlowDots " + (TestSettings.SETTING_GLOWDOTS_PARTICLES ? "ON" : "OFF");
	}

	public void ElectricSparks() {
		TestSettings.SETTING_ELECTRIC_SPARKS_PARTICLES = !TestSettings.SETTING_ELECTRIC_SPARKS_PARTICLES;
		electricsparkparts.text = "ElectricSpark " + (TestSettings.SETTING_ELECTRIC_SPARKS_PARTICLES ? "ON" : "OFF");
	}

	public void DeathParticles() {
		TestSettings.DEATH_PARTICLES = !TestSettings.DEATH_PARTICLES;
		deathParticles.text = "Death Particles " + (TestSettings.DEATH_PARTICLES ? "ON" : "OFF");
	}

	public void MiniBlastParticles() {
		TestSettings.MINIBLAST_PARTICLES = !TestSettings.MINIBLAST_PARTICLES;
		miniblastparticles.text = "MiniBlastParticles " + (TestSettings.MINIBLAST_PARTICLES ? "ON" : "OFF");
	}

	public void GameLoopRunning() {
		TestSettings.GAMELOOP_RUNNING = !TestSettings.GAMELOOP_RUNNING;
		gameloop.text = "Gameloop " + (TestSettings.GAMELOOP_RUNNING ? "ON" : "OFF");
	}

	/// <summary>
	/// Needs a UIPanel component on the same GameObject.
	/// </summary>
	public void Hide() {
		GetComponent<UIPanel>().Hide(null, true);
	}

}
