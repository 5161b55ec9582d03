/*
 * Keeps a star count in PlayerPrefs that moves toward a goal of 20, plays an animation of up to
 * three star images flying into a slider, and switches the panel between a progress view and a
 * claim view. ShowAndAddStars hands off to AddStars, which builds a DOTween sequence where each
 * star scales in and then flies to the slider; on arrival AddStar adds one to the stored count and
 * refreshes the UI. UpdateUI works out availability from the count through SetAvailable, and
 * OnReward spends 20 stars while the module is available. Awake must run before any animation,
 * since AddStars relies on the star start positions it records.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StarsModule : MonoBehaviour {

    public ModulesPanel modulesPanel;
    public ThemeLibrary themeLibrary;
    public Image[] starsSprites;
    public Slider starSlider;
    public TextMeshProUGUI starCountText;
    public ParticleSystem starHitPS;

    public GameObject wrapper, claimText, powerChestText, countText;

    /// <summary>
    /// Static, so it is shared by every instance; AddStars reads it to pick the theme whose
    /// starColor tints the flying stars.
    /// </summary>
    public static EnemyType LAST_COMPLETED_TYPE = EnemyType.BLUE;

    /// <summary>
    /// Stored in PlayerPrefs under its own key and defaults to 0; nothing in this class reads or
    /// writes it.
    /// </summary>
    public static int STARS_LEFT_TO_GIVE {
        get {
            return PlayerPrefs.GetInt("STARS_MODULE_STARS_LEFT", 0);
        }
        set {
            PlayerPrefs.SetInt("STARS_MODULE_STARS_LEFT", value);
        }
    }

    /// <summary>
    /// Holds the value last passed to SetAvailable, which UpdateUI and OnReward drive.
    /// </summary>
    private bool available = false;

    public bool Available {
        get {
            return available;
        }
    }

    private readonly string STARS_MODULE_STARS_COUNT = "STARS_MODULE_STARS_COUNT";
    /// <summary>
    /// Each get and set goes straight to PlayerPrefs, so "StarCount = StarCount + 1" is one read
    /// followed by one write.
    /// </summary>
    private int StarCount {
        get {
            return PlayerPrefs.GetInt(STARS_MODULE_STARS_COUNT, 0);
        }
        set {
            PlayerPrefs.SetInt(STARS_MODULE_STARS_COUNT, value);
        }
    }

    /// <summary>
    /// Holds three entries to match the at most three stars that AddStars uses after clamping.
    /// </summary>
    Vector3[] starsDefaultPositions = new Vector3[3];
    public Button button;

    Vector3 buttonShownPos;
    Vector3 buttonHiddenPos;

    /// <summary>
    /// Records each star's world position before hiding it and zeroing its scale, so a star can
    /// grow from nothing and be put back after its flight.
    /// </summary>
    private void Awake() {
        for (int i = 0; i < starsSprites.Length; i++) {
            starsDefaultPositions[i] = starsSprites[i].transform.position;
            starsSprites[i].gameObject.SetActive(false);
            starsSprites[i].transform.localScale = Vector3.zero;
        }

        buttonShownPos = button.transform.position;
        // Keeps the x and z of the shown position and replaces only y.
        buttonHiddenPos = new Vector3(buttonShownPos.x, TransformUtils.PercentToY(115f), buttonShownPos.z);
    }

    public void Start() {
        UpdateUI();
    }

    /// <summary>
    /// Anything at or above 20 counts as claimable. For example, 23 makes the module available,
    /// sets the slider to 23 and shows "23/20".
    /// </summary>
    public void UpdateUI() {
        int starCount = StarCount;

        if (starCount >= 20) {
            SetAvailable(true);
        }
        else {
            SetAvailable(false);
        }

        starSlider.value = starCount;
        starCountText.text = starCount + "/20";
    }

    /// <summary>
    /// Runs once for each star when its flight to the slider ends.
    /// </summary>
    private void AddStar() {
        starHitPS.Play();
        StarCount = StarCount + 1;
        UpdateUI();

        SoundMgr.Instance().PlayCollectCoin();
    }

    public GameObject glowGameobject;

    /// <summary>
    /// The two branches set the same four objects and the glow to opposite states. This needs a
    /// WatchAdButton component on the button.
    /// </summary>
    private void SetAvailable(bool available) {
        this.available = available;

        if (available == true) {
            claimText.SetActive(true);
            wrapper.SetActive(false);
            powerChestText.SetActive(false);
            countText.SetActive(false);
            glowGameobject.SetActive(true);
            var buttonComponent = button.GetComponent<WatchAdButton>();
            buttonComponent.RestartAnimation();
        }
        else {
            claimText.SetActive(false);
            wrapper.SetActive(true);
            powerChestText.SetActive(true);
            countText.SetActive(true);
            glowGameobject.SetActive(false);
            var buttonComponent = button.GetComponent<WatchAdButton>();
            buttonComponent.StopAnimation();
        }
    }

    Sequence addSequence;
    Sequence showSequence;
    Sequence rewardSequence;

    /// <summary>
    /// Reports true while any of the three stored sequences exists and is still playing.
    /// </summary>
    public bool IsPlaying() {
        return (addSequence != null && addSequence.IsPlaying())
            || (showSequence != null && showSequence.IsPlaying())
            || (rewardSequence != null && rewardSequence.IsPlaying());
    }

    private void AddStars(int count, UnityAction onComplete) {
        // The count is forced into the range 1 to 3, so 0 becomes 1 and 5 becomes 3.
        count = Mathf.Clamp(count, 1, 3);

        // A sequence still running from an earlier call is killed before the new one is built.
        if (addSequence != null) {
            addSequence.Kill();
        }
        addSequence = DOTween.Sequence();

        ThemeVariant theme = themeLibrary.FindByEnemyType(LAST_COMPLETED_TYPE);

        for (int i = 0; i < count; i++) {
            Image star = starsSprites[i];
            star.color = theme.starColor;
            Vector3 defaultPos = starsDefaultPositions[i];
            star.gameObject.SetActive(true);
            // This runs while the sequence is being built, so every swoosh plays at the moment of
            // the call and not when its star appears.
            SoundMgr.Instance().PlayEpicSwoosh();
            

            // Star i starts at i*0.2 s and reaches full scale 0.7 s later. Its shrink and its move
            // are separate tweens, each delayed 0.8 s and lasting 0.5 s, so star i arrives at
            // about i*0.2 + 2.0 s, and the third star lands near 2.4 s.
            addSequence.Insert(
                i * 0.2f,
                star.transform.DOScale(1f, 0.7f).OnComplete(() => {
                    star.transform.DOScale(0.3f, 0.5f).SetDelay(0.8f);
                    star.transform.DOMove(starSlider.transform.position, 0.5f)
                    .OnComplete(() => {
                        AddStar();
                        // The star is reset to its recorded position, zero scale and inactive, so
                        // the next call starts from the same state.
                        star.transform.position = defaultPos;
                        star.transform.localScale = Vector3.zero;
                        star.gameObject.SetActive(false);
                    }).SetEase(Ease.InBack).SetDelay(0.8f);
                })
            );
        }

        // The wait leaves about half a second after the last landing: one star lands at 2.0 s and
        // the callback fires at 2.5 s, two stars land by 2.2 s with 2.8 s, and three land by 2.4 s
        // with 3.1 s.
        float waitTime = 1f;

        if (count == 1) {
            waitTime = 2.5f;
        }
        else if (count == 2) {
            waitTime = 2.8f;
        }
        else {
            waitTime = 3.1f; // 3 stars expected
        }

        addSequence.InsertCallback(waitTime, () => {
            onComplete();
        });
    }

    public void OnReward() {
        if (available) {
            // The leftover is clamped to between 0 and 19. For example, 23 gives 3, and 45 would
            // give 25, which is clamped to 19.
            int starCount = Mathf.Clamp(StarCount - 20, 0, 19);
            StarCount = starCount;
            UpdateUI();

            // UpdateUI has already turned availability off because the count is now below 20; this
            // call sets the same state again.
            SetAvailable(false);

            SoundMgr.Instance().PlayVictory();


            starHitPS.Play();
        }
    }

    /// <summary>
    /// The public entry point for the star animation; onComplete is called with no arguments after
    /// the wait described in AddStars.
    /// </summary>
    public void ShowAndAddStars(int count, UnityAction onComplete) {
        AddStars(count, onComplete);
    }

}
