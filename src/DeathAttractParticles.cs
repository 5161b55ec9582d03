/*
 * A pooled particle burst that, once given a target, waits 0.6 seconds, then shrinks toward zero
 * while easing toward the target, and despawns at two seconds.
 */
using UnityEngine;
using DG.Tweening;

public class DeathAttractParticles : PoolableObject {

	private bool moving = false;
	Transform target;
	ParticleSystem ps;
	float time = 0;

	void Awake () {
		this.ps = GetComponentInChildren<ParticleSystem> ();
	}

	public void SetTarget(Transform target){
		this.target = target;
		// Resetting time here restarts the sequence if a target is set again.
		time = 0;
	}

	public void SetColors(ThemeVariant themeVariant){
		ParticleSystem.MainModule main = ps.main;
		main.startColor = themeVariant.deathSparksColor;
	}

	public override void OnSpawned(){
		moving = false;
		time = 0;
		transform.localScale = Vector3.one;
		ps.Play ();
	}

	// Update is called once per frame
	void Update () {
		// Without a target the timer never runs, so the object neither moves nor despawns on its
		// own.
		if (target != null) {
			time += Time.deltaTime;
			if (time > 0.6f) {
				if (!moving) {
					moving = true;
				}
				transform.localScale = Vector3.Lerp (transform.localScale, Vector3.zero, Time.deltaTime * 3);
			}
			if (time >= 2) {
				ObjectPool.Instance ().Despawn (transform);
				return;
			}
		}
		if (moving && target != null) {
			transform.position = Vector3.Lerp (transform.position, target.transform.position, Time.deltaTime * 5);
		}
	}
}
