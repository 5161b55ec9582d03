/*
 * Sparks trail skin: each trail, and every particle system grouped with it, gets one generated
 * color by index. TrailWithParticles is that grouping, without a sprite.
 */
using UnityEngine;

public class PlayerTrailsOutfit_Sparks : PlayerTrailsOutfit
{
    public TrailWithParticles[] trails;

    Color[] colors;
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

            for (int s = 0; s < trails[i].systems.Length; s++)
            {
                main = trails[i].systems[s].main;
                main.startColor = colors[i];
            }
        }
    }
}
