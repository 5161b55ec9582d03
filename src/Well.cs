using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pooled crystal well: drifts inside the play field, shoots crystals of its type through the
/// enemy spawner, and dies once the player has drained it for its seconds to die.
/// </summary>
public class Well : PoolableObject {

    public Movement Movement { get; private set; }

    public bool IsConnected;
    public bool IsDead;

    private GameManager gameManager;
    private PlayerController player;
    private Transform thisTransform;

    private GlowLine line;
    private readonly string PREFAB_NAME_GLOWLINE = "GlowLine";

    private float size = 1;
    private float secondsToDie = 1;
    private float msBetweenShots = 3000;
    private int maxCount = 1;
    private EnemyType type;

    private float drainedSeconds;
    private float nextShot;
    private float connectionAvailableIn;
    private readonly float DELAY_BETWEEN_CONNECTIONS = 0.1f;

    // Crystals this well shot that are still alive.
    private List<Enemy> shotEnemies = new List<Enemy>(6);

    private float minX, maxX, minY, maxY;
    private float maxYTargetPct;
    private List<MoveCompletedEventType> moveEventTypes = new List<MoveCompletedEventType>(3);

    void Awake() {
        thisTransform = transform;

        gameManager = FindObjectOfType<GameManager>();
        player = FindObjectOfType<PlayerController>();

        Movement = gameObject.AddComponent<Movement>();

        // The band the wells are placed in; a well drifting past it turns back.
        minX = TransformUtils.PercentToX(10);
        maxX = TransformUtils.PercentToX(90);
        minY = TransformUtils.PercentToY(30);
        maxY = TransformUtils.PercentToY(85);
        maxYTargetPct = TransformUtils.YInPercent(gameManager.topPanelHook.transform);
    }

    public override void OnSpawned() {
        IsDead = false;
        IsConnected = false;
        drainedSeconds = 0;
        // Half a second of grace before it can connect, as for an enemy.
        connectionAvailableIn = 0.5f;
        shotEnemies.Clear();
        line = null;
    }

    /// <summary>
    /// size scales the well; msBetweenShots is in milliseconds, and the first shot comes one
    /// interval after this call.
    /// </summary>
    public void Initialize(float size, float secondsToDie, float msBetweenShots, int maxCount, EnemyType type) {
        this.size = size;
        this.secondsToDie = secondsToDie;
        this.msBetweenShots = msBetweenShots;
        this.maxCount = maxCount;
        this.type = type;

        thisTransform.localScale = Vector3.one * size;
        nextShot = Time.time * 1000f + msBetweenShots;
    }

    void Update() {
        if (IsDead) {
            return;
        }

        // In milliseconds, matching msBetweenShots.
        float now = Time.time * 1000f;

        for (int i = shotEnemies.Count - 1; i >= 0; i--) {
            if (shotEnemies[i].IsDead) {
                shotEnemies.RemoveAt(i);
            }
        }
        // A shot missed for a full board or too many of its own crystals waits a whole interval.
        if (now > nextShot) {
            nextShot = now + msBetweenShots;
            if (shotEnemies.Count < maxCount && !gameManager.EnemyBoardFull) {
                Shoot();
            }
        }

        Vector2 direction = Movement.Direction;
        if (thisTransform.position.x < minX) {
            direction.x = Mathf.Abs(direction.x);
        } else if (thisTransform.position.x > maxX) {
            direction.x = -Mathf.Abs(direction.x);
        }
        if (thisTransform.position.y < minY) {
            direction.y = Mathf.Abs(direction.y);
        } else if (thisTransform.position.y > maxY) {
            direction.y = -Mathf.Abs(direction.y);
        }
        Movement.Direction = direction;

        connectionAvailableIn -= Time.deltaTime;
        if (connectionAvailableIn < 0) connectionAvailableIn = 0;

        float dis = Vector2.Distance(Movement.Rigidbody.position, player.transform.position);

        if (dis < player.DrainMaximumDistance && connectionAvailableIn <= 0) {
            if (!IsConnected) {
                player.ConnectionAchieved(this);
                JustConnected();
            }
            IsConnected = true;
        } else {
            if (IsConnected) {
                player.ConnectionLost(this);
                connectionAvailableIn = DELAY_BETWEEN_CONNECTIONS;
                JustDisconnected();
            }
            IsConnected = false;
        }

        if (IsConnected) {
            if (line != null) {
                line.SetWidth(Mathf.Clamp((1 / dis) * thisTransform.localScale.x, 0, line.maxWidth));
            }

            // Shrinks linearly to 15 percent of its size over secondsToDie of draining.
            drainedSeconds += Time.deltaTime;
            thisTransform.localScale = Vector3.one * size * (1f - 0.85f * Mathf.Clamp01(drainedSeconds / secondsToDie));

            if (drainedSeconds >= secondsToDie) {
                gameManager.Kill(this);
                return;
            }
        }
    }

    /// <summary>
    /// Like a spawner's entry move: the crystal flies from the well up to the top panel's line,
    /// then turns to its power.
    /// </summary>
    private void Shoot() {
        Enemy e = gameManager.enemySpawner.SpawnEnemy(type);
        Vector2 startPos = thisTransform.position;
        Vector2 targetPos = TransformUtils.PercentToXY(UnityEngine.Random.Range(10f, 90f), maxYTargetPct);

        e.thisTransform.position = startPos;
        e.Movement.ColliderEnabled = false;
        e.Movement.InitialSpeedUp = false;

        // MoveTo copies the events, so the list is reused.
        moveEventTypes.Clear();
        moveEventTypes.Add(MoveCompletedEventType.ENABLE_COLLIDER);
        moveEventTypes.Add(MoveCompletedEventType.ENABLE_MOVEMENT);
        moveEventTypes.Add(MoveCompletedEventType.MOVE_TO_POWER_SOURCE);
        e.MoveTo(startPos, targetPos, (targetPos - startPos).normalized, 1f, moveEventTypes);

        shotEnemies.Add(e);
    }

    /// <summary>
    /// Idempotent: a second call is ignored once IsDead is set.
    /// </summary>
    public void Die() {
        if (IsDead) return;

        JustDisconnected();
        player.ConnectionLost(this);
        IsConnected = false;

        if (gameManager.GameRunning || gameManager.bossTransition) {
            SoundMgr.Instance().PlayCrystalBreak(type);
        }

        IsDead = true;
        ObjectPool.Instance().Despawn(gameObject);
    }

    private void JustConnected() {
        Movement.ConnectionAchieved();

        line = ObjectPool.Instance().Spawn(PREFAB_NAME_GLOWLINE, Vector3.zero, Vector3.zero).GetComponent<GlowLine>();
        line.SetColor(gameManager.themeLibrary.FindByEnemyType(type).lightColor);
        line.target1 = transform;
        line.target2 = player.transform;
    }

    private void JustDisconnected() {
        Movement.ConnectionLost();

        if (line != null) {
            line.ScalingDown = true;
            line = null;
        }
    }
}
