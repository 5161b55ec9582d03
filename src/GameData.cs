/*
 * Plain data holder for one game session's setup and outcome; the mode defaults to survival and
 * the wave count starts at 1.
 */
using UnityEngine;
public class GameData {
	public Objective[] objectives;
	public Level level;
	public bool completed;

	public GameMode gameMode = GameMode.SURVIVAL;

	public int seconds = 0, enemiesKilled = 0;
	public int waveCount = 1;
	public float achievedScore = 0f;

}
