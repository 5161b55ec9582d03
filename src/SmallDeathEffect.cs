/*
 * Pooled death burst that plays two spark particle systems while a circle sprite grows from zero
 * toward scale 0.2 and fades to transparent; it despawns once neither particle system is alive.
 * ApplyTheme sets the spark and circle colors and the fade target.
 */
using UnityEngine;

public class SmallDeathEffect : PoolableObject
{
    public ParticleSystem sparks;
    public ParticleSystem sparks2;
    public SpriteRenderer circumSprite;
    
    private Vector3 normalScale = Vector3.one * 0.2f;
    private Transform thisTransform;
    private Transform circumSpriteTransform;
    private Vector3 circumSpriteTargetScale;
    /// <summary>
    /// Fade target for the circle: the theme color with alpha 0, set in ApplyTheme.
    /// </summary>
    private Color zeroAlphaColor;
    private Color normalColor;
    
    void Awake()
    {
        thisTransform = transform;
        circumSpriteTransform = circumSprite.transform;
    }
    
    public override void OnSpawned()
    {
        sparks.Play();
        sparks2.Play();
        
        circumSpriteTransform.localScale = Vector3.zero;
        thisTransform.localScale = Vector3.one;
    }

    public void ApplyTheme(ThemeVariant theme)
    {
        var mainModule = sparks.main;
        mainModule.startColor = theme.deathSparksColor;
        
        mainModule = sparks2.main;
        mainModule.startColor = theme.deathSparksColor;
        
        circumSprite.color = theme.deathSparksColor;
        zeroAlphaColor = circumSprite.color;
        zeroAlphaColor.a = 0.0f;
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Checked first so a finished burst returns to the pool without one more easing step.
        if (!sparks.IsAlive() && !sparks2.IsAlive()) 
        {
            ObjectPool.Instance().Despawn(transform);
            return;
        }
        
        circumSprite.transform.localScale = Vector3.Lerp(circumSprite.transform.localScale, normalScale, Time.deltaTime * 6);
        circumSprite.color = Color.Lerp(circumSprite.color, zeroAlphaColor, Time.deltaTime * 4);
    }


}
