/*
 * Rainbow trail skin whose SetColors leaves every trail's colors unchanged.
 */
using UnityEngine;

public class PlayerTrailsOutfit_Rainbow : PlayerTrailsOutfit
{
    public TrailRenderer[] trails;
    Color[] colors;

    public override void SetColors(params ThemeVariant[] themes)
    {

    }
}
