/*
 * Boots the scene: Awake clears 2D gravity, sets 60 fps, builds colour gradients, cancels pending
 * Android notifications and hides every UIPanel. Start then runs a DOTween sequence that starts
 * the background particles at 0.5 s. At 1 s the sequence either begins the tutorial game on first
 * launch or shows the main menu.
 */
using DG.Tweening;
using UnityEngine;
public class EntryScript : MonoBehaviour {
	/// <summary>
	/// Static flag that is set true only on first launch, so other classes can read it.
	/// </summary>
	public static bool TUTORIAL_ACTIVE = false;

	public ThemeLibrary themeLibrary;
	public MainMenuPanel mainMenuPanel;
	public GameObjectiveDialog god;
	public ModulesPanel modulesPanel;
	public Background background;
	public PlayerController player;
	public GameUIPanel gameUIPanel;
	public GameManager gameManager;

	private bool FirstAppLaunch {
		// A missing key reads as 1, so a fresh install counts as a first launch until Start writes
		// 0.
		get { return PlayerPrefs.GetInt("FIRST_APP_LAUNCH", 1) == 1; }
		set { PlayerPrefs.SetInt("FIRST_APP_LAUNCH", value ? 1 : 0); }
	}

	private void Awake() {
		background.Reload();

		Physics2D.gravity = Vector2.zero;
		Application.targetFrameRate = 60;

		Colors.InitializeGradients(themeLibrary);

		Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();

		UIPanel[] children = FindObjectsOfType<UIPanel>();
		for(var i=0;i<children.Length;i++) children[i].HideInstantly();

		modulesPanel.HidePanel(0);

		// The player is scaled to zero so it stays invisible until something scales it up.
		player.transform.localScale = Vector3.zero;
		player.SetGamePosition();
	}

	private void Start() {
		Sequence seq = DOTween.Sequence();
		seq.InsertCallback(0.5f, delegate {
			background.PlayParticles();
		});

		if(FirstAppLaunch) {
			// The flag is cleared at once, before the 1 s callback fires.
			FirstAppLaunch = false;
			TUTORIAL_ACTIVE = true;
			seq.InsertCallback(1f, delegate {
				gameUIPanel.Show();
				gameManager.PrepareTutorial();
				gameManager.Begin();
				
			});
		} else {
			seq.InsertCallback(1f, delegate {
				mainMenuPanel.ShowFirstTime();
			});
		}
	}
}
