namespace UnityEngine.UI.Extensions
{
	[AddComponentMenu("UI/Extensions/VR Cursor")]
	public class VRCursor : MonoBehaviour
	{
		public float xSens;

		public float ySens;

		private Collider currentCollider;

		/// <summary>
		/// The mouse position in pixels is scaled by the sensitivities. With a mouse at (200, 300)
		/// and both sensitivities at 0.01, the cursor goes to (2, 2).
		/// </summary>
		private void Update()
		{
			Vector3 v3Pos = default(Vector3);
			v3Pos.x = Input.mousePosition.x * xSens;
			v3Pos.y = Input.mousePosition.y * ySens - 1f;
			v3Pos.z = transform.position.z;
			transform.position = v3Pos;
			VRInputModule.cursorPosition = transform.position;
			// Unity's bool conversion is also false for a collider destroyed while hovered, so no submit
			// reaches a dead object.
			if (Input.GetMouseButtonDown(0) && currentCollider)
			{
				VRInputModule.PointerSubmit(currentCollider.gameObject);
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			VRInputModule.PointerEnter(other.gameObject);
			currentCollider = other;
		}

		private void OnTriggerExit(Collider other)
		{
			VRInputModule.PointerExit(other.gameObject);
			if (currentCollider == other)
			{
				currentCollider = null;
			}
		}
	}
}
