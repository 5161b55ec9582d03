/*
 * Caches the active TrailRenderers on this object and its children in Awake, and SetColors gives
 * each one solid colour from Colors.GenerateTrailsColors. Because only one theme is passed, every
 * slot holds that theme's body colour.
 */
using UnityEngine;

public class ChildTrailsColor : MonoBehaviour {
    private TrailRenderer[] trailRenderers;

    private void Awake() {
        trailRenderers = GetComponentsInChildren<TrailRenderer>();
    }

    public TrailRenderer[] TrailRenderers {
        get { return trailRenderers; }
    }

    public void SetColors(ThemeVariant theme) {
        // The returned array has four slots and is indexed by trail, so this relies on having no
        // more than four trails.
        var trailColors = Colors.GenerateTrailsColors(theme);
        for (int i = 0; i < trailRenderers.Length; i++) {
            var trailRenderer = trailRenderers[i];
            var clr           = trailColors[i];

            // Start and end are set to the same colour, so the trail keeps one tint along its
            // length.
            trailRenderer.endColor = clr;
            trailRenderer.startColor = clr;
        }
    }
}
