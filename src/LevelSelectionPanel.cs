/*
 * Wraps the level selection screen. Show opens the UI panel, locks player movement, shows
 * LevelSelection, the banner and the modules panel, and the first opening also shows a tap
 * tooltip. LevelSelection reports its current index through SetCurrentIndex every frame, and
 * Update eases a scroll marker toward the matching height.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelSelectionPanel : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key; a missing key reads as 1, so FirstTimeOpened stays true until Show clears
    /// it.
    /// </summary>
    private const string MENU_FIRST_TIME_OPENED = "LSELECT_MENU_FIRST_TIME_OPENED";

    public UIPanel uIPanel;
    public LevelSelection levelSelection;
    public PlayerController player;
    public Image scrollIndicator;
    public Image scrollIndicatorMoving;
    private float scrollIndicatorTargetY;
    public TextMeshProUGUI scrollIndexText;
    public TooltipPanel tapLevelTooltip;
    private bool FirstTimeOpened
    {
        set => PlayerPrefs.SetInt(MENU_FIRST_TIME_OPENED, value ? 1 : 0);
        get => PlayerPrefs.GetInt(MENU_FIRST_TIME_OPENED, 1) == 1;
    }

    private void Awake()
    {
        this.scrollIndicatorTargetY = this.scrollIndicatorMoving.transform.position.y;
    }

    private void Start()
    {
        TransformUtils.SetPercentWidth(scrollIndicator.GetComponent<RectTransform>(), 0.3f);
    }

    public void Show()
    {
        // Pending stars are handed out only after the panel's show animation completes.
        uIPanel.Show(()=>
        {
            this.CheckStars();
        }, true, 1f);

        player.MovementLocked = true;
        player.ScaleToLevelSelection();
        levelSelection.Show();

        AdmobManager.Instance().ToggleBanner(true);
        ModulesPanel.Instance().ShowPanel(0.5f);

        if (FirstTimeOpened)
        {
            FirstTimeOpened = false;
            tapLevelTooltip.Show();
        }
    }

    private void CheckStars()
    {
        // Queued stars are passed to the stars module, and the counter is then zeroed so they are
        // not given again.
        int pendingStars = StarsModule.STARS_LEFT_TO_GIVE;
        if (pendingStars > 0)
        {
            ModulesPanel.Instance().StarsModuleAddStars(pendingStars);
            StarsModule.STARS_LEFT_TO_GIVE = 0;
        }
    }

    public void Hide()
    {
        uIPanel.Hide(null, true);
        player.ScaleToLevelSelection();
        levelSelection.Hide();

        tapLevelTooltip.Hide();
    }

    public void SetCurrentIndex(int current, int min, int max)
    {
        // Maps current from min..max onto 23%..75% of screen height; only the target is set here,
        // and Update moves the marker.
        scrollIndicatorTargetY = TransformUtils.PercentToY(MathUtils.Map(current, min, max, 23f, 75f));
        this.scrollIndexText.text = current.ToString();
    } 

    private void Update()
    {
        // Eases only y, at rate 10 per second, keeping x and z.
        scrollIndicatorMoving.transform.position = Vector3.Lerp(scrollIndicatorMoving.transform.position, 
                                                    new Vector3( scrollIndicatorMoving.transform.position.x, this.scrollIndicatorTargetY,  scrollIndicatorMoving.transform.position.z),
                                                    Time.deltaTime * 10);
    }
}
