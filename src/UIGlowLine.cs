/*
 * Pooled line effect that draws a white core and a wider glow between two transforms. Each frame
 * it eases their widths toward the targets given by SetWidth. Once ScalingDown is set or a target
 * is destroyed, it eases them toward zero and then returns itself to the pool.
 */
using UnityEngine;

public class UIGlowLine : PoolableObject {
	public Transform target1, target2;
	public LineRenderer whiteLine, glowLine;

	bool scalingDown;
	public bool ScalingDown { 
		get { return scalingDown; }
		set { scalingDown = value; }
	}

	private float targetWhiteWidth, targetGlowWidth;
	[HideInInspector]
	public readonly float maxWidth = 0.5f;
	float fadeSpeed = 10;

	void Awake() {
		target1 = target2 = transform;
		transform.Translate (0, 0, -15);

		whiteLine.startWidth = glowLine.startWidth = 0;
		whiteLine.endWidth = glowLine.endWidth = 0;
	}

	// Use this for initialization
	void Start () {
	}

	public override void OnSpawned() {
		// A recycled instance may still be flagged to shrink, so the flag and widths are reset;
		// otherwise it would despawn again at once.
		ScalingDown = false;
		whiteLine.startWidth = glowLine.startWidth = 0;
		whiteLine.endWidth = glowLine.endWidth = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Exponential easing: with fadeSpeed 10 at 60 fps, each lerp closes about a sixth of the
		// remaining gap per frame.
		float speed = Time.deltaTime * fadeSpeed;
		glowLine.startWidth = Mathf.Lerp (glowLine.startWidth, scalingDown ? 0 : targetGlowWidth, speed);
		glowLine.endWidth = Mathf.Lerp (glowLine.endWidth, scalingDown ? 0 : targetGlowWidth, speed);
		whiteLine.startWidth = Mathf.Lerp (whiteLine.startWidth, scalingDown ? 0 : targetWhiteWidth, speed);
		whiteLine.endWidth = Mathf.Lerp (whiteLine.endWidth, scalingDown ? 0 : targetWhiteWidth, speed);

		// Only the glow start width is tested; widths are zeroed after despawning so the next
		// spawn grows from nothing.
		if (scalingDown && glowLine.startWidth < .01f) {
			ObjectPool.Instance ().Despawn (transform);
			glowLine.startWidth = whiteLine.endWidth = glowLine.endWidth = whiteLine.startWidth = 0;
		} else {
			// A destroyed or unset target starts the shrink instead of drawing to a stale
			// position.
			if (null == target1 || null == target2) {
				scalingDown = true;
				return;
			}
			whiteLine.SetPosition (0, target1.transform.position);
			whiteLine.SetPosition (1, target2.transform.position);

			glowLine.SetPosition (0, target1.transform.position);
			glowLine.SetPosition (1, target2.transform.position);
		}
	}

	public void SetWidth(float width) {
		this.targetGlowWidth = width;
		// The core is a third of the glow: width 0.3 gives glow 0.3 and core 0.1.
		this.targetWhiteWidth = width / 3;
	}

	public void SetColor(Color color) {
		glowLine.startColor = glowLine.endColor = color;
	}

	public void SetTwoColors(Color color, Color color2) {
		glowLine.startColor = color;
		glowLine.endColor = color2;
	}
}
