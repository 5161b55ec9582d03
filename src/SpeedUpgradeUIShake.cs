/*
 * Jitters the object around its starting position, picking a new random target within 0.05 units
 * every 170 ms and easing toward it.
 */
using UnityEngine;

public class SpeedUpgradeUIShake : MonoBehaviour 
{
	// Use this for initialization
    float nextMove = 0.0f;
    Vector2 targetPos;
    Vector2 startPos;
    
	void Start () 
    {
        startPos = transform.position;
        targetPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Milliseconds; nextMove starts at 0, so the first frame picks a target.
        float time = Time.time * 1000;
        
        if (time > nextMove) 
        {
            nextMove = time + 170;
            
			targetPos = startPos + UnityEngine.Random.insideUnitCircle * 0.05f;
        }
        
        transform.position = Vector2.Lerp(transform.position, targetPos, Time.deltaTime * 4);
	}
}
