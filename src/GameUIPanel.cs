/*
 * Switches the in-game HUD on and off and keeps the background effects in step with it. Show and
 * Hide open or close the panel and widen or narrow the random drift of the dot particles; Show
 * also turns on the banner ad and hides the modules panel. The top bar is tinted by enemy type.
 * When that type is RANDOM, Update drifts the tint toward a new random unlocked type every ten
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using static GlobalAssets;
using static GameData;

public class GameUIPanel : MonoBehaviour
{
    public UIPanel uIPanel;

    public PowerBar powerBar;

    public ParticleSystem linesPS, dotsPS;

    public GameObject botPanel, topPanel, flaresProgressPanel;

    public ParticleSystem bossWinPS;

    public Image topPanelImage1, topPanelImage2;

    public ThemeLibrary themeLibrary;

    public GameObject blocksCount, blastsCount, wavePanel, killedCountPanel, scorePanel;

    /// <summary>
    /// Set only through SetTopColor; the value RANDOM turns on the colour cycling in Update.
    /// </summary>
    EnemyType topPanelType;
    ThemeVariant topPanelVariant;
    float nextTopPanelChange;

    public void Start()
    {
        bossWinPS.SetPercentXY(50, 105);
    }

    public void Show()
    {
        uIPanel.Show(null, true);
        linesPS.Stop();
        var velocity = dotsPS.velocityOverLifetime;
        var xVelocity = velocity.x;
        // During play the dot velocity spans -1 to 1 on both axes; Hide narrows it to ±0.1
        // horizontally and ±0.2 vertically. xVelocity is a struct copy, so it must be assigned
        // back to take effect.
        xVelocity.constantMin = 1;
        xVelocity.constantMax = -1;
        velocity.x = xVelocity;
        var yVelocity = velocity.y;
        yVelocity.constantMin = 1;
        yVelocity.constantMax = -1;
        velocity.y = yVelocity;
        AdmobManager.Instance().ToggleBanner(true);
        ModulesPanel.Instance().HidePanel(0.5f);
    }

    public void Hide()
    {
        linesPS.Play();
        uIPanel.Hide(null, true);
        powerBar.Hide();
        var velocity = dotsPS.velocityOverLifetime;
        var xVelocity = velocity.x;
        xVelocity.constantMin = 0.1f;
        xVelocity.constantMax = -0.1f;
        velocity.x = xVelocity;
        var yVelocity = velocity.y;
        yVelocity.constantMin = 0.2f;
        yVelocity.constantMax = -0.2f;
        velocity.y = yVelocity;
    }

    public void ToggleBotPanel(bool toggle)
    {
        blocksCount.SetActive(toggle);
        blastsCount.SetActive(toggle);
        botPanel.gameObject.SetActive(toggle);
        flaresProgressPanel.SetActive(toggle);
    }

    public void ToggleTopPanel(bool toggle)
    {
        wavePanel.SetActive(toggle);
        killedCountPanel.SetActive(toggle);
        scorePanel.SetActive(toggle);
        topPanel.gameObject.SetActive(toggle);
    }

    public void SetTopColor(EnemyType type)
    {
        topPanelType = type;
        topPanelImage1.color = themeLibrary.FindByEnemyType(type).bodyColor;
        topPanelImage2.color = themeLibrary.FindByEnemyType(type).bodyColor;
    }

    private void Update()
    {
        // Time is in milliseconds. nextTopPanelChange starts at 0, so the first RANDOM frame picks
        // a colour at once and then again every 10000 ms.
        var time = Time.time * 1000;
        if (topPanelType == EnemyType.RANDOM && time > nextTopPanelChange)
        {
            nextTopPanelChange = time + 10000;
            topPanelVariant = themeLibrary.FindByEnemyType(Enemy.GetRandomUnlockedType());
        }
        if (topPanelVariant != null && topPanelType == EnemyType.RANDOM)
        {
            // Lerping by deltaTime*4 each frame leaves about 2% of the colour gap after one
            // second, which gives a smooth blend.
            topPanelImage1.color = Color.Lerp(topPanelImage1.color, topPanelVariant.bodyColor, Time.deltaTime * 4);
            topPanelImage2.color = Color.Lerp(topPanelImage2.color, topPanelVariant.bodyColor, Time.deltaTime * 4);
        }
    }
}
