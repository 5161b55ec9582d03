/*
 * Holds four on/off settings, loads them from PlayerPrefs on Awake and keeps each in sync with its
 * stored 1/0 value, its icon colour and the systems that depend on it. Each Toggle method flips
 * its field through a private setter. The music and sounds setters make SoundMgr reload, effects
 * pushes its inverse to every pooled enemy, and turning notifications off cancels scheduled
 * notifications. Instance finds the scene object lazily.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleAndroidNotifications;

public class SettingsMgr : MonoBehaviour
{
    private bool music;
    private bool sounds;
    private bool effects;
    private bool notifications;

    public Image musicImage;
    public Image soundsImage;
    public Image effectsImage;
    public Image notificationsImage;

    public Color offColor;
    public Color onColor;

    private static SettingsMgr instance;

    private readonly string MUSIC_KEY = "MUSIC_ENABLED";
    private readonly string SOUNDS_KEY = "SOUNDS_ENABLED";
    private readonly string EFFECTS_KEY = "EFFECTS_ENABLED";
    private readonly string NOTIFICATIONS_KEY = "NOTIFICATIONS_ENABLED";

    public bool Music
    {
        get { return this.music; }
    }

    public bool Sounds
    {
        get { return this.sounds; }
    }

    public bool Effects
    {
        get { return this.effects; }
    }

    public bool Notifications
    {
        get { return this.notifications; }
    }

    void Awake()
    {
        // Defaults when nothing is stored: music, sounds and notifications on, effects off. Order
        // matters: if effects was stored as on, SetEffects runs after the first two, switches both
        // off again and saves 0 for them.
        SetMusic(PlayerPrefs.GetInt(MUSIC_KEY, 1) == 1);
        SetSounds(PlayerPrefs.GetInt(SOUNDS_KEY, 1) == 1);
        SetEffects(PlayerPrefs.GetInt(EFFECTS_KEY, 0) == 1);
        SetNotifications(PlayerPrefs.GetInt(NOTIFICATIONS_KEY, 1) == 1);

        // Make sure sound manager is aware of current settings
        SoundMgr.Instance().ReloadSettings();
    }

    public void ToggleMusic()
    {
        SetMusic(!music);
    }

    public void ToggleSounds()
    {
        SetSounds(!sounds);
    }

    public void ToggleEffects()
    {
        SetEffects(!effects);
    }

    public void ToggleNotifications()
    {
        SetNotifications(!notifications);
    }

    private void SetMusic(bool on)
    {
        this.music = on;
        PlayerPrefs.SetInt(MUSIC_KEY, on ? 1 : 0);
        musicImage.color = on ? onColor : offColor;

        SoundMgr.Instance().ReloadSettings();
    }

    private void SetSounds(bool on)
    {
        this.sounds = on;
        PlayerPrefs.SetInt(SOUNDS_KEY, on ? 1 : 0);
        soundsImage.color = on ? onColor : offColor;

        SoundMgr.Instance().ReloadSettings();
    }

    private void SetEffects(bool on)
    {
        this.effects = on;
        PlayerPrefs.SetInt(EFFECTS_KEY, on ? 1 : 0);
        effectsImage.color = on ? onColor : offColor;

        List<Enemy> enemies = ObjectPool.Instance().GetAllEnemies();
        for (int i = 0; i < enemies.Count; i++)
        {
            enemies[i].ToggleEffects(!on);
        }

        // Turning effects on forces music and sounds off; turning it off leaves them as they are.
        if (on)
        {
            SetMusic(false);
            SetSounds(false);
        }
    }

    private void SetNotifications(bool on)
    {
        this.notifications = on;
        PlayerPrefs.SetInt(NOTIFICATIONS_KEY, on ? 1 : 0);
        notificationsImage.color = on ? onColor : offColor;

        if (!this.notifications)
        {
            NotificationManager.CancelAll();
        }
    }

    /// <summary>
    /// Caches the first SettingsMgr found in the scene; if none exists it logs and returns null,
    /// and the next call searches again.
    /// </summary>
    public static SettingsMgr Instance()
    {
        if (!instance)
        {
            instance = FindObjectOfType(typeof(SettingsMgr)) as SettingsMgr;
            if (!instance)
                Debug.Log("There need to be at least one active SettingsMgr on the scene");
        }

        return instance;
    }
}
