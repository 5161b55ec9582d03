/*
 * A pooled blast that eases its scale toward ten, fades its first sprite after half a second and
 * despawns itself after three seconds. While under two seconds old and not visual-only, it kills
 * each live Enemy its trigger touches through GameManager and spawns mini rainbow particles on
 * that enemy.
 */
using UnityEngine;
using DG.Tweening;

public class CumulationBlastEffect : PoolableObject {

	private float time = 0;

	public SpriteRenderer first;
	public SpriteRenderer second;
	public SpriteRenderer third;
	public SpriteRenderer fourth;

	Color firstColor;
	Color secondColor;
	Color thirdColor;
	Color fourthColor;

	Color firstTargetColor;
	Color secondTargetColor;
	Color thirdTargetColor;
	Color fourthTargetColor;

	private GameManager _gameManager;
	public bool visualOnly = true;

	Vector3 MAX_SCALE = Vector3.one*10;

	// Use this for initialization
	void Awake() {
		_gameManager = FindObjectOfType<GameManager>();

		transform.localScale = Vector3.zero;
		firstColor = first.color;
		// The target colour keeps the original RGB with zero alpha, so the fade only changes
		// transparency.
		firstTargetColor = new Color(first.color.r, first.color.g, first.color.b, 0f);
	}

	public override void OnSpawned(){
		time = 0f;
		transform.localScale = Vector3.zero;
		first.color = firstColor;
		// Pooled spawns switch damage on; until OnSpawned runs, the true default keeps the blast
		// harmless.
		visualOnly = false;
	}

	public void SetCustomColor(Color color){
		first.color = color;
	}

	void Update () {
		// A per-frame Lerp fraction eases the growth: each frame closes 1.2 × deltaTime of the
		// remaining gap, about 2% at 60 fps, so growth slows as it nears MAX_SCALE.
		transform.localScale = Vector3.Lerp(transform.localScale, MAX_SCALE, Time.deltaTime*1.2f);
		time += Time.deltaTime; 
		if (time > 0.5f){
			float speed = Time.deltaTime * 2f;
			first.color = Color.Lerp (first.color, firstTargetColor, speed);
		}
		if (time > 3f) {
			ObjectPool.Instance ().Despawn (transform);
		}
	}

	void OnTriggerEnter2D(Collider2D other){
		if (other.gameObject != null) {
			if (time >= 2f || visualOnly) {
				return;
			}

			if (other.gameObject != null) {
				Enemy enemy = other.GetComponent<Enemy> ();
				if (enemy && !enemy.IsDead) {
					_gameManager.Kill (enemy, true);
					MiniRainbowParticles rainbowParticles = ObjectPool.Instance ().Spawn (ObjectPool.MINIRAINBOWPARTICLES, transform.position, Vector3.zero).GetComponent<MiniRainbowParticles> ();
					rainbowParticles.transform.position = enemy.transform.position;
				}
			}
		}
	}

}
