/*
 * Shows the state of a chest earned through level progress. Availability is stored in PlayerPrefs,
 * and UpdateUI switches the button between an animated open prompt with glow and a still text
 * naming the next multiple-of-ten level. OnReward clears the flag, plays the victory sound and
 * refreshes the button.
 */
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using DG.Tweening;

public class LevelsModule : MonoBehaviour
{
    private const string LEVELS_CHEST_AVAILABLE = "LEVELS_CHEST_AVAILABLE";

    public ModulesPanel modulesPanel;

    public TextMeshProUGUI buttonText;
    public GameObject button;
    public GameObject glowGameobject;

    public bool Available
    {
        set => PlayerPrefs.SetInt(LEVELS_CHEST_AVAILABLE, value ? 1 : 0);
        // A missing key reads as 0, so the chest starts unavailable.
        get => PlayerPrefs.GetInt(LEVELS_CHEST_AVAILABLE, 0) == 1;
    }

    private void Start()
    {
        UpdateUI();
    }


    public void OnReward()
    {
        Available = false;
        SoundMgr.Instance().PlayVictory();

        UpdateUI();
    }


    public void UpdateUI()
    {
        if (Available)
        {
            buttonText.text = "open";

            WatchAdButton watchAdButton = button.GetComponent<WatchAdButton>();
            watchAdButton.RestartAnimation();

            glowGameobject.SetActive(true);
        }
        else
        {
            buttonText.text = "complete level " + GetNextLevel();

            WatchAdButton watchAdButton = button.GetComponent<WatchAdButton>();
            watchAdButton.StopAnimation();

            glowGameobject.SetActive(false);
        }
    }

    private int GetNextLevel()
    {
        // Takes LEVELS_UNLOCKED − 1 and rounds its successor up to a multiple of ten. Example: 14
        // unlocked gives 13, ceil(14/10) = 2, so 20; 10 unlocked gives 9, ceil(1.0) = 1, so 10.
        var currLevel = LevelManager.Instance().LEVELS_UNLOCKED - 1;

        var nextLevel = (int)Mathf.Ceil((currLevel + 1) / 10f) * 10;

        return nextLevel;
    }


    private static LevelsModule instance;
    public static LevelsModule Instance()
    {
        // Finds the component in the scene on first use and caches it; if none is found it logs
        // and returns null.
        if (!instance)
        {
            instance = FindObjectOfType(typeof(LevelsModule)) as LevelsModule;
            if (!instance)
                Debug.Log("There need to be at least one active LevelsModule on the scene");
        }
        return instance;
    }
}
