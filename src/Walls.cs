using UnityEngine;

/// <summary>
/// The play field's bottom edge: a trigger across the screen from the power bar's line down, which
/// ends the run when a crystal with its collider on reaches it.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class Walls : MonoBehaviour
{
    public GameManager gameManager;

    private BoxCollider2D bottomWall;

    void Start()
    {
        bottomWall = GetComponent<BoxCollider2D>();
        bottomWall.isTrigger = true;

        // Filled from the bar's line to the screen's bottom edge, so a crystal can't pass it
        // between two physics steps.
        float linePct = TransformUtils.YInPercent(gameManager.botWallHook);
        bottomWall.size = new Vector2(TransformUtils.ScreenWidth(), TransformUtils.PercentToScaleY(linePct));
        TransformUtils.SetPercentXY(transform, 50, linePct / 2);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Enemy enemy = other.GetComponent<Enemy>();
        if (enemy != null && !enemy.IsDead && enemy.Movement.ColliderEnabled)
        {
            gameManager.BottomWallCollision(enemy);
        }
    }
}
