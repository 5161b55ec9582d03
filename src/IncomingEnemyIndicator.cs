/*
 * Pooled edge arrow that shows where an enemy off the screen is. SetEnemy sets the target and
 * starts a fade from transparent to half opacity in the enemy's theme body color. Each Update
 * eases the color, then despawns the arrow once the enemy is null, visible or dead. Otherwise it
 * turns the enemy position into screen percentages and pins the arrow to the nearest edge or
 * corner, with the top edge lowered to the top panel, and rotates it to match. OnSpawned clears
 * the dying flag so a reused arrow starts clean.
 */
using UnityEngine;

public class IncomingEnemyIndicator : PoolableObject
{
    Enemy enemy;
    public SpriteRenderer spriteRenderer;

    Vector2 targetPosition;
    Color targetColor = Colors.WHITE;

    bool dying = false;

    void Awake()
    {
        // Moves the upper limit down to the top panel's height in percent, so the arrows stay
        // below the panel. The value 90 only applies until this runs.
        topEdge = TransformUtils.YInPercent(GameManager.Instance().topPanelHook.transform);
    }

    float topEdge = 90.0f;

    public void SetEnemy(Enemy enemy)
    {
        this.enemy = enemy;

        // Starts fully transparent and sets half opacity as the target, so Update fades the arrow
        // in.
        Color color = enemy.Theme.bodyColor;
        color.a = 0;
        spriteRenderer.color = color;

        color.a = 0.5f;
        targetColor = color;
    }


    public override void OnSpawned()
    {
        dying = false;
    }


    void Update()
    {
        // Eases about 5 × deltaTime of the remaining gap each frame, so fades slow down as they
        // near the target.
        spriteRenderer.color = Color.Lerp(spriteRenderer.color, targetColor, Time.deltaTime * 5);

        if (dying)
        {
            if (spriteRenderer.color.a < 0.01f)
            {
                targetColor.a = 0;
                ObjectPool.Instance().Despawn(transform);
            }
        }

        // Despawns in the same frame that the enemy becomes visible, dead or null.
        if (enemy == null || enemy.IsOnTheScreen() || enemy.IsDead)
        {
            dying = true;
            targetColor.a = 0;
            ObjectPool.Instance().Despawn(transform);

            return;
        }

        float xPercent = TransformUtils.XInPercent(enemy);
        float yPercent = TransformUtils.YInPercent(enemy);

        float newX = 0;
        float newY = 0;

        // The green area is the visible band: 0–100 percent across and 0 to topEdge up, with the
        // top panel left out.
        bool insideGreenX = xPercent >= 0 && xPercent <= 100;
        bool insideGreenY = yPercent >= 0 && yPercent <= topEdge;

        // Enemy is within the horizontal band, so it must be above or below; the arrow follows its
        // x and is pinned to that edge.
        if (insideGreenX)
        {
            if (yPercent >= topEdge)
            {
                newY = TransformUtils.PercentToY(topEdge);

                transform.rotation = Quaternion.Euler(0, 0, 180);

            }
            else if (yPercent <= 0)
            {
                newY = TransformUtils.PercentToY(0);

                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            newX = enemy.transform.position.x;
        }
        else if (insideGreenY)
        {
            if (xPercent >= 100)
            {
                newX = TransformUtils.PercentToX(100);

                transform.rotation = Quaternion.Euler(0, 0, 90);
            }
            else if (xPercent <= 0)
            {
                newX = TransformUtils.PercentToX(0);

                transform.rotation = Quaternion.Euler(0, 0, -90);
            }
            newY = enemy.transform.position.y;
        }
        else if (xPercent <= 0)
        {
            if (yPercent <= 0)
            {
                newX = TransformUtils.PercentToX(0);
                newY = TransformUtils.PercentToY(0);
                transform.rotation = Quaternion.Euler(0, 0, -45);
            }
            else
            {
                newX = TransformUtils.PercentToX(0);
                newY = TransformUtils.PercentToY(topEdge);
                transform.rotation = Quaternion.Euler(0, 0, -135);
            }
        }
        else if (xPercent >= 100)
        {
            if (yPercent <= 0)
            {
                newX = TransformUtils.PercentToX(100);
                newY = TransformUtils.PercentToY(0);
                transform.rotation = Quaternion.Euler(0, 0, 45);
            }
            else
            {
                newX = TransformUtils.PercentToX(100);
                newY = TransformUtils.PercentToY(topEdge);
                transform.rotation = Quaternion.Euler(0, 0, 135);
            }
        }

        targetPosition = new Vector2(newX, newY);
        // A factor of 100 × deltaTime reaches 1 at about 60 frames per second or less, where Lerp
        // clamps it, so the arrow lands on the target almost at once.
        transform.position = Vector2.Lerp(transform.position, targetPosition, Time.deltaTime * 100.0f);
    }

}
