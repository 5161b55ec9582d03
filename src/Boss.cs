/*
 * Pooled boss that slides horizontally through its Rigidbody2D once Movement is enabled, reversing
 * at the x positions given by TransformUtils.PercentToX(10) and PercentToX(90); a UI boss never
 * moves. Health runs from 1 down to 0. OnSpawned resets health, the movement and UI flags and any
 * running tweens, so a reused instance starts fresh. SetColors tints the body and three particle
 * systems from a theme.
 */
using UnityEngine;
using DG.Tweening;

public class Boss : PoolableObject
{
    public SpriteRenderer bodySprite;
    public ParticleSystem sparksPS;
    public ParticleSystem glowsPS;
    public ParticleSystem flamesPS;
    public Rigidbody2D rb;
    public Vector2 direction;
    private float minX;
    private float maxX;

    private bool movement;
    private bool isUiBoss;

    private Transform thisTransform;

    private float health = 1;

    public bool Movement
    {
        get
        {
            return movement;
        }
        set
        {
            movement = value;
        }
    }

    public float Health
    {
        get
        {
            return health;
        }
    }

    public bool IsUiBoss
    {
        get
        {
            return isUiBoss;
        }
        set
        {
            isUiBoss = value;
        }
    }

    public void DecreaseHealth(float amount)
    {
        health -= amount;
        // Clamping keeps health in 0..1: at 0.3, a 0.5 hit gives -0.2, which is stored as 0, and a
        // negative amount cannot raise it above 1.
        health = Mathf.Clamp(health, 0, 1);
    }

    public override void OnSpawned()
    {
        transform.DOKill(false);
        movement = false;
        health = 1;
        isUiBoss = false;
    }

    void Awake()
    {
        thisTransform = transform;
        direction = new Vector2(1, 0);
        minX = TransformUtils.PercentToX(10);
        maxX = TransformUtils.PercentToX(90);
    }

    void Update()
    {
        if (isUiBoss)
        {
            return;
        }

        if (!movement)
        {
            return;
        }

        // Moves at 1.5 units per second; the direction flips only after a bound has been crossed,
        // so the boss can overshoot slightly.
        Vector2 step = direction * Time.deltaTime * 1.5f;
        rb.MovePosition(rb.position + step);

        if (thisTransform.position.x < minX)
        {
            direction = new Vector2(1, 0);
        }
        else if (thisTransform.position.x > maxX)
        {
            direction = new Vector2(-1, 0);
        }
    }

    public void SetColors(ThemeVariant theme)
    {
        bodySprite.color = theme.bodyColor;
        ParticleSystem.MainModule main = sparksPS.main;
        main.startColor = theme.lightColor;
        main = glowsPS.main;
        main.startColor = theme.deathSquaresColor;
        main = flamesPS.main;
        main.startColor = theme.bodyColor;
    }
}
