/*
 * Pooled bullet that flies upward at a random speed, kills live enemies it touches, and returns
 * itself to the pool once past a fixed height.
 */
using UnityEngine;

public class PowerBallBullet : PoolableObject
{
    static readonly string ENEMY_TAG = "Enemy";

    Rigidbody2D rb;
    readonly Vector2 direction = new Vector2(0, 1);
    float deathY;
    Transform thisTransform;

    public float speed = 1;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        // Computed once in Awake and stored, so the despawn height stays fixed for the bullet's
        // lifetime.
        deathY = TransformUtils.PercentToY(200);
        thisTransform = transform;
    }

    public override void OnSpawned()
    {
        speed = Random.Range(8f, 10f);
        thisTransform.localScale = Vector3.one;
    }

    void Update()
    {
        Vector2 translation = speed * direction * Time.deltaTime;
        transform.Translate(translation);

        if (thisTransform.position.y > deathY)
        {
            ObjectPool.Instance().Despawn(thisTransform);
            return;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(ENEMY_TAG))
        {
            Enemy enemy = other.GetComponent<Enemy>();
            // A hit does not despawn the bullet, so one bullet can kill several enemies on its way
            // up.
            if (enemy != null && !enemy.IsDead && enemy.Movement.ColliderEnabled)
            {
                GameManager.Instance().Kill(enemy, true);
            }
        }
    }
}
