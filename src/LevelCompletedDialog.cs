/*
 * Shows the end-of-game results dialog and runs its reveal animation. InitializeAndShow first
 * calls Reset, then builds survival or campaign results and credits scores to PlayerData. It then
 * schedules a DOTween sequence that drops three badges in, fills their inner images one after
 * another by the share of the maximum score reached, and may finish by adding a bonus. Tweens
 * write the private score and seconds fields, and Update copies them into the texts each frame
 * while the increasing flags are set. Hide stops a reveal that is still running, hides the panel
 * and shows an ad on every second call. Awake records the badge positions that Reset restores.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using TMPro;
using System.Globalization;
using UnityEngine.Events;

/// <summary>
/// Per-show state lives in the private fields declared after InitializeAndShow; tween setters write
/// them and Update reads them.
/// </summary>
public class LevelCompletedDialog : MonoBehaviour {

    public ThemeLibrary themeLibrary;
    
    #region blockcrusher properties

    public CanvasGroup panelCG;
    public CanvasGroup scoresBadge;
    public CanvasGroup statusBadge;
    public CanvasGroup timeBadge;
    public Image scoresInnerBadge;
    public Image statusInnerBadge;
    public Image timeInnerBadge;
    public Image star1;
    public Image star2;
    public Image star3;
    public Image darkBG;
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI scoresText;
    public TextMeshProUGUI statusText;
    public TextMeshProUGUI timeText;
    public TextMeshProUGUI scoresBonusText;
    public Button continueButton;
    public Button restartButton;
    public TextMeshProUGUI continueButtonText;
    public Objectives1 objectives1;
    public Objectives2 objectives2;
    public Objectives3 objectives3;
	public SurvivalObjectives survivalObjectives;
    public ParticleSystem scoresBadgePS;
    public ParticleSystem statusBadgePS;
    public ParticleSystem timeBadgePS;
    public ParticleSystem scoresDrainPS;
    public ParticleSystem statusDrainPS;
    public ParticleSystem timeDrainPS;

    #endregion

    #region flips properties

    public Button doublePointsButton;
    public Button facebookButton;
    public TextMeshProUGUI doublePointsText;

    #endregion
    
    /// <summary>
    /// Captured in Awake and written back by Reset, because DOShakePosition moves the badges and
    /// Hide can kill a shake partway through.
    /// </summary>
    Vector3 scoresBadgeDefaultPos, statusBadgeDefaultPos, timeBadgeDefaultPos;

    float nextFirework;

    public UIPanel uIPanel;
    bool showing;
    /// <summary>
    /// True from InitializeAndShow until Hide.
    /// </summary>
    public bool Showing { get { return showing; } }
    /// <summary>
    /// Set true only by the last sequence callback; until then Hide treats the reveal as still
    /// running and kills its tweens.
    /// </summary>
    bool fullyShown;
    GameData gameData;
    public GameData GameData { get { return gameData; } }

    bool bgClicked;

    /// <summary>
    /// Counts Hide calls for the ad cadence; Reset leaves it alone, so the count carries over from
    /// one game to the next.
    /// </summary>
    int interstitialAdMod;

    /// <summary>
    /// Runs before any show, so the saved positions are the badges' scene layout positions.
    /// </summary>
    void Awake () {
        scoresBadgeDefaultPos = scoresBadge.transform.localPosition;
        statusBadgeDefaultPos = statusBadge.transform.localPosition;
        timeBadgeDefaultPos = timeBadge.transform.localPosition;
    }

    /// <summary>
    /// When the reveal has not finished, kills the running badge, button and objectives tweens and
    /// shrinks the particle systems to zero over 0.5s; Reset later scales them back to one.
    /// </summary>
    public void Hide () {
        if(!fullyShown) {
            transform.DOKill();
            scoresInnerBadge.DOKill();
            scoresBadge.DOKill();
            statusInnerBadge.DOKill();
            statusBadge.DOKill();
            timeInnerBadge.DOKill();
            timeBadge.DOKill();
            scoresBadge.transform.DOKill();
            statusBadge.transform.DOKill();
            timeBadge.transform.DOKill();
            continueButton.transform.DOKill();
            restartButton.transform.DOKill();
            scoresBonusText.gameObject.transform.DOKill();
            objectives1.transform.DOKill();
            objectives2.transform.DOKill();
            objectives3.transform.DOKill();
            survivalObjectives.transform.DOKill();
            scoresBadgePS.transform.DOScale(0, 0.5f);
            statusBadgePS.transform.DOScale(0, 0.5f);
            timeBadgePS.transform.DOScale(0, 0.5f);
            scoresDrainPS.transform.DOScale(0, 0.5f);
            statusDrainPS.transform.DOScale(0, 0.5f);
            timeDrainPS.transform.DOScale(0, 0.5f);
        }
        // Killing the sequence stops pending callbacks, such as the sounds and uIPanel.Show, from
        // firing after the dialog has been hidden.
        if(sequence != null) {
            sequence.Kill();
        }
        showing = false;
        uIPanel.Hide(null, true);
        darkBG.DOKill();
        darkBG.DOFade(0, 0.8f);

        if(!AdmobManager.Instance().IsVideoLoaded())
            AdmobManager.Instance().LoadVideoAd (); // Reload another one

        // The counter is incremented before the test. Odd calls show nothing, multiples of 4 show
        // an interstitial, and the other even calls prefer a no-reward video with an interstitial
        // as fallback. Calls 1 to 4 therefore give: none, video or interstitial, none,
        // interstitial.
        if(++interstitialAdMod % 2 == 0)
        {
            if(interstitialAdMod % 4 == 0)
            {
                AdmobManager.Instance().ShowInterstitial();    
            } 
            else
            {
                if(AdmobManager.Instance().IsVideoLoaded())
                    AdmobManager.Instance().ShowNoRewardVideo ();
                else
                    AdmobManager.Instance().ShowInterstitial();
            }
        }
    }

    public void OnBackgroundClick () {
    }

    /// <summary>
    /// Returns every animated element to its start state so the sequence can grow it from zero. It
    /// kills tweens, restores badge positions, clears fills and counters and removes button
    /// listeners. The tweener fields are null-checked because they stay unset until the first
    /// InitializeAndShow.
    /// </summary>
    public void Reset () {
        bgClicked = false;
        fullyShown = false;
        if(scoreTweener != null) {
            scoreTweener.Kill();
        }
        if(timeTweener != null) {
            timeTweener.Kill();
        }
        transform.DOKill();
        scoresInnerBadge.DOKill();
        scoresBadge.DOKill();
        statusInnerBadge.DOKill();
        statusBadge.DOKill();
        timeInnerBadge.DOKill();
        timeBadge.DOKill();
        continueButton.transform.DOKill();
        restartButton.transform.DOKill();
        scoresBonusText.gameObject.transform.DOKill();
        scoresText.gameObject.transform.DOKill();
        statusText.gameObject.transform.DOKill();
        timeText.gameObject.transform.DOKill();
        continueButtonText.gameObject.transform.DOKill();
        facebookButton.transform.DOKill();
        doublePointsButton.transform.DOKill();
        scoresText.gameObject.transform.localScale = Vector3.zero;
        statusText.gameObject.transform.localScale = Vector3.zero;
        timeText.gameObject.transform.localScale = Vector3.zero;
        continueButtonText.gameObject.transform.localScale = Vector3.zero;
        // Hide may have scaled the particle systems to zero, so they are set back to full size
        // here.
        scoresBadgePS.transform.localScale = Vector3.one;
        statusBadgePS.transform.localScale = Vector3.one;
        timeBadgePS.transform.localScale = Vector3.one;
        scoresDrainPS.transform.localScale = Vector3.one;
        statusDrainPS.transform.localScale = Vector3.one;
        timeDrainPS.transform.localScale = Vector3.one;
        scoresBadge.transform.localPosition = scoresBadgeDefaultPos;
        statusBadge.transform.localPosition = statusBadgeDefaultPos;
        timeBadge.transform.localPosition = timeBadgeDefaultPos;
        objectives1.transform.DOKill();
        objectives2.transform.DOKill();
        objectives3.transform.DOKill();
        survivalObjectives.transform.DOKill();
        // InitializeAndShow adds two listeners per button on every show. Without this, a second
        // show would also run the previous show's callbacks.
        continueButton.onClick.RemoveAllListeners();
        restartButton.onClick.RemoveAllListeners();
        transform.localScale = Vector3.one;
        score = 0;
        seconds = 0;
        increasingScore = false;
        increasingTime = false;
        maxScoreBonus = false;
        scoresBadge.transform.localScale = Vector3.zero;
        statusBadge.transform.localScale = Vector3.zero;
        timeBadge.transform.localScale = Vector3.zero;
        objectives1.transform.localScale = Vector3.zero;
        objectives2.transform.localScale = Vector3.zero;
        objectives3.transform.localScale = Vector3.zero;
        survivalObjectives.transform.localScale = Vector3.zero;
        continueButton.transform.localScale = Vector3.zero;
        restartButton.transform.localScale = Vector3.zero;
        scoresBonusText.gameObject.transform.localScale = Vector3.zero;
        // Puts back the alpha of 0.6 that the bonus callback fades to zero.
        Color col = scoresBonusText.color;
        col.a = 0.6f;
        scoresBonusText.color = col;
        scoresInnerBadge.fillAmount = 0;
        statusInnerBadge.fillAmount = 0;
        timeInnerBadge.fillAmount = 0;
        // The double-points button becomes interactable when its scale-in completes, and the share
        // button when the reveal is fully shown.
        facebookButton.transform.localScale = doublePointsButton.transform.localScale = Vector3.zero;
        doublePointsButton.interactable = false;
        facebookButton.interactable = false;
        scoresText.text = "0";
        timeText.text = "0";

        // Starts the dark background transparent; InitializeAndShow fades it to 0.7.
        Color color = darkBG.color;
        color.a = 0;
        darkBG.color = color;
    }
    
    /// <summary>
    /// onClick drives the continue button. The restart button is scaled into view only when
    /// onRestart is not null.
    /// </summary>
    public void InitializeAndShow (GameData gameData, string buttonText, UnityAction onClick, UnityAction onRestart = null) {
        Reset();

        this.gameData = gameData;
        continueButtonText.text = buttonText;

        showing = true;
        targetSeconds = gameData.seconds;
        targetScore = (long)gameData.achievedScore;

        float maxScore = 0;
        float bonusScore = 0;
        Component chosenObjectives = null;
        bool successSounds = false;

        // Each star takes the body color of its own random unlocked enemy type, so the three
        // colors may differ.
        if(gameData.gameMode == GameMode.SURVIVAL) {
			star1.color = themeLibrary.FindByEnemyType (Enemy.GetRandomUnlockedType ()).bodyColor;
			star2.color = themeLibrary.FindByEnemyType (Enemy.GetRandomUnlockedType ()).bodyColor;
			star3.color = themeLibrary.FindByEnemyType (Enemy.GetRandomUnlockedType ()).bodyColor;

            titleText.text = "GAME OVER";
			survivalObjectives.destroyedBlocksText.text = "Drained crystals\n<b>" + gameData.enemiesKilled + "</b>";
			survivalObjectives.wavesPassedText.text = "Waves passed\n<b>" + (gameData.waveCount) + "</b>";
			chosenObjectives = survivalObjectives;
			survivalObjectives.ToggleBlocksTick (false);
			survivalObjectives.ToggleWavesTick (false);
			// Survival sets maxScore to the achieved score, so the fill ratio is full and the 10%
			// bonus always applies. For example, 5000 points gives a bonus of 500 and credits
			// 5500.
			maxScore = gameData.achievedScore;
            maxScoreBonus = true;
			bonusScore = gameData.achievedScore * 0.1f;
			PlayerData.Instance ().AddScores ((ulong)(gameData.achievedScore + bonusScore));
			overallFillPct = gameData.achievedScore / maxScore;
            successSounds = true;
        } 
        else if(gameData.gameMode == GameMode.CAMPAIGN) {
            StarsModule.LAST_COMPLETED_TYPE = gameData.level.MainEnemyType;
			// In a campaign all three stars share the level's main enemy color.
			this.star1.color = star3.color = this.star2.color = star1.color = themeLibrary.FindByEnemyType (gameData.level.MainEnemyType).bodyColor;
			maxScore = gameData.level.MaxScore;
			// The level is complete only when the kill target is met and every objective is
			// completed; the loop stops at the first incomplete one.
			bool killTargetMet = gameData.enemiesKilled >= gameData.level.RequiredEnemyCount;
			bool allObjectivesCompleted = true;
			for (int i = 0; i < gameData.level.Objectives.Count; i++) {
				Objective o = gameData.level.Objectives [i];
				if (!o.IsCompleted ()) {
					allObjectivesCompleted = false;
					break;
				}
			}
			// For example, 800 achieved of a MaxScore of 1000 gives 0.8.
			overallFillPct = gameData.achievedScore / maxScore;
			if (killTargetMet && allObjectivesCompleted) {
				titleText.text = "LEVEL COMPLETE";
				bonusScore = gameData.achievedScore * 0.25f;
				// The 25% bonus is credited only at 99% or more of MaxScore. For example, 1000 of
				// 1000 credits 1250, while 980 of 1000 credits just 980. Failed levels credit only
				// the achieved score.
				maxScoreBonus = overallFillPct >= 0.99f;
                successSounds = true;
			} else {
				titleText.text = "LEVEL FAILED";
                maxScoreBonus = false;
                successSounds = false;
			}
			PlayerData.Instance ().AddScores ((ulong)(gameData.achievedScore + (maxScoreBonus ? bonusScore : 0)));
			List<Objective> objectives = gameData.level.Objectives;
            // The objectives layout is picked by objective count. Any count other than 2 or 3 uses
            // the single layout, which reads objectives[0] and so needs at least one objective.
            if(objectives.Count == 2) {
                chosenObjectives = objectives2;
                objectives2.SetFirst(objectives[0]);
                objectives2.SetSecond(objectives[1]);
            } else if(objectives.Count == 3) {
                chosenObjectives = objectives3;
                objectives3.SetFirst(objectives[0]);
                objectives3.SetSecond(objectives[1]);
                objectives3.SetThird(objectives[2]);
            } else {
                chosenObjectives = objectives1;
                objectives1.SetFirst(objectives[0]);
            }
        }

        // Makes Update start writing the score and time texts each frame.
        increasingScore = true;
        increasingTime = true;
        
        // Listeners run in the order added: first the caller's action, then a press bounce to 0.8
        // and back.
        continueButton.onClick.AddListener(onClick);
        continueButton.onClick.AddListener(delegate {
            continueButton.transform.DOScale(0.8f, 0.1f).OnComplete(delegate {
                continueButton.transform.DOScale(1, 0.1f);
            });
        });
        restartButton.onClick.AddListener(onRestart);
        restartButton.onClick.AddListener(delegate {
            restartButton.transform.DOScale(0.8f, 0.1f).OnComplete(delegate {
                restartButton.transform.DOScale(1, 0.1f);
            });
        });

        if(sequence != null) {
            sequence.Kill();
        }
        // Every callback below is an offset from the start of this sequence. On success, delay
        // holds everything back 1.65s so the fireworks play first.
        sequence = DOTween.Sequence();
        darkBG.DOKill();
        darkBG.DOFade(0.7f, 0.35f);

        // Three fireworks at 25, 50 and 75 across, each 65–90 up, passed as percentages to
        // TransformUtils.PercentToXY. They are staggered by i times a random 0.2–0.35s.
        if(successSounds) {
            for(int i = 0; i < 3; i++) {
                Fireworks firework = ObjectPool.Instance().Spawn(ObjectPool.FIREWORKS, Vector3.zero, Vector3.zero).GetComponent<Fireworks>();
                firework.Initialize(TransformUtils.PercentToXY(25 + (i * 25), UnityEngine.Random.Range(65f, 90f)), i * UnityEngine.Random.Range(0.2f, 0.35f));
            }
        }
        // Timeline: sound and panel at delay, scores badge at +0.5, time badge at +1.1, status
        // badge at +1.8, fills from +2.2, and the end at +2.3 plus the fill times.
        float delay = successSounds ? 1.65f : 0;
        sequence.InsertCallback(delay, delegate {
            if(gameData.gameMode == GameMode.CAMPAIGN) {
                if(successSounds) {
                    SoundMgr.Instance().PlayLevelComplete();
                } else {
                    SoundMgr.Instance().PlayLevelFailed();
                }
            } else {
                SoundMgr.Instance().PlaySurvivalComplete();
            }
            uIPanel.Show(null, true);
        });
        sequence.InsertCallback(delay + 0.5f, delegate {
            // Each badge starts at five times its size and shrinks in while fading up. The scores
            // and time badges settle at 0.6 and the status badge at 1.
            scoresBadge.transform.localScale = Vector3.one * 5f;
            scoresBadge.transform.DOScale(0.6f, 0.5f).SetEase(Ease.InCirc).OnComplete(delegate {
                scoresBadgePS.Play();
                if(successSounds) {
                    SoundMgr.Instance().PlayLowerStar(0);
                }
            });
            scoresBadge.alpha = 0;
            scoresBadge.DOFade(1, 0.7f).SetEase(Ease.InSine);
            scoresText.gameObject.transform.DOScale(1, 1f);
            continueButtonText.gameObject.transform.DOScale(1, 1f);
        });
        sequence.InsertCallback(delay + 1.1f, delegate {
            timeBadge.transform.localScale = Vector3.one * 5f;
            timeBadge.transform.DOScale(0.6f, 0.5f).SetEase(Ease.InCirc).OnComplete(delegate {
                timeBadgePS.Play();
                if(successSounds) {
                    SoundMgr.Instance().PlayLowerStar(1);
                }
            });
            timeBadge.alpha = 0;
            timeBadge.DOFade(1, 0.7f).SetEase(Ease.InSine);
            timeText.gameObject.transform.DOScale(1, 1f);
        });
        sequence.InsertCallback(delay + 1.8f, delegate {
            statusBadge.transform.localScale = Vector3.one * 5f;
            statusBadge.transform.DOScale(1f, 0.5f).SetEase(Ease.InCirc).OnComplete(delegate {
                statusBadgePS.Play();
                if(successSounds) {
                    SoundMgr.Instance().PlayLowerStar(2);
                }
            });
            statusBadge.alpha = 0;
            statusBadge.DOFade(1, 0.7f).SetEase(Ease.InSine);
            statusText.gameObject.transform.DOScale(1, 0.7f);
            facebookButton.transform.DOScale(1, 1.1f);
            // The double-points button becomes clickable only after its 1.5s scale-in, then pulses
            // without end until ToggleDoublePointsButton or a reset kills it.
            doublePointsButton.transform.DOScale(1, 1.5f).OnComplete(delegate {
                doublePointsButton.interactable = true;
                doublePointsButton.transform.DOScale(doublePointsButton.transform.localScale * 1.05f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            });
        });

        // The fill ratio is split into thirds, filled in the order scores, status, time. A full
        // third takes 0.7s and the partial last third 1.7s. For example, at 0.5 the first badge
        // fills to 1 in 0.7s, the second to (0.5−0.33)×3 = 0.51 in 1.7s, and the third stays
        // empty.
        fillSecond = overallFillPct > 0.33f;
        fillThird = overallFillPct > 0.66f;
        fillTime1 = 0f;
        fillTime2 = 0f;
        fillTime3 = 0f;
        if(overallFillPct < 0.33f) {
            firstFill = overallFillPct * 3;
            secondFill = thirdFill = 0;
            fillTime1 = 1.7f;
        } else if(overallFillPct >= 0.33f && overallFillPct < 0.66f) {
            firstFill = 1;
            secondFill = (overallFillPct - 0.33f) * 3f;
            thirdFill = 0;
            fillTime1 = 0.7f;
            fillTime2 = 1.7f;
        } else {
            firstFill = secondFill = 1;
            thirdFill = (overallFillPct - 0.66f) * 3f;
            fillTime1 = 0.7f;
            fillTime2 = 0.7f;
            fillTime3 = 1.7f;
        }

        // The counters start now, not at delay, and last 2.3s plus the fill times. At a ratio of
        // 0.8 that is 2.3+0.7+0.7+1.7 = 5.4s, so on success they finish 1.65s before the final
        // callback.
        scoreTweener = DOTween.To(delegate { return score; }, delegate (long x) { score = x; }, targetScore, 2.3f + fillTime1 + fillTime2 + fillTime3);
        timeTweener = DOTween.To(delegate { return seconds; }, delegate (int x) { seconds = x; }, targetSeconds, 2.3f + fillTime1 + fillTime2 + fillTime3);

        sequence.InsertCallback(delay + 2.2f, delegate {
            // Linear ease when another badge fills after this one, so the fill looks continuous;
            // OutSine when it is the last.
            scoresInnerBadge.DOFillAmount(firstFill, fillTime1).SetEase(fillSecond ? Ease.Linear : Ease.OutSine);
            scoresBadge.transform.DOShakePosition(1f, 20f).SetEase(Ease.Linear);
            scoresDrainPS.Play();
        });
        if(fillSecond) {
            sequence.InsertCallback(delay + 2.2f + fillTime1, delegate {
                statusInnerBadge.DOFillAmount(secondFill, fillTime2).SetEase(fillThird ? Ease.Linear : Ease.OutSine).OnStart(delegate {
                    statusDrainPS.Play();
                    if(successSounds) {
                        SoundMgr.Instance().PlayStar(0);
                    }
                });
                statusBadge.transform.DOShakePosition(1f, 20f).SetEase(Ease.Linear);
            });
        }
        if(fillThird) {
            sequence.InsertCallback(delay + 2.2f + fillTime1 + fillTime2, delegate {
                timeInnerBadge.DOFillAmount(thirdFill, fillTime3).SetEase(maxScoreBonus ? Ease.Linear : Ease.OutSine).OnStart(delegate {
                    if(successSounds) {
                        SoundMgr.Instance().PlayStar(1);
                    }
                });
                timeBadge.transform.DOShakePosition(1f, 30f).SetEase(Ease.OutSine).OnStart(delegate {
                    timeDrainPS.Play();
                });
            });
        }
        // Objectives and buttons scale in together with the scores badge.
        sequence.InsertCallback(delay + 0.5f, delegate {
            chosenObjectives.transform.DOScale(1, 1f);
            continueButton.transform.DOScale(1, 1f);
            if(onRestart != null) {
                restartButton.transform.DOScale(1, 1f);
            }
        });
        // After this point Hide no longer kills tweens. With the bonus, targetScore rises and
        // increasingScore turns back on, so Update shows the count-up from the base score to base
        // plus bonus.
        sequence.InsertCallback(delay + 2.3f + fillTime1 + fillTime2 + fillTime3, delegate { // Last pb filled, add bonus score
            fullyShown = true;
            facebookButton.interactable = true;
            if(maxScoreBonus) {
                if(successSounds) {
                    SoundMgr.Instance().PlayStar(2);
                }
                scoresBadgePS.Play();
                statusBadgePS.Play();
                timeBadgePS.Play();
                scoresBadge.transform.DOShakePosition(1f, 30f);
                statusBadge.transform.DOShakePosition(1f, 30f);
                timeBadge.transform.DOShakePosition(1f, 30f);
                scoresBonusText.gameObject.transform.DOScale(1, 0.3f);
                scoresBonusText.DOFade(0f, 0.5f).SetDelay(0.4f);
                targetScore = (long)gameData.achievedScore + (int)bonusScore;
                increasingScore = true;
                DOTween.To(delegate { return score; }, delegate (long x) { score = x; }, targetScore, 1f);
                // In the format, the comma before K divides by 1000 with rounding. For example,
                // 250000 shows as "250K" and 1234567 as "1,235K".
                if(bonusScore > 99999) {
                    scoresBonusText.text = ((long)bonusScore).ToString("#,##0,K", CultureInfo.InvariantCulture);
                } else {
                    scoresBonusText.text = ((long)bonusScore).ToString();
                }
            }
        });
    }
    
    bool increasingScore;
    bool increasingTime;
    bool maxScoreBonus;

    float overallFillPct;

    long score;
    long targetScore;
    int seconds;
    int targetSeconds;

    Sequence sequence;
    Tweener scoreTweener, timeTweener;

    float firstFill;
    float secondFill;
    float thirdFill;
    bool fillSecond;
    bool fillThird;
    float fillTime1;
    float fillTime2;
    float fillTime3;

    TimeSpan ts;
    string stringScore;
    /// <summary>
    /// Each counter's text updates only while its flag is set. A flag clears once the tweened value
    /// equals its target exactly, which happens when the tween ends at that target.
    /// </summary>
    void Update () {
        if(increasingScore) {
            stringScore = score.ToString();
            if(score > 99999) {
                stringScore = score.ToString("#,##0,K", CultureInfo.InvariantCulture);
            }
            scoresText.text = stringScore;
            if(score == targetScore) {
                increasingScore = false;
            }
        }
        if(increasingTime) {
            ts = TimeSpan.FromSeconds(seconds);
            // Shows minutes and zero-padded seconds: 75 gives "1:15" and 65 gives "1:05". Only the
            // minutes part of TimeSpan is used, so 3700 seconds shows "1:40".
            timeText.text = ts.Minutes + ":" + (ts.Seconds < 10 ? "0" + ts.Seconds : ts.Seconds.ToString());
            if(seconds == targetSeconds) {
                increasingTime = false;
            }
        }
    }

	/// <summary>
	/// Needs gameData from an earlier InitializeAndShow; before that the click does nothing.
	/// </summary>
	public void FacebookShareClicked () {
		if(gameData == null) {
			return;
		}
		FacebookMgr.Instance().ShareGameClicked(gameData);
    }

    /// <summary>
    /// Whatever the toggle, kills the pulse and shrinks the button to zero; the toggle only sets
    /// whether it can be clicked.
    /// </summary>
    public void ToggleDoublePointsButton(bool toggle) {
        doublePointsButton.interactable = toggle;
        doublePointsButton.transform.DOKill();
        doublePointsButton.transform.DOScale(0, 0.5f);
    }
}
