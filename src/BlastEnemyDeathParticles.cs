/*
 * Pooled particle effect that plays on spawn and returns itself to ObjectPool once the system is
 * no longer alive.
 */
using UnityEngine;

public class BlastEnemyDeathParticles : PoolableObject
{
	private ParticleSystem ps;

	void Awake ()
	{
		ps = GetComponent<ParticleSystem> ();
	}

    public override void OnSpawned()
	{
		ps.Play ();
	}

	void Update ()
	{
		if(!ps.IsAlive())
		{
			ObjectPool.Instance ().Despawn (transform);
		}
	}
}
