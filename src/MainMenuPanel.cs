/*
 * Drives the main menu screen. Show brings up the panel, cube, title animation, side modules and
 * banner at once. ShowFirstTime plays the same pieces as a timed DOTween intro, and a tap in
 * Update can fast-forward it. Hide reverses both paths, stopping the particles and any intro still
 * in progress. The panel's show callback checks for challenge rewards each time the menu appears.
 */
using TMPro;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class MainMenuPanel : MonoBehaviour
{
    public UIPanel uIPanel;
    public MenuCube menuCube;
    
    public LogoLetter[] letters;
    public Image logoImage;

    public ParticleSystem topPS;
    public ParticleSystem botPS;

    public PlayerController player;

    public FreeCrystalsModule freeCrystalsModule;

    public Image[] menuButtons;
    public TooltipPanel tapToBeginTooltip;

    public Controls controls;

    public ParticleSystem skipIntroPS;

    private Sequence sequence;

    void Start()
    {
        // Places the two particle emitters at 103 and -3 on the Y percentage scale, just beyond
        // each end of 0–100.
        topPS.transform.SetPercentY(103);
        botPS.transform.SetPercentY(-3);
    }

    public void Show(UnityAction onShow = null)
    {
        for(int i=0; i<letters.Length; i++)
        {
            letters[i].ToggleAnimation(true);
        }

        topPS.Play();
        botPS.Play();

        uIPanel.Show( () => { ObjectiveMgr.Instance().CheckChallengeAndReward(); } );
        menuCube.Show(0.75f);

        player.ScaleToZero();

        ModulesPanel.Instance().ShowPanel();

        AdmobManager.Instance().ToggleBanner(true);
    }

    /// <summary>
    /// Stored in PlayerPrefs; a missing key reads as 1, so the flag stays true until it is set
    /// false once.
    /// </summary>
    bool FirstTimeOpened
    {
        get
        {
            return PlayerPrefs.GetInt("MAIN_MENU_FIRST_TIME_OPENED", 1) == 1;
        }

        set
        {
            PlayerPrefs.SetInt("MAIN_MENU_FIRST_TIME_OPENED", value ? 1 : 0);
        }
    }
    
    void Awake()
    {
    }

    public void ShowFirstTime()
    {
        for (int i = 0; i < menuButtons.Length; i++)
        {
            menuButtons[i].transform.localScale = Vector3.zero;
        }
        
        skipIntroPS.Play();

        topPS.Play();
        botPS.Play();

        // Killing an earlier intro keeps two timelines from firing callbacks over each other when
        // this is called again.
        if(sequence != null)
        {
            sequence.Kill();
        }

        sequence = DOTween.Sequence();

        // Times are seconds from the start of the sequence: the panel at 0, the title letters at
        // 2, everything else at 5.
        sequence.InsertCallback( 0, () => {
            uIPanel.Show( () => { ObjectiveMgr.Instance().CheckChallengeAndReward(); }, false, 3f );
        });

        sequence.InsertCallback(2, () => {
            for (int i = 0; i < letters.Length; i++)
            {
                letters[i].ToggleAnimation(true);
            }

            skipIntroPS.Stop();
        });

        sequence.InsertCallback(5, () => {
            // The tap-to-begin tooltip appears only on the first intro ever played, because the
            // flag is cleared before it shows.
            if(FirstTimeOpened)
            {
                FirstTimeOpened = false;
                tapToBeginTooltip.Show();
            }

            menuCube.Show(1.5f);

            AdmobManager.Instance().ToggleBanner(!PlayerData.Instance().IsPremium);

            // Buttons grow in a stagger, with button i starting 0.3·i seconds after the 5 s mark,
            // so the third (i = 2) grows from 5.6 to 6.6 s.
            for (int i = 0; i < menuButtons.Length; i++)
            {
                menuButtons[i].transform.DOScale(Vector3.one, 1f).SetDelay(i * 0.3f);
            }

            ModulesPanel.Instance().ShowPanel(1.2f);
        });
    }
    
    public void Hide(UnityAction onHide = null)
    {
        foreach(var letter in letters)
        {
            letter.ToggleAnimation(false);
        }

        topPS.Stop();
        botPS.Stop();

        // An intro still running is stopped, and its buttons are left grown for the next Show.
        if(sequence != null)
        {
            sequence.Kill();
            for (int i = 0; i < menuButtons.Length; i++)
            {
                menuButtons[i].transform.localScale = Vector3.one;
            }
        }

        uIPanel.Hide();
        menuCube.Hide();

        tapToBeginTooltip.Hide();
    }

    public void AchievementsButtonClicked()
    {
        GooglePlayMgr.Instance().ShowAchievements();
    }

    public void LeaderBoardsButtonClicked()
    {
        GooglePlayMgr.Instance().ShowLeaderBoards();
    }

    public void RateButtonClicked()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.lumos");
    }

    private void Update() {
        // A touch while the intro plays jumps it to the end. Complete(true) also fires every
        // inserted callback still pending, so the tooltip, cube and buttons still appear.
        if(controls.TouchDown && sequence != null && sequence.IsPlaying())
        {
            sequence.Complete(true);
        }
    }
}
