/*
 * Sizes the logo to a share of the canvas reference width while keeping its aspect ratio, then
 * initializes each letter's trail.
 */
using UnityEngine;
using UnityEngine.UI;


public class LogoImage : MonoBehaviour
{
    private RectTransform image;

    public LogoLetter[] letters;

    public CanvasScaler canvasScaler;

    private void Start()
    {
        this.image = GetComponent<RectTransform>();

        // Height over width, reused for the new height. Example: a reference width of 1080 gives
        // 810 wide, or 648 on a 3:4 screen.
        var ar = this.image.rect.height / this.image.rect.width;

        float widthShare = 0.75f;

        if (PlatformUtils.GetAspectRatio() == AspectRatio.RATIO_3_4)
        {
            widthShare = 0.6f;
        }

        float maxWidth = canvasScaler.referenceResolution.x * widthShare;
        TransformUtils.SetSize(this.image, maxWidth, maxWidth * ar);

        for (var i = 0; i < this.letters.Length; ++i)
        {
            this.letters[i].Initialize();
        }
    }
}
