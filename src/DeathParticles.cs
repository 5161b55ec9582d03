/*
 * A pooled death burst of four particle systems that restarts them all on spawn, takes its colours
 * from a theme, and despawns itself once none is still alive.
 */
using UnityEngine;

public class DeathParticles : PoolableObject {

    [Header("Configuration")]
    public ParticleSystem circum;
    public ParticleSystem squares;
    public ParticleSystem sparks;
    public ParticleSystem sparks2;

    public override void OnSpawned(){
        circum.Play();
        squares.Play();

        sparks.Play();
        sparks2.Play();

		transform.localScale = Vector3.one;
    }

	public void ApplyTheme(ThemeVariant theme){
		// MainModule is a struct handle whose setters write through to its particle system, so one
		// variable is reused for each system.
		var main = circum.main;
        main.startColor = theme.deathCircumColor;

        main = squares.main;
        main.startColor = theme.deathSquaresColor;

        main = sparks.main;
        main.startColor = theme.deathSparksColor;

        main = sparks2.main;
        main.startColor = theme.deathSparksColor;
	}

    // Update is called once per frame
    void Update()
    {
        if (!circum.IsAlive() && !squares.IsAlive() && !sparks.IsAlive() && !sparks2.IsAlive())
        {
            ObjectPool.Instance().Despawn(transform);
        }
    }
}
