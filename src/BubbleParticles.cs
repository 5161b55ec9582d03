/*
 * Pooled bubble burst: Initialize tints and plays it, and Update returns it to ObjectPool as soon
 * as it stops playing.
 */
using UnityEngine;

public class BubbleParticles : PoolableObject
{
	public ParticleSystem bubblePS;

	public void Initialize (Color color)
	{
		ParticleSystem.MainModule main = bubblePS.main;
        main.startColor = color;
		
        bubblePS.Play ();
	}

	void Update () 
	{
		if(!bubblePS.isPlaying)
		{
			ObjectPool.Instance ().Despawn (transform);
		}
	}
}
