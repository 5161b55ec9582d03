using System;
using System.Collections.Generic;
using System.Linq;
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
        typeof(LevelCompletedDialog), typeof(ModulesPanel), typeof(FreeCrystalsModule), typeof(StarsModule),
        typeof(LevelsModule), typeof(AdBackground), typeof(EnemySpawner), typeof(Scores),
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

    static readonly string[] EnemyParts =
    {
        "Body/BodySprite", "Body/BubbleSprite", "Body/HealthRadiusSprite", "Body/LightSprite",
    };

    public static SceneLoader Loader;

    public static void Build()
    {
        Engine.Reset();
        // Unity's script execution order: screen sizes first, the entry script after the panels woke.
        Engine.ExecutionOrder = new Dictionary<Type, int> { { typeof(ScreenUtils), -100 }, { typeof(EntryScript), 100 } };

        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.GetComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 5;
        cam.aspect = (float)Screen.width / Screen.height;
        cam.transform.position = new Vector3(0, 0, -10);

        var s = Loader = new SceneLoader();
        s.Add(cam);
        foreach (Type t in Shared) s.Shared.Add(t);
        s.Lengths["ThemeLibrary.campaignTiers"] = 5;
        s.Lengths["LoadingPanel.variants"] = 1;
        s.Lengths["SoundMgr.stars"] = 3;
        s.Lengths["SoundMgr.comboClips"] = 3;
        s.Lengths["SoundMgr.popupClips"] = 6;
        s.Lengths["StarsModule.starsSprites"] = 3;
        s.Lengths["Objectives1.uis"] = 1;
        s.Lengths["Objectives2.uis"] = 2;
        s.Lengths["Objectives3.uis"] = 3;
        foreach (string panel in new[] { "MainMenuPanel", "GameUIPanel", "LevelSelectionPanel", "ProfileMenuPanel",
            "ShopMenuPanel", "SettingsDialog", "FBInviteDialog", "ChallengeDialog", "GenericDialog", "GiftDialog",
            "ChestRewardDialog", "LevelCompletedDialog" })
            s.CoLocated.Add(panel + ".uIPanel");
        s.Links["MenuCube.mainUIPanel"] = "MainMenuPanel.uIPanel";
        s.Links["LevelSelection.uIPanel"] = "LevelSelectionPanel.uIPanel";
        s.Links["UIManager.testSettingsPanel"] = "TestSettings";
        s.Links["PlayerController.powerbarHook"] = "PowerBar.powerBarHook";
        s.Links["GameManager.botWallHook"] = "PowerBar.powerBarHook";
        s.Parts[typeof(Canvas)] = new[] { typeof(GraphicRaycaster) };
        s.Parts[typeof(MenuCubeWall)] = new[] { typeof(BoxCollider) };
        s.Parts[typeof(LevelButton)] = new[] { typeof(BoxCollider) };
        s.Parts[typeof(Chest)] = new[] { typeof(Animator) };
        s.Parts[typeof(TestSettings)] = new[] { typeof(UIPanel) };
        s.Parts[typeof(ModulesPanel)] = new[] { typeof(CanvasGroup) };
        s.Parts[typeof(LoadingPanel)] = new[] { typeof(CanvasGroup) };
        s.Parts[typeof(MiniRainbowParticles)] = new[] { typeof(ParticleSystem) };
        s.Parts[typeof(BlastEnemyDeathParticles)] = new[] { typeof(ParticleSystem) };
        s.Parts[typeof(Line)] = new[] { typeof(LineRenderer) };
        s.Parts[typeof(UIPowerBullet)] = new[] { typeof(ObjectRotator) };
        s.Parts[typeof(PowerBallBullet)] = new[] { typeof(Rigidbody2D), typeof(CircleCollider2D) };
        s.Parts[typeof(SmallBlastEffect)] = new[] { typeof(CircleCollider2D) };
        s.Parts[typeof(CumulationBlastEffect)] = new[] { typeof(CircleCollider2D) };
        // Set by the enemies' own Awake.
        foreach (string f in new[] { "thisTransform", "Movement", "Body" }) s.Unset.Add("Enemy." + f);
        s.Values["ObjectPool.prefabs"] = () => Prefabs.Select(Prefab).ToArray();
        s.Values["LevelSelection.levelButtonPrefab"] = () => s.Prefab("LevelButton", typeof(LevelButton)).GetComponent<LevelButton>();

        s.Load(Roots);

        // Hooks: the top panel's line near 88 %, the power bar (and the bottom wall) near 12 %.
        s.Get<GameManager>().topPanelHook.transform.position = new Vector3(0, Y(88), 0);
        s.Get<PowerBar>().powerBarHook.position = new Vector3(0, Y(12), 0);
        s.Get<PowerBar>().powerBarHook.name = "PowerBarHook";

        var player = s.Get<PlayerController>();
        foreach (var o in player.GetComponentsInChildren<PlayerBodyOutfit>(true))
            o.Type = Parse<PlayerBodyOutfitType>(o.GetType().Name);
        foreach (var o in player.GetComponentsInChildren<PlayerTrailsOutfit>(true))
            o.Type = Parse<PlayerTrailsOutfitType>(o.GetType().Name);

        // The menu cube's three walls, where a tap finds them.
        var cube = s.Get<MenuCube>();
        Place(cube.frontLeft, 30, 45);
        Place(cube.frontRight, 70, 45);
        Place(cube.frontBot, 50, 30);

        s.End();
    }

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
        return go;
    }

    static void Place(Component c, float xPct, float yPct)
    {
        c.transform.position = new Vector3(X(xPct), Y(yPct), 0);
    }

    static float X(float pct) { return (pct / 100f - 0.5f) * 10f * Screen.width / Screen.height; }
    static float Y(float pct) { return (pct / 100f - 0.5f) * 10f; }

    static T Parse<T>(string className)
    {
        string suffix = className.Substring(className.IndexOf('_') + 1).ToUpperInvariant();
        return (T)Enum.Parse(typeof(T), Enum.GetNames(typeof(T)).First(n => n.Replace("_", "") == suffix));
    }
}
