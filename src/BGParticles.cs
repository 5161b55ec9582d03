/*
 * Starts or stops together every ParticleSystem found on this object and its active children.
 */
using UnityEngine;

public class BGParticles : MonoBehaviour
{
    public void Play()
    {
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play();
        }
    }

    public void Stop()
    {
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
        {
            ps.Stop();
        }
    }
}
