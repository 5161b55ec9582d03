/*
 * Shows a four-slot reward reveal. SetGiftsAndShow fills the slots and opens the panel with a
 * shaking gift icon. The first background click shrinks the icon and pops the slots in one by one,
 * and later clicks either skip the reveal or close. giftClicked and fullyVisible track how far the
 * reveal has got. Reset prepares a pooled instance again and undoes the particle shrinking done by
 * Hide.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using static GameData;
using static GlobalAssets;

public class GiftDialog : PoolableObject
{
    /// <summary>
    /// Kept so that a new call can kill an opening sequence that is still pending.
    /// </summary>
    Sequence sequence;
    
    public TextMeshProUGUI titleText;

    public TextMeshProUGUI messageText;

    public GiftIcon giftIcon;

    public RectTransform[] wrappers;

    public Image[] images;

    public TextMeshProUGUI[] texts;

    public ParticleSystem starsParticles, drainParticles, blastParticles, dotsParticles;

    public ParticleSystem[] blastsParticles;

    bool giftClicked;

    public UIPanel uIPanel;

    public ThemeLibrary themeLibrary;

    public Sprite currencySprite;

    public Sprite timeWarpSprite;

    public Sprite rainbowBlastSprite;

    bool fullyVisible;

    public GameObject openButton;

    private void Start()
    {
    }

    /// <summary>
    /// Wrappers go back to scale zero so the slots stay hidden until the reveal, and particle
    /// scales return to one because Hide tweened them to zero.
    /// </summary>
    void Reset()
    {
        fullyVisible = false;
        if (sequence != null)
            sequence.Kill();
        starsParticles.Stop();
        blastParticles.Stop();
        drainParticles.Stop();
        dotsParticles.Stop();
        for (int i = 0; i < blastsParticles.Length; i++)
        {
            blastsParticles[i].Stop();
            blastsParticles[i].transform.localScale = Vector3.one;
        }
        transform.DOKill();
        giftIcon.transform.DOKill();
        for (int i = 0; i < wrappers.Length; i++)
        {
            wrappers[i].transform.DOKill();
            wrappers[i].transform.localScale = Vector3.zero;
        }
        giftIcon.transform.localScale = Vector3.one;
        starsParticles.transform.localScale = Vector3.one;
        blastParticles.transform.localScale = Vector3.one;
        drainParticles.transform.localScale = Vector3.one;
        dotsParticles.transform.localScale = Vector3.one;
        giftClicked = false;
        openButton.gameObject.SetActive(true);
    }

    public void SetGiftsAndShow(string title, string message, List<Gift> gifts)
    {
        // Exactly four gifts are required, matching the four animated slots; any other count
        // leaves the dialog unshown.
        if (gifts.Count != 4)
            return;
        Reset();
        titleText.text = title;
        messageText.text = message;
        for (int i = 0; i < gifts.Count; i++)
        {
            var gift = gifts[i];
            var image = images[i];
            var text = texts[i];
            switch (gift.giftType)
            {
                case GiftType.RAINBOW_BLASTS:
                    image.sprite = rainbowBlastSprite;
                    text.text = "rainbow blast x" + gift.count;
                    break;
                case GiftType.TIME_WARPS:
                    image.sprite = timeWarpSprite;
                    text.text = "time warps x" + gift.count;
                    break;
                case GiftType.CRYSTALS:
                    image.sprite = currencySprite;
                    // The trailing comma in the format divides by 1000, so 1234567 shows "+1,235K
                    // crystals", while 99999 prints in full.
                    text.text = "+" + (gift.count > 99999 ? gift.count.ToString("#,##0,K", CultureInfo.InvariantCulture) : gift.count.ToString()) + " crystals";
                    break;
                case GiftType.COLOR_POWER:
                    image.sprite = themeLibrary.FindByEnemyType(gift.enemyType).bodySprite;
                    text.text = "+ " + gift.count + " power";
                    break;
            }
        }
        if (sequence != null)
            sequence.Kill();
        sequence = DOTween.Sequence();
        sequence.InsertCallback(0, () =>
        {
            SoundMgr.Instance().PlayGiftPopup();
            giftIcon.StartShaking();
            uIPanel.Show(null, true);
            SoundMgr.Instance().PlayTextPopup();
            dotsParticles.Play();
        });
    }

    public void OnBackgroundClick()
    {
        // On the first click drainParticles start right away; the rest waits until the icon has
        // shrunk over 0.5 s.
        if (!giftClicked)
        {
            giftClicked = true;
            openButton.gameObject.SetActive(false);
            giftIcon.transform.DOScale(0, .5f).SetEase(Ease.InOutFlash).OnComplete(() =>
            {
                starsParticles.Play();
                blastParticles.Play();
                SoundMgr.Instance().PlayEpicSwoosh();
                SoundMgr.Instance().PlayAchievement1();
                // The count is fixed at four, so images, wrappers and blastsParticles each need at
                // least four entries.
                for (int c = 0; c < 4; c++)
                {
                    var i = c;
                    var image = images[i];
                    var wrapper = wrappers[i];
                    var blastPS = blastsParticles[i];
                    // Delays of 0.3 + i*0.25 s give 0.3, 0.55, 0.8 and 1.05 s, so the last slot
                    // finishes 1.55 s after the icon vanishes.
                    var tween = wrapper.transform.DOScale(1, .5f).SetDelay(0.3f + i * 0.25f).SetEase(Ease.InOutFlash).OnComplete(() =>
                    {
                        blastPS.Play();
                        SoundMgr.Instance().PlayGiftPopup();
                    });
                    if (i == 3)
                    {
                        // OnComplete replaces the callback set above, so the last slot plays a
                        // different sound and also marks the reveal finished.
                        tween.OnComplete(() =>
                        {
                            fullyVisible = true;
                            blastPS.Play();
                            SoundMgr.Instance().PlayAchievement2();
                        });
                    }
                }
            });
            drainParticles.Play();
        }
        else
        {
            // A later click closes the dialog only once every slot is shown.
            if (fullyVisible)
                Hide();
            if (giftClicked && !fullyVisible)
            {
                // Completing the icon tween runs its callback, which creates the slot tweens.
                // Completing those next fires their callbacks too, including the one that sets
                // fullyVisible, so the next click closes the dialog.
                giftIcon.transform.DOComplete(true);
                for (int i = 0; i < wrappers.Length; i++)
                {
                    wrappers[i].transform.DOComplete(true);
                }
            }
        }
    }

    public void Hide()
    {
        starsParticles.Stop();
        blastParticles.Stop();
        drainParticles.Stop();
        dotsParticles.Stop();
        for (int i = 0; i < blastsParticles.Length; i++)
        {
            blastsParticles[i].Stop();
            blastsParticles[i].transform.DOScale(0, 0.5f);
        }
        starsParticles.transform.DOScale(0, .5f);
        blastParticles.transform.DOScale(0, .5f);
        drainParticles.transform.DOScale(0, .5f);
        dotsParticles.transform.DOScale(0, .5f);
        // Despawn waits until the panel hide finishes; Reset restores the shrunk particle scales
        // on the next use.
        uIPanel.Hide(() =>
        {
            ObjectPool.Instance().Despawn(transform);
        }, true);
        SoundMgr.Instance().PlayTextPopup();
    }
}
