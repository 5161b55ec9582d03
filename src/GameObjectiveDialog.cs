/*
 * Shows an objective banner that rises from below the screen, holds and fades out. ShowCampaign
 * and ShowSurvival set its text and icon, and the campaign variant also tints and starts two side
 * particle systems. Both then call Show, which restarts the shared animation from the hidden pose.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using static GameData;

public class GameObjectiveDialog : MonoBehaviour
{
    public Image bg;

    public Image icon;

    public Image iconBG;

    public TextMeshProUGUI descriptionText;

    public ParticleSystem dotsPS;

    public CanvasGroup canvasGroup;

    public ThemeLibrary themeLibrary;

    public Sprite[] survivalSprites;

    Vector2 shownPos, hiddenPos, maxPos;

    public ParticleSystem leftPS, rightPS;

    private Ease ease = Ease.OutExpo;

    private void Awake()
    {
        // Shown sits at 65% of screen height; hidden is at -50%, below the visible area.
        shownPos = TransformUtils.PercentToXY(50, 65);
        hiddenPos = TransformUtils.PercentToXY(50, -50);
        maxPos = TransformUtils.PercentToXY(50, 150);
        transform.position = hiddenPos;
        canvasGroup.alpha = 0;
    }

    public void ShowCampaign(EnemyType enemyType, int count)
    {
        SoundMgr.Instance().PlayEpicSwoosh();
        // Underscores become spaces and the name is lowercased, so a type A_B with count 3 reads
        // "drain 3 a b crystals".
        descriptionText.text = "drain " + count + " " + enemyType.ToString().Replace('_', ' ').ToLower() + " crystals";
        var themeVariant = themeLibrary.FindByEnemyType(enemyType);
        icon.sprite = themeVariant.bodySprite;
        icon.transform.localScale = Vector3.one * 0.8f;
        var main = leftPS.main;
        main.startColor = themeVariant.deathCircumColor;
        main = rightPS.main;
        main.startColor = themeVariant.deathCircumColor;
        leftPS.Play();
        rightPS.Play();
        Show();
    }

    public void ShowSurvival()
    {
        SoundMgr.Instance().PlayEpicSwoosh();
        descriptionText.text = "defend the power source!";
        // Integer Random.Range excludes the upper bound, so any sprite can be chosen; the array
        // needs at least one entry.
        icon.sprite = survivalSprites[UnityEngine.Random.Range(0, survivalSprites.Length)];
        icon.transform.localScale = Vector3.one;
        Show();
    }

    private void Show()
    {
        // Killing running tweens lets a new call interrupt the old one before its delayed fade-out
        // hides the new banner.
        transform.DOKill();
        canvasGroup.DOKill();
        transform.position = hiddenPos;
        canvasGroup.alpha = 0;
        canvasGroup.DOFade(1, 0.7f).SetEase(ease);
        // Fade in over 0.7 s while rising for 1 s, then stop particles, wait 1 s, fade out over
        // 0.5 s and snap back to hidden.
        transform.DOMove(shownPos, 1f, false).SetEase(ease).OnComplete(() =>
        {
            leftPS.Stop();
            rightPS.Stop();
        canvasGroup.DOFade(0, 0.5f).SetDelay(1).OnComplete(() =>
            {
                transform.position = hiddenPos;
            });
        });
    }
}
