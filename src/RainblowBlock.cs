/*
 * Pooled block that bounces around a screen rectangle and kills any live enemy it touches. When
 * its lifetime ends, it bursts into mini rainbow particles and returns to the pool. OnSpawned
 * resets the timer and scale, picks a random direction, and takes its floor from the PowerBarHook
 * object if one exists. FixedUpdate keeps it inside the bounds and moves it at constant speed,
 * while Update despawns it when the game stops or on timeout.
 */
using UnityEngine;

public class RainblowBlock : PoolableObject {

	private Vector2 direction;

    private Rigidbody2D rb;

	private GameManager _gameManager;

    private float minX;
    private float maxX;
    private float minY;
    private float maxY;

	private float time;
	private bool dying = false;

	private float timeAlive = 10f;
	public float TimeAlive {
		get {
			return timeAlive;
		}
		set {
			timeAlive = value;
		}
	}

	private void Awake() {
		_gameManager = FindObjectOfType<GameManager> ();

		rb = GetComponent<Rigidbody2D> ();

		// Starting direction before the first spawn; OnSpawned replaces it with a random one.
		direction = new Vector2 (0.2f, 0.2f);

		// Bounds span 5 to 95 percent of the screen width and 35 to 95 percent of its height,
		// converted to world coordinates.
		minX = TransformUtils.PercentToX (5);
		maxX = TransformUtils.PercentToX (95);

		minY = TransformUtils.PercentToY (35f);
		maxY = TransformUtils.PercentToY (95f);
	}
		
	public override void OnSpawned ()
	{
		transform.localScale = Vector3.one;
		dying = false;
		time = 0f;

		timeAlive = 10f;

		// Components are random in [-1, 1]; only the direction matters, since FixedUpdate
		// normalizes it.
		direction = new Vector2 (UnityEngine.Random.Range (-1f,1f), UnityEngine.Random.Range (-1f,1f));

		GameObject powerHook = GameObject.Find("PowerBarHook");
		if (null != powerHook) {
			minY = powerHook.transform.position.y;
		}
	}

	public Vector2 Direction {
		get {
			return direction;
		}
		set {
			direction = value;
		}
	}

	private void Update() {
		// When the game stops, the block despawns straight away without particles.
		if (!_gameManager.GameRunning) {
			ObjectPool.Instance().Despawn(this.transform);
			return;
		}

		time += Time.deltaTime;

		// dying makes sure the timeout burst is spawned only once.
		if (time > timeAlive && !dying) {
			dying = true;

			MiniRainbowParticles mrp = ObjectPool.Instance ().Spawn (ObjectPool.MINIRAINBOWPARTICLES, transform.position, Vector3.zero).
				GetComponent<MiniRainbowParticles> ();

			mrp.transform.position = this.transform.position;

			ObjectPool.Instance ().Despawn (this.transform);
		}
	}

	private void FixedUpdate() {
		
		// Hitting an edge clamps the block back inside and sets that axis to 1 pointing inward,
		// changing the angle: (0.3, 0.8) hitting the top becomes (0.3, -1).
		if (transform.position.y > maxY) {
			transform.position = new Vector3 (transform.position.x, maxY, transform.position.z);
			direction = new Vector2 (direction.x, -1);
		}

		if (transform.position.y < minY) {
			transform.position = new Vector3 (transform.position.x, minY, transform.position.z);
			direction = new Vector2 (direction.x, 1);
		}

		if (transform.position.x > maxX) {
			transform.position = new Vector3 (maxX, transform.position.y, transform.position.z);
			direction = new Vector2 (-1, direction.y);
		}

		if (transform.position.x < minX) {
			transform.position = new Vector3 (minX, transform.position.y, transform.position.z);
			direction = new Vector2 (1, direction.y);
		}

		// Normalizing keeps the speed at 5 units per second whatever the direction.
		Vector2 delta = 5f * direction.normalized * Time.fixedDeltaTime;
		rb.MovePosition (rb.position + delta);
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject != null) {
			Enemy e = other.GetComponent<Enemy> ();

			// Skips anything that isn't an enemy, enemies already dead, and enemies whose movement
			// collider is off.
			if (e == null || e.IsDead || !e.Movement.ColliderEnabled) {
				return;
			}

			_gameManager.Kill (e, false);

			MiniRainbowParticles mrp = ObjectPool.Instance ().Spawn (ObjectPool.MINIRAINBOWPARTICLES, transform.position, Vector3.zero).
				GetComponent<MiniRainbowParticles> ();

			// The burst appears at the killed enemy, not at the block.
			mrp.transform.position = e.transform.position;
		}
	}

}
