/*
 * Pooled hit effect that grows from nothing toward triple size, damages at most one living enemy
 * it touches early on, fades its child sprites after half a second and returns itself to the pool
 * after two seconds. OnSpawned resets the timer, scale and hit flag so a reused instance behaves
 * like a new one.
 */
using UnityEngine;

public class SmallBlastEffect : PoolableObject 
{
    float time = 0.0f;
    SpriteRenderer[] childSprites;
    /// <summary>
    /// Set after the first enemy is damaged, so one spawn hits only once.
    /// </summary>
    bool blown = false;
    
    void Awake()
    {
        transform.localScale = Vector3.zero;
        
        childSprites = GetComponentsInChildren<SpriteRenderer>();
    }
    
    public override void OnSpawned()
    {
        time = 0.0f;
        transform.localScale = Vector3.zero;
        
        blown = false;
    }

	// Update is called once per frame
	void Update () 
    {
        // Covers a fraction of the remaining gap each frame: at 60 fps about 1/60 of the way
        // toward scale 3, so growth slows as it nears full size.
        transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 3, Time.deltaTime * 1f);
        
        time += Time.deltaTime;
        
        // kill blast after a few seconds back to the pool
        if (time > 0.5f)
        {
            for (int i = 0; i < childSprites.Length; i++)
            {
                SpriteRenderer tmpSprite = childSprites[i];
                tmpSprite.color = Color.Lerp(tmpSprite.color, new Color(tmpSprite.color.r, tmpSprite.color.g, tmpSprite.color.b, 0.0f), Time.deltaTime * 5.0f);
            }
        }
        
        if (time > 2)
        {
            ObjectPool.Instance().Despawn(transform);
        }
	}
    
    void OnTriggerEnter2D(Collider2D other)
    {
        if (blown)
        {
            return;
        }
        
        if (other.gameObject != null)
        {
            // Enemies touched after 1.5 seconds, while the blast is fading, are ignored.
            if (time < 1.5f)
            {
                Enemy tmpEnemy = other.GetComponent<Enemy>();
                
                if (tmpEnemy == null || tmpEnemy.IsDead) 
                {
                    return;
                }
                
                tmpEnemy.TakeDamage(0.3f);
                
                blown = true;
                
                // don't replicate
                // either repliced enemy or not final mode
                if ((tmpEnemy is RedEnemy && (tmpEnemy as RedEnemy).Replicated == true) ||
                    (tmpEnemy is PurpleEnemy && (tmpEnemy as PurpleEnemy).State < 3))
                {
                    return;
                }
                
                GameObject tmpEffect = ObjectPool.Instance().Spawn(ObjectPool.MINIRAINBOWPARTICLES, transform.position, Vector3.zero);
                tmpEffect.GetComponent<MiniRainbowParticles>().transform.position = tmpEnemy.transform.position;
            }
        }
    }

    public void SetColors(ThemeVariant theme)
    {
        for (int i = 0; i < childSprites.Length; i++)
        {
            childSprites[i].color = theme.lightColor;
        }
    }
}
