/*
 * Puts the theme's diffuse material on the rainbow-star outfit's mesh.
 */
using UnityEngine;

public class PlayerBodyOutfit_RainbowStar : PlayerBodyOutfit
{
    public MeshRenderer mesh;

    public override void SetColors(ThemeVariant theme)
    {
        mesh.material = theme.diffuseMaterial;
    }
}
