/*
 * Caches the active ParticleSystems on this object and its children in Awake, and SetColors sets
 * each one's start colour to the theme's death-sparks colour.
 */
using UnityEngine;

public class ChildParticlesColor : MonoBehaviour {
    private ParticleSystem[] particleSystems;

    private void Awake() {
        particleSystems = GetComponentsInChildren<ParticleSystem>();
    }

    public ParticleSystem[] ParticleSystems {
        get { return particleSystems; }
    }

    public void SetColors(ThemeVariant theme) {
        for (int i = 0; i < particleSystems.Length; i++) {
            var particleSystem = particleSystems[i];
            var main           = particleSystem.main;
            main.startColor = theme.deathSparksColor;
        }
    }
}
