using UnityEngine;
public class GameData {
	public Objective[] objectives;
	public Level level;
	public bool completed;

	public GameMode gameMode = GameMode.SURVIVAL;

	/// <summary>
	/// Counters default to 1, not 0.
	/// </summary>
	public int seconds = 1, enemiesKilled = 1;
	public int waveCount = 1;
	public float achievedScore = 1f;

}
