/*
 * Keeps a LineRenderer stretched between two transforms each frame and eases its width toward
 * targetWidth, which FadeIn and FadeOut set to normalWidth or zero; SetColors applies a
 * start-to-end gradient.
 */
using UnityEngine;

public class Line : MonoBehaviour
{
    public Transform first;
    public Transform second;

    private LineRenderer lineRenderer;

    private Vector3[] positions = new Vector3[2];

    public float normalWidth = 0.02f;
    public float targetWidth;

    private GradientAlphaKey[] aKeys;
    private GradientColorKey[] cKeys;
    private Gradient gradient;

    private void Awake()
    {
        this.lineRenderer = GetComponent<LineRenderer>();
        // Starts invisible; the width grows only after FadeIn.
        lineRenderer.startWidth = lineRenderer.endWidth = 0f;
    }

    private void Update()
    {
        // Nothing is drawn or eased until both ends are assigned.
        if(null == first 
            || null == second)
        {
            return;
        }

        this.positions[0] = first.transform.position;
        this.positions[1] = second.transform.position;

        lineRenderer.SetPositions(positions);

        // Both ends ease toward targetWidth at rate 3 per second.
        lineRenderer.startWidth = Mathf.Lerp(this.lineRenderer.startWidth, this.targetWidth, Time.deltaTime * 3f);
        lineRenderer.endWidth = Mathf.Lerp(this.lineRenderer.endWidth, this.targetWidth, Time.deltaTime * 3f);
    }

    public void FadeIn()
    {
        this.targetWidth = this.normalWidth;
    }

    public void FadeOut()
    {
        this.targetWidth = 0f;
    }

    /// <summary>
    /// Relies on Awake having cached the LineRenderer; each end's alpha comes from that colour's
    /// own alpha.
    /// </summary>
    public void SetColors(Color c1, Color c2)
    {
        this.gradient = new Gradient();
        this.cKeys = new GradientColorKey[] { new GradientColorKey(c1, 0.0f), new GradientColorKey(c2, 1.0f) };
        this.aKeys = new GradientAlphaKey[] { new GradientAlphaKey(c1.a, 0.0f), new GradientAlphaKey(c2.a, 1.0f) };
        this.gradient.SetKeys(this.cKeys, this.aKeys);

        this.lineRenderer.colorGradient = gradient;
    }
}
