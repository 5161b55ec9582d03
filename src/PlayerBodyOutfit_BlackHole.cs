/*
 * Puts the theme's diffuse material on the black-hole outfit's mesh.
 */
using UnityEngine;

public class PlayerBodyOutfit_BlackHole : PlayerBodyOutfit
{
    public MeshRenderer mesh;

    public override void SetColors(ThemeVariant theme)
    {
        mesh.material = theme.diffuseMaterial;
    }
}
