/*
 * Spawn reuses the newest idle instance for a key, or else instantiates the prefab whose name
 * equals the key and records that key. Either way it places and activates the object, then calls
 * OnSpawned on every PoolableObject under it. Despawn runs OnDespawned, deactivates the object,
 * moves it back under the pool and adds it to its key's idle list. Each new enemy also goes into a
 * list that never shrinks, and its effects are toggled from the current setting when it is made.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances of the prefabs set in the scene, found by prefab name; idle instances wait
/// inactive under the pool.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    /// <summary>
    /// Each key must equal the name of an entry in prefabs, because FindPrefab matches on the name.
    /// </summary>
    public const string BLUEENEMY = "BlueEnemy";
    public const string GREENENEMY = "GreenEnemy";
    public const string ORANGEENEMY = "OrangeEnemy";
    public const string REDENEMY = "RedEnemy";
    public const string NATUREGREENENEMY = "NatureGreenEnemy";
    public const string PURPLEENEMY = "PurpleEnemy";
    public const string YELLOWENEMY = "YellowEnemy";
    public const string SILVERENEMY = "SilverEnemy";
    public const string INCOMINGENEMYINDICATOR = "IncomingEnemyIndicator";
    public const string BOSS = "Boss";
    public const string BUBBLEPARTICLES = "BubbleParticles";
    public const string POWERBULLET = "PowerBullet";
    public const string CAMPAIGNTIERINDICATOR = "CampaignTierIndicator";
    public const string UIGLOWLINE = "UIGlowLine";
    public const string UIPOWERBULLET = "UIPowerBullet";
    public const string CHESTREWARDDIALOG = "ChestRewardDialog";
    public const string GENERICDIALOG = "GenericDialog";
    public const string GIFTDIALOG = "GiftDialog";
    public const string CUMULATIONBLASTEFFECT = "CumulationBlastEffect";
    public const string SMALLBLASTEFFECT = "SmallBlastEffect";
    public const string POWERBALLBULLET = "PowerBallBullet";
    public const string WELL = "Well";
    public const string FIREWORKS = "Fireworks";
    public const string MINIRAINBOWPARTICLES = "MiniRainbowParticles";
    public const string POWERBARREGION = "PowerBarRegion";
    public const string SMALLDEATHEFFECT = "SmallDeathEffect";
    public const string SMALLDEATHEFFECTMINI = "SmallDeathEffectMini";
    public const string STATICBONUSTEXT = "StaticBonusText";

    public GameObject[] prefabs;

    /// <summary>
    /// Idle instances per key, used as a stack: the last one despawned is the first one reused.
    /// </summary>
    private Dictionary<string, List<GameObject>> idle = new Dictionary<string, List<GameObject>>();
    // Every instance the pool made, with the key it was made for.
    private Dictionary<GameObject, string> keys = new Dictionary<GameObject, string>();
    /// <summary>
    /// Holds every Enemy instantiated; Despawn does not remove any.
    /// </summary>
    private List<Enemy> enemies = new List<Enemy>();

    private static ObjectPool instance;

    public GameObject Spawn(string key, Vector3 position, Vector3 eulerRotation)
    {
        // The object is parented under the pool itself.
        return Spawn(key, position, eulerRotation, transform);
    }

    public GameObject Spawn(string key, Transform parent)
    {
        // The object takes the parent's world position and rotation as its own.
        return Spawn(key, parent.position, parent.eulerAngles, parent);
    }

    public GameObject SpawnEnemy(string key)
    {
        // The enemy starts at the origin with no rotation, under the pool.
        return Spawn(key, Vector3.zero, Vector3.zero);
    }

    /// <summary>
    /// OnSpawned runs after activation, so on a new instance it follows Awake.
    /// </summary>
    public GameObject Spawn(string key, Vector3 position, Vector3 eulerRotation, Transform parent)
    {
        GameObject go;
        List<GameObject> list;
        if (idle.TryGetValue(key, out list) && list.Count > 0)
        {
            go = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
        }
        else
        {
            go = Instantiate(FindPrefab(key));
            // Only instances made here are recorded, which is how Despawn recognises its own
            // objects.
            keys.Add(go, key);

            Enemy enemy = go.GetComponent<Enemy>();
            if (enemy != null)
            {
                enemies.Add(enemy);
                // Receives the negation of the Effects setting, read once when the enemy is made.
                enemy.ToggleEffects(!SettingsMgr.Instance().Effects);
            }
        }

        // Position and rotation are set in world space right after, so the final pose is the
        // requested one whatever the parent's transform.
        go.transform.SetParent(parent, false);
        go.transform.position = position;
        go.transform.rotation = Quaternion.Euler(eulerRotation);
        go.SetActive(true);

        // With includeInactive true, inactive children receive OnSpawned as well.
        PoolableObject[] poolables = go.GetComponentsInChildren<PoolableObject>(true);
        for (int i = 0; i < poolables.Length; i++)
        {
            poolables[i].OnSpawned();
        }

        return go;
    }

    public void Despawn(Transform t)
    {
        Despawn(t.gameObject);
    }

    /// <summary>
    /// Objects the pool never made, and objects already idle, are left as they are.
    /// </summary>
    public void Despawn(GameObject go)
    {
        string key;
        if (!keys.TryGetValue(go, out key))
        {
            return;
        }

        List<GameObject> list;
        // A key's idle list is created the first time one of its instances is despawned.
        if (!idle.TryGetValue(key, out list))
        {
            list = new List<GameObject>();
            idle.Add(key, list);
        }
        // A repeated Despawn of an idle object stops here, so OnDespawned runs once per spawn.
        if (list.Contains(go))
        {
            return;
        }

        PoolableObject[] poolables = go.GetComponentsInChildren<PoolableObject>(true);
        for (int i = 0; i < poolables.Length; i++)
        {
            poolables[i].OnDespawned();
        }

        // Deactivation comes after OnDespawned, so those callbacks run while the object is still
        // active.
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        list.Add(go);
    }

    /// <summary>
    /// Every enemy made so far, idle or not; the list itself is returned, so callers must not
    /// change it.
    /// </summary>
    public List<Enemy> GetAllEnemies()
    {
        return enemies;
    }

    private GameObject FindPrefab(string key)
    {
        // The first prefab whose name matches is used; with no match the result is null.
        for (int i = 0; i < prefabs.Length; i++)
        {
            if (prefabs[i].name == key)
            {
                return prefabs[i];
            }
        }
        return null;
    }

    public static ObjectPool Instance()
    {
        // Finds the scene's pool on first use and caches it; when none exists it logs a message
        // and returns null.
        if (!instance)
        {
            instance = FindObjectOfType(typeof(ObjectPool)) as ObjectPool;
            if (!instance)
                Debug.Log("There need to be at least one active ObjectPool on the scene");
        }
        return instance;
    }
}
