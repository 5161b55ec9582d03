/*
 * Wraps the Facebook SDK for the game. Awake initialises it, Login asks for the public profile and
 * on success sets InvitePopupReady for the UI, and ShareGameClicked shares a link whose text
 * depends on the game mode.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class FacebookMgr : MonoBehaviour
{
    static readonly string SHARE_URL = "https://studio.example";

    // singleton
    private static FacebookMgr instance;
    /// <summary>
    /// Finds the scene's FacebookMgr on first use and caches it; when none exists it logs a message
    /// and returns null.
    /// </summary>
    public static FacebookMgr Instance()
    {
        if (!instance)
        {
            instance = FindObjectOfType(typeof(FacebookMgr)) as FacebookMgr;
            if (!instance)
                Debug.Log("There need to be at least one active FacebookMgr on the scene");
        }
        return instance;
    }

    // UIManager shows the invite dialog once when this is set, and clears it.
    public bool InvitePopupReady;

    void Awake()
    {
        FB.Init();
    }

    public void Login()
    {
        FB.LogInWithReadPermissions(new List<string>() { "public_profile" }, OnLogin);
    }

    void OnLogin(ILoginResult result)
    {
        // A null or empty Error counts as a successful log-in.
        if (string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Facebook: logged in");
            InvitePopupReady = true;
        }
        else
            Debug.Log("Facebook: log-in failed: " + result.Error);
    }

    public void ShareGameClicked(GameData gameData)
    {
        string description;
        if (gameData.gameMode == GameMode.CAMPAIGN)
        {
            // The score is cast to long so it prints with no fraction: 1234.7 prints as 1234.
            description = "Level " + gameData.level.LevelNumber + (gameData.completed ? " completed" : " failed")
                + " with " + (long)gameData.achievedScore + " points";
        }
        else
        {
            description = "Survived " + gameData.waveCount + " waves and drained " + gameData.enemiesKilled
                + " crystals for " + (long)gameData.achievedScore + " points";
        }
        FB.ShareLink(new Uri(SHARE_URL), "My result", description);
    }
}
