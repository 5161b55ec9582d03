/*
 * Builds the game's scene for the host in a fixed order. Build resets the engine, puts the game's
 * static fields back to their initial values and sets up an orthographic camera. It then
 * configures a SceneLoader with shared types, array lengths, co-located, nested and linked fields,
 * extra parts and value factories, and loads the roots. Loading leaves some values blank, which
 * Build then patches: outfit types parsed from class names, icon and tier types from array
 * indexes, the positions of the menu walls and in-game buttons, and the size of the drag area. X
 * and Y turn screen percentages into world coordinates for a view of half-height Size, and End
 * plus one Engine.Frame finish the load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// What the game's scene holds: its roots and shared objects, the few inspector values and array
// lengths the code needs, and the pool's prefabs. Everything else the loader fills with blanks.
public static class Scene
{
    // The scene's own objects, each on a root object named after its type, in creation order.
    static readonly Type[] Roots =
    {
        typeof(ScreenUtils), typeof(ObjectPool), typeof(PlayerData), typeof(SettingsMgr), typeof(SoundMgr),
        typeof(GlobalAssets), typeof(AdmobManager), typeof(GooglePlayMgr), typeof(FacebookMgr), typeof(ShopManager),
        typeof(ObjectiveMgr), typeof(DialogMgr), typeof(UIManager), typeof(GameManager), typeof(LevelManager),
        typeof(TestSettings), typeof(EntryScript),
    };

    // Types that several fields point at: one instance each.
    static readonly Type[] Shared =
    {
        typeof(PlayerController), typeof(Controls), typeof(PowerBar), typeof(Background), typeof(MenuCube),
        typeof(MainMenuPanel), typeof(GameUIPanel), typeof(LevelSelectionPanel), typeof(LevelSelection),
        typeof(ProfileMenuPanel), typeof(ShopMenuPanel), typeof(SettingsDialog), typeof(FBInviteDialog),
        typeof(LoadingPanel), typeof(GameObjectiveDialog), typeof(ChallengeDialog), typeof(ObjectiveCompleteDialog),
        typeof(LevelCompletedDialog), typeof(ModulesPanel), typeof(FreeCrystalsModule), typeof(AdBackground), typeof(EnemySpawner), typeof(Scores),
    };

    // The pool's prefabs, named by the pool's keys; each holds the component of the same name.
    static readonly string[] Prefabs =
    {
        ObjectPool.BLUEENEMY, ObjectPool.GREENENEMY, ObjectPool.ORANGEENEMY, ObjectPool.REDENEMY,
        ObjectPool.NATUREGREENENEMY, ObjectPool.PURPLEENEMY, ObjectPool.YELLOWENEMY, ObjectPool.SILVERENEMY,
        ObjectPool.INCOMINGENEMYINDICATOR, ObjectPool.BOSS, ObjectPool.BUBBLEPARTICLES, ObjectPool.POWERBULLET,
        ObjectPool.CAMPAIGNTIERINDICATOR, ObjectPool.UIGLOWLINE, ObjectPool.UIPOWERBULLET, ObjectPool.CHESTREWARDDIALOG,
        ObjectPool.GENERICDIALOG, ObjectPool.GIFTDIALOG, ObjectPool.CUMULATIONBLASTEFFECT, ObjectPool.SMALLBLASTEFFECT,
        ObjectPool.POWERBALLBULLET, ObjectPool.WELL, ObjectPool.FIREWORKS, ObjectPool.MINIRAINBOWPARTICLES,
        ObjectPool.POWERBARREGION, ObjectPool.SMALLDEATHEFFECT, ObjectPool.SMALLDEATHEFFECTMINI,
        ObjectPool.STATICBONUSTEXT, "GlowLine",
    };

    // The handlers that the scene's buttons call (each button's OnClick): all that a player's tap reaches.
    static readonly string[] Buttons =
    {
        "MenuCube.CampaignClicked", "MenuCube.SurvivalClicked", "MenuCube.ProfileClicked",
        "UIManager.CubeCampaignClicked", "UIManager.CubeSurvivalClicked", "UIManager.CubeProfileClicked", "UIManager.TutorialClicked",
        "UIManager.ProfileBackClicked", "UIManager.ProfileShopClicked", "UIManager.ShopBackClicked",
        "UIManager.LevelSelectionBackClicked", "UIManager.TestSettingsClicked", "UIManager.DoublePointsClicked",
        "MainMenuPanel.AchievementsButtonClicked", "MainMenuPanel.LeaderBoardsButtonClicked", "MainMenuPanel.RateButtonClicked",
        "ModulesPanel.StarsModuleButtonClicked", "ModulesPanel.LevelsModuleButtonClicked", "FreeCrystalsModule.OnRewardClicked",
        "LevelSelection.MoveUp", "LevelSelection.MoveDown",
        "GameManager.SkipTutorial", "GameManager.TimeWarpClicked", "GameManager.RainbowBlastClicked",
        "ProfileMenuPanel.NextBodyOutfitClicked", "ProfileMenuPanel.PreviousBodyOutfitClicked",
        "ProfileMenuPanel.NextTrailsOutfitClicked", "ProfileMenuPanel.PreviousTrailsOutfitClicked",
        "ProfileMenuPanel.BuyBodyOutfitClicked", "ProfileMenuPanel.BuyTrailsOutfitClicked",
        "ProfileMenuPanel.SkinsInfoClicked", "ProfileMenuPanel.SpeedAndFlaresInfoClicked", "ProfileMenuPanel.ColorsInfoClicked",
        "ProfileMenuPanel.BuyPlayerSpeedClicked", "ProfileMenuPanel.BuyPlayerFlaresClicked", "ProfileMenuPanel.BuyColorPowerClicked",
        "ShopManager.BuyPremium", "ShopManager.BuySmallCrystals", "ShopManager.BuyMediumCrystals", "ShopManager.BuyBigCrystals",
        "ShopManager.BuyBlocksPack", "ShopManager.BuyBigBlocksPack", "ShopManager.BuyBlastsPack", "ShopManager.BuyBigBlastsPack",
        "ShopManager.RestorePurchases",
        "SettingsMgr.ToggleMusic", "SettingsMgr.ToggleSounds", "SettingsMgr.ToggleEffects", "SettingsMgr.ToggleNotifications",
        "SettingsDialog.Show", "SettingsDialog.Hide", "SettingsDialog.ConnectFacebookClicked", "SettingsDialog.CreditsClicked",
        "SettingsDialog.PoweredByClicked", "FBInviteDialog.Show", "FBInviteDialog.Hide", "ChallengeDialog.Show", "ChallengeDialog.Hide",
        "ObjectiveMgr.ShowChallengeDialog", "GenericDialog.Hide", "GiftDialog.OnBackgroundClick", "GiftDialog.Hide",
        "ChestRewardDialog.OnBackgroundClick", "ChestRewardDialog.Hide", "LevelCompletedDialog.OnBackgroundClick",
        "LevelCompletedDialog.FacebookShareClicked", "AdmobManager.CancelAdClicked",
        "GooglePlayMgr.InitializeAndLogin", "GooglePlayMgr.Login", "GooglePlayMgr.ShowLeaderBoards", "GooglePlayMgr.ShowAchievements",
        "TestSettings.Trails", "TestSettings.TailParticles", "TestSettings.SquaresBack", "TestSettings.Spark", "TestSettings.GlowDots",
        "TestSettings.ElectricSparks", "TestSettings.DeathParticles", "TestSettings.MiniBlastParticles",
        "TestSettings.GameLoopRunning", "TestSettings.Hide",
    };

    /// <summary>
    /// Child paths inside each enemy prefab; Prefab puts a SpriteRenderer at each one.
    /// </summary>
    static readonly string[] EnemyParts =
    {
        "Body/BodySprite", "Body/BubbleSprite", "Body/HealthRadiusSprite", "Body/LightSprite",
    };

    /// <summary>
    /// Set by Build before Load; Prefab and LevelButton read it, so they work only once Build has
    /// assigned it.
    /// </summary>
    public static SceneLoader Loader;

    public static void Build()
    {
        Engine.Reset();
        // As a fresh launch starts with fresh statics: the game's static fields back to their initial values.
        foreach (Type t in typeof(EntryScript).Assembly.GetTypes())
        {
            // Static fields of an open generic type cannot be read or set, so those types are
            // skipped.
            if (t.ContainsGenericParameters) continue;
            // Value-type fields get their default (0 for an int, false for a bool) and reference
            // fields null; constants and readonly fields are skipped.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // Running the type initializer again restores every field that has a declared
            // initializer, readonly ones included.
            if (t.TypeInitializer != null) RunAgain(t.TypeInitializer);
        }
        // Unity's script execution order: screen sizes first, then the panels, the entry script last.
        Engine.ExecutionOrder = new Dictionary<Type, int> { { typeof(ScreenUtils), -100 }, { typeof(UIPanel), -50 }, { typeof(EntryScript), 100 } };

        // The scripts give speeds in world units (crystals 6.6/s); a view 20 units high gives a crystal
        // about four seconds from the top panel to the bar, a pace a finger can follow.
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = Size;
        // With this aspect the view is 2 * Size = 20 units high and 20 * width / height wide, the
        // same extent X and Y use.
        cam.aspect = (float)Screen.width / Screen.height;
        // The camera sits at z -20, so objects placed at z -1, 0 or 1 lie in front of it.
        cam.transform.position = new Vector3(0, 0, -20);

        Host.Buttons = Buttons;
        // Kept in the static Loader as well, so Prefab and LevelButton, called from the factories
        // in Values, can reach it.
        var s = Loader = new SceneLoader();
        s.Add(cam);
        // Registered before Load, so every field of one of these types gets the same instance.
        foreach (Type t in Shared) s.Shared.Add(t);
        // Keys are "Type.field". Build later loops over campaignTiers and colorPowerIcons, so the
        // lengths set here decide how many tiers and icons receive a type.
        s.Lengths["ThemeLibrary.campaignTiers"] = 5;
        s.Lengths["LoadingPanel.variants"] = 1;
        s.Lengths["SoundMgr.stars"] = 3;
        s.Lengths["SoundMgr.comboClips"] = 3;
        s.Lengths["SoundMgr.popupClips"] = 6;
        s.Lengths["StarsModule.starsSprites"] = 3;
        s.Lengths["GameObjectiveDialog.survivalSprites"] = 1;
        s.Lengths["ProfileMenuPanel.colorPowerIcons"] = 8;   // one for each colour power
        // All four arrays of a dialog get the same length, so index i of wrappers, images, texts
        // and blastsParticles belongs to the same gift.
        foreach (string f in new[] { "wrappers", "images", "texts", "blastsParticles" })
        {
            s.Lengths["GiftDialog." + f] = 4;          // four gifts
            s.Lengths["ChestRewardDialog." + f] = 3;   // three gifts
        }
        // One UI per objective slot: Objectives1 fills index 0, Objectives2 adds index 1 and
        // Objectives3 adds index 2, so each array is as long as its highest index plus one.
        s.Lengths["Objectives1.uis"] = 1;
        s.Lengths["Objectives2.uis"] = 2;
        s.Lengths["Objectives3.uis"] = 3;
        // Each named panel's uIPanel field is entered in CoLocated, keyed "Type.field" like the
        // others.
        foreach (string panel in new[] { "MainMenuPanel", "GameUIPanel", "LevelSelectionPanel", "ProfileMenuPanel",
            "ShopMenuPanel", "SettingsDialog", "FBInviteDialog", "ChallengeDialog", "GenericDialog", "GiftDialog",
            "ChestRewardDialog", "LevelCompletedDialog" })
            s.CoLocated.Add(panel + ".uIPanel");
        foreach (string owner in new[] { "GameObjectiveDialog", "ObjectiveCompleteDialog", "AdBackground", "StaticBonusText" })
            s.CoLocated.Add(owner + ".canvasGroup");
        s.CoLocated.Add("StaticBonusText.rectTransform");
        s.CoLocated.Add("Boss.rb");
        // Under maps a type or "Type.field" to the type or field it is placed beneath, for example
        // the shop under its menu panel.
        s.Under["ShopManager"] = "ShopMenuPanel";
        s.Under["FreeCrystalsModule"] = "ModulesPanel";
        foreach (string text in new[] { "rainbowBlocksTextCount", "rainbowBlastsTextCount", "waveText", "killedCountText",
            "killedCountTotalText", "bossIncomingText", "tutorialText" })
            s.Under["GameManager." + text] = "GameUIPanel";
        s.Under["LevelSelection.draggableArea"] = "LevelSelectionPanel";
        s.Under["ProfileMenuPanel.bodyOutfitPrice"] = "ProfileMenuPanel.buyBodyOutfitButton";
        s.Under["ProfileMenuPanel.trailsOutfitPrice"] = "ProfileMenuPanel.buyTrailsOutfitButton";
        s.Under["ChallengeDialog.objectiveUIs"] = "ChallengeDialog.wrapper";
        s.Under["PlayerController.rainbowBlockButton"] = "GameUIPanel";
        s.Under["PlayerController.rainbowBlastButton"] = "GameUIPanel";
        // Links map a field to another field's value; both hook fields below name
        // PowerBar.powerBarHook, so the player and the game manager share the single hook that the
        // factory in Values makes.
        s.Links["MenuCube.mainUIPanel"] = "MainMenuPanel.uIPanel";
        s.Links["LevelSelection.uIPanel"] = "LevelSelectionPanel.uIPanel";
        s.Links["UIManager.testSettingsPanel"] = "TestSettings";
        s.Links["PlayerController.powerbarHook"] = "PowerBar.powerBarHook";
        s.Links["GameManager.botWallHook"] = "PowerBar.powerBarHook";
        // Parts lists extra components for a type or "Type.field": colliders where taps or physics
        // reach the object, an Animator for the chest, a GraphicRaycaster for each Canvas.
        s.Parts[nameof(Canvas)] = new[] { typeof(GraphicRaycaster) };
        s.Parts[nameof(MenuCubeWall)] = new[] { typeof(BoxCollider) };
        s.Parts[nameof(LevelButton)] = new[] { typeof(BoxCollider) };
        s.Parts[nameof(Chest)] = new[] { typeof(Animator) };
        s.Parts[nameof(TestSettings)] = new[] { typeof(UIPanel) };
        s.Parts[nameof(ModulesPanel)] = new[] { typeof(CanvasGroup) };
        s.Parts[nameof(LoadingPanel)] = new[] { typeof(CanvasGroup) };
        s.Parts[nameof(MiniRainbowParticles)] = new[] { typeof(ParticleSystem) };
        s.Parts[nameof(UIPowerBullet)] = new[] { typeof(ObjectRotator) };
        s.Parts[nameof(PowerBallBullet)] = new[] { typeof(Rigidbody2D), typeof(CircleCollider2D) };
        s.Parts[nameof(SmallBlastEffect)] = new[] { typeof(CircleCollider2D) };
        s.Parts[nameof(CumulationBlastEffect)] = new[] { typeof(CircleCollider2D) };
        s.Parts["LevelSelection.draggableArea"] = new[] { typeof(BoxCollider) };
        s.Parts["PlayerController.rainbowBlockButton"] = new[] { typeof(BoxCollider2D) };
        s.Parts["PlayerController.rainbowBlastButton"] = new[] { typeof(BoxCollider2D) };
        // Every module's button field gets a WatchAdButton.
        foreach (string module in new[] { "FreeCrystalsModule", "LevelsModule", "StarsModule" })
            s.Parts[module + ".button"] = new[] { typeof(WatchAdButton) };
        // Set by the enemies' own Awake.
        foreach (string f in new[] { "thisTransform", "Movement", "Body" }) s.Unset.Add("Enemy." + f);
        // Hooks: the top panel's line near 88 %, the power bar (and the bottom wall) near 12 %.
        s.Values["GameManager.topPanelHook"] = () => Hook("TopPanelHook", 88).gameObject;
        // Values holds factories, not objects, so nothing is built here; the pool's prefab array
        // comes from running Prefab over every name in Prefabs.
        s.Values["PowerBar.powerBarHook"] = () => Hook("PowerBarHook", 12);
        s.Values["ObjectPool.prefabs"] = () => Prefabs.Select(Prefab).ToArray();
        // The level button prefab has its own helper because it is not among the pool's names.
        s.Values["LevelSelection.levelButtonPrefab"] = () => LevelButton();

        // Load creates the Roots in the order listed; every step after this patches objects that
        // now exist.
        s.Load(Roots);

        var player = s.Get<PlayerController>();
        // Each outfit's type is parsed from its own class name by Parse, as the loader gives it
        // none.
        foreach (var o in player.GetComponentsInChildren<PlayerBodyOutfit>(true))
            o.Type = Parse<PlayerBodyOutfitType>(o.GetType().Name);
        foreach (var o in player.GetComponentsInChildren<PlayerTrailsOutfit>(true))
            o.Type = Parse<PlayerTrailsOutfitType>(o.GetType().Name);
        // The in-game time-warp and rainbow-blast buttons: the bottom corners, under the power bar, in front of the walls.
        Place(player.rainbowBlockButton.transform, 10, 5, -1);
        Place(player.rainbowBlastButton.transform, 90, 5, -1);
        // Both colliders are 2 by 2 units, a tenth of the 20-unit view height.
        player.rainbowBlockButton.GetComponent<BoxCollider2D>().size = player.rainbowBlastButton.GetComponent<BoxCollider2D>().size = new Vector2(2, 2);

        BoostColorPowerIcon[] icons = s.Get<ProfileMenuPanel>().colorPowerIcons;
        // Icon i gets EnemyType i, so the eight icons set in Lengths take the enum values 0 to 7.
        for (int i = 0; i < icons.Length; i++) icons[i].type = (EnemyType)i;
        CampaignTier[] tiers = s.Get<ThemeLibrary>().campaignTiers;
        for (int i = 0; i < tiers.Length; i++)
        {
            // Tier i gets CampaignTierType i and that value's lower-case name, for the five tiers
            // set in Lengths.
            tiers[i].type = (CampaignTierType)i;
            tiers[i].name = tiers[i].type.ToString().ToLowerInvariant();
        }
        s.Get<ChallengeDialog>().comeBackTomorrow.text = "come back tomorrow";

        // The menu cube's three walls, where a tap finds them.
        var cube = s.Get<MenuCube>();
        // Example on a screen 1080 wide and 1920 high: X(30) = (0.3 - 0.5) * 20 * 0.5625 = -2.25
        // and Y(45) = -1, so this wall sits left of centre and a little below it.
        Place(cube.frontLeft, 30, 45);
        Place(cube.frontRight, 70, 45);
        Place(cube.frontBot, 50, 30);

        // The level map's drag area: the whole screen, behind the level buttons.
        GameObject area = s.Get<LevelSelection>().draggableArea;
        // At z 1 it lies farther from the camera than the buttons at z 0, so a ray from a tap
        // meets a button before the area.
        area.transform.position = new Vector3(0, 0, 1);
        // X(100) = Size * width / height is the right edge, so twice that is the full view width,
        // and 2 * Size = 20 is the full height.
        area.GetComponent<BoxCollider>().size = new Vector3(2 * X(100), 2 * Size, 0.1f);

        s.Get<ObjectiveMgr>().objectiveCompleteDialog.canvasGroup.alpha = 0;   // hidden until a notice shows

        // End comes after all the patches, so the first frame sees the finished values.
        s.End();
        Engine.Frame();   // the first frame: Start, then the first Update
    }

    // A static constructor run once more (ConstructorInfo.Invoke does not run one again on .NET 10).
    static void RunAgain(ConstructorInfo cctor)
    {
        // The dynamic method belongs to the declaring type and skips visibility checks, so its IL
        // may call the private type initializer.
        var dm = new System.Reflection.Emit.DynamicMethod("cctor", null, null, cctor.DeclaringType, true);
        var il = dm.GetILGenerator();
        // A direct call in IL runs the initializer's body as an ordinary method, once more.
        il.Emit(System.Reflection.Emit.OpCodes.Call, cctor);
        il.Emit(System.Reflection.Emit.OpCodes.Ret);
        dm.Invoke(null, null);
    }

    /// <summary>
    /// Builds one pool prefab whose name is also looked up as a type name in the game assembly.
    /// Enemy prefabs additionally get the Enemy tag, sprite renderers at the EnemyParts paths and
    /// trail renderers at two trail paths.
    /// </summary>
    static GameObject Prefab(string name)
    {
        Type type = typeof(ObjectPool).Assembly.GetType(name);
        GameObject go = Loader.Prefab(name, type);
        if (typeof(Enemy).IsAssignableFrom(type))
        {
            go.tag = "Enemy";
            foreach (string path in EnemyParts) Loader.At(go, path, typeof(SpriteRenderer));
            Loader.At(go, "Body/Trails/1", typeof(TrailRenderer));
            Loader.At(go, "Body/Trails/3", typeof(TrailRenderer));
        }
        if (name == ObjectPool.CUMULATIONBLASTEFFECT) go.GetComponent<CircleCollider2D>().radius = 2;   // ten times: the whole screen
        return go;
    }

    /// <summary>
    /// Tagged LevelButton and returned as its component, the type that the levelButtonPrefab field
    /// holds.
    /// </summary>
    static LevelButton LevelButton()
    {
        GameObject go = Loader.Prefab("LevelButton", typeof(LevelButton));
        go.tag = "LevelButton";
        return go.GetComponent<LevelButton>();
    }

    /// <summary>
    /// Makes a hook object at x 0, z 0 and height yPct: Y(88) = (0.88 - 0.5) * 20 = 7.6 and Y(12) =
    /// -7.6.
    /// </summary>
    static RectTransform Hook(string name, float yPct)
    {
        var hook = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        hook.position = new Vector3(0, Y(yPct), 0);
        return hook;
    }

    /// <summary>
    /// Moves the component's object to screen percentages and an optional z; X(50), Y(50) is the
    /// view centre (0, 0).
    /// </summary>
    static void Place(Component c, float xPct, float yPct, float z = 0)
    {
        c.transform.position = new Vector3(X(xPct), Y(yPct), z);
    }

    /// <summary>
    /// Half the view height in world units: the camera's orthographicSize and the basis of X and Y.
    /// </summary>
    const float Size = 10;
    /// <summary>
    /// 0 % maps to the left edge, -Size * width / height; 50 % maps to 0; 100 % maps to the right
    /// edge.
    /// </summary>
    static float X(float pct) { return (pct / 100f - 0.5f) * 2 * Size * Screen.width / Screen.height; }
    /// <summary>
    /// 0 % maps to -10, 50 % to 0 and 100 % to 10.
    /// </summary>
    static float Y(float pct) { return (pct / 100f - 0.5f) * 2 * Size; }

    static T Parse<T>(string className)
    {
        // Takes the text after the first underscore, or the whole name when there is none (IndexOf
        // gives -1). "Outfit_FireBall" gives "FIREBALL", which matches an enum name "FIRE_BALL"
        // once its underscores are removed.
        string suffix = className.Substring(className.IndexOf('_') + 1).ToUpperInvariant();
        // First throws InvalidOperationException when no enum name matches the suffix.
        return (T)Enum.Parse(typeof(T), Enum.GetNames(typeof(T)).First(n => n.Replace("_", "") == suffix));
    }
}
