/// <summary>
/// Four swipe directions in the order LEFT, UP, RIGHT, DOWN, with ordinals 0 to 3.
/// </summary>
public enum SwipeDirection
{
	LEFT,
	UP,
	RIGHT,
	DOWN
}
