/*
 * Pooled particle effect that plays on each spawn and returns itself to the object pool once its
 * particles have died out.
 */
using UnityEngine;

public class MiniRainbowParticles : PoolableObject
{
    ParticleSystem ps;

    void Awake()
    {
        ps = GetComponent<ParticleSystem>();
    }

    public override void OnSpawned()
    {
        ps.Play();
    }

    void Update()
    {
        if(!ps.IsAlive())
        {
            ObjectPool.Instance().Despawn(transform);
        }
    }
}
