/*
 * Magic orbs trail skin: each group's trail, sprite and every particle system take the same
 * generated color, matched by index. The color array must therefore be at least as long as trails.
 */
using UnityEngine;

[System.Serializable]
public class TrailWithParticles
{
    public TrailRenderer trail;
    public ParticleSystem[] systems;
}

public class PlayerTrailsOutfit_MagicOrbs : PlayerTrailsOutfit
{
    public TrailWithParticlesWithSprite[] trails;

    Color[] colors;
    /// <summary>
    /// Scratch copy of each system's main module; writing startColor through it updates that
    /// system.
    /// </summary>
    ParticleSystem.MainModule main;

    public override void SetColors(params ThemeVariant[] themes)
    {
        colors = Colors.GenerateTrailsColors(themes);

        for (int i = 0; i < trails.Length; i++)
        {
            Color c = colors[i];
            TrailRenderer tr = trails[i].trail;
            tr.endColor = c;
            tr.startColor = c;
            trails[i].sprite.color = colors[i];

            for (int s = 0; s < trails[i].systems.Length; s++)
            {
                main = trails[i].systems[s].main;
                main.startColor = colors[i];
            }
        }

    }
}
