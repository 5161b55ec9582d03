/*
 * Base type for trail skins, which color themselves from any number of themes, plus a serializable
 * group of a trail, a sprite and particle systems.
 */
using UnityEngine;

[System.Serializable]
public class TrailWithParticlesWithSprite
{
    public TrailRenderer trail;
    public SpriteRenderer sprite;
    public ParticleSystem[] systems;
}

public abstract class PlayerTrailsOutfit : MonoBehaviour
{
    public PlayerTrailsOutfitType Type;
    public abstract void SetColors(params ThemeVariant[] themes);
    public virtual void ToggleActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
