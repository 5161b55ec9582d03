/*
 * Spaced trail skin: each trail gets one generated color at both ends, matched by index, so the
 * colors must number at least trails.Length.
 */
using UnityEngine;

public class PlayerTrailsOutfit_Spaced : PlayerTrailsOutfit
{
    public TrailRenderer[] trails;
    Color[] colors;

    public override void SetColors(params ThemeVariant[] themes)
    {
        colors = Colors.GenerateTrailsColors(themes);

        for (int i = 0; i < trails.Length; i++)
        {
            Color c = colors[i];
            TrailRenderer tr = trails[i];
            tr.endColor = c;
            tr.startColor = c;
        }
    }
}
