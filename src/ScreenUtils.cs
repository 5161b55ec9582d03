/*
 * Caches the main camera's orthographic size and aspect in statics on Awake and converts between
 * world units and screen percentages. The instance methods read those cached values, so Awake must
 * have run first.
 */
using UnityEngine;

public class ScreenUtils : MonoBehaviour
{
    public static Camera MainCamera;
    public static float orthographicSize;
    public static float aspect;

    void Awake()
    {
        ScreenUtils.MainCamera = Camera.main;
        ScreenUtils.orthographicSize = MainCamera.orthographicSize;
        ScreenUtils.aspect = MainCamera.aspect;
    }

    public float ScreenWidth()
    {
        // Example: size 5 and aspect 0.5625 give a height of 10 and a width of 5.625 world units.
        return orthographicSize * 2f * aspect;
    }

    public float ScreenHeight()
    {
        return orthographicSize * 2f;
    }

    public float PercentToX(float percent)
    {
        // Maps 0 to the left edge, 50 to the centre and 100 to the right edge, using
        // TransformUtils' width rather than this class's.
        return -TransformUtils.ScreenWidth() / 2f + TransformUtils.ScreenWidth() / 100f * percent;
    }

    public float PercentToY(float percent)
    {
        return -TransformUtils.ScreenHeight() / 2f + TransformUtils.ScreenHeight() / 100f * percent;
    }

    public Vector2 PercentToXY(float xPercent, float yPercent)
    {
        return new Vector2(PercentToX(xPercent), PercentToY(yPercent));
    }

    public float WidthToPercent(float width)
    {
        return width / ScreenWidth() * 100;
    }

    public float HeightToPercent(float height)
    {
        return height / ScreenHeight() * 100;
    }
}
