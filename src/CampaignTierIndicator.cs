/*
 * Pooled tier marker. Initialize puts the label in the right text and gives both sprites and both
 * particle systems the same color. It then lays out the sprites with percent sizes and positions,
 * at (20, 50) and (80, 50). Each text is placed 3.5 above its sprite's percent Y, so the sprites
 * must be positioned before the texts.
 */
using UnityEngine;
using TMPro;

public class CampaignTierIndicator : PoolableObject
{
    public SpriteRenderer leftSprite;
    public SpriteRenderer rightSprite;
    public ParticleSystem leftPS;
    public ParticleSystem rightPS;
    public TextMeshPro leftText;
    public TextMeshPro rightText;

    public void Initialize(string text, Color color)
    {
        rightText.text = text;
        leftSprite.color = color;
        rightSprite.color = color;
        ParticleSystem.MainModule main = leftPS.main;
        main.startColor = color;
        main = rightPS.main;
        main.startColor = color;
        TransformUtils.SetPercentSize(leftSprite, 30, 0.2f);
        TransformUtils.SetPercentSize(rightSprite, 30, 0.2f);
        TransformUtils.SetPercentXY(leftSprite, 20, 50);
        TransformUtils.SetPercentXY(rightSprite, 80, 50);
        TransformUtils.SetPercentXY(leftText, TransformUtils.XInPercent(leftSprite), TransformUtils.YInPercent(leftSprite) + 3.5f);
        TransformUtils.SetPercentXY(rightText, TransformUtils.XInPercent(rightSprite), TransformUtils.YInPercent(rightSprite) + 3.5f);
    }
}
