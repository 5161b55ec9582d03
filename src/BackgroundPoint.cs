/*
 * Moves a point in one of two modes. While floating, it picks a random nearby target every three
 * seconds and eases toward it. With floating cleared after SetDestination, it travels to the
 * destination over the given time, then adopts it as home and resumes floating once within 0.01
 * units.
 */
using UnityEngine;

public class BackgroundPoint : MonoBehaviour 
{
	public bool floating = true;
	private int connections;

	public static readonly float MOVING_SPEED = 1/3f;
	public static readonly float FLOATING_SPEED = 0.2f;

	public float speed = FLOATING_SPEED;
					
	public Vector3 homePos;
	public Vector3 targetPos;

	private float floatingRadius = 1f;

	public int Connections {
		get { return connections; }
		set { connections = value; }
	}

	public float FloatingRadius 
	{
		get { return floatingRadius; }
		set { floatingRadius = value; }
	}

	private Vector3 candidatePos;

	void Awake ()
	{
		homePos = transform.position;
		targetPos = transform.position;
		candidatePos = transform.position;
	}

	private float timeNow;	
	private float nextTargetTime;

	void Update () 
	{
		if (floating) {
			speed = FLOATING_SPEED;
			timeNow = Time.time * 1000;

			if (timeNow > nextTargetTime) {
				nextTargetTime = timeNow + 3000;
				candidatePos = transform.position + Random.insideUnitSphere * floatingRadius;

				// Candidates one unit or more from homePos are dropped, which keeps the point from
				// drifting away; the old target stays until a later pick succeeds.
				if (Vector3.Distance(candidatePos, homePos) < 1f) {
					targetPos = candidatePos;
				}
			}

			transform.position = Vector3.Lerp (transform.position, targetPos, Time.deltaTime * speed);
		} else {
			speed = MOVING_SPEED;

			if (Vector3.Distance (transform.position, targetPos) < 0.01f) {
				homePos = transform.position;
				floating = true;
			}

			t += Time.deltaTime / timeToReachTarget;
			transform.position = Vector3.Slerp (startPosition, targetPos, t);
		}
	}

	private float t;
	private float timeToReachTarget;
	private Vector3 startPosition;

	/// <summary>
	/// Does not clear floating itself; the caller must set it false for the timed path to run.
	/// </summary>
	public void SetDestination (Vector3 destination, float time)
	{
		t = 0;
		startPosition = transform.position;
		timeToReachTarget = time;
		targetPos = destination;
	}
}
