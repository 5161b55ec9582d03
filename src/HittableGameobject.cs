using UnityEngine;


public class HittableGameobject : MonoBehaviour
{
    Vector3 targetPosition;
    Vector3 normalPosition;
    Vector3 hitPosition;

    float dist;

    bool hit;

    void Awake()
    {
        normalPosition = transform.localPosition;
        // The bounce peak is 10 local units straight above the rest position read here.
        hitPosition = normalPosition + new Vector3(0, 10, 0);

        targetPosition = normalPosition;
    }


    void Update()
    {
        // move towards target
        transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition, Time.deltaTime * 20.0f);


        // after hitting, check if the hit position was reached - and return to normal state
        if (hit)
        {
            dist = Vector3.Distance(transform.localPosition, hitPosition);
            // Lerp only approaches its target and never lands on it, so this threshold ends the
            // bounce. The object then snaps back to rest instead of easing down.
            if (dist < 0.1f)
            {
                targetPosition = normalPosition;
                transform.localPosition = normalPosition;
                hit = false;

            }
        }
    }


    /// <summary>
    /// Moves the object towards its hit position
    /// </summary>
    public void Hit()
    {
        hit = true;
        targetPosition = hitPosition;
    }
}
