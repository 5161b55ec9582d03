/*
 * Routes menu presses between the main, profile, shop and level-selection panels, and starts
 * campaign, survival and tutorial games through the loading panel. The loading panel's first
 * callback swaps panels and prepares GameManager for the mode, and its second calls Begin. When a
 * game ends, GameEnded restores canvas input and shows the level-completed dialog with continue
 * and restart actions. It also saves challenge progress. Double points are credited through
 * OnAdRewarded, reached either by a rewarded ad or directly for premium players.
 */
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour {
	public PlayerController playerController;
	public MainMenuPanel _mainMenuPanel;
	public ProfileMenuPanel _profileMenuPanel;
	public ShopMenuPanel _shopMenuPanel;
	public LevelSelectionPanel _levelSelectionPanel;
	public GameManager _GAME_MGR;
	public GameUIPanel _gameUIPanel;
	public Canvas menuCanvas, dialogsCanvas;
	public SettingsDialog settingsDialog;
	public FBInviteDialog fBInviteDialog;

	public LoadingPanel loadingPanel;
	private static readonly string CONTINUE_STRING = "continue";

	// Debug stuff
	public UIPanel testSettingsPanel;
	public AdBackground adBackground;

	void Awake() {
		// Rewarded ads credit double points through the same method premium players reach
		// directly.
		AdmobManager.Instance ().onReward += OnAdRewarded;
	}

	void Update () {
		// Back handler for android
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Only a fully visible panel reacts, so a press mid-transition does nothing; at most
			// one handler runs per press.
			if (_levelSelectionPanel.uIPanel.IsFullyVisible) {
				LevelSelectionBackClicked ();
			} else if (_profileMenuPanel.uIPanel.IsFullyVisible) {
				ProfileBackClicked ();
			} else if (_shopMenuPanel.uIPanel.IsFullyVisible) {
				ShopBackClicked();
			}
		}
	}

	public void CubeCampaignClicked() {
		_mainMenuPanel.Hide();
		_levelSelectionPanel.Show();
		SoundMgr.Instance ().PlayTextPopup (1);
	}

	public void CubeSurvivalClicked() {
		// Must have completed at least 10 campaign levelss
		int levelsUnlocked = LevelManager.Instance ().LEVELS_UNLOCKED;
		// Below 11, a lock dialog opens instead, offering a jump to campaign selection; its back
		// button gets an empty action.
		if (levelsUnlocked < 11) {
			GenericDialog gen = DialogMgr.Instance ().CreateGeneric ();
			gen.Title ("locked");
			gen.Message ("You need to unlock <b>10 levels</b> in a <b>Campaign Mode</b> in order to play Survival Matches");
			gen.LeftButton ("campaign", CubeCampaignClicked);
			gen.RightButton ("back", delegate() {});
			gen.Show ();
			return;
		}

		// Input on both canvases stays off while the game runs; GameEnded turns it back on.
		menuCanvas.GetComponent<GraphicRaycaster> ().enabled = false;
		dialogsCanvas.GetComponent<GraphicRaycaster> ().enabled = false;
		loadingPanel.InitializeAndShow (delegate {	
			_mainMenuPanel.Hide();
			_gameUIPanel.Show ();
			_GAME_MGR.PrepareSurvival();
		}, delegate {
			_GAME_MGR.Begin();
		}, 1, .5f);
		SoundMgr.Instance ().PlayTextPopup (1);
	}

	public void CubeProfileClicked() {
		_mainMenuPanel.Hide();
		_profileMenuPanel.Show();
	}

	public void TutorialClicked() {
		// Unlike the campaign and survival starts, this leaves canvas raycasting enabled and also
		// hides the settings dialog.
		loadingPanel.InitializeAndShow (delegate {
			settingsDialog.Hide ();
			_mainMenuPanel.Hide();
			_gameUIPanel.Show ();
			_GAME_MGR.PrepareTutorial();
		}, delegate {
			_GAME_MGR.Begin();
		}, 1, .5f);
	}

	public void ProfileBackClicked() {
		_profileMenuPanel.Hide();
		_mainMenuPanel.Show ();

		// Check if should show the invite dialog
		if (FacebookMgr.Instance().InvitePopupReady) {
			// The flag is cleared before showing, so one readiness yields one invite dialog.
			FacebookMgr.Instance ().InvitePopupReady = false;
			fBInviteDialog.Show ();
		}
	}

	public void ProfileShopClicked() {
		_profileMenuPanel.Hide();
		_shopMenuPanel.Show();
	}

	public void ShopBackClicked() {
		// Leaving the shop returns to the profile, not the main menu.
		_profileMenuPanel.Show ();
		_shopMenuPanel.Hide();
	}

	public void LevelClicked(Level level) {
		menuCanvas.GetComponent<GraphicRaycaster> ().enabled = false;
		dialogsCanvas.GetComponent<GraphicRaycaster> ().enabled = false;
		loadingPanel.InitializeAndShow (delegate {	
			_levelSelectionPanel.Hide();
			_gameUIPanel.Show ();
			_GAME_MGR.PrepareCampaign (level);
		}, delegate {
			_GAME_MGR.Begin();
		}, 1, .5f);
	}

	public void LevelSelectionBackClicked() {
		_levelSelectionPanel.Hide ();
		_mainMenuPanel.Show ();
	}

	public void TutorialComplete() {
		// A first-run tutorial goes straight to the main menu's first-time view; a replay returns
		// through the loading panel to the normal menu.
		if (EntryScript.TUTORIAL_ACTIVE) {
			EntryScript.TUTORIAL_ACTIVE = false;
			_gameUIPanel.Hide ();
			_mainMenuPanel.ShowFirstTime ();
		} else {
			loadingPanel.InitializeAndShow (delegate {
				_gameUIPanel.Hide ();
				_mainMenuPanel.Show ();
			},
			delegate {});
		}
	}

	public void TestSettingsClicked() {
		testSettingsPanel.Show (null, true, 1);
	}

	public void GameEnded(GameData gameData) {
		menuCanvas.GetComponent<GraphicRaycaster> ().enabled = true;
		dialogsCanvas.GetComponent<GraphicRaycaster> ().enabled = true;
		_gameUIPanel.Hide ();
		LevelCompletedDialog dialog = DialogMgr.Instance ().levelCompletedDialog;
		switch (gameData.gameMode) {
		case GameMode.CAMPAIGN:
			// Restart stays null after a win, so it is only offered for a failed campaign level.
			UnityAction restartLevel = null;
			if (gameData.completed) {
				// Scroll up level selection as the level was completed
				_levelSelectionPanel.levelSelection.MoveUp ();
			} else {
				restartLevel = delegate {
					dialog.Hide ();
					// Restarting reuses LevelClicked, which disables the canvases again and
					// prepares the same level.
					LevelClicked (gameData.level);
				};
			}
			dialog.InitializeAndShow (gameData, CONTINUE_STRING, delegate {
					loadingPanel.InitializeAndShow (delegate {
						dialog.Hide ();
						_levelSelectionPanel.Show ();
					}, delegate {});
				}, restartLevel);
			break;
		default:
			// Every non-campaign mode restarts through CubeSurvivalClicked, so the unlock check
			// runs again.
			UnityAction restart = delegate {
				dialog.Hide ();
				CubeSurvivalClicked();
			};
			dialog.InitializeAndShow (gameData, CONTINUE_STRING, delegate {
					loadingPanel.InitializeAndShow (delegate {
						dialog.Hide ();
						_mainMenuPanel.Show ();
					}, delegate {});
				}, restart);
			break;
		}

		// Save challenge progress
		ObjectiveMgr.Instance().SaveChallengeProgress ();

		// Objective completed?
		if (ObjectiveMgr.Instance ().CheckChallengeCompletion ()) {
			ObjectiveMgr.Instance ().objectiveCompleteDialog.ScheduleDailyChallengeCompleted ();
		}
	}

	public void DoublePointsClicked() {
		if (PlayerData.Instance ().IsPremium) {
			OnAdRewarded ();
		} else {
			AdmobManager.Instance ().ShowVideo ();
		}
			
		// Grant the reward directly when testing in windows standalone
		if (PlatformUtils.isWindows ()) {
			OnAdRewarded ();
		}
	} 

	void OnAdRewarded() {
		LevelCompletedDialog dialog = DialogMgr.Instance ().levelCompletedDialog;
		GameData gameData = dialog.GameData;
		// The button is switched off even when no credit follows below.
		dialog.ToggleDoublePointsButton (false);
		if (gameData != null) {
			// The reward counts only while the dialog is up: achievedScore is added to the
			// player's scores and the same amount is scheduled as a crystal reward notice. A
			// reward arriving after the dialog closes grants nothing.
			if (dialog.Showing) {
				// Credit and show claim reward notification
				PlayerData.Instance ().AddScores ((ulong)gameData.achievedScore);
				ObjectiveMgr.Instance ().objectiveCompleteDialog.ScheduleRewardCrystals ((long)gameData.achievedScore);
			}
		}
	}
}
