/*
 * Runs the 3D menu cube, whose three front walls act as buttons for campaign, survival and
 * profile. Update pairs a single-finger touch-down and touch-up on the same wall into a click. The
 * click counts only if the finger moved less than 0.3 world units and the main panel is fully
 * shown; it then plays that wall's blast and notifies the UI manager. Dragging turns the cube to
 * follow the finger, with the rotation eased and clamped each frame. Show and Hide tween the scale
 * between zero and the default captured in Awake.
 */
using UnityEngine;
using DG.Tweening;

public class MenuCube : MonoBehaviour
{
    private float minX = -20, maxX = 20;
    private float minY = -35, maxY = 35;

    public UIManager uIManager;
    public UIPanel mainUIPanel;
    public Controls controls;

	private Vector2 touchDownPos = Vector2.zero;
	private Vector2 touchUpPos = Vector2.zero;


    public GameObject wrapper;

    private Quaternion targetRotation;

    private float minZ, maxZ, prevTouch;

    
    public MenuCubeWall frontLeft;
    public MenuCubeWall frontRight;
    public MenuCubeWall frontBot;

    private Vector3 defaultScale;
    private Vector3 defaultPosition;

    void Awake()
    {
        // The resting orientation looks away from a point at mid screen width, 5000 pixels up;
        // Start and Show compute the same target again.
        Vector3 point = ScreenUtils.MainCamera.ScreenToWorldPoint(new Vector2(Screen.width / 2f, 5000f));
        targetRotation = Quaternion.LookRotation(transform.position - point);

        frontBot.SetParticlesActive(true);

        //Aspect ratio
        float aspect = TransformUtils.ScreenHeight() / TransformUtils.ScreenWidth();
        
        float ratio = 1f;

        // Scales the cube for the device's aspect ratio class, for example 1.15 for 3:4 and 0.9
        // for 2:3; other classes keep 1.
        switch(PlatformUtils.GetAspectRatio())
        {
            case AspectRatio.RATIO_2_3: ratio = 0.9f; break;
            case AspectRatio.RATIO_3_4: ratio = 1.15f; break;
            case AspectRatio.RATIO_3_5: break;
            case AspectRatio.RATIO_5_8: break;
            case AspectRatio.RATIO_9_16: break;
            case AspectRatio.RATIO_2_2: ratio = 1.1f; break;
        }

        transform.localScale = transform.localScale * ratio;

        // The scaled size is stored as the target for Show, then the cube starts at zero scale so
        // the first Show grows it in.
        defaultPosition = transform.position;
        defaultScale = transform.localScale;

        transform.localScale = Vector3.zero;
    }

    void Start()
    {
        Vector3 point = ScreenUtils.MainCamera.ScreenToWorldPoint(new Vector2(Screen.width / 2f, 5000f));
        targetRotation = Quaternion.LookRotation(transform.position - point);
    }

    private bool waitingForClick;

    public void CampaignClicked()
    {
        leftTouchUp = rightTouchUp = botTouchUp = false;
        leftTouchDown = rightTouchDown = botTouchDown = false;


        frontLeft.PlayBlast();
        uIManager.CubeCampaignClicked();
    }

    public void SurvivalClicked()
    {
        leftTouchUp = rightTouchUp = botTouchUp = false;
        leftTouchDown = rightTouchDown = botTouchDown = false;

        frontRight.PlayBlast();
        uIManager.CubeSurvivalClicked();
    }

    public void ProfileClicked()
    {
        leftTouchUp = rightTouchUp = botTouchUp = false;
        leftTouchDown = rightTouchDown = botTouchDown = false;

        frontBot.PlayBlast();
        uIManager.CubeProfileClicked();
    }

    bool leftTouchDown, rightTouchDown, botTouchDown;
    bool leftTouchUp, rightTouchUp, botTouchUp;

    public void Update()
    {
        if(controls.TouchDown && !controls.Multitouch)
        {
            // A new touch-down drops any earlier down- and up-hit, so only the latest press counts.
            if(leftTouchDown || rightTouchDown || botTouchDown)
            {
                leftTouchDown = rightTouchDown = botTouchDown = false;
            }
            // Up-hits from an earlier press are dropped so they cannot pair with this new
            // down-hit.
            leftTouchUp = rightTouchUp = botTouchUp = false;

            // Walls are tested in the order left, right, bottom, and only the first hit is
            // recorded.
            if(controls.Is3DObjectClicked(frontLeft.gameObject)) 
            {
                leftTouchDown = true;
            } else if(controls.Is3DObjectClicked(frontRight.gameObject)) 
            {
                rightTouchDown = true;
            } else if(controls.Is3DObjectClicked(frontBot.gameObject)) 
            {
                botTouchDown = true;
            }

            if(leftTouchDown || rightTouchDown || botTouchDown)
            {
                // The press position is kept in world space so finger travel can be measured
                // against the release.
                touchDownPos = ScreenUtils.MainCamera.ScreenToWorldPoint(controls.TouchPosition);
            }
        }

        if(controls.TouchUp && !controls.Multitouch)
        {
            if(leftTouchUp || rightTouchUp || botTouchUp)
            {
                leftTouchUp = rightTouchUp = botTouchUp = false;
            } 

            if(controls.Is3DObjectClicked(frontLeft.gameObject)) 
            {
                leftTouchUp = true;
            } else if(controls.Is3DObjectClicked(frontRight.gameObject)) 
            {
                rightTouchUp = true;
            } else if(controls.Is3DObjectClicked(frontBot.gameObject)) 
            {
                botTouchUp = true;
            }
            
            if(leftTouchUp || rightTouchUp || botTouchUp)
            {
                touchUpPos = ScreenUtils.MainCamera.ScreenToWorldPoint(controls.TouchPosition);
            }
        }

        // A click needs the down and the up on the same wall; a press on the left wall released on
        // the right matches no pair.
        if(leftTouchDown && leftTouchUp || rightTouchDown && rightTouchUp || botTouchDown && botTouchUp)
        {
            if(!controls.Multitouch)
            {
                float dist = Vector2.Distance(touchDownPos, touchUpPos);

                // Travel under 0.3 world units counts as a tap and anything longer as a drag. Taps
                // are ignored until the main panel reports itself fully visible.
                if(dist < 0.3f && mainUIPanel.IsFullyVisible)
                {
                    if(leftTouchDown && leftTouchUp)
                    {
                        CampaignClicked();
                    } else if(rightTouchDown && rightTouchUp)
                    {
                        SurvivalClicked();
                    } else if(botTouchDown && botTouchUp)
                    {
                        ProfileClicked();
                    } 
                }
            }

            // Flags are cleared once a pair matches, whether or not the click was accepted.
            leftTouchUp = rightTouchUp = botTouchUp = false;
            leftTouchDown = rightTouchDown = botTouchDown = false;
        }

        if (controls.IsDragging)
        {
            Vector3 point = ScreenUtils.MainCamera.ScreenToWorldPoint(controls.TouchPosition);
            // While dragging, the target turns so the cube faces away from the finger's world
            // point.
            targetRotation = Quaternion.LookRotation(transform.position - point);
        }

        // A Lerp factor of deltaTime × 3 closes about 5% of the gap per frame at 60 fps (1/60 × 3
        // = 0.05), giving an eased follow. The result is then clamped to ±20° in X and ±35° in Y.
        wrapper.transform.rotation = Quaternion.Lerp(wrapper.transform.rotation, targetRotation, Time.deltaTime * 3f);
        wrapper.transform.eulerAngles = new Vector3(MathUtils.ClampAngle(wrapper.transform.rotation.eulerAngles.x, minX, maxX),
                                        MathUtils.ClampAngle(wrapper.transform.rotation.eulerAngles.y, minY, maxY),
                                        wrapper.transform.rotation.eulerAngles.z);

    }

    public void Show(float time = 0.75f)
    {
        gameObject.SetActive(true);

        Vector3 point = ScreenUtils.MainCamera.ScreenToWorldPoint(new Vector2(Screen.width / 2f, 5000f));
        targetRotation = Quaternion.LookRotation(transform.position - point);

        // Killing running tweens first stops a pending Hide from deactivating the object after
        // this Show.
        transform.DOKill();
        transform.DOScale(defaultScale, time);
    }

    public void Hide()
    {
        transform.DOKill();
        // The object is deactivated only after it has shrunk, so Update stops running once the
        // cube is hidden.
        transform.DOScale(Vector3.zero, 0.75f).OnComplete( () => {
            gameObject.SetActive(false);
        });
    }
}
