/*
 * Pooled particle blast: its particle system plays on each spawn, the object follows its target
 * while one is set, and it returns itself to the pool once the system is no longer alive.
 */
using UnityEngine;

public class SingleCircleBlast : PoolableObject
{
    public ParticleSystem ps;
    public Transform target;
    
    public void SetColor(ThemeVariant theme)
    {
        ParticleSystem.MainModule main = ps.main;
        main.startColor = theme.lightColor;
    }
    
    public override void OnSpawned()
    {
        ps.Play();
    }
    
    // Update is called once per frame
    void Update ()
    {
        if (!ps.IsAlive()) 
        {
            ObjectPool.Instance().Despawn(transform);
            return;
        }

        if (null != target)
        {
            transform.position = target.position;
        }
    }
}
