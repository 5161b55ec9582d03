using UnityEngine;

/// <summary>
/// Collider that resizes itself to fit the default GUI width and height
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class GUICollider : MonoBehaviour
{
    BoxCollider boxCollider;

    void Awake()
    {
        boxCollider = GetComponent<BoxCollider>();
        // World size equals the pixel counts. It is read once, so later resolution changes are not
        // picked up.
        boxCollider.size = new Vector3(Screen.width, Screen.height, 1);
    }
}
