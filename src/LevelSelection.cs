/*
 * Drives a vertically scrolling column of level buttons. AddButton builds each button inactive and
 * stacks it one step above the last. MoveTo picks the current button, activates a window of
 * neighbours and sets the container and player targets, which Update eases toward each frame. Show
 * and Hide tween the container between its shown spot and one off the left edge, and Update
 * ignores input until the show tween has finished. Update turns drags into scroll steps or direct
 * jumps and taps on the current button into clicks. Once the button reaches focus, it draws a glow
 * line and fires power bullets.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class LevelSelection : MonoBehaviour
{
    /// <summary>
    /// Every added button, in order; buttons[i] carries the number i+1 as counted by
    /// currentLevelIndex, which MoveTo and the scroll code rely on.
    /// </summary>
    private List<LevelButton> buttons = new List<LevelButton>();

    public LevelManager levelManager;
    public UIPanel uIPanel;
    public ParticleSystem travelPS;
    public ThemeLibrary themeLibrary;
    public Controls controls;
    public PlayerController player;
    public LevelButton levelButtonPrefab;

    private LevelButton currentButton;

    private Vector3 zeroPosition = Vector3.zero; //alwyas zero

    private Vector3 targetPosition;
    private Vector3 playerTargetPosition;

    private UIGlowLine uiGlowLine;

    private bool showing;
    private bool isFullyLoaded;

    /// <summary>
    /// Y percent for the next button relative to the container; it starts one step up and grows by
    /// pctDistBetweenButtons per AddButton, so button k sits at about 33.33·k percent.
    /// </summary>
    private float currentPctY = 33.3333f;
    private readonly float pctDistBetweenButtons = 33.3333f;

    /// <summary>
    /// Number written on the next button added; it also decides boss styling. It counts buttons,
    /// not the LevelNumber passed in.
    /// </summary>
    private int currentLevelIndex = 1;

    private Vector3 PLAYER_SHOWN_POSITION;

    /// <summary>
    /// Smallest per-frame vertical finger movement, in screen pixels, that counts as a scroll step;
    /// Awake replaces the default with 1% of screen height, e.g. 19.2 px on a 1920-pixel-tall
    /// screen.
    /// </summary>
    private float MIN_DELTA_Y = 2f;
    public GameObject draggableArea;
    public LevelSelectionPanel levelSelectionPanel;
    /// <summary>
    /// Reused by MoveTo to hold the zero-based list positions that stay active.
    /// </summary>
    private HashSet<int> indices = new HashSet<int>();

    private void Awake()
    {
        MIN_DELTA_Y = Screen.height * 0.01f;

        // The glow line is taken from the pool once and kept; Update only changes its width,
        // colour and targets.
        this.uiGlowLine           = ObjectPool.Instance().Spawn(ObjectPool.UIGLOWLINE, this.transform.position, Vector3.zero).GetComponent<UIGlowLine>();

        // The shown container position is 50% across and 66% up; the hidden one keeps that height
        // but sits at −50% across, off the left edge.
        targetPosition            = TransformUtils.PercentToXY(50, 66);
        this.PLAYER_SHOWN_POSITION = this.playerTargetPosition  = new Vector3( TransformUtils.PercentToX(15), TransformUtils.PercentToY(65), 0);
        transform.position    = this.targetPosition;

        this.shownPosition    = targetPosition;
        this.hiddenPosition   = new Vector3(TransformUtils.PercentToX(-50), this.shownPosition.y, this.shownPosition.z);

        // Starts off screen so the first Show slides in.
        transform.position    = this.hiddenPosition;

        this.travelPS.transform.position = new Vector3(PLAYER_SHOWN_POSITION.x, this.travelPS.transform.position.y, this.travelPS.transform.position.z);

        // If no buttons exist yet, MoveTo's range check makes this call do nothing.
        this.MoveTo(1);
    }

    /// <summary>
    /// Times in milliseconds, compared against timeNow (Time.time × 1000).
    /// </summary>
    private float nextDragDetection;
    private float timeNow;
    private float nextPowerBullet;

    private Vector3 shownPosition;
    private Vector3 hiddenPosition;

    /// <summary>
    /// lineWidth eases toward lineTargetWidth every frame, even while input is ignored, so the glow
    /// line shrinks smoothly during Hide.
    /// </summary>
    private float lineTargetWidth;
    private float lineWidth;

    /// <summary>
    /// True while the current button's orb is within 0.1 units of world y zero; clicks are refused
    /// unless it is set.
    /// </summary>
    private bool focusedOnButton;


    Vector2 prevTouchPosition;

    private void Start()
    {
        // Starts focused on the last button, then the object disables itself until Show.
        this.SnapToNewest();

        gameObject.SetActive(false);
    }

    public LevelButton AddButton(int LevelNumber, EnemyType enemyType)
    {
        // The container is moved to the origin while the button is placed, so SetPercentXY
        // positions it relative to the container; the old position is restored afterwards.
        var prevPos = transform.position;
        transform.position = Vector3.zero;

        var button = Instantiate(this.levelButtonPrefab, transform);
        button.Initialize();

        // Levels 81–160 get the aqua particles and 161 and above the beryllium ones; 1–80 get
        // neither.
        if(LevelNumber > 80 && LevelNumber <= 160)
        {
            button.aquaTierParticles.gameObject.SetActive(true);
        }
        else if(LevelNumber > 160)
        {
            button.berylliumTierParticles.gameObject.SetActive(true);
        }

        var theme = themeLibrary.FindByEnemyType(enemyType);

        // Every tenth button (10, 20, …) is drawn larger with the boss border and a pooled boss
        // parented to it, flagged as a UI boss.
        if(currentLevelIndex % 10 == 0)
        {
            button.transform.localScale = Vector3.one * 0.45f;

            button.circle.sprite = button.bossBorderSprite;
            button.circle.color = theme.deathCircumColor;

            var boss = ObjectPool.Instance().Spawn(ObjectPool.BOSS, button.transform.position, Vector3.zero, button.transform).GetComponent<Boss>();

            boss.SetColors(theme);
            boss.IsUiBoss = true;
        }
        else
        {
            button.transform.localScale = Vector3.one * 0.3f;
            button.circle.sprite = button.normalBorderSprite;
            button.circle.color = button.normalBorderColor;
        }

        TransformUtils.SetPercentXY(button, 50f, currentPctY);

        button.levelText.text = currentLevelIndex.ToString();
        currentLevelIndex += 1;

        currentPctY += pctDistBetweenButtons;

        buttons.Add(button);
        button.SetColors(theme);

        transform.position = prevPos;

        // Levels 1, 81, 161 and so on open a tier; an indicator with that tier's name and colour
        // is attached one button spacing above the button.
        if(LevelNumber % 80 == 1)
        {
            var currentTier = themeLibrary.FindTierByLevel(LevelNumber);

            var tierIndicator = ObjectPool.Instance().Spawn(ObjectPool.CAMPAIGNTIERINDICATOR, Vector3.zero, Vector3.zero).GetComponent<CampaignTierIndicator>();
            tierIndicator.Initialize(currentTier.name, currentTier.color);

            tierIndicator.transform.parent = button.transform;
            tierIndicator.transform.localPosition = Vector3.zero;
            tierIndicator.transform.Translate(0, TransformUtils.PercentToY(pctDistBetweenButtons), 0);
        }
        // Buttons start hidden; MoveTo turns on only those near the current one.
        button.gameObject.SetActive(false);

        return button;
    }

    public void Show()
    {
        // Clears the lock set by a click so another level can be chosen.
        buttonsLocked = false;
        gameObject.SetActive(true);

        this.showing = true;

        // Killing tweens first stops a running Hide tween from completing and disabling the object
        // mid-show.
        DOTween.Kill(this.transform);
        // Input stays ignored until this tween completes and sets isFullyLoaded.
        transform.DOMove(this.shownPosition, 1).OnComplete(()=>
        {
            this.isFullyLoaded = true;
        });
        // Re-snapping after the player arrives resets shownPosition to the current button's
        // target.
        player.transform.DOMove(PLAYER_SHOWN_POSITION, 1).OnComplete(() => {
            this.SnapToCurrent();
        });
    }

    public void Hide()
    {
        this.isFullyLoaded = false;
        this.showing = false;
        // The position at hide time becomes the shown position, so the next Show slides back to
        // the same scroll spot.
        this.shownPosition = transform.position;
        this.hiddenPosition = new Vector3(TransformUtils.PercentToX(-50), this.shownPosition.y, this.shownPosition.z);

        DOTween.Kill(this.transform);
        this.transform.DOMove(hiddenPosition, 1).OnComplete(() =>
        {
            this.gameObject.SetActive(false);
        });

        lineTargetWidth = 0f;
    }

    public void MoveTo(int index)
    {
        // The index is one-based; out-of-range values, including any index when the list is empty,
        // change nothing.
        if(index > buttons.Count
            || index < 1)
        {
            return;
        }

        if(currentButton != null)
        {
            currentButton.FadeOutMark();
        }

        currentButton = buttons[index-1];
        currentButton.FadeInMark();

        // The set holds zero-based positions index−6 to index+4, five buttons either side of the
        // current one at index−1. Example: index 10 activates buttons[4] to buttons[14], with
        // buttons[9] current; all others are disabled.
        indices.Clear();
        indices.Add(index - 6);
        indices.Add(index - 5);
        indices.Add(index - 4);
        indices.Add(index - 3);
        indices.Add(index - 2);
        indices.Add(index - 1);

        indices.Add(index);

        indices.Add(index + 1);
        indices.Add(index + 2);
        indices.Add(index + 3);
        indices.Add(index + 4);

        for (int i = 0; i < buttons.Count; ++i)
        {
            if (indices.Contains(i))
            {
                buttons[i].gameObject.SetActive(true);
            }
            else
            {
                buttons[i].gameObject.SetActive(false);
            }
        }

        player.SetBodyColors(this.currentButton.Theme);
        // Container Y in percent drops one spacing per index: index 1 gives 66.67, index 2 gives
        // 33.33 and index 4 gives −33.33.
        var targetPctY = 2 * this.pctDistBetweenButtons - (index - 1) * this.pctDistBetweenButtons;

        this.targetPosition = TransformUtils.PercentToXY(50, targetPctY);
        // The player target never changes here; only the container scrolls.
        this.playerTargetPosition = new Vector3(TransformUtils.PercentToX(15), TransformUtils.PercentToY(65), 0);

        // Travel particles run until Update sees the button arrive.
        this.travelPS.Play();
    }

    /// <summary>
    /// Only targets change; Update still eases the container there. Storing targetPosition as
    /// shownPosition keeps later Show and Hide tweens lined up with the current button.
    /// </summary>
    private void SnapToInstantly(int index)
    {
        this.MoveTo(index);
        this.shownPosition = this.targetPosition;
        this.hiddenPosition = new Vector3(TransformUtils.PercentToX(-50), this.shownPosition.y, this.shownPosition.z);
    }

    private int currentIndex = 1;

    private void SnapToCurrent()
    {
        this.SnapToInstantly(currentIndex);
    }

    public void SnapToNewest()
    {
        // Count + 1 clamped back to Count lands on the last button.
        this.currentIndex = this.buttons.Count;
        this.currentIndex += 1;
        this.currentIndex = Mathf.Clamp(currentIndex, 1, buttons.Count);

        this.SnapToCurrent();
    }

    public void SnapToFirst()
    {
        this.currentIndex = 1;
        this.SnapToCurrent();
    }

    public void SnapTo(int index)
    {
        this.currentIndex = index;
        this.SnapToCurrent();
    }

    /// <summary>
    /// Clamping to 1..Count keeps scrolling past either end on the end button.
    /// </summary>
    public void MoveUp()
    {
        this.currentIndex += 1;
        this.currentIndex = Mathf.Clamp(currentIndex, 1, buttons.Count);

        this.MoveTo(currentIndex);
    }

    public void MoveDown()
    {
        this.currentIndex -= 1;
        this.currentIndex = Mathf.Clamp(currentIndex, 1, buttons.Count);

        this.MoveTo(currentIndex);
    }

    /// <summary>
    /// Used by the edge scrollbar; a mapped value of 0 is raised to 1.
    /// </summary>
    private void Move(int index)
    {
        this.currentIndex = Mathf.Clamp(index, 1, buttons.Count);

        this.MoveTo(currentIndex);
    }

    private void Update()
    {
        this.lineWidth = Mathf.Lerp(this.lineWidth, this.lineTargetWidth, Time.deltaTime * 15);
        this.uiGlowLine.SetWidth(this.lineWidth);

        // Before Show's tween finishes, or after Hide starts, only the line width is updated.
        if (this.showing == false
            || this.isFullyLoaded == false)
        {
            return;
        }

        // secondsSinceTouch counts seconds since the last touch or scroll step. After 0.3 s of
        // inactivity the drag baseline is reset to the current touch.
        this.secondsSinceTouch += Time.deltaTime;
        if (this.secondsSinceTouch > 0.3f)
        {
            this.prevTouchPosition = this.controls.TouchPosition;
        }

        // prevTouchPosition is normally last frame's touch, so this is positive when the finger
        // moves down the screen; positive leads to MoveUp and negative to MoveDown.
        var deltaY = prevTouchPosition.y - controls.TouchPosition.y;

        // A tap counts only when it is released within 1.45 world units of the pressed button;
        // releasing further away cancels it.
        if (this.controls.TouchUp
            && null != this.clickedButton)
        {
            var worldPos = (Vector2)Camera.main.ScreenToWorldPoint(this.controls.TouchPosition);
            if (Vector2.Distance(this.clickedButton.transform.position, worldPos) < 1.45f)
            {
                this.OnLevelButtonClicked(this.clickedButton);
                return;
            }
            else
            {
                clickedButton = null;
            }
        }

        // A press arms clickedButton only when the raycast hits the button that is already
        // current; pressing another button does not select it.
        if (this.controls.TouchDown)
        {
            this.clickedButton = null;

            if (this.secondsSinceTouch > 0.3f)
            {
                this.prevTouchPosition = this.controls.TouchPosition;
            }

            var go = this.controls.Raycast3D();

            if(null != go)
            {
                for (var i = 0; i < buttons.Count; ++i)
                {
                    var button = buttons[i];
                    if (button.gameObject.GetInstanceID() == go.GetInstanceID())
                    {
                        if (currentButton != null
                            && currentButton.gameObject.GetInstanceID() == button.gameObject.GetInstanceID())
                        {
                            this.clickedButton = button;
                            break;
                        }
                    }
                }
            }

            this.secondsSinceTouch = 0;
        }

        // Milliseconds, matching the 50 ms drag throttle and the 1000 ms bullet interval.
        this.timeNow = Time.time * 1000;

        
        // At most one scroll step per 50 ms, and only for a per-frame move above MIN_DELTA_Y over
        // the draggable area or a tagged level button.
        if (this.controls.IsDragging
            && timeNow > this.nextDragDetection)
        {
            if(Mathf.Abs(deltaY) > MIN_DELTA_Y)
            {
                if (this.secondsSinceTouch > 0.3f)
                {
                    this.prevTouchPosition = this.controls.TouchPosition;
                }

                var go = this.controls.Raycast3D ();

                if (null != go)
                {
                    if (go.GetInstanceID() == this.draggableArea.GetInstanceID()
                        || go.CompareTag(LEVEL_BUTTON_STRING))
                    {
                        this.nextDragDetection = this.timeNow + 50;

                        if (deltaY < 0)
                        {
                            this.MoveDown();
                        }
                        else if (deltaY > 0)
                        {
                            this.MoveUp();
                        }
                    }
                }

                this.secondsSinceTouch = 0;
            }           
        }

        // Dragging on the draggable area beyond 85% across jumps straight to a level, with Y
        // between 12% and 75% mapped onto 0..Count.
        if (this.controls.IsDragging)
        {
            var go = this.controls.Raycast3D();
            if (null != go
                && go.GetInstanceID() == this.draggableArea.GetInstanceID())
            {
                var pos = (Vector2)ScreenUtils.MainCamera.ScreenToWorldPoint(controls.TouchPosition);
                var x = TransformUtils.XToPercent(pos.x);
                var y = TransformUtils.YToPercent(pos.y);

                if (x > 85)
                {
                    this.Move((int)MathUtils.Map(y, 12, 75, 0, this.buttons.Count ) );
                }
            }
        }

        // The container and player ease toward their targets at rates 4 and 5 per second, and
        // player z is forced to −1.
        transform.position = Vector3.Lerp(transform.position, this.targetPosition, Time.deltaTime * 4);
        player.transform.position = Vector3.Lerp(player.transform.position, this.playerTargetPosition, Time.deltaTime * 5);

        player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, -1f);

        if(this.currentButton != null)
        {
            this.levelSelectionPanel.SetCurrentIndex(this.currentIndex, 0, this.buttons.Count);

            // Arrival is judged by the orb's world y: below 1 the travel particles stop, and below
            // 0.1 the button is focused.
            var distance = this.currentButton.orbPS.transform.position.y;
            var distanceAbs = distance >= 0 ? distance : -distance;
            if (distanceAbs < 1f)
            {
                this.travelPS.Stop();
            }

            if (distanceAbs < 0.1f)
            {
                this.uiGlowLine.target1 = player.transform;
                this.uiGlowLine.target2 = this.buttons[currentIndex - 1].transform;

                this.lineTargetWidth = 0.7f;

                this.uiGlowLine.SetColor(this.currentButton.Theme.bodyColor);

                this.focusedOnButton = true;

                // One power bullet per 1000 ms while focused, aimed at the current button in its
                // theme colours.
                if (timeNow > this.nextPowerBullet)
                {
                    this.nextPowerBullet = timeNow + 1000;
                    var bullet = ObjectPool.Instance().Spawn(ObjectPool.UIPOWERBULLET, player.transform.position, Vector3.zero).GetComponent<UIPowerBullet>();
                    bullet.SetTarget(this.currentButton.transform);
                    bullet.SetColors(this.currentButton.Theme);
                    bullet.transform.position = player.transform.position;
                }
            }
            else
            {
                this.lineTargetWidth = 0f;
                this.focusedOnButton = false;
            }
        }

        // Saved every frame so that the next deltaY is the movement since this frame.
        this.prevTouchPosition = controls.TouchPosition;
    }
    float secondsSinceTouch = 0;

    private static readonly string LEVEL_BUTTON_STRING = "LevelButton";
    private LevelButton clickedButton;

    private void OnLevelButtonClicked(LevelButton levelButton)
    {
        // Clicks are refused until the show tween ends, while the button is still scrolling into
        // focus, and after one click until the next Show.
        if (this.isFullyLoaded == false
            || this.focusedOnButton == false
            || this.buttonsLocked)
        {
            return;
        }

        this.buttonsLocked = true;

        SoundMgr.Instance().PlayTextPopup(1f);

        this.levelManager.OnLevelButtonClicked(levelButton);
    }

    private bool buttonsLocked;
}
