/*
 * Runs the profile shop screen, showing the player's score, the price and affordability of the
 * previewed body and trail outfits, speed and flare upgrades, and per-color powers, all read from
 * PlayerData. Each button handler asks PlayerData to buy, or asks the player to cycle outfits. It
 * then reloads only the affected section, or on failure plays a sound and pulses the score text.
 * Show locks player movement and moves the player to the hook, and on the first opening it steps
 * through the info panels: skins, then speed and flares, then colors. Hide switches any previewed
 * outfit the player doesn't own back to STANDARD, and Update cycles the preview colors every 3
 * seconds.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProfileMenuPanel : MonoBehaviour {

	public ThemeLibrary themeLibrary;

	public UIPanel uIPanel;
	public PlayerController player;

	public RectTransform playerSkinPanel;
	public RectTransform speedAndFlaresPanel;
	public RectTransform colorsPanel;

	public UIPanel skinsInfo;
	public UIPanel speedAndFlaresInfo;
	public UIPanel colorsinfo;

	public GameObject speedPanel;
	public GameObject flaresPanel;

	public RectTransform playerHook;
	/// <summary>
	/// World position of playerHook, read once in Awake; Show moves the player there.
	/// </summary>
	private Vector3 playerHookPosition;

	public TextMeshProUGUI scoresText;

	public TextMeshProUGUI bodyOutfitPrice;
	public TextMeshProUGUI trailsOutfitPrice;

	public GameObject buyBodyOutfitButton;
	public GameObject buyTrailsOutfitButton;

	public Image buyBodyOutfitButtonImage;
	public Image buyTrailsOutfitButtonImage;

	public Color availableColor;
	public Color unavailableColor;

	public TextMeshProUGUI playerFlaresAmount;
	public TextMeshProUGUI playerFlaresCost;

	public TextMeshProUGUI playerSpeedAmount;
	public TextMeshProUGUI playerSpeedCost;

	public BoostColorPowerIcon[] colorPowerIcons;

	public GameObject infoButton;

	private float nextSkinsColorsChange;
	private int currentSkinsColorsType = 0;

	/// <summary>
	/// Stored in PlayerPrefs with a default of 1, so it reads true until Show clears it on the
	/// first opening.
	/// </summary>
	private bool FirstTimeOpened {
		get {
			return PlayerPrefs.GetInt ("PROFILE_MENU_FIRST_TIME_OPENED", 1) == 1;
		}
		set {
			PlayerPrefs.SetInt ("PROFILE_MENU_FIRST_TIME_OPENED", (value) ? 1 : 0);
		}
	}

	private void Awake() {
		playerHookPosition = playerHook.transform.position;
	}
		
	private void ReloadAllUIs() {
		ReloadSkinsUI ();
		ReloadColorsUI ();
		ReloadSpeedAndFlaresUI ();
	}

	private void ReloadSkinsUI() {
		// Each section reload refreshes the score text first.
		ReloadScoresUI ();

		PlayerBodyOutfitType currentBodyType = player.CurrentBodyOutfitType;
		PlayerTrailsOutfitType currentTrailsType = player.CurrentTrailsOutfitType;

		// The buy button appears only for an outfit not yet owned, tinted availableColor if
		// PlayerData says it can be bought and unavailableColor otherwise.
		bool hasBodyTheme = PlayerData.Instance ().HasBodyOutfit (currentBodyType);

		if (hasBodyTheme) {
			buyBodyOutfitButton.gameObject.SetActive (false);
		} else {
			buyBodyOutfitButton.gameObject.SetActive (true);

			bodyOutfitPrice.text = PlayerData.Instance ().GetBodyOutfitPrice (currentBodyType).ToString();

			if(PlayerData.Instance().CanBuyBodyOutfit(currentBodyType)) {
				buyBodyOutfitButtonImage.color = availableColor;
			} else {
				buyBodyOutfitButtonImage.color = unavailableColor;
			}
		}

		bool hasTrailsTheme = PlayerData.Instance ().HasTrailsOutfit (currentTrailsType);
		if (hasTrailsTheme) {
			buyTrailsOutfitButton.gameObject.SetActive (false);
		} else {
			buyTrailsOutfitButton.gameObject.SetActive (true);

			trailsOutfitPrice.text = PlayerData.Instance ().GetTrailsOutfitPrice (currentTrailsType).ToString();

			if(PlayerData.Instance().CanBuyTrailsOutfit(currentTrailsType)) {
				buyTrailsOutfitButtonImage.color = availableColor;
			} else {
				buyTrailsOutfitButtonImage.color = unavailableColor;
			}
		}
	}

	private void ReloadSpeedAndFlaresUI() {
		ReloadScoresUI ();

		playerSpeedCost.text = PlayerData.Instance ().GetPlayerFollowSpeedPrice ().ToString ();
		playerSpeedAmount.text = PlayerData.Instance ().GetPlayerFollowSpeed ().ToString ();

		playerFlaresCost.text = PlayerData.Instance ().GetPlayerFlaresPrice ().ToString ();
		playerFlaresAmount.text = PlayerData.Instance ().GetPlayerFlares ().ToString ();
	}

	private void ReloadColorsUI() {
		ReloadScoresUI ();

		for(int i = 0; i < colorPowerIcons.Length; i++) {
			BoostColorPowerIcon icon = colorPowerIcons[i];

			float currentPower = PlayerData.Instance ().GetScoreColorPower (icon.type);
			float price = PlayerData.Instance ().GetScoreColorPowerPrice (icon.type);
			// The float price is cast to ulong for the icon.
			icon.UpdateUI (currentPower, (ulong)price);
		}
	}

	public void ReloadScoresUI() {
		scoresText.text = PlayerData.Instance ().GetAvailableScore ().ToString();
	}

	public void NextBodyOutfitClicked() {
		// Next handlers pass false and Previous handlers pass true to the player's cycling
		// methods.
		player.NextBodyOutfit (false);
		ReloadSkinsUI ();
	}

	public void PreviousBodyOutfitClicked() {
		player.NextBodyOutfit (true);
		ReloadSkinsUI ();
	}

	public void NextTrailsOutfitClicked() {
		player.NextTrailsOutfit (false);
		ReloadSkinsUI ();
	}

	public void PreviousTrailsOutfitClicked() {
		player.NextTrailsOutfit (true);
		ReloadSkinsUI ();
	}

	public void BuyBodyOutfitClicked() {
		// The purchase targets whichever outfit is currently previewed on the player.
		bool result = PlayerData.Instance ().BuyBodyOutfit (player.CurrentBodyOutfitType);

		if (result) {
			ReloadSkinsUI ();

			//Automatically activate when buying
			player.ActivateBodyOutfit(player.CurrentBodyOutfitType);

		} else {
			PurchaseFailed ();
		}
	}

	public void BuyTrailsOutfitClicked() {
		bool result = PlayerData.Instance ().BuyTrailsOutfit (player.CurrentTrailsOutfitType);

		if (result) {
			ReloadSkinsUI ();

			//Automatically activate when buying
			player.ActivateTrailsOutfit(player.CurrentTrailsOutfitType);

		} else {
			PurchaseFailed ();
		}
	}

	public void BuyPlayerSpeedClicked() {
		bool result = PlayerData.Instance ().BuyPlayerFollowSpeed ();

		if (result) {
			ReloadSpeedAndFlaresUI ();
		} else {
			PurchaseFailed ();
		}
	}

	public void BuyPlayerFlaresClicked() {
		bool result = PlayerData.Instance ().BuyPlayerFlares ();

		if (result) {
			ReloadSpeedAndFlaresUI ();
		} else {
			PurchaseFailed ();
		}
	}

	public void BuyColorPowerClicked(int type) {
		// Buttons pass the color as an int, which is cast directly to EnemyType.
		EnemyType selectedType = (EnemyType)type;

		bool result = PlayerData.Instance ().BuyScoreColorPower (selectedType);

		if (result) {
			ReloadColorsUI ();
		} else {
			PurchaseFailed ();
		}
	}

	private void PurchaseFailed() {
		SoundMgr.Instance ().PlayTextPopup (0.7f);
		// Pulses the score text to 1.2 and back over 0.4 s; DOKill stops a pulse still running so
		// a repeated failure restarts it.
		scoresText.gameObject.transform.DOKill ();
		scoresText.gameObject.transform.DOScale (1.2f, 0.2f).OnComplete (()=>{
			scoresText.gameObject.transform.DOScale(1f, 0.2f);
		});
	}

	/// <summary>
	/// Starts the info walkthrough with only the skins section and its info shown; each info click
	/// handler below moves on to the next section.
	/// </summary>
	public void StartInfoAnimation () {
		playerSkinPanel.gameObject.SetActive (true);
		speedAndFlaresPanel.gameObject.SetActive (false);
		colorsPanel.gameObject.SetActive (false);

		skinsInfo.Show ();
		speedAndFlaresInfo.Hide ();
		colorsinfo.Hide ();
	}

	public void SkinsInfoClicked () {
		playerSkinPanel.gameObject.SetActive (false);
		speedAndFlaresPanel.gameObject.SetActive (true);
		colorsPanel.gameObject.SetActive (false);

		skinsInfo.Hide ();
		speedAndFlaresInfo.Show ();
		colorsinfo.Hide ();

		SoundMgr.Instance ().PlayMenuClick ();
	}

	public void SpeedAndFlaresInfoClicked () {
		playerSkinPanel.gameObject.SetActive (false);
		speedAndFlaresPanel.gameObject.SetActive (false);
		colorsPanel.gameObject.SetActive (true);

		skinsInfo.Hide ();
		speedAndFlaresInfo.Hide ();
		colorsinfo.Show ();

		SoundMgr.Instance ().PlayMenuClick ();
	}

	/// <summary>
	/// Ends the walkthrough: the skins and speed-and-flares sections come back and all three info
	/// panels are hidden.
	/// </summary>
	public void ColorsInfoClicked () {
		playerSkinPanel.gameObject.SetActive (true);
		speedAndFlaresPanel.gameObject.SetActive (true);
		colorsinfo.gameObject.SetActive (true);

		skinsInfo.Hide ();
		speedAndFlaresInfo.Hide ();
		colorsinfo.Hide ();

		SoundMgr.Instance ().PlayMenuClick ();
	}

	public void Show() {
		// Switches the ad banner off while the profile screen opens.
		AdmobManager.Instance ().ToggleBanner (false);

		speedPanel.transform.DOKill ();
		speedPanel.transform.DOScale (1f, 1f);

		flaresPanel.transform.DOKill ();
		flaresPanel.transform.DOScale (1f, 1f);

		ReloadAllUIs ();

		uIPanel.Show ();
		SoundMgr.Instance ().PlayTextPopup ();

		// The player is locked in place and moved to the hook to act as the outfit preview.
		player.MovementLocked = true;
		player.ScaleToProfilePage ();
		player.transform.DOMove (playerHookPosition, 1f);


		ModulesPanel.Instance ().HidePanel (0.5f);

		// The walkthrough runs only on the very first opening.
		if (FirstTimeOpened) {
			FirstTimeOpened = false;

			StartInfoAnimation ();
		}
	}

	public void Hide() {
		speedPanel.transform.DOKill ();
		speedPanel.transform.DOScale (0f, 1f);

		flaresPanel.transform.DOKill ();
		flaresPanel.transform.DOScale (0f, 1f);

		uIPanel.Hide ();
		SoundMgr.Instance ().PlayTextPopup ();

		// Leaving with a previewed outfit that isn't owned switches back to STANDARD, so browsing
		// doesn't keep an unbought body or trail equipped.
		if(!PlayerData.Instance().HasBodyOutfit(player.CurrentBodyOutfitType)) {
			player.ActivateBodyOutfit (PlayerBodyOutfitType.STANDARD);
		}

		if(!PlayerData.Instance().HasTrailsOutfit(player.CurrentTrailsOutfitType)) {
			player.ActivateTrailsOutfit (PlayerTrailsOutfitType.STANDARD);
		}
	}

	private void Update() {
		float currentTime = Time.time * 1000;
		if (currentTime > nextSkinsColorsChange) {
			nextSkinsColorsChange = currentTime + 3000f;

			// The index wraps at the number of enum names and is cast straight to EnemyType; with
			// five names it runs 1, 2, 3, 4, 0, 1.
			int totalTypes = System.Enum.GetNames (typeof(EnemyType)).Length;
			currentSkinsColorsType = MathUtils.Mod((currentSkinsColorsType + 1), totalTypes);

			player.SetBodyColors (themeLibrary.FindByEnemyType((EnemyType)currentSkinsColorsType));
			player.SetTrailsColors (new ThemeVariant[] { themeLibrary.FindByEnemyType((EnemyType)currentSkinsColorsType) });
		}
	}

}
