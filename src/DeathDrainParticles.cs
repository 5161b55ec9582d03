/*
 * A pooled trail that chases a target with growing pull until it arrives, loses the target or
 * passes three seconds. It then waits one more second, and finally tweens its scale and trail
 * colours to zero over one second before despawning.
 */
using UnityEngine;
using DG.Tweening;

public class DeathDrainParticles : PoolableObject {

	[Header("Configuration")]
	public TrailRenderer trail;
	public ParticleSystem[] particleSystems;
	private float speed = 5f;

	private Transform target;
	private float timeAlive;
	private float deadTimer;
	private bool waitingToDestroy;
	private bool isDead = false;
	private bool isDestroyed = false;

	public override void OnSpawned(){
		timeAlive = 0;
		speed = 5;
		deadTimer = 0;
		waitingToDestroy = isDead = isDestroyed = false;

		transform.localScale = Vector3.one * 0.7f;
	}

	public void SetTarget(Transform target){
		this.target = target;
	}

	public void SetColors(ThemeVariant theme){
		Color bodyColor = theme.bodyColor;
		// The same half-alpha body colour goes to both trail ends and every listed particle
		// system.
		bodyColor.a = 0.5f;
		trail.startColor = bodyColor;
        trail.endColor = bodyColor;
		for (int i = 0; i < particleSystems.Length; i++) {
			ParticleSystem.MainModule main = particleSystems[i].main;
			main.startColor = bodyColor;
		}
	}

	// Update is called once per frame
	void Update () {
		if (target != null) {
			transform.position = Vector3.Lerp(transform.position, target.transform.position, Time.deltaTime * speed);
		}
		// isDestroyed starts the tweens just once, while the chase above keeps running during the
		// fade.
		if (isDead && !isDestroyed) {
			isDestroyed = true;
			transform.DOScale(0, 1).OnComplete(() => {
				ObjectPool.Instance().Despawn(transform);
			});
			DOTween.To(() => trail.startColor, 
				x => trail.startColor = x, Colors.ALPHA_ZERO, 1);
			DOTween.To(() => trail.endColor, 
				x => trail.endColor = x, Colors.ALPHA_ZERO, 1);
			return;
		}
		if (waitingToDestroy) {
			deadTimer += Time.deltaTime;
			if (deadTimer > 1) {
				isDead = true;
			}
			return;
		}
		timeAlive += Time.deltaTime;
		// The Lerp fraction is deltaTime × speed, and speed rises from 5 at spawn to 10 after one
		// second, so the pull tightens as it flies.
		speed += Time.deltaTime * 5;
		if (target == null || timeAlive > 3) {
			waitingToDestroy = true;
			return;
		}
		if (Vector3.Distance (transform.position, target.transform.position) < 0.1f) {
			waitingToDestroy = true;
		}
	}
}
