/*
 * Standard body skin: applying a theme swaps the mesh's material for the theme's diffuse material.
 */
using UnityEngine;

public class PlayerBodyOutfit_Standard : PlayerBodyOutfit
{
    public MeshRenderer mesh;
	public ObjectRotator objectRotator;

	public override void SetColors(ThemeVariant theme)
    {
        mesh.material = theme.diffuseMaterial;
    }
}
