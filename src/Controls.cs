/*
 * Turns mouse input on Windows, or the first touch on Android and Apple, into per-frame TouchDown,
 * TouchUp and IsDragging flags. The raycast helpers read these flags to decide whether anything
 * was clicked. Update refreshes the flags and then checks for a swipe, so other scripts see this
 * frame's flags only if this Update ran before them. A swipe is any movement between press and
 * release; it is sorted into one of four directions and sent to onSwipe subscribers.
 */
using System;
using UnityEngine;

public class Controls : MonoBehaviour {
    /// <summary>
    /// While true, Update returns at once, so the flags keep their values from the last unlocked
    /// frame and no swipes are detected.
    /// </summary>
    public bool InputLocked;
    public event Action<Swipe> onSwipe;

    /// <summary>
    /// Drops every subscriber at once.
    /// </summary>
    public void ClearOnSwipeListeners() {
        onSwipe = null;
    }

    public bool TouchDown;
    public bool TouchUp;
    public bool IsDragging;

    public bool Multitouch {
        get { return Input.touches.Length >= 2; }
    }

    /// <summary>
    /// Returns the mouse position on Windows; elsewhere it returns the first touch, or zero when no
    /// finger is down.
    /// </summary>
    public Vector2 TouchPosition {
        get {
            if (PlatformUtils.isWindows())
                return new Vector2(Input.mousePosition.x, Input.mousePosition.y);

            if (Input.touchCount > 0)
                return Input.GetTouch(0).position;
            else
                return Vector2.zero;
        }
    }


    void Awake() {
        InputLocked = false;
    }

    void Update() {
        if (InputLocked)
            return;

        // TouchDown and TouchUp are true only in the frame the button went down or up, while
        // IsDragging stays true from press to release.
        if (PlatformUtils.isWindows()) {
            if (Input.GetMouseButtonDown(0)) {
                TouchDown = true;
                IsDragging = true;
            } else {
                TouchDown = false;
            }


            if (Input.GetMouseButtonUp(0)) {
                IsDragging = false;
                TouchUp = true;
            } else {
                TouchUp = false;
            }
        } else if (PlatformUtils.isAndroid() || PlatformUtils.isApple()) {
            // Only touch 0 is tracked. An Ended phase sets TouchUp but leaves IsDragging true
            // until a frame with no touches clears all three flags.
            if (Input.touchCount > 0) {
                if (Input.GetTouch(0).phase == TouchPhase.Began) {
                    TouchDown = true;
                    IsDragging = true;
                } else {
                    TouchDown = false;
                }

                if (Input.GetTouch(0).phase == TouchPhase.Ended) {
                    TouchUp = true;
                } else {
                    TouchUp = false;
                }
            }
            //no touches
            else {
                TouchDown = false;
                TouchUp = false;
                IsDragging = false;
            }
        }

        CheckSwipe();
    }

    private RaycastHit2D hit;
    private RaycastHit2D hit2;
    private bool         touching;
    private Vector2      touchPos;
    private Vector2      swipeVector;
    private Vector2      firstPressPos;
    private Vector2      secondPressPos;
    /// <summary>
    /// A zero direction makes this a point test that hits a 2D collider containing the point.
    /// </summary>
    public RaycastHit2D Raycast(Vector2 touchPos) {
        hit = Physics2D.Raycast(touchPos, Vector2.zero);
        return hit;
    }

    /// <summary>
    /// Checks only while a press, drag or release is active. It casts from the mouse position up to
    /// 100 units into the scene and returns the first object hit, logging its name.
    /// </summary>
    public GameObject Raycast3D() {
        if (!TouchDown && !IsDragging && !TouchUp) {
            return null;
        }

        Ray        ray = ScreenUtils.MainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100)) {
            if (hit.collider == null || hit.collider.gameObject == null)
                return null;
            
            Debug.Log(hit.collider.gameObject.name);
            return hit.collider.gameObject;
        }

        return null;
    }

    /// <summary>
    /// Uses the same ray as Raycast3D and is true only when the nearest hit is the given object, so
    /// anything in front of it blocks the click.
    /// </summary>
    public bool Is3DObjectClicked(GameObject gob) {
        if (!TouchDown && !IsDragging && !TouchUp) {
            return false;
        }

        Ray        ray = ScreenUtils.MainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100)) {
            if (hit.collider == null || hit.collider.gameObject == null)
                return false;

            if (hit.collider.gameObject.GetInstanceID() == gob.GetInstanceID()) {
                return true;
            }
        }

        return false;
    }
    
    public bool IsAny3DObjectClicked() {
        if (!TouchDown && !IsDragging && !TouchUp) {
            return false;
        }

        Ray        ray = ScreenUtils.MainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100)) {
            if (hit.collider == null || hit.collider.gameObject == null)
                return false;

            return hit.collider.gameObject != null;
        }

        return false;
    }

    /// <summary>
    /// Unlike the 3D checks, a release frame alone does not count. It tests the primary position
    /// first and then, when two or more fingers are down, each touch in turn, so a second finger on
    /// the object also counts.
    /// </summary>
    public bool IsGameObjectClicked(GameObject gob, bool for2DObjects = false) {
        if (!TouchDown && !IsDragging)
            return false;

        // The screen point is converted to world space, and its z is dropped when it is passed as
        // a Vector2.
        hit = Raycast(ScreenUtils.MainCamera.ScreenToWorldPoint(TouchPosition));


        touching = hit.collider != null && hit.collider.gameObject != null && hit.collider.gameObject == gob;


        if (touching) {
            return true;
        }

        if (!Multitouch) {
            return false;
        }

        for (int i = 0; i < Input.touchCount; i++) {
            var touch = Input.GetTouch(i);
            touchPos = ScreenUtils.MainCamera.ScreenToWorldPoint(touch.position);
            hit2 = Raycast(touchPos);


            if (hit2.collider != null && hit2.collider.gameObject != null &&
                hit2.collider.gameObject.GetInstanceID() == gob.GetInstanceID()) {
                return true;
            }
        }

        return false;
    }


    private Swipe swipe = new Swipe();

    /// <summary>
    /// Press positions are recorded only while at least one listener is subscribed.
    /// </summary>
    private void CheckSwipe() {
        if (onSwipe == null)
            return;

        if (TouchDown) {
            firstPressPos = TouchPosition;
        }

        if (TouchUp) {
            secondPressPos = TouchPosition;

            // Any movement counts. On the normalized vector, |x| < 0.5 (within 30 degrees of
            // vertical) gives UP or DOWN by the sign of y, and |y| < 0.5 gives LEFT or RIGHT by
            // the sign of x. For example, a press at (100, 100) and release at (110, 300) give
            // (10, 200), about (0.05, 1.0), which is UP.
            if (secondPressPos != firstPressPos) {
                swipe.start = firstPressPos;
                swipe.end = secondPressPos;
                swipeVector = new Vector2(swipe.end.x - swipe.start.x, swipe.end.y - swipe.start.y);
                swipeVector.Normalize();

                //swipe upwards
                if (swipeVector.y > 0f && swipeVector.x > -0.5f && swipeVector.x < 0.5f) {
                    swipe.Direction = SwipeDirection.UP;
                }

                //swipe down
                if (swipeVector.y < 0f && swipeVector.x > -0.5f && swipeVector.x < 0.5f) {
                    swipe.Direction = SwipeDirection.DOWN;
                }

                //swipe left
                if (swipeVector.x < 0f && swipeVector.y > -0.5f && swipeVector.y < 0.5f) {
                    swipe.Direction = SwipeDirection.LEFT;
                }


                //swipe right
                if (swipeVector.x > 0f && swipeVector.y > -0.5f && swipeVector.y < 0.5f) {
                    swipe.Direction = SwipeDirection.RIGHT;
                }

                // The same Swipe instance is passed on every call, so a listener that keeps it
                // will see it change on the next swipe.
                if (onSwipe != null)
                    onSwipe(swipe);
            }
        }
    }
}
