/*
 * Keeps one persistent object that activates the Google Play Games platform and sends achievement
 * unlocks and leaderboard scores through Unity's Social API. Awake keeps the object across scene
 * loads, and Start then configures the plugin, activates it and starts sign-in. Every reporting
 * method first checks that the local user is authenticated and returns without reporting when not,
 * while the two UI methods start a login attempt instead. Achievement methods map a game milestone
 * to an ID in the shared achievementID field and report it at 100 percent, so each unlock is all
 * or nothing. A static Instance accessor finds and caches the manager in the scene.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GooglePlayMgr : MonoBehaviour
{
    /// <summary>
    /// Written by each achievement switch and read by the ReportProgress call that follows in the
    /// same method, so its value carries no meaning between calls.
    /// </summary>
    string achievementID;

    void Awake ()
    {
        // Keeps this manager alive across scene loads, so the activated platform and the cached
        // static instance stay usable after a level change.
        GameObject.DontDestroyOnLoad(gameObject);
    }

    void Start ()
    {
        InitializeAndLogin();
    }

    /// <summary>
    /// Initialize plugin and log in
    /// </summary>
    public void InitializeAndLogin()
    {
        // Builds a configuration with no extra options set.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();
        // Has to run before Activate so that the platform is created with this configuration.
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Google Play Games platform
        PlayGamesPlatform.Activate();
        // Sign-in starts as soon as activation is done, so the authenticated checks in the other
        // methods can pass early in the session.
        Login();
    }

    // perform login
    public void Login()
    {
        // Authentication is asynchronous, so Social.localUser.authenticated only turns true after
        // this request succeeds.
        Social.localUser.Authenticate((bool success) => {

        });
    }

    #region UI

    // shows leaderboards UI
    public void ShowLeaderBoards()
    {
        // When signed out, a call starts sign-in and returns without showing the UI, so the player
        // has to open the leaderboards again once signed in.
        if (!Social.localUser.authenticated)
        {
            Login();
            return;
        }

        Social.ShowLeaderboardUI();
    }

    // show achievemnets UI
    public void ShowAchievements()
    {
        // Same pattern as the leaderboards: a signed-out call only starts sign-in.
        if (!Social.localUser.authenticated)
        {
            Login();
            return;
        }

        Social.ShowAchievementsUI();
    }
    #endregion

    #region SAVING

    // report achievements
    public void LevelCompleted(int levelNum)
    {
        // A milestone reached while signed out is dropped here, and nothing in this method reports
        // it later.
        if (!Social.localUser.authenticated)
        {
            return;
        }

        // Only multiples of ten get past this check. Example: 15 stops here, 90 passes but reaches
        // default and returns, and 160 unlocks its achievement.
        if (levelNum % 10 == 0)
        {
            switch (levelNum)
            {
                case 10:
                    achievementID = "CgkI1oX2nokNEAIQAw";
                    break;
                case 20:
                    achievementID = "CgkI1oX2nokNEAIQBA";
                    break;
                case 30:
                    achievementID = "CgkI1oX2nokNEAIQBQ";
                    break;
                case 40:
                    achievementID = "CgkI1oX2nokNEAIQBg";
                    break;
                case 50:
                    achievementID = "CgkI1oX2nokNEAIQBw";
                    break;
                case 60:
                    achievementID = "CgkI1oX2nokNEAIQCA";
                    break;
                case 70:
                    achievementID = "CgkI1oX2nokNEAIQCQ";
                    break;
                case 80:
                    achievementID = "CgkI1oX2nokNEAIQCg";
                    break;
                case 160:
                    achievementID = "CgkI1oX2nokNEAIQCw";
                    break;
                case 240:
                    achievementID = "CgkI1oX2nokNEAIQDA";
                    break;
                case 320:
                    achievementID = "CgkI1oX2nokNEAIQDQ";
                    break;
                case 400:
                    achievementID = "CgkI1oX2nokNEAIQDg";
                    break;
                default:
                    return;
            }

            // Reporting 100 percent progress unlocks the achievement in one step instead of
            // advancing it bit by bit.
            Social.ReportProgress(achievementID, 100.0f, (bool success) =>
            {

            });
        }
    }

    /// <summary>
    /// Unlocks only on exact game counts. Example: 50 unlocks one achievement, while 51 reaches
    /// default and returns, so a threshold counts only when the caller passes that exact number.
    /// </summary>
    public void GamesPlayed(int count)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        switch (count)
        {
            case 50:
                achievementID = "CgkI1oX2nokNEAIQIw";
                break;
            case 100:
                achievementID = "CgkI1oX2nokNEAIQHw";
                break;
            case 300:
                achievementID = "CgkI1oX2nokNEAIQIA";
                break;
            case 500:
                achievementID = "CgkI1oX2nokNEAIQIQ";
                break;
            case 1000:
                achievementID = "CgkI1oX2nokNEAIQIg";
                break;
            case 5000:
                achievementID = "CgkI1oX2nokNEAIQJA";
                break;
            case 10000:
                achievementID = "CgkI1oX2nokNEAIQJQ";
                break;
            default:
                return;
        }

        Social.ReportProgress(achievementID, 100.0f, (bool success) =>
        {

        });
    }

    /// <summary>
    /// Same exact-match pattern for opened gifts, with thresholds 1, 10, 50 and 100.
    /// </summary>
    public void GiftsOpened(int count)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        switch (count)
        {
            case 1:
                achievementID = "CgkI1oX2nokNEAIQJg";
                break;
            case 10:
                achievementID = "CgkI1oX2nokNEAIQJw";
                break;
            case 50:
                achievementID = "CgkI1oX2nokNEAIQKA";
                break;
            case 100:
                achievementID = "CgkI1oX2nokNEAIQKQ";
                break;
            default:
                return;
        }

        Social.ReportProgress(achievementID, 100.0f, (bool success) =>
        {

        });
    }

    /// <summary>
    /// Each listed body outfit has its own achievement, and any other outfit value returns without
    /// reporting.
    /// </summary>
    public void BodySkin(PlayerBodyOutfitType type)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        switch (type)
        {
            case PlayerBodyOutfitType.BLACKHOLE:
                achievementID = "CgkI1oX2nokNEAIQEQ";
                break;
            case PlayerBodyOutfitType.DISCO:
                achievementID = "CgkI1oX2nokNEAIQEA";
                break;
            case PlayerBodyOutfitType.DONUT:
                achievementID = "CgkI1oX2nokNEAIQFg";
                break;
            case PlayerBodyOutfitType.GEOMETRIC_TRIANGLE:
                achievementID = "CgkI1oX2nokNEAIQFA";
                break;
            case PlayerBodyOutfitType.HEART:
                achievementID = "CgkI1oX2nokNEAIQDw";
                break;
            case PlayerBodyOutfitType.MAGNET:
                achievementID = "CgkI1oX2nokNEAIQFw";
                break;
            case PlayerBodyOutfitType.POLY_TRIANGLE:
                achievementID = "CgkI1oX2nokNEAIQEw";
                break;
            case PlayerBodyOutfitType.POWERBALL:
                achievementID = "CgkI1oX2nokNEAIQFQ";
                break;
            case PlayerBodyOutfitType.RAINBOW_STAR:
                achievementID = "CgkI1oX2nokNEAIQEg";
                break;
            default:
                return;
        }

        Social.ReportProgress(achievementID, 100.0f, (bool success) =>
        {

        });
    }

    /// <summary>
    /// Each listed trail outfit has its own achievement, and any other value returns without
    /// reporting.
    /// </summary>
    public void TrailsSkin(PlayerTrailsOutfitType type)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        switch (type)
        {
            case PlayerTrailsOutfitType.DROP:
                achievementID = "CgkI1oX2nokNEAIQGg";
                break;
            case PlayerTrailsOutfitType.MAGIC_ORBS:
                achievementID = "CgkI1oX2nokNEAIQGA";
                break;
            case PlayerTrailsOutfitType.RAINBOW:
                achievementID = "CgkI1oX2nokNEAIQHQ";
                break;
            case PlayerTrailsOutfitType.SPACED:
                achievementID = "CgkI1oX2nokNEAIQGw";
                break;
            case PlayerTrailsOutfitType.SPARKS:
                achievementID = "CgkI1oX2nokNEAIQHA";
                break;
            case PlayerTrailsOutfitType.THIN:
                achievementID = "CgkI1oX2nokNEAIQGQ";
                break;
            case PlayerTrailsOutfitType.WARPED_RAINBOW:
                achievementID = "CgkI1oX2nokNEAIQHg";
                break;
            default:
                return;
        }

        Social.ReportProgress(achievementID, 100.0f, (bool success) =>
        {

        });
    }
    #endregion

    #region LEADERBOARD

    //https://developers.google.com/games/services/unity/leaderboard

    // report survival waves
    public void LeaderboardSurvivalWaves(int count)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        // This leaderboard is named through a GPGSIds constant while the other two use literal
        // IDs. On success, the callback schedules a record message through ObjectiveMgr's
        // objective dialog.
        Social.ReportScore(count, GPGSIds.leaderboard_survival_top_waves, (bool success) =>
        {
            if (success)
                ObjectiveMgr.Instance().objectiveCompleteDialog.ScheduleSurvivalWavesRecord("new <b>waves</b> leaderboard position!");
        });
    }

    // report survival crystals
    public void LeaderboardSurvivalCrystals(int count)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        // Same flow as the waves leaderboard, but with the crystals message.
        Social.ReportScore(count, "CgkI1oX2nokNEAIQAQ", (bool success) =>
        {
            if (success)
                ObjectiveMgr.Instance().objectiveCompleteDialog.ScheduleSurvivalCrystalsRecord("new <b>crystals</b> leaderboard position!");
        });
    }

    public void LeaderBoardCampaignLevels(int count)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }

        // Reports the campaign level count as a score without scheduling any message.
        Social.ReportScore(count, "CgkI1oX2nokNEAIQAg", (bool success) =>
        {

        });
    }
    #endregion

    /// <summary>
    /// Filled on the first call to Instance and reused after that.
    /// </summary>
    private static GooglePlayMgr instance;

    /// <summary>
    /// Returns the first active GooglePlayMgr on the scene
    /// </summary>
    public static GooglePlayMgr Instance()
    {
        // Unity's bool test on an object is also false for a destroyed object, so the search runs
        // again after the cached manager is destroyed.
        if (!instance)
        {
            // FindObjectOfType returns only an active object, so a disabled manager is not found.
            instance = FindObjectOfType(typeof(GooglePlayMgr)) as GooglePlayMgr;
            // Only logs, so Instance returns null here and callers must handle that.
            if (!instance)
                Debug.Log("There need to be at least one active GooglePlayMgr on the scene");
        }

        return instance;
    }
}
