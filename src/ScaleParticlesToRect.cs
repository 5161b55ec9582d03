/*
 * Sizes a particle system's emission shape to match a RectTransform's rect on Start.
 */
using UnityEngine;

public class ScaleParticlesToRect : MonoBehaviour {
	
	public RectTransform toRect;
	public ParticleSystem ps;


	private void Start() {
		ParticleSystem.ShapeModule shape = ps.shape;
		shape.scale = toRect.rect.size;
	}
}
