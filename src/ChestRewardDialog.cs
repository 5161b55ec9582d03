/*
 * Shows a pooled three-gift chest reward dialog and runs its open-then-claim flow. SetGiftsAndShow
 * resets all animation state, applies the purple or green palette, fills the three gift slots and
 * starts the chest entrance. After that, clicks drive OnBackgroundClick: the first click opens the
 * chest and flies the gift wrappers out of it, a click during that animation skips it to the end,
 * and a click once everything is in place calls Hide. Hide shrinks the effects and, when the panel
 * finishes hiding, returns the dialog to the pool, so each later show goes through Reset again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ChestRewardDialog : PoolableObject
{
    public GameObject greenChestGameObject;
    public GameObject purpleChestGameObject;
    /// <summary>
    /// Set by SetGiftsAndShow to one of the two chests above. The opening, wrapper spawn position
    /// and hide code all read it, so it must be set before any click.
    /// </summary>
    public GameObject currentChestGameObject;

    public Chest      greenChest;
    public Chest      purpleChest;
    /// <summary>
    /// Always points at the same colour as currentChestGameObject; the two are assigned together.
    /// </summary>
    public Chest      currentChest;
    public UIPanel    uIPanel;

    /// <summary>
    /// World positions of the three wrappers as laid out in the scene, captured once in Start.
    /// During opening the wrappers are snapped onto the chest and tweened back here, so these are
    /// the only record of where they belong.
    /// </summary>
    private Vector3[] wrappersDefaultPositions = new Vector3[3];

    /// <summary>
    /// Opening sequence built on the first click; a skip click completes it so its delayed callback
    /// runs at once.
    /// </summary>
    private Sequence sequence;
    public  TextMeshProUGUI titleText;

    public RectTransform[]    wrappers;
    public Image[]            images;
    public TextMeshProUGUI[]  texts;

    public ParticleSystem starsParticles;
    public ParticleSystem drainParticles;
    public ParticleSystem blastParticles;
    public ParticleSystem dotsParticles;
    public ParticleSystem[] blastsParticles;

    /// <summary>
    /// False until the first click on a shown dialog; it chooses between the open branch and the
    /// skip/claim branch of OnBackgroundClick.
    /// </summary>
    private bool giftClicked;

    public ThemeLibrary themeLibrary;

    public Sprite currencySprite;
    public Sprite timeWarpSprite;
    public Sprite rainbowBlastSprite;

    /// <summary>
    /// Becomes true only when the last wrapper's scale tween completes, and Hide is reached only
    /// once it is set.
    /// </summary>
    private bool fullyVisible;

    public GameObject openButton;
    public TextMeshProUGUI openButtonText;


    /// <summary>
    /// Runs once for the pooled instance, before any wrapper is moved, so it records layout
    /// positions rather than the chest position.
    /// </summary>
    private void Start() {
        for (int i = 0; i < 3; i++) {
            wrappersDefaultPositions[i] = wrappers[i].transform.position;
        }
    }

    private Sequence initSequence;

    /// <summary>
    /// Puts both chests on the hook point. Later code only scales them, so this position holds for
    /// every show.
    /// </summary>
    private void Awake() {
        greenChestGameObject.transform.position = CHESTS_HOOK.transform.position;
        purpleChestGameObject.transform.position = CHESTS_HOOK.transform.position;
    }

    /// <summary>
    /// Returns every animated part to its hidden starting state so a pooled instance can be shown
    /// again. Tweens are killed, particles are stopped and restored to unit scale after Hide shrank
    /// them, wrappers and chests go to zero scale, both chests go inactive, click flags are cleared
    /// and the button reads "open".
    /// </summary>
    private void Reset() {
        fullyVisible = false;
        if (initSequence != null) {
            initSequence.Kill();
        }
        starsParticles.Stop();
        blastParticles.Stop();
        drainParticles.Stop();
        dotsParticles.Stop();
        for (int i = 0; i < blastsParticles.Length; i++) {
            blastsParticles[i].Stop();
            blastsParticles[i].transform.localScale = Vector3.one;
        }

        // Tweens are killed before scales are set; otherwise a running tween from Hide or from the
        // opening would overwrite these values on its next update.
        transform.DOKill();
        for (var i = 0; i < wrappers.Length; i++) {
            wrappers[i].transform.DOKill();
            wrappers[i].transform.localScale = Vector3.zero;
        }

        starsParticles.transform.localScale = Vector3.one;
        blastParticles.transform.localScale = Vector3.one;
        drainParticles.transform.localScale = Vector3.one;
        dotsParticles.transform.localScale = Vector3.one;
        greenChestGameObject.transform.DOKill();
        purpleChestGameObject.transform.DOKill();
        greenChestGameObject.transform.localScale = Vector3.zero;
        purpleChestGameObject.transform.localScale = Vector3.zero;
        purpleChestGameObject.gameObject.SetActive(false);
        greenChestGameObject.gameObject.SetActive(false);
        giftClicked = false;
        openButton.gameObject.SetActive(true);
        openButtonText.text = "open";
    }

    public ParticleSystem edgesPS;
    public Image icon1Bot;
    public Image icon1Top;
    public Image icon2Bot;
    public Image icon2Top;
    public Image icon3Bot;
    public Image icon3Top;
    public Image circle1;
    public Image circle2;
    public Image bg1;
    public Image bg2;
    public Image buttonBG;
    public GameObject CHESTS_HOOK;

    public Color purple_iconTopColor;
    public Color purple_iconBotColor;
    public Color purple_bgColor1;
    public Color purple_bgColor2;
    public Color purple_circleColor1;
    public Color purple_circleColor2;
    public Color purple_buttonColor;
    public Color purple_PSColor;
    public Color32 purple_OpenTextColor;

    public Color green_iconTopColor;
    public Color green_iconBotColor;
    public Color green_bgColor1;
    public Color green_bgColor2;
    public Color green_circleColor1;
    public Color green_circleColor2;
    public Color green_buttonColor;
    public Color green_PSColor;
    public Color32 green_OpenTextColor;

    /// <summary>
    /// Entry point. It needs exactly three gifts to match the three wrappers, images and texts; any
    /// other count returns before Reset, so the dialog is neither changed nor shown.
    /// </summary>
    public void SetGiftsAndShow(ChestType chestType, List<Gift> gifts) {
        if (gifts.Count != 3) {
            return;
        }

        Reset();

        // PURPLE gets the level-chest palette, and every other chest type falls through to the
        // green star-chest palette.
        if (chestType == ChestType.PURPLE) {
            titleText.text = "level chest";
            currentChest = purpleChest;
            currentChestGameObject = purpleChestGameObject;

            var edgesMain = edgesPS.main;
            edgesMain.startColor = purple_PSColor;
            icon3Bot.color = icon2Bot.color = icon1Bot.color = purple_iconBotColor;
            icon3Top.color = icon2Top.color = icon1Top.color = purple_iconTopColor;
            circle1.color = purple_circleColor1;
            circle2.color = purple_circleColor2;
            bg1.color = purple_bgColor1;
            bg2.color = purple_bgColor2;
            buttonBG.color = purple_buttonColor;
            openButtonText.faceColor = purple_OpenTextColor;

        } else {
            titleText.text = "star chest";
            currentChest = greenChest;
            currentChestGameObject = greenChestGameObject;

            var edgesMain = edgesPS.main;
            edgesMain.startColor = green_PSColor;
            icon3Bot.color = icon2Bot.color = icon1Bot.color = green_iconBotColor;
            icon3Top.color = icon2Top.color = icon1Top.color = green_iconTopColor;
            circle1.color = green_circleColor1;
            circle2.color = green_circleColor2;
            bg1.color = green_bgColor1;
            bg2.color = green_bgColor2;
            buttonBG.color = green_buttonColor;
            openButtonText.faceColor = green_OpenTextColor;
        }


        // Slot i shows gift i, so the order of the gift list is the order on screen.
        for (int i = 0; i < gifts.Count; i++) {
            Gift          gift = gifts[i];
            Image         image = images[i];
            TextMeshProUGUI    text = texts[i];

            switch (gift.giftType) {
                case GiftType.RAINBOW_BLASTS: {
                    image.sprite = rainbowBlastSprite;
                    text.text = "rainbow blast x" + gift.count;
                    break;
                }
                case GiftType.TIME_WARPS: {
                    image.sprite = timeWarpSprite;
                    text.text = "time warps x" + gift.count;
                    break;
                }
                case GiftType.CRYSTALS: {
                    image.sprite = currencySprite;
                    // Counts above 99999 are shown in thousands because the comma just before the
                    // literal K divides by 1000. For example, 150000 gives "+150K crystals" and
                    // 1234567 gives "+1,235K crystals", while 99999 and below print in full.
                    text.text = "+" + (gift.count>99999? gift.count.ToString("#,##0,K", CultureInfo.InvariantCulture) : gift.count.ToString())+ " crystals";
                    break;
                }
                case GiftType.COLOR_POWER: {
                    // Power gifts show the body sprite of the gift's enemy type from the theme
                    // library.
                    image.sprite = themeLibrary.FindByEnemyType(gift.enemyType).bodySprite;
                    text.text = "+ " + gift.count + " power";
                    break;
                }
            }
        }


        // Killing any earlier entrance sequence stops a second call from running two entrance
        // callbacks.
        if (initSequence != null) {
            initSequence.Kill();
        }

        initSequence = DOTween.Sequence();
        // A callback at time zero fires on the sequence's first update, not during this call. It
        // activates the chosen chest and grows it from zero to full scale over one second while
        // the panel shows.
        initSequence.InsertCallback(0, () => {
            SoundMgr.Instance().PlayGiftPopup();
            currentChestGameObject.gameObject.SetActive(true);
            currentChestGameObject.transform.DOScale(1, 1);
            currentChest.SetIdle();
            currentChest.SetJumping();
            uIPanel.Show();
            SoundMgr.Instance().PlayTextPopup();
            dotsParticles.Play();
        });

        openButton.transform.DOKill();
        // Pulses the open button up to 1.05 and back, endlessly, until a click kills the tween.
        openButton.transform.DOScale(1.05f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }


    /// <summary>
    /// The first click opens the chest, and 0.5 s later each wrapper is snapped to the chest and
    /// tweened home after a delay of 0.3 + i*0.25 s (0.3, 0.55 and 0.8 s). The third wrapper
    /// therefore lands 0.5 + 0.8 + 0.5 = 1.8 s after the click and sets fullyVisible. Later clicks
    /// hide the dialog once fullyVisible is set and otherwise skip the animation.
    /// </summary>
    public void OnBackgroundClick() {
        if (!giftClicked) {
            giftClicked = true;

            openButton.transform.DOKill();
            openButton.transform.DOScale(Vector3.one * 0.8f, 0.2f).OnComplete(() => {
                openButton.transform.DOScale(1, 0.2f);
            });
            currentChest.SetOpening();

            sequence = DOTween.Sequence();
            SoundMgr.Instance().PlayLevelComplete();
            SoundMgr.Instance().PlayPopupEvent(PopupEventType.TIME_WARP);
            sequence.InsertCallback(0.5f, () => {
                starsParticles.Play();
                blastParticles.Play();
                SoundMgr.Instance().PlayEpicSwoosh();
                SoundMgr.Instance().PlayAchievement1();
                openButtonText.text = "claim";
                for (int i = 0; i < 3; i++) {
                    Image       image     = images[i];
                    RectTransform rectTransform = wrappers[i];
                    ParticleSystem blastPS = blastsParticles[i];
                    rectTransform.transform.position = currentChestGameObject.transform.position;
                    // Move and scale share the same delay, so each wrapper grows while it flies
                    // out.
                    rectTransform.transform.DOMove(wrappersDefaultPositions[i], 0.5f).SetDelay(0.3f + i * 0.25f);
                    var scaleTween = rectTransform.transform.DOScale(1, 0.5f).SetDelay(0.3f + i * 0.25f).
                                            SetEase(Ease.OutBack).OnComplete(() => {
                        blastPS.Play();
                        SoundMgr.Instance().PlayGiftPopup();
                    });
                    // DOTween keeps one OnComplete callback per tween, so for the last wrapper
                    // this callback replaces the one above. It still plays that wrapper's blast
                    // and also marks the dialog fully visible.
                    if (i == 2) {
                        scaleTween.OnComplete(() => {
                            fullyVisible = true;
                            blastPS.Play();
                            SoundMgr.Instance().PlayAchievement2();
                        });
                    }
                }
            });
            drainParticles.Play();
        } else {
            if (fullyVisible) {
                Hide();
            }

            if (!giftClicked) return;
            // A skip first completes the sequence with callbacks, which runs the 0.5 s callback
            // now and creates the wrapper tweens. DOComplete then jumps those tweens to their end
            // and fires their OnComplete, so fullyVisible turns true. The order matters because
            // before 0.5 s no wrapper tweens exist yet. The dialog stays open and the next click
            // hides it.
            if (!fullyVisible) {
                if (sequence != null) {
                    sequence.Complete(true);
                }

                for (int i = 0; i < wrappers.Length; i++) {
                    wrappers[i].transform.DOComplete();
                }
            }


            // Every later click, including the one that hides, gives the button a press bounce.
            openButton.transform.DOKill();
            openButton.transform.DOScale(Vector3.one * 0.8f, 0.2f).OnComplete(() => {
                openButton.transform.DOScale(1, 0.2f);
            });
        }
    }


    /// <summary>
    /// Stops and shrinks all effects and the chest. The panel's hide callback then returns the
    /// chest to idle, despawns this dialog to the pool and deactivates both chests. Scales shrunk
    /// here are restored by Reset on the next show.
    /// </summary>
    public void Hide() {
        starsParticles.Stop();
        blastParticles.Stop();
        drainParticles.Stop();
        dotsParticles.Stop();
        for (int i = 0; i < blastsParticles.Length; i++) {
            blastsParticles[i].Stop();
            blastsParticles[i].transform.DOScale(0, 0.5f);
        }

        starsParticles.transform.DOScale(0, 0.5f);
        blastParticles.transform.DOScale(0, 0.5f);
        drainParticles.transform.DOScale(0, 0.5f);
        dotsParticles.transform.DOScale(0, 0.5f);
        currentChestGameObject.transform.DOScale(0, 0.8f);
        uIPanel.Hide(() => {
            currentChest.SetIdle();
            ObjectPool.Instance().Despawn(this.transform);
            greenChestGameObject.gameObject.SetActive(false);
            purpleChestGameObject.gameObject.SetActive(false);
        });

        SoundMgr.Instance().PlayTextPopup();
    }
}
