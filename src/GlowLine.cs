/*
 * Draws a line between two transforms: a thin white core over a wider glow, with widths easing
 * toward their targets each frame. Setting ScalingDown, or losing either target, shrinks the line
 * to zero and returns it to the pool.
 */
using UnityEngine;
using DG.Tweening;

public class GlowLine : PoolableObject
{
    public Transform target1, target2;

    public LineRenderer whiteLine, glowLine;

    bool scalingDown = false;

    public bool ScalingDown { get => scalingDown; set => scalingDown = value; }

    float targetWhiteWidth, targetGlowWidth;

    [HideInInspector]
    public readonly float maxWidth = 0.5f;

    float fadeSpeed = 10;

    private void Awake()
    {
        // Both targets start at the line itself, so it has zero length until real targets are
        // assigned.
        target1 = transform;
        target2 = transform;
        transform.Translate(0, 0, -15);
        whiteLine.startWidth =
            whiteLine.endWidth =
            glowLine.startWidth =
            glowLine.endWidth = 0;
    }

    private void Start()
    {
    }

    public override void OnSpawned()
    {
        // Zeroed widths make each reuse grow in from nothing.
        ScalingDown = false;
        whiteLine.startWidth =
            whiteLine.endWidth =
            glowLine.startWidth =
            glowLine.endWidth = 0;
    }

    void Update()
    {
        // Each frame covers deltaTime*10 of the remaining gap, which is about a sixth at 60 fps.
        var step = Time.deltaTime * fadeSpeed;
        glowLine.startWidth = Mathf.Lerp(glowLine.startWidth, scalingDown ? 0 : targetGlowWidth, step);
        glowLine.endWidth = Mathf.Lerp(glowLine.endWidth, scalingDown ? 0 : targetGlowWidth, step);
        whiteLine.startWidth = Mathf.Lerp(whiteLine.startWidth, scalingDown ? 0 : targetWhiteWidth, step);
        whiteLine.endWidth = Mathf.Lerp(whiteLine.endWidth, scalingDown ? 0 : targetWhiteWidth, step);
        // The 0.01 threshold ends the endless approach to zero. Widths are zeroed so the pooled
        // object starts clean.
        if (scalingDown && glowLine.startWidth < 0.01f)
        {
            ObjectPool.Instance().Despawn(transform);
            whiteLine.startWidth = 
                whiteLine.endWidth = 
                glowLine.startWidth = 
                glowLine.endWidth = 0;
            return;
        }
        // Unity's equality treats destroyed objects as null, so a destroyed target starts the
        // fade-out.
        if (null == target1 || null == target2)
        {
            scalingDown = true;
            return;
        }
        whiteLine.SetPosition(0, target1.transform.position);
        whiteLine.SetPosition(1, target2.transform.position);
        glowLine.SetPosition(0, target1.transform.position);
        glowLine.SetPosition(1, target2.transform.position);
    }

    public void SetWidth(float width)
    {
        targetGlowWidth = width;
        // The core is a third of the glow, so SetWidth(0.6) aims for a 0.6 glow and a 0.2 core.
        targetWhiteWidth = width / 3;
    }

    public void SetColor(Color color)
    {
        this.glowLine.startColor = color;
        this.glowLine.endColor = color;
    }
    public void SetTwoColors(Color color, Color color2)
    {
        this.glowLine.startColor = color;
        this.glowLine.endColor = color2;
    }
}
