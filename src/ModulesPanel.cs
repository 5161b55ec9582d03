/*
 * Manages the slide-in panel of reward modules, which other code finds as a scene singleton.
 * ShowPanel and HidePanel move it between its placed position and a raised hidden one while fading
 * its canvas group, and they track visibility. StarsModuleAddStars runs a timed sequence that
 * shows the panel, dims the screen and lets the stars module animate, then restores the earlier
 * visibility. The two button handlers credit random chest rewards to the player data and then show
 * them in a chest dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ModulesPanel : MonoBehaviour
{
    public FreeCrystalsModule freeCrystalsModule;
    public StarsModule starsModule;
    public LevelsModule levelsModule;

    CanvasGroup canvasGroup;

    Sequence sequence;

    Vector3 shownPos, hiddenPos;
    
    public GUICollider GUI_COLLIDER;
    public GameObject BLOCK_PANEL;
    public Image DARK_BG;

    bool visible = false;

    void Awake()
    {
        GUI_COLLIDER.gameObject.SetActive(false);
        BLOCK_PANEL.gameObject.SetActive(false);

        canvasGroup = GetComponent<CanvasGroup>();

        shownPos = transform.position;
        // The hidden position sits 20 points higher on TransformUtils' percentage Y scale, at the
        // same X and Z.
        hiddenPos = new Vector3(shownPos.x, TransformUtils.PercentToY(TransformUtils.YInPercent(transform) + 20f), shownPos.z);
    }

    public void StarsModuleAddStars(int count)
    {
        // A call made while an earlier star sequence or star animation is running is dropped, and
        // its stars are not shown.
        if( (sequence != null && sequence.IsPlaying()) || starsModule.IsPlaying())
        {
            return;
        }

        // Captured before ShowPanel sets visible to true, so the panel is hidden again at the end
        // only if it was hidden before.
        bool wasVisible = visible;

        // The collider and block panel hold off other input until the dark background has faded
        // back out.
        GUI_COLLIDER.gameObject.SetActive(true);
        BLOCK_PANEL.gameObject.SetActive(true);

        sequence = DOTween.Sequence();
        sequence.InsertCallback(0, () => {
            ShowPanel();
        });

        sequence.InsertCallback(0.1f, () => {
            canvasGroup.interactable = false;
        });     

        sequence.InsertCallback(0, () => {
            DARK_BG.DOFade(0.7f, 0.3f);
        });

        // The stars start at 0.45 s, after the 0.3 s dim has finished.
        sequence.InsertCallback(0.45f, () => {
            starsModule.ShowAndAddStars(count, () => 
                {

                    DARK_BG.DOFade(0f, 0.5f).OnComplete( () => {
                        BLOCK_PANEL.gameObject.SetActive(false);
                        GUI_COLLIDER.gameObject.SetActive(false);
                    });

                    if(!wasVisible)
                    {
                        HidePanel();
                    }
                } );
        });
    }

    public void FreeCrystalsModuleReward()
    {
        int count = ObjectiveMgr.Instance().CalculateFreeCrystals();
        PlayerData.Instance().AddScores((ulong)count);
        ObjectiveMgr.Instance().objectiveCompleteDialog.ScheduleFreeCrystals(count);
    }

    public void StarsModuleButtonClicked()
    {
        if(!starsModule.Available)
        {
            return;
        }

        starsModule.OnReward();


        ChestRewardDialog chestReward = DialogMgr.Instance().CreateChestRewardDialog();


        List<Gift> gifts = new List<Gift>();

        // Integer Random.Range excludes its maximum, giving 1 to 3 of each. The float form is
        // inclusive, so crystals are the free-crystal amount times 2 to 4, truncated (100 × 2.7 →
        // 270).
        int timeWarps = UnityEngine.Random.Range(1, 4);
        int rainbowBlasts = UnityEngine.Random.Range(1, 4);
        int crystals = (int)(ObjectiveMgr.Instance().CalculateFreeCrystals() * UnityEngine.Random.Range(2f, 4f));

        gifts.Add(new Gift(GiftType.CRYSTALS, crystals, EnemyType.BLUE));
        gifts.Add(new Gift(GiftType.RAINBOW_BLASTS, rainbowBlasts, EnemyType.BLUE));
        // The time-warp gift uses `timeWarps` and the rainbow-blast gift uses `rainbowBlasts`. The values
        // added to PlayerData below match each gift.
        gifts.Add(new Gift(GiftType.TIME_WARPS, timeWarps, EnemyType.BLUE));

        // Rewards are added to the player data at once, apart from the dialog that follows.
        PlayerData.Instance().AddScores((ulong)crystals);
        PlayerData.Instance().AddRainbowBlasts(rainbowBlasts);
        PlayerData.Instance().AddTimeWarps(timeWarps);

        MathUtils.Shuffle(gifts);

        chestReward.SetGiftsAndShow(ChestType.GREEN, gifts);
    }

    public void LevelsModuleButtonClicked()
    {
        if(!levelsModule.Available)
        {
            return;
        }

        levelsModule.OnReward();

        ChestRewardDialog chestReward = DialogMgr.Instance().CreateChestRewardDialog();

        List<Gift> gifts = new List<Gift>();

        // Each color-power gift is 1 or 2, and the two enemy types are drawn separately, so they
        // can be the same.
        int colors1 = UnityEngine.Random.Range(1, 3);
        int colors2 = UnityEngine.Random.Range(1, 3);
        int crystals = (int)(ObjectiveMgr.Instance().CalculateFreeCrystals() * UnityEngine.Random.Range(2f, 4f));

        EnemyType type1 = Enemy.GetRandomUnlockedType();
        EnemyType type2 = Enemy.GetRandomUnlockedType();


        gifts.Add(new Gift(GiftType.CRYSTALS, crystals, EnemyType.BLUE));
        gifts.Add(new Gift(GiftType.COLOR_POWER, colors1, type1));
        gifts.Add(new Gift(GiftType.COLOR_POWER, colors2, type2));

        PlayerData.Instance().AddScores((ulong)crystals);
        PlayerData.Instance().AddFreeScoreColorPower(type1, colors1);
        PlayerData.Instance().AddFreeScoreColorPower(type2, colors2);

        MathUtils.Shuffle(gifts);

        chestReward.SetGiftsAndShow(ChestType.PURPLE, gifts);
    }

    public bool Visible
    {
        get
        {
            return visible;
        }
    }
    public void ShowPanel(float time = 0.5f)
    {
        // Visibility flips at once, not when the tween ends.
        visible = true;

        // Killing both sets of tweens lets a show interrupt a hide in progress, including its
        // pending deactivation of the free-crystals module.
        transform.DOKill();
        canvasGroup.DOKill();

        canvasGroup.blocksRaycasts = true;

        freeCrystalsModule.gameObject.SetActive(true);

        transform.DOMove(shownPos, time);
        // Raycasts are blocked at once, but buttons become interactable only after the fade
        // completes.
        canvasGroup.DOFade(1, time).OnComplete( () => 
        {
            canvasGroup.interactable = true;
        } );
    }

    public void HidePanel(float time = 0.5f)
    {
        visible = false;



        canvasGroup.DOKill();
        transform.DOKill();

        // Interaction is cut immediately so nothing can be pressed while the panel slides away.
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;

        transform.DOMove(hiddenPos, time).OnComplete( () => {
            freeCrystalsModule.gameObject.SetActive(false);
        });

        canvasGroup.DOFade(0, time);
    }

    static ModulesPanel instance;
    public static ModulesPanel Instance()
    {
        // The lookup runs only while no instance is cached. It logs a message if none is found and
        // then returns null.
        if(!instance)
        {
            instance = FindObjectOfType(typeof (ModulesPanel)) as ModulesPanel;
            if(!instance)
            {
                Debug.Log ("There need to be at least one active ModulesPanel on the scene");
            }
        }
        return instance;
    }
}
