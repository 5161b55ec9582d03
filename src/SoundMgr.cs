/*
 * Central audio player: one scene instance, found lazily, plays one-shot effect clips and fades
 * two drain loops in and out. ReloadSettings must run before anything is heard, since it copies
 * the music and sound switches from SettingsMgr and both flags start false; every Play method
 * returns early while sounds are off. ConnectedEntities sets the drain target volumes and Update
 * eases the actual volumes toward them each frame, but only while music is on; WellConnected
 * changes the periodic loop's pitch.
 */
using UnityEngine;

// Manager for playing all different sounds in the game
// Also setting their initial values, both for first time or after reload from local prefs

public class SoundMgr : MonoBehaviour
{
    /// <summary>
    /// Recomputed every Update; picks the faster fade rate when the volume is rising.
    /// </summary>
    private bool increasing = false;

    // singleton
    private static SoundMgr instance;
    /// <summary>
    /// Returns the cached instance or searches the scene; if none exists it logs and returns null.
    /// </summary>
    public static SoundMgr Instance()
    {
        if(!instance)
        {
            instance = FindObjectOfType(typeof(SoundMgr)) as SoundMgr;
            if(!instance)
                Debug.Log("There need to be at least one active SoundMgr on the scene");
        }
        return instance;
    }

    public AudioSource drainBackgroundMusic;
    public AudioSource drainPeriodicSound;
    public AudioSource backgroundMusic;
    
    public AudioSource crystalBreak;
    public AudioSource lowerStarAS;
    public AudioSource normalStarAS;
    public AudioClip levelComplete;
    public AudioClip levelFailed;
    public AudioClip[] stars;
    public AudioClip glassBreak;
    public AudioClip[] comboClips;
    public AudioClip[] popupClips;
    public AudioClip epicSwoosh;
    public AudioClip bossLaugh;
    public AudioClip bossShoot;
    public AudioClip textPopup;
    public AudioClip achievement1;
    public AudioClip achievement2;
    public AudioClip fireworksLaunch;
    public AudioClip fireworksCrack;
    public AudioClip giftPopup;
    public AudioClip menuClick;
    public AudioClip bubble;
    public AudioClip victory;
    public AudioClip collectCoin;
    public AudioClip survivalComplete;
    public AudioSource effectsAS;
    
    public AudioClip crystalBreakClip;
    
    /// <summary>
    /// Volumes the drain loops ease toward in Update; 0 means silent.
    /// </summary>
    private float drainBGMusicTargetVolume = 0.0f;
    private float drainPeriodicTargetVolume = 0.0f;
    
    private bool musicON;
    private bool soundsON;
    
    private int playerConnectedEntities = 0;

    public void ReloadSettings()
    {
        musicON = SettingsMgr.Instance().Music;
        soundsON = SettingsMgr.Instance().Sounds;

        // Playback starts with the drain loops at volume 0 so Update can fade them in once a
        // target is set.
        if (musicON) 
        {
            drainBackgroundMusic.Play();
            drainPeriodicSound.Play();
            backgroundMusic.Play();

            drainPeriodicSound.volume = 0.0f;
            drainBackgroundMusic.volume = 0.0f;
        }
        else 
        {
            drainBackgroundMusic.Stop();
            drainPeriodicSound.Stop();
            backgroundMusic.Stop();

            drainPeriodicSound.volume = 0.0f;
            drainBackgroundMusic.volume = 0.0f;

            // Cleared so the drain loops stay silent after music is turned back on until
            // ConnectedEntities sets new targets.
            drainBGMusicTargetVolume = drainPeriodicTargetVolume = 0.0f;
        }
    }

    public void PlayBubble()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(bubble);
    }

    public void PlayAchievement1()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(achievement1);
    }

    public void PlayAchievement2()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(achievement2);
    }

    public void PlayGiftPopup()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(giftPopup);
    }

    public void PlayTextPopup(float pitch = 1.0f)
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(textPopup);
    }

    public void PlayCrystalBreak(EnemyType type)
    {
        if (!soundsON) { return; }
        // Pitch rises 0.05 per enum value: a type with value 2 gives 1.1 + 0.1 = 1.2. It is set on
        // a dedicated source, so effect clips keep their pitch.
        crystalBreak.pitch = 1.1f + (int)type * 0.05f;

        crystalBreak.PlayOneShot(crystalBreakClip);
    }

    public void PlayFireworksCrack()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(fireworksCrack);
    }

    public void PlayFireworksLaunch()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(fireworksLaunch);
    }

    public void PlayGlassBreak()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(glassBreak);
    }

    public void PlayBossShoot()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(bossShoot);
    }

    public void PlayBossLaugh()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(bossLaugh);
    }

    public void PlayLevelComplete()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(levelComplete);
    }

    public void PlaySurvivalComplete()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(survivalComplete);
    }

    public void PlayLevelFailed()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(levelFailed);
    }

    public void PlayMenuClick(float pitch = 1.0f)
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(menuClick);
    }

    public void PlayEpicSwoosh()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(epicSwoosh);
    }

    public void PlayVictory()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(victory);
    }

    public void PlayCollectCoin()
    {
        if (!soundsON) { return; }
        effectsAS.PlayOneShot(collectCoin);
    }

    public void PlayStar(int number)
    {
        if (!soundsON) { return; }
        // Clamping keeps any number in range: -1 plays the first clip and, with five clips, 9
        // plays the fifth.
        normalStarAS.PlayOneShot(stars[Mathf.Clamp(number, 0, stars.Length - 1)]);
    }

    public void PlayLowerStar(int number)
    {
        if (!soundsON) { return; }
        lowerStarAS.PlayOneShot(stars[Mathf.Clamp(number, 0, stars.Length - 1)]);
    }
    
    public void PlayPopupEvent(PopupEventType type)
    {
        if (!soundsON) { return; }
        
        // Each event type maps to a fixed slot in popupClips, which therefore needs at least six
        // entries; values not listed play nothing.
        switch (type) 
        {
        case PopupEventType.CLOSE_ONE:
            effectsAS.PlayOneShot(popupClips[0]);
            break;
            
        case PopupEventType.FLARES:
            effectsAS.PlayOneShot(popupClips[1]);
            break;
            
        case PopupEventType.POWER_CHANGE:
            effectsAS.PlayOneShot(popupClips[2]);
            break;
            
        case PopupEventType.RAINBOW_BLAST:
            effectsAS.PlayOneShot(popupClips[3]);
            break;
            
        case PopupEventType.RAINBOW_BLOCK:
            effectsAS.PlayOneShot(popupClips[4]);
            break;
            
        case PopupEventType.TIME_WARP:
            effectsAS.PlayOneShot(popupClips[5]);
            break;
        }
    }
    
    public void PlayCombo(ComboType comboType)
    {
        if (!soundsON) { return; }
        
        // Integer Range excludes its upper bound, so one of the first three combo clips is picked
        // at random.
        effectsAS.PlayOneShot(comboClips[UnityEngine.Random.Range(0, 3)]);
    }

    /// <summary>
    /// Any positive count turns both drain loops up, the background loop to full volume and the
    /// periodic loop to 0.15; zero or a negative count fades both out.
    /// </summary>
    public void ConnectedEntities(int count)
    {
        playerConnectedEntities = count;

        if (count > 0)
        {
            drainBGMusicTargetVolume = 1.0f;
            drainPeriodicTargetVolume = 0.15f;
        }
        else
        {
            drainBGMusicTargetVolume = 0.0f;
            drainPeriodicTargetVolume = 0.0f;
        }
    }

    public void WellConnected(bool wellConnected)
    {
        if (wellConnected)
        {
            // Higher pitch while well connected, so the periodic loop plays faster.
            drainPeriodicSound.pitch = 1.2f;
        }
        else
        {
            drainPeriodicSound.pitch = 1.05f;
        }
    }
    
    // Update is called once per frame
    void Update ()
    {
        // With music off the sources are stopped, so volumes are left untouched.
        if (!musicON) { return; }
        
        increasing = drainBackgroundMusic.volume < drainBGMusicTargetVolume;

        // Fades in more than three times faster than it fades out: at 60 fps from 0 toward 1 the
        // first step is about 0.017, while falling from 1 toward 0 it drops about 0.005.
        if (increasing) 
        {
            drainBackgroundMusic.volume = Mathf.Lerp(drainBackgroundMusic.volume, drainBGMusicTargetVolume, Time.deltaTime * 1.0f);
        }
        else
        {
            drainBackgroundMusic.volume = Mathf.Lerp(drainBackgroundMusic.volume, drainBGMusicTargetVolume, Time.deltaTime * 0.3f);
        }
            
        // The periodic loop uses a single rate in both directions.
        drainPeriodicSound.volume = Mathf.Lerp(drainPeriodicSound.volume, drainPeriodicTargetVolume, Time.deltaTime * 2.0f);
	}
}
