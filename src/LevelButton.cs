/*
 * Drives a level-select button's visuals: particle colors from a theme, a frame mark that scales
 * in and out, and three badge sprites that show how many marks are earned. Initialize builds the
 * sprite and particle arrays and must run before SetActiveMarks, which reads badgeSprites.
 * FadeInMark and FadeOutMark only set a target scale and start or stop two particle systems, and
 * Update eases the frame toward that scale.
 */
using UnityEngine;
using TMPro;

public class LevelButton : MonoBehaviour
{
    #region Inspector
    public ParticleSystem orbPS;
    public ParticleSystem dotsPS;
    public ParticleSystem circles1PS;
    public ParticleSystem circles2PS;
    ParticleSystem[] pSystems;

    public TextMeshPro levelText;
    public GameObject frame;

    public SpriteRenderer leftBadge;
    public SpriteRenderer middleBadge;
    public SpriteRenderer rightBadge;
    public SpriteRenderer circle;
    public SpriteRenderer levelTextBG;
    SpriteRenderer[] frameSprites;
    SpriteRenderer[] badgeSprites;

    public Sprite activeBadgeSprite;
    public Sprite inactiveBadgeSprite;

    public Sprite normalBorderSprite;
    public Sprite bossBorderSprite;

    public Color normalBorderColor;
    public Color bossBorderColor;

    // tier particles
    public ParticleSystem aquaTierParticles;
    public ParticleSystem berylliumTierParticles;
    #endregion


    public void Initialize()
    {
        pSystems = new ParticleSystem[] { orbPS, dotsPS, circles1PS, circles2PS };
        frameSprites = new SpriteRenderer[] { leftBadge, middleBadge, rightBadge, circle, levelTextBG };
        badgeSprites = new SpriteRenderer[] { leftBadge, middleBadge, rightBadge };
    }

    ThemeVariant theme;

    public ThemeVariant Theme
    {
        get
        {
            return theme;
        }
    }


    public void SetColors(ThemeVariant theme)
    {
        this.theme = theme;

        // The main module works on the particle system even through this copied struct, so setting
        // startColor takes effect and the variable can be reassigned for each system.
        var main = circles1PS.main;
        main.startColor = theme.bodyColor;

        main = circles2PS.main;
        main.startColor = theme.bodyColor;

        main = orbPS.main;
        main.startColor = theme.bodyColor;
    }

    Vector3 frameTargetScale = Vector3.zero;

    /// <summary>
    /// The frame grows over the next frames through Update, while the circle particles start at
    /// once.
    /// </summary>
    public void FadeInMark()
    {
        frameTargetScale = Vector3.one;

        circles1PS.Play();
        circles2PS.Play();
    }


    public void FadeOutMark()
    {
        frameTargetScale = Vector3.zero;

        circles1PS.Stop();
        circles2PS.Stop();
    }


    void Update()
    {
        // the mark
        frame.transform.localScale = Vector3.Lerp(frame.transform.localScale, frameTargetScale, Time.deltaTime * 4.0f);
    }


    public void SetActiveMarks(int count)
    {
        // Accepts 0 through the number of badges, three here. Example: 2 makes the first two
        // active and the third inactive; −1 or 4 returns and leaves the sprites as they are.
        if (count < 0 || count > badgeSprites.Length)
        {
            return;
        }
        for (int i = 0; i < badgeSprites.Length; i++)
        {
            if (i < count)
            {
                badgeSprites[i].sprite = activeBadgeSprite;
            }
            else
            {
                badgeSprites[i].sprite = inactiveBadgeSprite;
            }
        }

    }
}
