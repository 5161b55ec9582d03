/*
 * Queues notification banners (objective, tutorial, unlock, purchase, reward and record messages)
 * and shows them one at a time. Each Schedule method only builds an ObjectiveCompleteData with
 * sprite, title, description, duration and background type, then enqueues it. Update runs every
 * frame, and once the spacing time has passed it dequeues one entry and hands it to Show. Show
 * cancels any running tweens, fills in the text and icon, picks the background and sound from the
 * type, fades the panel in and sweeps a glow across it. When the sweep finishes, the panel fades
 * out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class ObjectiveCompleteDialog : MonoBehaviour
{
	public Sprite purpleBG, goldenBG, greenBG;
	public Image bg, bgGlow;
	public RectTransform bgGlowRect;
	public Image icon;
	public Image iconBG;
	public TextMeshProUGUI titleText, descriptionText;
	public ParticleSystem dotsPS;
	public CanvasGroup	canvasGroup;
	/// <summary>
	/// First-in, first-out; Update removes at most one entry per 4100 ms, so entries scheduled
	/// together appear in the order they were enqueued.
	/// </summary>
	Queue<ObjectiveCompleteData> events = new Queue<ObjectiveCompleteData>();
	/// <summary>
	/// Both are in milliseconds. nextEvent starts at 0, so the first queued entry shows on the
	/// first frame where Time.time is above zero.
	/// </summary>
	float nextEvent, timeNow;

	public Sprite tutorialIcon;
	public Sprite currencyIcon;
	public Sprite newChallengeIcon;
	public Sprite tierIcon;
    public Sprite timeWarpsIcon;
    public Sprite rainbowBlastsIcon;
    public Sprite survivalWavesRecordIcon;
    public Sprite survivalCrystalsRecordIcon;
    public ThemeLibrary themeLibrary;

	public void Schedule(Objective objective) {
		var data = new ObjectiveCompleteData {
			image = objective.ObjectiveUI.objectiveImage.sprite,
    		title = "OBJECTIVE COMPLETE",
    		description = objective.GetRawDescription(),
    		time = 2f
		};
		// Only these two objective types get the smaller 0.8 icon scale in Show.
		if (objective is ObjectiveKillCount || objective is ObjectiveKillCountWithPower) {
			data.isEnemyObjective = true;
		}
		events.Enqueue(data);
	}

    public void ScheduleTutorialComplete() {
		var data = new ObjectiveCompleteData {
			image = tutorialIcon,
    		title = "TUTORIAL COMPLETED",
    		description = "congratulations!",
    		time = 3f
		};
		events.Enqueue(data);	
    }

    public void ScheduleBodySkinUnlocked() {
		var data = new ObjectiveCompleteData {
			image = currencyIcon,
    		title = "SKIN UNLOCKED",
    		description = "congratulations!",
    		time = 3f
		};
		events.Enqueue(data);	
    }

    public void ScheduleTrailsSkinUnlocked() {
		var data = new ObjectiveCompleteData {
			image = currencyIcon,
    		title = "TRAILS UNLOCKED",
    		description = "congratulations!",
    		time = 3f
		};
		events.Enqueue(data);	
    }

    public void ScheduleFreeCrystals(int amount) {
		var data = new ObjectiveCompleteData {
			image = currencyIcon,
    		title = "FREE CRYSTALS",
    		description = $"Here are your {amount} crystals!",
    		time = 4f
		};
		events.Enqueue(data);	
    }

    public void ScheduleRewardCrystals(long amount) {
		var data = new ObjectiveCompleteData {
			image = currencyIcon,
    		title = "REWARD CRYSTALS",
    		description = $"Here are your {amount} extra crystals!",
    		time = 3f
		};
		events.Enqueue(data);	
    }

    public void SchedulePurchasedCrystals(long amount) {
		var data = new ObjectiveCompleteData {
			image = currencyIcon,
    		title = "purchase completed",
    		description = $"Here are your {amount} crystals!",
    		time = 3f,
    		type = BGType.GREEN
		};
		events.Enqueue(data);	
    }
    
	public void ScheduleSurvivalUnlocked() {
		var data = new ObjectiveCompleteData {
			image = survivalWavesRecordIcon,
    		title = "survival unlocked",
    		description = "Congratulations! You can now play Survival Matches!",
    		time = 3f,
    		type = BGType.GOLDEN
		};
		events.Enqueue(data);	
	}

    public void ScheduleTimeWarps(int amount) {
		var data = new ObjectiveCompleteData {
			image = timeWarpsIcon,
    		title = "purchase completed",
    		description = $"Here are your {amount} time warps!",
    		time = 3f,
    		type = BGType.GREEN
		};
		events.Enqueue(data);	
    }

    public void SchedulePurchasedBlasts(int amount) {
		var data = new ObjectiveCompleteData {
			image = rainbowBlastsIcon,
    		title = "purchase completed",
    		description = $"Here are your {amount} rainbow blasts!",
    		time = 3f,
    		type = BGType.GREEN
		};
		events.Enqueue(data);	
    }

	public void ScheduleNewDailyChallenge() {
		var data = new ObjectiveCompleteData {
			image = newChallengeIcon,
    		title = "NEW DAILY CHALLENGE",
    		description = "A new daily challenge is available!",
    		time = 3f
		};
		events.Enqueue(data);	
	}

	public void ScheduleDailyChallengeCompleted() {
		var data = new ObjectiveCompleteData {
			image = newChallengeIcon,
    		title = "CHALLENGE COMPLETED",
    		description = "Go to the main menu and claim your rewards!",
    		time = 3f
		};
		events.Enqueue(data);	
	}

	/// <summary>
	/// Enqueues four entries in a fixed order. With Update's 4100 ms spacing, the last one starts
	/// about 3 × 4.1 = 12.3 s after the first.
	/// </summary>
	public void SchedulePowerPackRewards(int crystals, int blasts, int blocks)
	{
		var powerPackData = new ObjectiveCompleteData
		{
			image = tutorialIcon,
			title = "power pack crystal power",
			description = "+ 1 power for each crystal type",
			time = 2.5f,
			type = BGType.GREEN
		};

		var crystalsData = new ObjectiveCompleteData
		{
			image = currencyIcon,
			title = $"{crystals} crystals",
			description = $"You received {crystals} crystals from the pack",
			time = 2.5f,
			type = BGType.GREEN,
		};

		var blastsData = new ObjectiveCompleteData
		{
			image = rainbowBlastsIcon,
			title = $"{blasts} rainbow blasts",
			description = $"You received {blasts} blasts from the pack",
			time = 2.5f,
			type = BGType.GREEN
		};
			
		var blocksData = new ObjectiveCompleteData
		{
			image = timeWarpsIcon,
			title = $"{blocks} rainbow blocks",
			description = $"You received {blocks} warps from the pack",
			time = 2.5f,
			type = BGType.GREEN
		};

		events.Enqueue(powerPackData);
		events.Enqueue(crystalsData);
		events.Enqueue(blastsData);
		events.Enqueue(blocksData);
	}

	/// <summary>
	/// The description replaces underscores in the enum name with spaces, so a name like A_B is
	/// shown as "A B".
	/// </summary>
	public void ScheduleChapterUnlocked(EnemyType type) {
		var data = new ObjectiveCompleteData {
			image = themeLibrary.FindByEnemyType(type).bodySprite,
    		title = "Chapter Unlocked",
    		description = $"Welcome, to the {type.ToString().Replace('_', ' ')} chapter!",
    		time = 3f
		};
		events.Enqueue(data);		
	}

	/// <summary>
	/// The &lt;b&gt; tags are TextMeshPro rich text, so "waves" renders in bold.
	/// </summary>
	public void ScheduleSurvivalWavesRecord(string message)
	{
		var data = new ObjectiveCompleteData 
		{
			image = survivalWavesRecordIcon,
			title = $"new <b>waves</b> highscore",
			description = message,
			time = 5f,
			type = BGType.GREEN
		};
		events.Enqueue(data);		
	}

	public void ScheduleSurvivalCrystalsRecord(string message)
	{
		var data = new ObjectiveCompleteData 
		{
			image = survivalCrystalsRecordIcon,
			title = $"new <b>crystals</b> highscore",
			description = message,
			time = 5f,
			type = BGType.GOLDEN
		};
		events.Enqueue(data);		
	}

	public void ScheduleTierUnlocked(CampaignTier tier) {
		var data = new ObjectiveCompleteData {
			image = tierIcon,
    		title = "tier unlocked!",
    		description = $"welcome, to the {tier.name} tier!",
    		time = 3f,
    		type = BGType.GREEN
		};
		events.Enqueue(data);	
	}

	void Show(ObjectiveCompleteData data) {
		// Stops tweens left over from the previous banner. Without this, an earlier sweep's
		// OnComplete could fade out the banner now being shown.
		canvasGroup.DOKill();
		bgGlow.DOKill();
		bgGlowRect.DOKill();
		// Places the glow at -40 percent, the start of a sweep that DOMoveX ends at
		// PercentToX(140).
		bgGlowRect.SetPercentX (-40);
		canvasGroup.alpha = 0;

		bgGlow.color = Colors.WHITE;

		titleText.text = data.title;
		descriptionText.text = data.description;
		icon.sprite = data.image;
		// Only the else branch resets rotation, so enemy icons keep whatever rotation the
		// transform already has.
		if (data.isEnemyObjective) {
			icon.transform.localScale = Vector3.one * 0.8f;
		}
		else {
			icon.transform.rotation = Quaternion.identity;
			icon.transform.localScale = Vector3.one;
		}

		// GOLDEN and GREEN both play achievement sound 2. PURPLE is the enum default and applies
		// whenever type is not set, so it plays sound 1.
		if (data.type == BGType.GOLDEN) {
			bg.sprite = goldenBG;
			SoundMgr.Instance().PlayAchievement2();
		}
		else if (data.type == BGType.GREEN) {
			bg.sprite = greenBG;
			SoundMgr.Instance().PlayAchievement2();
		}
		else {
			SoundMgr.Instance().PlayAchievement1();
			bg.sprite = purpleBG;
		}

		// Moves this object to the end of its parent's children so the banner draws above its
		// siblings.
		transform.SetAsLastSibling();
		canvasGroup.DOFade (1, 0.7f);
		dotsPS.Play();
		// Both the glow fade and the sweep last data.time, and the 1 s fade-out starts only after
		// the sweep ends. With time = 5 the banner stays up about 6 s, longer than the 4.1 s
		// spacing, so the next Show can begin during the fade-out; its DOKill then cancels that
		// fade. With time = 2 it ends after about 3 s.
		bgGlow.DOFade (0, data.time);
		bgGlowRect.DOMoveX (TransformUtils.PercentToX(140f), data.time).OnComplete (() => {
			canvasGroup.DOFade (0, 1f);
			dotsPS.Stop();
		});
	}

	void Update() {
		// Converted to milliseconds to match nextEvent and the 4100 spacing.
		timeNow = Time.time * 1000;
		if (events.Count > 0 && timeNow > nextEvent) {
			Show(events.Dequeue());
			// The spacing is fixed and does not depend on data.time.
			nextEvent = timeNow + 4100;
		}
	}

	/// <summary>
	/// Fields not set by a Schedule method keep their defaults: time 2 s, isEnemyObjective false
	/// and type PURPLE.
	/// </summary>
	class ObjectiveCompleteData {
		public Sprite image;
		public string title;
		public string description;
		public float time = 2f;
		public bool isEnemyObjective;
		public BGType type;
	}

	/// <summary>
	/// PURPLE is listed first, so it is the default value and selects purpleBG in Show.
	/// </summary>
	public enum BGType {
		PURPLE,
		GOLDEN,
		GREEN
	}
}
