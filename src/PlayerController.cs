/*
 * Drives the player avatar each frame and tracks what it is linked to. While the game runs, Update
 * moves the player to the touch point and keeps it inside screen-percentage bounds. It shrinks the
 * drain radius when the player stays still and recolors the body when the power bar's type
 * changes. Other objects report enemy and well links through the ConnectionAchieved and
 * ConnectionLost pairs, and the enemy count sets how much the outfits shrink and spin. Awake must
 * run before Update, because it builds the outfit arrays and sets the current outfits that Update
 * reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;

public class PlayerController : MonoBehaviour
{
    public GameManager gameManager;

    public Controls controls;

    public ThemeLibrary themeLibrary;
    /// <summary>
    /// Set to the current position in Awake and in SetGamePosition, and exposed through TargetPos.
    /// </summary>
    private Vector3 targetPos;
    public Vector3 TargetPos { get { return targetPos; } set { targetPos = value; } }

    /// <summary>
    /// Final clamped position from the last running frame, used to tell whether the touch moved the
    /// player this frame.
    /// </summary>
    private Vector3 prevPos;

    public PowerBar powerBar;

    public PowerParticles powerParticles;

    /// <summary>
    /// Enemies currently linked, with no duplicates; 30 is only the starting capacity, not a limit.
    /// The count drives spin, shrink and IsConnected.
    /// </summary>
    private List<Enemy> connections = new List<Enemy>(30);
    /// <summary>
    /// Linked wells, kept apart from enemies; in this class they only add to the count sent to the
    /// sound manager and switch its well flag.
    /// </summary>
    List<Well> wellConnections = new List<Well>(15);

    /// <summary>
    /// Negative, so the connected spin turns the same way as the idle spin of -2 degrees per frame.
    /// </summary>
    private readonly float rotationSpeedIndicator = -200;
    /// <summary>
    /// Reset to playerNormalSpeed on every running frame.
    /// </summary>
    private float _speed = 1;

    private EnemyType currentPowerType;

    private float slowdownPercent = 0;
    private int natureEnemiesConnected;

    private bool isConnected;
    public bool IsConnected { get { return isConnected; } }
    public int ConnectionsCount { get { return connections.Count; } }

    private float playerNormalSpeed = 400;

    /// <summary>
    /// World-space bounds computed once in Awake from screen percentages; maxBossY is the lower
    /// ceiling used while a boss is active.
    /// </summary>
    private float minX, minY, maxX, maxY, maxBossY;
    /// <summary>
    /// Milliseconds since startup, refreshed at the start of each Update.
    /// </summary>
    private float timeNow;

    public GameObject rainbowBlastButton, rainbowBlockButton;

    private float minTouchY, maxTouchY;
    /// <summary>
    /// When true, touches no longer move the player, but button checks, clamping and the drain
    /// indicator still run.
    /// </summary>
    private bool movementLocked;
    public bool MovementLocked { get { return movementLocked; } set { movementLocked = value; } }

    public RectTransform powerbarHook;

    /// <summary>
    /// Seconds left in the lockout after a UI button press. It is clamped to exactly 0 so that the
    /// equality test on movement can pass again.
    /// </summary>
    private float uiButtonTouchCounter;

    #region Outfits

    /// <summary>
    /// PlayerPrefs key under which the body outfit enum is stored as an int.
    /// </summary>
    private static readonly string PLAYER_SAVED_BODY_OUTFIT_KEY = "SAVED_BODY_OUTFIT_TYPE";

    /// <summary>
    /// Get the saved body outfit type from PlayerPrefs.
    /// </summary>
    private PlayerBodyOutfitType SavedBodyOutfitType
    {
        // Falls back to STANDARD when nothing has been saved yet.
        get { return (PlayerBodyOutfitType)PlayerPrefs.GetInt(PLAYER_SAVED_BODY_OUTFIT_KEY, (int)PlayerBodyOutfitType.STANDARD); }
        set { PlayerPrefs.SetInt(PLAYER_SAVED_BODY_OUTFIT_KEY, (int)value); }
    }

    /// <summary>
    /// Current body outfit.
    /// </summary>
    private PlayerBodyOutfit currentBodyOutfit;

    /// <summary>
    /// The currently active body outfit type.
    /// </summary>
    public PlayerBodyOutfitType CurrentBodyOutfitType { get { return currentBodyOutfit.Type; } }

    #region Trails outfits

    /// <summary>
    /// PlayerPrefs key under which the trails outfit enum is stored as an int.
    /// </summary>
    private static readonly string PLAYER_SAVED_TRAILS_OUTFIT_KEY = "SAVED_TRAILS_OUTFIT_TYPE";

    /// <summary>
    /// Get the saved trails outfit type from PlayerPrefs.
    /// </summary>
    private PlayerTrailsOutfitType SavedTrailsOutfitType
    {
        get { return (PlayerTrailsOutfitType)PlayerPrefs.GetInt(PLAYER_SAVED_TRAILS_OUTFIT_KEY, (int)PlayerTrailsOutfitType.STANDARD); }
        set { PlayerPrefs.SetInt(PLAYER_SAVED_TRAILS_OUTFIT_KEY, (int)value); }
    }

    /// <summary>
    /// Current trails outfit.
    /// </summary>
    private PlayerTrailsOutfit currentTrailsOutfit;

    /// <summary>
    /// Currently active trails outfit type.
    /// </summary>
    public PlayerTrailsOutfitType CurrentTrailsOutfitType { get { return currentTrailsOutfit.Type; } }

    #endregion Trails outfits

    #endregion Outfits

    #region Body

    /// <summary>
    /// All body outfits.
    /// </summary>
    private PlayerBodyOutfit[] bodyOutfits;

    #region Outfit instances

    /// <summary>
    /// Inspector-assigned outfits, gathered into bodyOutfits in Awake; lookup is by each outfit's
    /// Type, so array order does not need to match the enum.
    /// </summary>
    public PlayerBodyOutfit_Standard bodyOutfit_Standard;

    public PlayerBodyOutfit_Heart bodyOutfit_Heart;

    public PlayerBodyOutfit_Disco bodyOutfit_Disco;

    public PlayerBodyOutfit_BlackHole bodyOutfit_BlackHole;

    public PlayerBodyOutfit_RainbowStar bodyOutfit_RainbowStar;

    public PlayerBodyOutfit_PolyTriangle bodyOutfit_PolyTriangle;

    public PlayerBodyOutfit_GeometricTriangle bodyOutfit_GeometricTriangle;

    public PlayerBodyOutfit_PowerBall bodyOutfit_PowerBall;

    public PlayerBodyOutfit_Donut bodyOutfit_Donut;

    public PlayerBodyOutfit_Magnet bodyOutfit_Magnet;

    #endregion Outfit instances

    #endregion Body

    #region Trails

    /// <summary>
    /// Scales that Update eases the body and the trails toward each frame, based on the enemy
    /// connection count.
    /// </summary>
    private Vector3 bodyTargetScale = Vector3.one;
    private Vector3 trailsTargetScale = Vector3.one;

    /// <summary>
    /// Filled in Awake and searched by ActivateTrailsOutfit.
    /// </summary>
    private PlayerTrailsOutfit[] trailsOutfits;

    #region Outfit instances

    public PlayerTrailsOutfit_Standard trailsOutfit_Standard;

    public PlayerTrailsOutfit_MagicOrbs trailsOutfit_MagicOrbs;

    public PlayerTrailsOutfit_Thin trailsOutfit_Thin;

    public PlayerTrailsOutfit_Drop trailsOutfit_Drop;

    public PlayerTrailsOutfit_Spaced trailsOutfit_Spaced;

    public PlayerTrailsOutfit_Sparks trailsOutfit_Sparks;
    public PlayerTrailsOutfit_Rainbow trailsOutfit_Rainbow;
    public PlayerTrailsOutfit_WarpedRainbow trailsOutfit_WarpedRainbow;

    #endregion Outfit instances

    #endregion Trails

    #region Drain

    /// <summary>
    /// Sprite renderer that's representing the player's drain area.
    /// </summary>
    public SpriteRenderer drainRadius;

    /// <summary>
    /// True once the player has been still for more than 1.3 seconds, which makes the drain radius
    /// shrink.
    /// </summary>
    private bool radiusDecreasing;

    /// <summary>
    /// Drain reach in world units, rebuilt each running frame as screen width times
    /// radiusIndicator; for example, width 10 times 0.38 gives 3.8.
    /// </summary>
    public float DrainMaximumDistance = 1;
    /// <summary>
    /// Seconds since the player last moved more than 0.05 units.
    /// </summary>
    private float previousMovementTime;

    /// <summary>
    /// Range for radiusIndicator as a fraction of screen width.
    /// </summary>
    private readonly float RADIUS_INDICATOR_MAX = 0.38f;
    private readonly float RADIUS_INDICATOR_MIN = 0.2f;
    private Enemy enemy;
    private PowerBullet pb;
    /// <summary>
    /// Starts at the maximum, so the drain reach begins at its widest.
    /// </summary>
    private float radiusIndicator = 0.38f;
    /// <summary>
    /// Reused four-slot buffer, one theme per trail slot, refilled by ApplyTrailsColors instead of
    /// allocating a new array.
    /// </summary>
    private ThemeVariant[] trailsVariantsHolder = new ThemeVariant[4];

    #endregion Drain

    private List<ThemeVariant> trailsThemes = new List<ThemeVariant>(4);
    /// <summary>
    /// Last frame's power type. It starts at the enum default, so if the first type read equals
    /// that default, no recolor happens until the type changes.
    /// </summary>
    private EnemyType previousPowerType;

    void Awake()
    {
        // Both arrays must exist before ActivateBodyOutfit and ActivateTrailsOutfit run below,
        // because those methods loop over them.
        bodyOutfits = new PlayerBodyOutfit[]
        {
            bodyOutfit_Standard,
            bodyOutfit_Heart,
            bodyOutfit_Disco,
            bodyOutfit_BlackHole,
            bodyOutfit_RainbowStar,
            bodyOutfit_PolyTriangle,
            bodyOutfit_GeometricTriangle,
            bodyOutfit_PowerBall,
            bodyOutfit_Donut,
            bodyOutfit_Magnet
        };
        trailsOutfits = new PlayerTrailsOutfit[]
        {
            trailsOutfit_Standard,
            trailsOutfit_MagicOrbs,
            trailsOutfit_Thin,
            trailsOutfit_Drop,
            trailsOutfit_Spaced,
            trailsOutfit_Sparks,
            trailsOutfit_Rainbow,
            trailsOutfit_WarpedRainbow
        };

        targetPos = transform.position;

        // The player may move between 10% and 90% of screen width.
        minX = TransformUtils.PercentToX(10);
        maxX = TransformUtils.PercentToX(90);

        // The floor sits five percent above the powerbar hook; with the hook at 12% the floor is
        // at 17%.
        minY = TransformUtils.PercentToY(TransformUtils.YInPercent(powerbarHook) + 5);
        maxY = TransformUtils.PercentToY(85);
        maxBossY = TransformUtils.PercentToY(70);

        minTouchY = minY;
        maxTouchY = maxY;

        // Restores the saved outfits and sets currentBodyOutfit and currentTrailsOutfit, which
        // Update uses from its first frame.
        ActivateBodyOutfit(SavedBodyOutfitType);
        ActivateTrailsOutfit(SavedTrailsOutfitType);
    }

    void Update()
    {
        timeNow = Time.time * 1000;

        // Counts the button lockout down in real seconds and never lets it go below zero.
        uiButtonTouchCounter -= Time.deltaTime;
        if (uiButtonTouchCounter < 0) uiButtonTouchCounter = 0;

        if (connections.Count > 0)
        {
            // With 2 connections at 0.016 s per frame: -200 × 5 × 0.016 = -16, and the rotation is
            // -16 × 0.016 × 12 ≈ -3.1 degrees that frame.
            float speedMultiplier = Mathf.Min(rotationSpeedIndicator * (connections.Count * 2.50f) * Time.deltaTime, 500);
            currentTrailsOutfit.transform.Rotate(0, 0, speedMultiplier * Time.deltaTime * 12);

            // Each connection shrinks the body by 5% and the trails by 3%, counting at most 5; for
            // example, 3 connections give a body scale of 0.85 and a trails scale of 0.91.
            bodyTargetScale = Vector3.one - Vector3.one * Mathf.Clamp(connections.Count, 1, 5) * 0.05f;
            trailsTargetScale = Vector3.one - Vector3.one * Mathf.Clamp(connections.Count, 1, 5) * 0.03f;
        }
        else
        {
            bodyTargetScale = Vector3.one;
            trailsTargetScale = Vector3.one;
            
            // The idle spin is a fixed angle per frame, not scaled by deltaTime.
            currentTrailsOutfit.transform.Rotate(0f, 0f, -2);
        }

        // Eases toward the target scale; the trails factor of 5 settles faster than the body
        // factor of 3.
        currentBodyOutfit.objectToScale.transform.localScale = Vector3.Lerp(currentBodyOutfit.objectToScale.transform.localScale, bodyTargetScale, Time.deltaTime * 3);
        currentTrailsOutfit.transform.localScale = Vector3.Lerp(currentTrailsOutfit.transform.localScale, trailsTargetScale, Time.deltaTime * 5);

        // Drain, touch, clamping, theme and prevPos only update while the game runs.
        if (gameManager.GameRunning)
        {
            #region Drain indicator

            previousMovementTime += Time.deltaTime;

            // For example, after 1.3 seconds without moving the radius eases toward 0.2; any move
            // resets the timer and it grows back toward 0.38.
            radiusDecreasing = previousMovementTime > 1.3f;

            // Radius indicator scaling
            if (radiusDecreasing)
            {
                //If it has been 1.3 seconds
                radiusIndicator = Mathf.Lerp(radiusIndicator, RADIUS_INDICATOR_MIN, Time.deltaTime * 1.2f);
            }
            else
            {
                //When touch gets released -- Expand to 38% screen width
                radiusIndicator = Mathf.Lerp(radiusIndicator, RADIUS_INDICATOR_MAX, Time.deltaTime * 5);
            }

            // Clamping indicator
            radiusIndicator = Mathf.Clamp(radiusIndicator, RADIUS_INDICATOR_MIN, RADIUS_INDICATOR_MAX);
            DrainMaximumDistance = TransformUtils.ScreenWidth() * radiusIndicator;

            #endregion Drain indicator

            // A touch that starts this frame also counts, so a single tap can move the player.
            if (controls.IsDragging || controls.TouchDown)
            {
                if (controls.TouchDown)
                {
                    // Buttons are checked only when a touch starts, and the else-if lets one touch
                    // trigger at most one button.
                    if (controls.IsGameObjectClicked(rainbowBlockButton, false))
                    {
                        gameManager.TimeWarpClicked();
                        // The 0.2-second lockout keeps a button tap from also moving the player to
                        // the button's position.
                        uiButtonTouchCounter = 0.2f;
                    }
                    else if (controls.IsGameObjectClicked(rainbowBlastButton, false))
                    {
                        gameManager.RainbowBlastClicked();
                        uiButtonTouchCounter = 0.2f;
                    }
                }

                // The player is then placed 0.6 units above this point, so it sits just above the
                // finger.
                var worldPosition = ScreenUtils.MainCamera.ScreenToWorldPoint(controls.TouchPosition);

                //Move player towards touched location if movement is not locked
                if (!movementLocked && uiButtonTouchCounter == 0)
                    transform.position = new Vector3(worldPosition.x, worldPosition.y + 0.6f, 0);

                // Measured before this frame's clamping, so a finger held beyond a bound still
                // counts as movement.
                float distance = Vector2.Distance(prevPos, transform.position);

                //If player moved -- player recently moved
                if (distance > 0.05f)
                    previousMovementTime = 0;
            }

            // Only enemy links count here; wells do not.
            isConnected = connections.Count > 0;
            _speed = playerNormalSpeed;

            #region Player movement restriciton

            //Left & Right
            if (transform.position.x < minX)
                transform.position = new Vector3(minX, transform.position.y, transform.position.z);

            // The clamps below run every running frame, so any position set elsewhere is also
            // pulled back inside the bounds.
            if (transform.position.x > maxX)
                transform.position = new Vector3(maxX, transform.position.y, transform.position.z);

            //Up & Down
            if (transform.position.y < minY)
                transform.position = new Vector3(transform.position.x, minY, transform.position.z);

            // A boss lowers the ceiling from 85% to 70% of screen height.
            if (gameManager.BossActive)
            {
                if (transform.position.y > maxBossY)
                    transform.position = new Vector3(transform.position.x, maxBossY, transform.position.z);
            }
            else
            {
                if (transform.position.y > maxY)
                    transform.position = new Vector3(transform.position.x, maxY, transform.position.z);
            }
            #endregion Player movement restriciton

            #region Theme

            // Particles and body colors are reset only when the power bar's type differs from last
            // frame's.
            currentPowerType = powerBar.GetCurrentPowerType();
            if (currentPowerType != previousPowerType)
            {
                powerParticles.SetType(currentPowerType);
                SetBodyColors(themeLibrary.FindByEnemyType(currentPowerType));
            }
            previousPowerType = currentPowerType;

            #endregion Theme
            // Stored after clamping, so the next frame compares against the position the player
            // actually held.
            prevPos = transform.position;
        }
    }

    /// <summary>
    /// Ignores an enemy already in the list, so the game manager and sound hear about each new link
    /// only once.
    /// </summary>
    public void ConnectionAchieved(Enemy enemy)
    {
        if (connections.Contains(enemy))
            return;

        connections.Add(enemy);

        if (enemy is NatureGreenEnemy)
        {
            natureEnemiesConnected = Mathf.Clamp(natureEnemiesConnected -= 1, 0, 15);
        }


        gameManager.PlayerConnectionAchieved(enemy);

        // Sends the combined count of enemies and wells, so the sound follows every linked object.
        SoundMgr.Instance().ConnectedEntities(connections.Count + wellConnections.Count);
    }

    /// <summary>
    /// Registers a well once; each new well sets the sound's well flag to on, and the game manager
    /// is not told.
    /// </summary>
    public void ConnectionAchieved(Well well)
    {
        if (wellConnections.Contains(well))
            return;

        wellConnections.Add(well);

        SoundMgr.Instance().ConnectedEntities(connections.Count + wellConnections.Count);
        SoundMgr.Instance().WellConnected(true);
    }

    /// <summary>
    /// Removes one matching well, compared by GameObject instance ID; the backward loop stops at
    /// the first match from the end.
    /// </summary>
    public void ConnectionLost(Well well)
    {
        if (!wellConnections.Contains(well)) return;

        for (int i = wellConnections.Count - 1; i >= 0; i--)
        {
            Well connectedWell = wellConnections[i];
            int id1 = connectedWell.gameObject.GetInstanceID();
            int id2 = well.gameObject.GetInstanceID();
            if (id1 == id2)
            {
                wellConnections.RemoveAt(i);
                break;
            }
        }

        SoundMgr.Instance().ConnectedEntities(connections.Count + wellConnections.Count);
        // The sound's well flag turns off only when the last well is gone.
        if (wellConnections.Count == 0)
        {
            SoundMgr.Instance().WellConnected(false);
        }
    }

    /// <summary>
    /// Removes one matching enemy by GameObject instance ID, searching from the end, then updates
    /// the sound with the new total.
    /// </summary>
    public void ConnectionLost(Enemy enemy)
    {
        if (!connections.Contains(enemy))
            return;

        for (int i = connections.Count - 1; i >= 0; i--)
        {
            Enemy connectedEnemy = connections[i];
            int id1 = connectedEnemy.gameObject.GetInstanceID();
            int id2 = enemy.gameObject.GetInstanceID();
            if (id1 == id2)
            {
                connections.RemoveAt(i);
                break;
            }
        }

        if (enemy is NatureGreenEnemy)
        {
            natureEnemiesConnected = Mathf.Clamp(natureEnemiesConnected += 1, 0, 15);
        }

        SoundMgr.Instance().ConnectedEntities(connections.Count + wellConnections.Count);
    }

    /// <summary>
    /// Maps the power bar regions onto the four trail slots. No regions gives all blue and one
    /// region fills every slot. Three regions repeat one of them at random in the last slot, and
    /// four or more use only the first four.
    /// </summary>
    public void ApplyTrailsColors()
    {
        var regions = gameManager.powerBar.regions;
        if (regions.Count == 0)
        {
            this.trailsVariantsHolder[0] = this.trailsVariantsHolder[1] = this.trailsVariantsHolder[2] = this.trailsVariantsHolder[3] = themeLibrary.blue;
        }
        else if (regions.Count == 1)
        {
            this.trailsVariantsHolder[0] = this.trailsVariantsHolder[1] = this.trailsVariantsHolder[2] = this.trailsVariantsHolder[3] = themeLibrary.FindByEnemyType(regions[0].EnemyType);
        }
        else if (regions.Count == 2)
        {
            // Two regions are picked at random as halves A,A,B,B or as alternating A,B,A,B.
            if (UnityEngine.Random.value > 0.5f)
            {
                this.trailsVariantsHolder[0] = this.trailsVariantsHolder[1] = themeLibrary.FindByEnemyType(regions[0].EnemyType);
                this.trailsVariantsHolder[2] = this.trailsVariantsHolder[3] = themeLibrary.FindByEnemyType(regions[1].EnemyType);
            }
            else
            {
                this.trailsVariantsHolder[0] = this.trailsVariantsHolder[2] = themeLibrary.FindByEnemyType(regions[0].EnemyType);
                this.trailsVariantsHolder[1] = this.trailsVariantsHolder[3] = themeLibrary.FindByEnemyType(regions[1].EnemyType);
            }
        }
        else if (regions.Count == 3)
        {
            this.trailsVariantsHolder[0] = themeLibrary.FindByEnemyType(regions[0].EnemyType);
            this.trailsVariantsHolder[1] = themeLibrary.FindByEnemyType(regions[1].EnemyType);
            this.trailsVariantsHolder[2] = themeLibrary.FindByEnemyType(regions[2].EnemyType);
            // The int Range excludes its upper bound, so this picks region 0, 1 or 2.
            this.trailsVariantsHolder[3] = themeLibrary.FindByEnemyType(regions[UnityEngine.Random.Range(0, regions.Count)].EnemyType);
        }
        else
        {
            this.trailsVariantsHolder[0] = themeLibrary.FindByEnemyType(regions[0].EnemyType);
            this.trailsVariantsHolder[1] = themeLibrary.FindByEnemyType(regions[1].EnemyType);
            this.trailsVariantsHolder[2] = themeLibrary.FindByEnemyType(regions[2].EnemyType);
            this.trailsVariantsHolder[3] = themeLibrary.FindByEnemyType(regions[3].EnemyType);
        }

        SetTrailsColors(trailsVariantsHolder);
    }

    /// <summary>
    /// Scale player to small level up selection size.
    /// </summary>
    public void ScaleToLevelSelection()
    {

        // Stops any running tween on the transform so the new 0.7-second scale does not fight an
        // earlier one; the other Scale methods do the same.
        transform.DOKill();
        transform.DOScale(1, 0.7f);
    }

    /// <summary>
    /// Scale player to profile page size.
    /// </summary>
    public void ScaleToProfilePage()
    {

        transform.DOKill();
        transform.DOScale(2, 0.7f);
    }

    /// <summary>
    /// Scale player to shop page size.
    /// </summary>
    public void ScaleToShopPage()
    {

        transform.DOKill();
        transform.DOScale(0, 0.7f);
    }

    /// <summary>
    /// Scales player to normal size.
    /// </summary>
    public void ScaleToGame()
    {

        transform.DOKill();
        transform.DOScale(2, 0.7f);
    }

    public void ScaleToZero()
    {

        transform.DOKill();
        transform.DOScale(0, 0.7f);
    }

    /// <summary>
    /// Set the player in the game position, just above the powerbar.
    /// </summary>
    public void SetGamePosition()
    {
        // Places the player at 50% of screen width and 40% of screen height.
        TransformUtils.SetPercentXY(transform, 50, 40);
        TargetPos = transform.position;
    }

    /// <summary>
    /// Activate the next body outfit type.
    /// </summary>
    /// <param name="prev">True for previous, false for next.</param>
    public void NextBodyOutfit(bool prev)
    {
        // Steps the enum index and wraps it through MathUtils.Mod over the enum's name count. The
        // cast relies on the enum values running from 0 to count minus 1.
        int newIndex = (int)this.currentBodyOutfit.Type + (prev ? -1 : 1);
        var bodyType = (PlayerBodyOutfitType)MathUtils.Mod(newIndex, Enum.GetNames(typeof(PlayerBodyOutfitType)).Length);
        ActivateBodyOutfit(bodyType);
    }

    /// <summary>
    /// Activate the next trails outfit type.
    /// </summary>
    /// <param name="prev">True for previous, false for next.</param>
    public void NextTrailsOutfit(bool prev)
    {
        int newIndex = (int)currentTrailsOutfit.Type + (prev ? -1 : 1);
        // Same wrapping step as NextBodyOutfit, over the trails enum.
        var trailsType = (PlayerTrailsOutfitType)MathUtils.Mod(newIndex, Enum.GetNames(typeof(PlayerTrailsOutfitType)).Length);
        ActivateTrailsOutfit(trailsType);
    }

    /// <summary>
    /// Activates every outfit whose Type matches and deactivates the rest. The choice is saved only
    /// if PlayerData owns it, so an unowned outfit can be shown without replacing the saved one. If
    /// nothing matches, all are hidden and currentBodyOutfit keeps its old reference.
    /// </summary>
    public void ActivateBodyOutfit(PlayerBodyOutfitType outfitType)
    {
        for (int i = 0; i < bodyOutfits.Length; i++)
        {
            PlayerBodyOutfit outfit = bodyOutfits[i];
            if (outfit.Type == outfitType)
            {
                currentBodyOutfit = outfit;
                outfit.ToggleActive(true);
                if (PlayerData.Instance().HasBodyOutfit(outfitType))
                {
                    SavedBodyOutfitType = outfitType;
                }
            }
            else
                outfit.ToggleActive(false);
        }
    }

    /// <summary>
    /// Same rules as ActivateBodyOutfit, for trails: activate the match, hide the rest, and save
    /// only an owned type.
    /// </summary>
    public void ActivateTrailsOutfit(PlayerTrailsOutfitType outfitType)
    {
        for (int i = 0; i < trailsOutfits.Length; i++)
        {
            PlayerTrailsOutfit outfit = trailsOutfits[i];
            if (outfit.Type == outfitType)
            {
                currentTrailsOutfit = outfit;
                outfit.ToggleActive(true);
                if (PlayerData.Instance().HasTrailsOutfit(outfitType))
                {
                    SavedTrailsOutfitType = outfitType;
                }
            }
            else
                outfit.ToggleActive(false);
        }
    }

    /// <summary>
    /// Colors only the current outfit; an outfit activated later keeps its own colors until this
    /// runs again, which Update does only on a power type change.
    /// </summary>
    public void SetBodyColors(ThemeVariant theme)
    {
        currentBodyOutfit.SetColors(theme);
    }

    /// <summary>
    /// Colors only the current trails outfit; ApplyTrailsColors passes its reused four-slot buffer
    /// here.
    /// </summary>
    public void SetTrailsColors(params ThemeVariant[] theme)
    {
        currentTrailsOutfit.SetColors(theme);
    }
}

/// <summary>
/// Plain pair of an enemy type and a power amount, with no behavior of its own.
/// </summary>
public class ScoreColorPower
{
    public EnemyType enemyType;
    public float power;
}
