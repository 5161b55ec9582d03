/*
 * Converts between screen percentages and positions or sizes, in world units for transforms and
 * sprites and in pixels for RectTransforms. World sizes come from ScreenWidth and ScreenHeight,
 * which treat ScreenUtils.orthographicSize as half the view height and scale it by aspect. Every
 * position formula puts 0% at the left or bottom edge, 50% at world origin and 100% at the right
 * or top edge; no camera position is read. Sprite sizing writes localScale relative to the
 * sprite's own bounds, while RectTransform sizing writes sizeDelta from Screen.width and
 * Screen.height.
 */
using UnityEngine;

public static class TransformUtils
{
    //Width and height of the screen in game/world/3d units. NOT in resolution/pixel units
    public static float ScreenWidth() { return ScreenUtils.orthographicSize * 2 * ScreenUtils.aspect; }    
    public static float ScreenHeight() { return ScreenUtils.orthographicSize * 2; }

    //Given a percent, gets the X and Y, respectively, as measured in world/3d/game units
    public static float PercentToX(float percent) { return -1 * ScreenWidth() / 2 + ScreenWidth() / 100 * percent; }
    public static float PercentToY(float percent) { return -1 * ScreenHeight() / 2 + ScreenHeight() / 100 * percent; }
    
    //Given the percentages of the X and Y on the screen, gets the corresponding Vector2
    public static Vector2 PercentToXY(float xPercent, float yPercent)
    {
        return new Vector2(PercentToX(xPercent), PercentToY(yPercent));
    }

    //Convert a world/3d width/height to a percentage
    public static float WidthToPercent(float width)
    {
        // A screen size of zero makes these float divisions yield infinity or NaN rather than
        // throwing.
        return (width / ScreenWidth()) * 100;
    }
    public static float HeightToPercent(float height)
    {
        return (height / ScreenHeight()) * 100;
    }

    //Get the percentage from a world/3d X or Y on the screen
    public static float XInPercent(this Component component)
    {
        float min = -1 * (ScreenWidth() / 2);
        float max = -min;
        float value = component.transform.position.x;
        return ((value - min) / (max - min)) * 100;
    }
    public static float XToPercent(float x)
    {
        float min = -1 * (ScreenWidth() / 2);
        float max = -min;
        return ((x - min) / (max - min)) * 100;
    }
    public static float YToPercent(float y)
    {
        float min = -1 * (ScreenHeight() / 2);
        float max = -min;
        return ((y - min) / (max - min)) * 100;
    }
    /// <summary>
    /// These overloads take the width or height as an argument instead of reading ScreenUtils, so a
    /// position can be measured against a screen size other than the current one.
    /// </summary>
    public static float XToPercent(float x, float sourceScreenWidth)
    {
        float min = -1 * (sourceScreenWidth / 2);
        float max = -min;
        return ((x - min) / (max - min)) * 100;
    }
    public static float YToPercent(float y, float sourceScreenHeight)
    {
        float min = -1 * (sourceScreenHeight / 2);
        float max = -min;
        return ((y - min) / (max - min)) * 100;
    }

    public static float YInPercent(this Component component)
    {
        float min = -1 * (ScreenHeight() / 2);
        float max = -min;
        float value = component.transform.position.y;
        return ((value - min) / (max - min)) * 100;
    }

    /// <summary>
    /// The component is only the extension receiver and is never read, so the result equals
    /// PercentToX.
    /// </summary>
    public static float GetPercentX(this Component component, float percent)
    {        
        return -1 * ScreenWidth() / 2 + ScreenWidth() / 100 * percent;        
    }
    
    public static float GetPercentY(this Component component, float percent)
    {
        return -1 * ScreenHeight() / 2 + ScreenHeight() / 100 * percent;
    }

    public static Vector2 GetPercentXY(this Component component, float percentX, float percentY)
    {
        return new Vector2(-1 * ScreenWidth() / 2 + ScreenWidth() / 100 * percentX,
            -1 * ScreenHeight() / 2 + ScreenHeight() / 100 * percentY);
    }

    /// <summary>
    /// Writes world position, keeping y and z, even when the object has a parent.
    /// </summary>
    public static void SetPercentX(this Component component, float percent)
    {
        component.transform.position = new Vector3(-1 * ScreenWidth() / 2 + ScreenWidth() / 100 * percent, component.transform.position.y, component.transform.position.z);
    }

    public static void SetPercentY(this Component component, float percent)
    {
        component.transform.position = new Vector3(component.transform.position.x, -1 * ScreenHeight() / 2 + ScreenHeight() / 100 * percent, component.transform.position.z);
    }

    public static void SetPercentXY(this Component component, float xPercent, float yPercent)
    {
        component.transform.position = new Vector3(-1 * ScreenWidth() / 2 + ScreenWidth() / 100 * xPercent,
            -1 * ScreenHeight() / 2 + ScreenHeight() / 100 * yPercent, component.transform.position.z);
    }

    //Given a percent, gets the vector that would make the components width and height, respectively,
    //that percentage of the screen
    public static Vector2 PercentToScale(float percentWidth, float percentHeight)
    {
        return new Vector2(ScreenWidth() * percentWidth / 100, ScreenHeight() * percentHeight / 100);
    }
    public static float PercentToScaleX(float percent)
    {
        return ScreenWidth() * percent / 100;
    }
    public static float PercentToScaleY(float percent)
    {
        return ScreenHeight() * percent / 100;
    }
    /// <summary>
    /// Returns localScale.x, a scale factor relative to the sprite's own size, not a world width;
    /// WidthInPercent uses renderer.bounds instead.
    /// </summary>
    public static float GetWidth(this SpriteRenderer renderer)
    {
        return renderer.transform.localScale.x;
    }

    public static float GetHeight(this SpriteRenderer renderer)
    {
        return renderer.transform.localScale.y;
    }

    public static void SetWidth(this SpriteRenderer renderer, float width)
    {
        renderer.transform.localScale = new Vector3(width, renderer.transform.localScale.y, renderer.transform.localScale.z);
    }

    public static void SetHeight(this SpriteRenderer renderer, float height)
    {
        renderer.transform.localScale = new Vector3(renderer.transform.localScale.x, height, renderer.transform.localScale.z);
    }

    public static void SetSize(this SpriteRenderer renderer, float width, float height)
    {
        renderer.transform.localScale = new Vector3(width, height, renderer.transform.localScale.z);
    }

    public static float WidthInPercent(this SpriteRenderer renderer)
    {
        // renderer.bounds is the world-space axis-aligned box, so scale, parents and rotation are
        // already included.
        return (renderer.bounds.size.x / ScreenWidth()) * 100;
    }

    public static float HeightInPercent(this SpriteRenderer renderer)
    {
        return (renderer.bounds.size.y / ScreenHeight()) * 100;
    }

    public static float PercentToWidth(this SpriteRenderer renderer, float percent)
    {
        // Gives the localScale.x that makes the sprite span percent of the screen: with a screen
        // 16 units wide and a sprite 2 units wide, 50% yields 16 / 2 / 100 * 50 = 4, so the sprite
        // becomes 8 units wide. Parent scale is not factored in, and an unassigned sprite makes
        // this throw.
        return ScreenWidth() / renderer.sprite.bounds.size.x / 100 * percent;
    }

    public static float PercentToHeight(this SpriteRenderer renderer, float percent)
    {
        return ScreenHeight() / 100 * percent / renderer.sprite.bounds.size.y;
    }

    public static Vector2 GetPercentSize(this SpriteRenderer renderer, float percentWidth, float percentHeight)
    {
        return new Vector2(renderer.PercentToWidth(percentWidth), renderer.PercentToHeight(percentHeight));
    }

    public static void SetPercentWidth(this SpriteRenderer renderer, float percent)
    {
        renderer.transform.localScale = new Vector3(renderer.PercentToWidth(percent), renderer.transform.localScale.y, renderer.transform.localScale.z);
    }

    public static void SetPercentHeight(this SpriteRenderer renderer, float percent)
    {
        renderer.transform.localScale = new Vector3(renderer.transform.localScale.x, renderer.PercentToHeight(percent), renderer.transform.localScale.z);
    }

    public static void SetPercentSize(this SpriteRenderer renderer, float percentWidth, float percentHeight)
    {
        renderer.SetPercentWidth(percentWidth);
        renderer.SetPercentHeight(percentHeight);
        renderer.transform.localScale = new Vector3(renderer.PercentToWidth(percentWidth), renderer.PercentToHeight(percentHeight), renderer.transform.localScale.z);
    }

    public static float PercentToWidth(this RectTransform rectTransform, float percentWidth)
    {
        // RectTransform variants work in screen pixels, not world units, and never read the rect;
        // at 1920 pixels wide, 25% gives 480.
        return Screen.width / 100f * percentWidth;
    }

    public static float PercentToHeight(this RectTransform rectTransform, float percentHeight)
    {
        return Screen.height / 100f * percentHeight;
    }

    public static void SetSize(this RectTransform rectTransform, float width, float height)
    {
        // sizeDelta equals the rect's size only when its anchors meet at one point; with stretched
        // anchors it is added to the anchored area.
        rectTransform.sizeDelta = new Vector2(width, height);
    }

    public static void SetWidth(this RectTransform rectTransform, float width)
    {
        rectTransform.sizeDelta = new Vector2(width, rectTransform.sizeDelta.y);
    }

    public static void SetHeight(this RectTransform rectTransform, float height)
    {
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
    }

    public static void SetPercentSize(this RectTransform rectTransform, float percentWidth, float percentHeight)
    {
        int width = Screen.width;
        int height = Screen.height;

        // The pixel count is written to sizeDelta, which is in canvas units, so it matches screen
        // pixels only when the canvas scale factor is 1.
        rectTransform.sizeDelta = new Vector2(width / 100f * percentWidth, height / 100f * percentHeight);        
    }    

    public static void SetPercentWidth(this RectTransform rectTransform, float percentWidth)
    {
        int width = Screen.width;

        rectTransform.sizeDelta = new Vector2(width / 100f * percentWidth, rectTransform.sizeDelta.y);
    }

    public static void SetPercentHeight(this RectTransform rectTransform, float percentHeight)
    {
        int height = Screen.height;

        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height / 100f * percentHeight);
    }

    /// <summary>
    /// Returns a pixel size for the percent, the same as PercentToWidth.
    /// </summary>
    public static float GetPercentWidth(this RectTransform rectTransform, float percentWidth)
    {
        int width = Screen.width;

        return width / 100f * percentWidth;
    }

    public static float GetPercentHeight(this RectTransform rectTransform, float percentHeight)
    {
        int height = Screen.height;

        return height / 100f * percentHeight;
    }

    public static Vector2 GetPercentSize(this RectTransform rectTransform, float percentWidth, float percentHeight)
    {
        return new Vector2(rectTransform.GetPercentWidth(percentWidth), rectTransform.GetPercentHeight(percentHeight));
    }
}
