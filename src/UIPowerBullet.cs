/*
 * Pooled effect that flies toward a target transform, accelerating as it goes, then shrinks and
 * thins its trails while following the target before returning itself to ObjectPool. OnSpawned
 * resets speed, scale and trails because the pool reuses instances. Awake gives each instance a
 * random spin of 500 to 800 in either direction.
 */
using UnityEngine;

public class UIPowerBullet : PoolableObject
{
	public Transform target;
	public ChildParticlesColor childParticlesColor;
	public ChildTrailsColor childTrailsColor;

	bool dying;
	float speed = 2f;

	void Awake()
	{
		GetComponent<ObjectRotator>().speed.z = Random.value < 0.5f ? Random.Range(500f, 800f) : Random.Range(-500f, -800f);
	}

	public override void OnSpawned ()
	{
		speed = 5f;
		dying = false;
		transform.localScale = Vector3.one;
		for (int i = 0; i < childTrailsColor.TrailRenderers.Length; i++)
		{
			TrailRenderer trail = childTrailsColor.TrailRenderers[i];
			trail.startWidth = trail.endWidth = 0.05f;
			trail.Clear();
		}
	}

	void Update()
	{
		if (target == null)
		{
			Die();
		}

		// Speed grows by 2 per second; from the spawn value 5 it reaches 7 after one second.
		speed += Time.deltaTime * 2f;

		if (dying)
		{
			for (int i = 0; i < childTrailsColor.TrailRenderers.Length; i++)
			{
				TrailRenderer trail = childTrailsColor.TrailRenderers[i];
				float width = 0.1f * Time.deltaTime;
				trail.startWidth -= width;
				trail.endWidth -= width;
				if (trail.startWidth < 0)
				{
					trail.startWidth = 0;
				}
				if (trail.endWidth < 0)
				{
					trail.endWidth = 0;
				}
			}

			// At 60 fps this removes about 8% of the scale per frame, reaching 0.01 after roughly
			// 53 frames.
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 5f);
			if (target != null)
			{
				transform.position = target.position;
			}
			if (transform.localScale.x <= 0.01f)
			{
				ObjectPool.Instance().Despawn(transform);
			}
		}
		else
		{
			transform.position = Vector3.MoveTowards(transform.position, target.position, Time.deltaTime * speed);
			if (Vector3.Distance(transform.position, target.position) < 0.01f)
			{
				Die();
			}
		}
	}

	void Die()
	{
		dying = true;
	}

	public void SetTarget(Transform target)
	{
		this.target = target;
	}

	public void SetColors(ThemeVariant theme)
	{
		childParticlesColor.SetColors(theme);
		childTrailsColor.SetColors(theme);
	}

	public void SetSpeed(float speed)
	{
		this.speed = speed;
	}
}
