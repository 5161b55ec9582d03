/*
 * Pooled firework shell. Initialize places it at -20% screen height and, after a delay, tweens it
 * to the target with a launch sound. On arrival it stops the trail, plays the blast and a crack
 * sound. Update despawns it five seconds after Initialize resets its timer.
 */
using System;
using DG.Tweening;
using UnityEngine;
public class Fireworks : PoolableObject {
	public ParticleSystem randomColorBlastPS, trailPS;

	private float time = 0f;

	private ParticleSystem.MinMaxGradient defaultGradient;

	private void Awake() {
		// Holds the prefab's start colour so that OnSpawned can undo a SetColor from an earlier
		// use.
		defaultGradient = randomColorBlastPS.main.startColor;
	}

	public override void OnSpawned() {
		ParticleSystem.MainModule main = randomColorBlastPS.main;
		main.startColor = defaultGradient;
	}

	public void Initialize(Vector3 targetPos, float delay) {
		transform.DOKill();

		TransformUtils.SetPercentY(transform, -20f);

		transform.DOMove(targetPos, UnityEngine.Random.Range(0.8f, 1.1f)).OnStart(delegate {
			SoundMgr.Instance().PlayFireworksLaunch();
		}).OnComplete(delegate {
			trailPS.Stop();
			randomColorBlastPS.Play();

			SoundMgr.Instance().PlayFireworksCrack();
		}).SetDelay(delay);

		time = 0f;
		trailPS.Play();
	}

	public void SetColor(Color color) {
		ParticleSystem.MainModule main = randomColorBlastPS.main;
		main.startColor = color;
	}

	private void Update() {
		time += Time.deltaTime;
		// The timer resets only in Initialize, so the delay and the 0.8–1.1 s flight both count
		// toward the 5 s.
		if(time > 5f) {
			ObjectPool.Instance().Despawn(transform);
			return;
		}

	}
}
