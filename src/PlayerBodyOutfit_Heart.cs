/*
 * Heart body skin that tints its mesh and particles from a theme and, each frame, tilts a wrapper
 * toward the mesh's on-screen position.
 */
using UnityEngine;

public class PlayerBodyOutfit_Heart : PlayerBodyOutfit
{
    public MeshRenderer mesh;
    public ParticleSystem dotsPS;
    public ParticleSystem heartsPS;
    public ParticleSystem smallHeartsPS;
    public GameObject wrapper;

    static readonly string COLOR1 = "_Color";
    static readonly string COLOR2 = "_Color2";
    static readonly string COLOR3 = "_Color3";
    static readonly string COLOR4 = "_Color4";

    Quaternion targetRotation;
    float xPos;
    float yPos;

    public override void SetColors(ThemeVariant theme)
    {
        // The four color slots get the theme color darkened in RGB by 0, 0.1, 0.2 and 0.3, with
        // alpha kept, so a red of 0.8 ends as 0.5 in slot four.
        mesh.material.SetColor(COLOR1, theme.deathCircumColor);
        mesh.material.SetColor(COLOR2, theme.deathCircumColor - new Color(0.1f, 0.1f, 0.1f, 0f));
        mesh.material.SetColor(COLOR3, theme.deathCircumColor - new Color(0.2f, 0.2f, 0.2f, 0f));
        mesh.material.SetColor(COLOR4, theme.deathCircumColor - new Color(0.3f, 0.3f, 0.3f, 0f));
        // MainModule is a struct view onto the system, so setting startColor through the local
        // copy still changes that particle system.
        ParticleSystem.MainModule main = dotsPS.main;
        main.startColor = theme.deathCircumColor;
        main = heartsPS.main;
        main.startColor = theme.deathCircumColor;
        main = smallHeartsPS.main;
        main.startColor = theme.deathCircumColor;
    }

    void Awake()
    {
        targetRotation = mesh.transform.rotation;
    }

    void Update()
    {
        xPos = TransformUtils.XInPercent(mesh);
        yPos = TransformUtils.YInPercent(mesh);
        // Only the x and y angles are recomputed from the screen position, so z keeps the value
        // captured in Awake.
        targetRotation = Quaternion.Euler(MathUtils.Map(yPos, 25, 100, 25, -25), targetRotation.eulerAngles.y, targetRotation.eulerAngles.z);
        targetRotation = Quaternion.Euler(targetRotation.eulerAngles.x, MathUtils.Map(xPos, 0, 100, -45, 45), targetRotation.eulerAngles.z);
        wrapper.transform.rotation = Quaternion.Lerp(wrapper.transform.rotation, targetRotation, Time.deltaTime * 10);
    }
}
