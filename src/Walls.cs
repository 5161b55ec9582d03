using UnityEngine;

/// <summary>
/// The play field's bottom edge: a trigger across the screen below the power bar's line, which ends
/// the run when a crystal with its collider on reaches it.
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

        // A screen-wide block one screen high whose top edge is the bar's line, so a crystal
        // can't pass it between two physics steps.
        bottomWall.size = new Vector2(TransformUtils.ScreenWidth(), TransformUtils.ScreenHeight());
        TransformUtils.SetPercentXY(transform, 50, TransformUtils.YInPercent(gameManager.botWallHook) - 50);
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
