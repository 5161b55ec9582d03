/*
 * Holds one cube wall's particle effects: a one-shot blast on click and inner and outer emitters
 * toggled together.
 */
using UnityEngine;

public class MenuCubeWall : MonoBehaviour
{
    public ParticleSystem inner;
    public ParticleSystem outer;

    public ParticleSystem blast;

    public void PlayBlast()
    {
        blast.Play();
    }

    public void SetParticlesActive(bool active)
    {
        inner.gameObject.SetActive(active);
        outer.gameObject.SetActive(active);
    }
}
