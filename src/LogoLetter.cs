/*
 * Animates a trail that travels back and forth along a letter's waypoints, which are the Image
 * components under this object. Update eases the trail's position, width and lifetime toward
 * targets. Initialize parks the trail at the first waypoint aimed at the second with zero width
 * and time, and ToggleAnimation turns those targets on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LogoLetter : MonoBehaviour
{
    public TrailRenderer trail;

    private Image[] wps;

    private Sequence pathSequence;

    private float trailTargetWidth;

    public float trailTime = 7;
    public float delayBetweenWaypoints = 0.5f;
    public float trailWidth = 0.12f;

    private void Awake()
    {
        // Hierarchy order gives the waypoint order; Awake aims the trail at the first one.
        this.wps = transform.GetComponentsInChildren<Image>();

        this.trail.time = 0;

        this.trailTargetTime = 0;

        currentWaypoint = 0;

        this.trailTargetPos = this.wps[currentWaypoint].transform.position;
    }

    private int currentWaypoint;

    private Vector3 trailTargetPos;

    public void Initialize()
    {
        this.currentWaypoint = 0;

        trailTargetPos = this.wps[currentWaypoint].transform.position;

        this.trail.transform.position = trailTargetPos;

        // The trail starts heading for the second waypoint.
        this.currentWaypoint = (this.currentWaypoint + 1) % this.wps.Length;
        this.trailTargetPos = this.wps[currentWaypoint].transform.position;

        this.trailTargetTime = 0;

        this.trail.time = 0;

        this.ToggleAnimation(false);
    }

    private bool forward = true;

    private void Update()
    {
        this.trail.startWidth = Mathf.Lerp(this.trail.startWidth, this.trailTargetWidth, Time.deltaTime * 15);
        this.trail.endWidth = Mathf.Lerp(this.trail.endWidth, this.trailTargetWidth, Time.deltaTime * 15);

        // Lifetime eases at rate 1 per second, so the visible tail grows slowly toward trailTime
        // after the animation starts.
        this.trail.time = Mathf.Lerp(this.trail.time, this.trailTargetTime, Time.deltaTime);

        this.trail.transform.position =  Vector3.Lerp(this.trail.transform.position, this.trailTargetPos, Time.deltaTime * 6.5f);

        var distance = Vector2.Distance(this.trail.transform.position, this.trailTargetPos);
        // Within 0.01 units the trail moves on, flipping direction at the last and the first
        // waypoint; with four waypoints the order runs 0, 1, 2, 3, 2, 1, 0, 1, and so on.
        if(distance < 0.01f)
        {
            if(this.currentWaypoint == this.wps.Length - 1)
            {
                forward = false;
            }
            else if(this.currentWaypoint == 0)
            {
                forward = true;
            }

            this.currentWaypoint = (this.currentWaypoint + (forward ? 1 : -1)) % this.wps.Length;
            this.trailTargetPos = this.wps[currentWaypoint].transform.position;
        }
    }

    public void ToggleAnimation(bool toggle)
    {
        if(toggle)
        {
            this.trailTargetWidth = trailWidth;

            // Restarts from the first waypoint, and Clear drops the trail points that the jump
            // would otherwise leave.
            this.trail.transform.position = this.wps[0].transform.position;
            this.trailTargetTime = trailTime;
            this.trail.Clear();
        }
        else
        {
            // Turning off shrinks width and lifetime to zero, but the trail keeps moving between
            // waypoints.
            this.trailTargetWidth = 0f;
            this.trailTargetTime = 0f;
        }
    }

    private float trailTargetTime;
}
