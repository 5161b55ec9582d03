/*
 * Runs a timed free-crystal reward. The due time is stored in PlayerPrefs as a DateTime binary
 * string, and Awake turns the time that remains into a countdown measured on Time.time. Update
 * shows the countdown and makes the module available once it runs out. OnRewardClicked grants the
 * reward, sends a local notification and starts a new four-hour wait.
 */
using System;
using Assets.SimpleAndroidNotifications;
using DG.Tweening;
using TMPro;
using UnityEngine;
public class FreeCrystalsModule : MonoBehaviour {
	public ModulesPanel modulesPanel;
	public TextMeshProUGUI timeText;
	public GameObject lightOrb;
	public ParticleSystem cubeBlastPS;
    public UnityEngine.UI.Image[] crystals;
    public RectTransform crystalsWrapper;

	private Sequence sequence;

	private bool available = false;
	public bool Available {
		get { return available; }
	}
	
	private string FREE_CRYSTALS_AT {
		get { return PlayerPrefs.GetString("FREE_CRYSTALS_AT", "19700000000000"); }
		set { PlayerPrefs.SetString("FREE_CRYSTALS_AT", value); }
	}
	
	private bool APP_FIRST_TIME {
		get { return PlayerPrefs.GetInt("FCM_FIRST_TIME", 1) == 1; }
		set { PlayerPrefs.SetInt("FCM_FIRST_TIME", value ? 1 : 0); }
	}

    public void Awake() {
		// On the first run the due time is set to now, so the remaining span is under 1 ms and
		// Schedule(1) makes the reward available almost at once.
		if(APP_FIRST_TIME) { // fcm first time
			APP_FIRST_TIME = false;

			FREE_CRYSTALS_AT = DateTime.Now.ToBinary().ToString();
		}

		currentDate = DateTime.Now;
		long storedBinary = Convert.ToInt64(FREE_CRYSTALS_AT);
		DateTime dueDateTime = DateTime.FromBinary(storedBinary);

		TimeSpan ts = dueDateTime.Subtract(currentDate);
		// An overdue time is clamped to a 1 ms wait rather than a negative one.
		if(ts.TotalMilliseconds < 1) {
			Schedule(1);
		} else {
			Schedule((float) ts.TotalMilliseconds);
		}
	}

	public GameObject button;
	public GameObject glowGameobject;

	private void SetAvailable(bool available) {
		this.available = available;

		if(available) {
			lightOrb.gameObject.SetActive(true);
			button.GetComponent<WatchAdButton>().enabled = true;
			glowGameobject.SetActive(true);

		} else {
			lightOrb.gameObject.SetActive(false);
			button.GetComponent<WatchAdButton>().enabled = false;
			glowGameobject.SetActive(false);
		}
	}

	private void Schedule(float inMS) {
		// Two clocks are kept: a wall-clock due time saved for the next launch, and nextReward in
		// Time.time milliseconds, which Update compares against.
		FREE_CRYSTALS_AT = DateTime.Now.AddMilliseconds(inMS).ToBinary().ToString();

		nextReward = Time.time * 1000f + inMS;

		SetAvailable(false);
	}

	private float nextReward;
	private DateTime currentDate;
	private DateTime oldDate;

	private float nextTimeChange = 0f;
	private TimeSpan ts;
	private void Update() {
		float time = Time.time * 1000f;
		if(!available) {
			if(time > nextReward) {
				SetAvailable(true);
				timeText.text = "claim";
			} else {
				// The text refreshes at most every 900 ms and shows the Hours, Minutes and Seconds
				// of the remaining span.
				if(time > nextTimeChange) {
					nextTimeChange = time + 900f;

					float remainingMs = nextReward - time;
					ts = TimeSpan.FromMilliseconds(remainingMs);
					timeText.text = string.Format("{0:00} : {1:00} : {2:00}", ts.Hours, ts.Minutes, ts.Seconds);
				}
			}
		}
	}

	public void OnRewardClicked() {
		if(available) {
			OnReward();

			// 4 × 1000 × 60 × 60 = 14,400,000 ms, the same four hours as the notification delay.
			float newTime = 4f * 1000f * 60f * 60f;  // 4 hours

			TimeSpan timeSpan = new TimeSpan(4, 0, 0);
			string msg = "Claim free crystals now!";
			NotificationManager.Send(timeSpan, "Crystals! So many crystals!", msg, Color.white, NotificationIcon.Multikill, true);

			Schedule(newTime);
		}
	}

	/// <summary>
	/// Gives a free modules reward.
	/// </summary>
	private void OnReward() {
		modulesPanel.FreeCrystalsModuleReward();

		cubeBlastPS.Play();
	}
}
