/*
 * Plain data holder for one swipe's start and end points and direction.
 */
using UnityEngine;

public class Swipe 
{
    public Vector2 start;
    public Vector2 end;
    
    public SwipeDirection Direction { get; set; }
}
