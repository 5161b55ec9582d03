using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

public class MenuTests : GameTest
{
    // What the game and its stand-ins print while the commands run.
    static string Printed(params string[] commands)
    {
        // The console writer is put back in the finally block, so a failing command still leaves
        // later tests printing to the real console.
        TextWriter console = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { Do(commands); }
        finally { Console.SetOut(console); }
        return printed.ToString();
    }

    [Fact]
    public void ProfileBrowsesAndBuysOutfitsUpgradesAndPowersAndKeepsTheOutfit()
    {
        PlayerPrefs.SetFloat("PLAYER_SCORE", 20000);
        Launch();
        Do("wait 6", "press MenuCube.ProfileClicked", "wait 2");
        Assert.Contains("open: ProfileMenuPanel, skinsInfo", Screen());   // the first-open walkthrough
        Do("press ProfileMenuPanel.SkinsInfoClicked", "wait 2");
        Assert.Contains("open: ProfileMenuPanel, speedAndFlaresInfo", Screen());
        Do("press ProfileMenuPanel.SpeedAndFlaresInfoClicked", "wait 2");
        Assert.Contains("open: ProfileMenuPanel, colorsinfo", Screen());
        Do("press ProfileMenuPanel.ColorsInfoClicked", "wait 2");
        Assert.DoesNotContain("colorsinfo", Screen());
        var player = Get<PlayerController>();
        // From the starting outfit, one step forward is HEART; two steps back pass the starting
        // outfit and land on MAGNET, whose price of 15600 is then on screen.
        Do("press ProfileMenuPanel.NextBodyOutfitClicked");
        Assert.Equal(PlayerBodyOutfitType.HEART, player.CurrentBodyOutfitType);
        Do("press ProfileMenuPanel.PreviousBodyOutfitClicked", "press ProfileMenuPanel.PreviousBodyOutfitClicked");
        Assert.Equal(PlayerBodyOutfitType.MAGNET, player.CurrentBodyOutfitType);
        Assert.Contains("15600", Screen());

        // One press each buys the MAGNET outfit, one level of speed and one of flares (both
        // reaching 2), and blue power from 3 to 4.
        Do("press ProfileMenuPanel.BuyBodyOutfitClicked", "press ProfileMenuPanel.BuyPlayerSpeedClicked",
            "press ProfileMenuPanel.BuyPlayerFlaresClicked", "press ProfileMenuPanel.BuyColorPowerClicked 0");
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYER_BODY_OUTFIT_MAGNET"));
        Assert.DoesNotContain("15600", Screen());   // the bought outfit's price hides with its buy button
        Assert.Equal(2, PlayerPrefs.GetInt("PLAYER_SPEED"));
        Assert.Equal(2, PlayerPrefs.GetInt("PLAYER_FLARES"));
        Assert.Equal(4f, PlayerPrefs.GetFloat("PLAYER_SCORECOLORPOWER_BLUE"));
        // Each colour power's amount and price on the screen: blue now at 4 and 29, as green and orange.
        Assert.Equal(3, Screen().Split('\n').Count(line => line.EndsWith("%  29")));
        // 20000 minus 15600, 155, 185 and 20 leaves 4040 crystals.
        Assert.Equal(20000f - 15600 - 155 - 185 - 20, PlayerPrefs.GetFloat("PLAYER_SCORE"));

        // Rebuilding the scene from the saved prefs must restore the bought outfit as the current
        // one.
        Launch();
        Assert.Equal(PlayerBodyOutfitType.MAGNET, Get<PlayerController>().CurrentBodyOutfitType);
    }

    [Fact]
    public void ShopShowsPricesRefusesUnpaidPurchasesAndGrantsPaidOnes()
    {
        Launch();
        Do("wait 6", "press MenuCube.ProfileClicked", "wait 2", "press UIManager.ProfileShopClicked", "wait 2");
        string screen = Screen();
        Assert.Contains("open: ShopMenuPanel", screen);
        Assert.Contains("0.99 USD", screen);
        Assert.Contains("2.99 USD", screen);

        // Without TestPayNextPurchase the purchase fails: the failure message shows and no
        // crystals are granted.
        Do("press ShopManager.BuySmallCrystals", "wait 1");
        Assert.Contains("Purchase Failed", Screen());
        Assert.Equal(0f, PlayerPrefs.GetFloat("PLAYER_SCORE"));
        // Setting premium directly through a command is refused with an error line and leaves the
        // saved flag at 0.
        Assert.StartsWith("error: ", Do("press PlayerData.set_IsPremium true"));
        Assert.Equal(0, PlayerPrefs.GetInt("PLAYER_HASPREMIUM"));

        // Only this purchase is paid; premium sets the flag and adds 25000 crystals to the empty
        // balance.
        UnityPurchasing.TestPayNextPurchase = true;
        Do("press ShopManager.BuyPremium");
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYER_HASPREMIUM"));
        Assert.Equal(25000f, PlayerPrefs.GetFloat("PLAYER_SCORE"));
    }

    [Fact]
    public void PlayGamesSignsInShowsItsScreensAndTakesReportsFromPlay()
    {
        // Eleven unlocked levels open Survival, and the crystals let the heart outfit buy below go
        // through, which is what unlocks its achievement.
        PlayerPrefs.SetInt("LEVELS_UNLOCKED", 11);
        PlayerPrefs.SetFloat("PLAYER_SCORE", 11300);
        Launch();
        Do("wait 6");
        Assert.True(Social.localUser.authenticated);   // signed in at start
        // The 14-second survival run ends with the saved wave record reported as the leaderboard
        // score.
        Do("press MenuCube.ProfileClicked", "press ProfileMenuPanel.NextBodyOutfitClicked", "press ProfileMenuPanel.BuyBodyOutfitClicked",
            "press UIManager.ProfileBackClicked", "wait 2", "press MenuCube.SurvivalClicked", "wait 14");
        Assert.Equal(100.0, PlayGamesPlatform.Instance.AchievementProgress["CgkI1oX2nokNEAIQDw"]);   // the heart outfit
        Assert.Equal(PlayerPrefs.GetInt("PLAYER_SURVIVAL_MAX_WAVES"), PlayGamesPlatform.Instance.Scores[GPGSIds.leaderboard_survival_top_waves]);

        string printed = Printed("press MainMenuPanel.AchievementsButtonClicked", "press MainMenuPanel.LeaderBoardsButtonClicked");
        Assert.Contains("Play Games: achievements screen (1 unlocked)", printed);
        Assert.Contains("Play Games: leaderboards screen", printed);
    }

    [Fact]
    public void SettingsAreSavedAndAppliedAndTheDialogsButtonsWork()
    {
        Launch();
        var sound = Get<SoundMgr>();
        // A clip is given so that isPlaying follows the music toggle.
        sound.backgroundMusic.clip = new AudioClip();   // the scene's music clip
        Do("press SettingsDialog.Show", "wait 1", "press SettingsMgr.ToggleMusic", "press SettingsMgr.ToggleSounds");
        Assert.False(sound.backgroundMusic.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("MUSIC_ENABLED"));
        Assert.Equal(0, PlayerPrefs.GetInt("SOUNDS_ENABLED"));
        // Notifications start enabled with reminders scheduled; turning them off empties the
        // schedule and saves 0.
        Assert.NotEmpty(NotificationManager.Scheduled);
        Do("press SettingsMgr.ToggleNotifications");
        Assert.Empty(NotificationManager.Scheduled);
        Assert.Equal(0, PlayerPrefs.GetInt("NOTIFICATIONS_ENABLED"));
        // Music is switched back on here so that the effects toggle below has something to turn
        // off.
        Do("press SettingsMgr.ToggleMusic");
        Assert.True(sound.backgroundMusic.isPlaying);
        Do("press SettingsMgr.ToggleEffects");   // effects on turn music and sounds off
        Assert.Equal(1, PlayerPrefs.GetInt("EFFECTS_ENABLED"));
        Assert.False(sound.backgroundMusic.isPlaying);

        Do("press SettingsDialog.CreditsClicked", "wait 1");
        Assert.Contains("credits", Screen());
        string printed = Printed("press SettingsDialog.PoweredByClicked", "press SettingsDialog.ConnectFacebookClicked");
        Assert.Contains("OpenURL: https://studio.example", printed);
        Assert.Contains("Facebook: logged in", printed);
        // Starting the tutorial from the settings dialog must switch the game mode and close the
        // dialog.
        Do("press UIManager.TutorialClicked", "wait 3");
        Assert.Equal(GameMode.TUTORIAL, Get<GameManager>().GameMode);
        Assert.DoesNotContain("SettingsDialog", Screen());

        // After relaunching, music stays off as the effects toggle last saved it, and effects stay
        // on.
        Launch();
        Assert.False(Get<SettingsMgr>().Music);
        Assert.True(Get<SettingsMgr>().Effects);
        Do("wait 6", "press MenuCube.CampaignClicked", "wait 3", "tap 50 50", "wait 6");   // crystals made after the restart
        Assert.NotEmpty(Get<GameManager>().Enemies);
        // Under the saved settings, no enemy spawned after the restart has its trail child named 1
        // active.
        Assert.All(Get<GameManager>().Enemies, e => Assert.False(e.transform.Find("Body/Trails/1").gameObject.activeSelf));
    }

    [Fact]
    public void FacebookSharesTheResultAndTheInviteDialogShowsOnceWhenReady()
    {
        PlayerPrefs.SetInt("LEVELS_UNLOCKED", 11);
        Launch();
        Do("wait 6", "press MenuCube.SurvivalClicked", "wait 14");
        Assert.Contains("LevelCompletedDialog", Screen());
        // The share text carries the saved survival wave record from the run that just ended.
        Assert.Contains("Facebook share: My result: Survived " + PlayerPrefs.GetInt("PLAYER_SURVIVAL_MAX_WAVES") + " waves",
            Printed("press LevelCompletedDialog.FacebookShareClicked"));

        // Connecting Facebook in settings, then going into the profile and back, is what brings up
        // the invite dialog.
        Do("press LevelCompletedDialog.continueButton", "wait 3", "press SettingsDialog.Show", "wait 1",
            "press SettingsDialog.ConnectFacebookClicked", "press SettingsDialog.Hide", "wait 1", "press MenuCube.ProfileClicked", "wait 1");
        Do("press UIManager.ProfileBackClicked", "wait 1");
        Assert.Contains("FBInviteDialog", Screen());
        // Once the invite has been shown it is no longer ready, so it appears only once.
        Assert.False(FacebookMgr.Instance().InvitePopupReady);
    }

    [Fact]
    public void BackButtonsAndTheBackKeyReturnAndLoadingCoversTheSwitch()
    {
        Launch();
        // The back key from the Survival screen and from the campaign screen returns to the main
        // menu each time.
        Do("wait 6", "press MenuCube.SurvivalClicked", "wait 2", "back", "wait 1", "press MenuCube.CampaignClicked", "wait 2", "back", "wait 1");
        Assert.StartsWith("open: MainMenuPanel\n", Screen());
        // A failed purchase opens the generic dialog; its left button must only close it, leaving
        // the shop as the top panel.
        Do("press MenuCube.ProfileClicked", "wait 2", "press UIManager.ProfileShopClicked", "wait 2",
            "press ShopManager.BuySmallCrystals", "wait 1", "press GenericDialog.leftButton", "wait 2");
        Assert.Equal("open: ShopMenuPanel", Screen().Split('\n')[0]);   // the reused dialog's "ok" keeps no old action
        Do("back", "wait 2");
        Assert.StartsWith("open: ProfileMenuPanel", Screen());
        // The shop's own back button and then the back key walk back through the profile to the
        // main menu.
        Do("press UIManager.ProfileShopClicked", "wait 2", "press UIManager.ShopBackClicked", "wait 2", "back", "wait 2");
        Assert.StartsWith("open: MainMenuPanel\n", Screen());

        var loading = Get<LoadingPanel>().GetComponent<CanvasGroup>();
        // 0.6 seconds after tapping into a level the loading cover is fully opaque; three seconds
        // later it is clear and the game panel is open.
        Do("press MenuCube.CampaignClicked", "wait 3", "tap 50 50", "wait 0.6");
        Assert.Equal(1f, loading.alpha);
        Do("wait 3");
        Assert.Equal(0f, loading.alpha);
        Assert.StartsWith("open: GameUIPanel", Screen());

        // The rate button opens the store page, seen only as the printed OpenURL line.
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", Printed("press MainMenuPanel.RateButtonClicked"));
    }

    [Fact]
    public void TestSettingsPanelOpensAndItsToggleStopsTheGameLoop()
    {
        Launch();
        // The test settings toggle turns the game loop off, shown as Gameloop OFF on its panel.
        Do("wait 6", "press UIManager.TestSettingsClicked", "wait 1", "press TestSettings.GameLoopRunning");
        Assert.Contains("Gameloop OFF", Screen());
        Do("press TestSettings.Hide", "press MenuCube.CampaignClicked", "wait 3", "tap 50 50", "wait 6");
        var game = Get<GameManager>();
        // With the loop off the game counts as running yet spawns no enemies until the loop is
        // switched on again.
        Assert.True(game.GameRunning);
        Assert.Empty(game.Enemies);
        Do("press TestSettings.GameLoopRunning", "wait 3");
        Assert.NotEmpty(game.Enemies);
    }

    [Fact]
    public void CircleAndDiamondBuildTheirMeshesAndTheVRCursorClicksAButton()
    {
        Launch();
        var circle = new GameObject("Circle", typeof(RectTransform)).AddComponent<UICircle>();
        circle.FixedToSegments = true;
        // 360 segments at 50 percent fill draw 180 segments, each a quad of 4 vertices and 6
        // indices: 720 and 1080.
        circle.segments = 360;
        circle.fillPercent = 50;
        VertexHelper mesh = circle.PopulateMesh();
        Assert.Equal(180 * 4, mesh.currentVertCount);
        Assert.Equal(180 * 6, mesh.currentIndexCount);
        var v = new UIVertex();
        mesh.PopulateUIVertex(ref v, 1);
        Assert.Equal(50, v.position.magnitude, 3);   // the outer edge (width 100)
        mesh.PopulateUIVertex(ref v, 2);
        Assert.Equal(0, v.position.magnitude, 3);    // filled: the inner points are the centre
        circle.fill = false;
        circle.PopulateMesh().PopulateUIVertex(ref v, 2);
        Assert.Equal(45, v.position.magnitude, 3);   // a ring's inner edge (thickness 5)

        var diamond = new GameObject("Diamond", typeof(RectTransform)).AddComponent<DiamondGraph>();
        // With up set to 0.5, vertex 1 sits 25 units above the centre; the diamond is one quad of
        // 4 vertices and 6 indices.
        diamond.up = 0.5f;
        mesh = diamond.PopulateMesh();
        mesh.PopulateUIVertex(ref v, 1);
        Assert.Equal(4, mesh.currentVertCount);
        Assert.Equal(6, mesh.currentIndexCount);
        Assert.Equal(new Vector3(0, 25, 0), v.position);

        var cursor = new GameObject("Cursor").AddComponent<VRCursor>();
        // A low sensitivity means a 25-point drag moves the cursor a few world units, onto the
        // button at (2.7, 8.6, 0).
        cursor.xSens = cursor.ySens = 0.01f;
        // Colliders go on both the cursor and the button so the two can overlap.
        cursor.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        var button = new GameObject("Button", typeof(RectTransform)).AddComponent<Button>();
        button.gameObject.AddComponent<BoxCollider>();
        button.transform.position = new Vector3(2.7f, 8.6f, 0);
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        Do("touch 50 50", "drag 25 50");
        // After the drag, the input module's cursor position and the cursor object's transform
        // must agree.
        Assert.True(Vector3.Distance(new Vector3(2.7f, 8.6f, 0), VRInputModule.cursorPosition) < 0.001f);
        Assert.Equal(VRInputModule.cursorPosition, cursor.transform.position);
        // Releasing, waiting, then tapping at the final point clicks the button exactly once.
        Do("release", "wait 0.1", "tap 25 50");
        Assert.Equal(1, clicks);

        // Over a second button before leaving the first: a click still reaches the second.
        var next = new GameObject("Next", typeof(RectTransform)).AddComponent<Button>();
        next.gameObject.AddComponent<BoxCollider>();
        next.transform.position = new Vector3(4.1f, 8.6f, 0);
        int nextClicks = 0;
        next.onClick.AddListener(() => nextClicks++);
        // The drag passes the midpoint at 32.5 before stopping at 40, over the second button at x
        // 4.1.
        Do("touch 25 50", "drag 32.5 50", "drag 40 50", "release", "wait 0.1", "tap 40 50");
        Assert.Equal(1, nextClicks);
    }
}
