using UnityEngine;

public class ObjectRotator : MonoBehaviour
{
    // Degrees per second around each axis.
    public Vector3 speed;

    void Update()
    {
        transform.Rotate(speed * Time.deltaTime);
    }
}
