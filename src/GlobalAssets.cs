/*
 * Holds shared sprites and the theme library for the whole scene, reached through a lazily found
 * singleton.
 */
using UnityEngine;

public class GlobalAssets : MonoBehaviour
{
    public ThemeLibrary themeLibrary;

    public ChildParticlesColor electricSparkAnimation;

    public Sprite TIME_WARP_SPRITE, MULTIBLAST_SPRITE, QUADRABLAST_SPRITE, TRIPLEBLAST_SPRITE, THATWASCLOSE_SPRITE, LEVEL_OBJECTIVE_SPRITE, BOSS_SPRITE;

    public Sprite blank, smoke, circum;

    static GlobalAssets instance;
    public static GlobalAssets Instance()
    {
        // The found instance is cached. If none exists, the method logs and returns null, and the
        // search runs again on the next call.
        if (!instance)
        {
            instance = FindObjectOfType(typeof(GlobalAssets)) as GlobalAssets;
            if (!instance)
                Debug.Log("There need to be at least one active GlobalAssets on the scene");
        }
        return instance;
    }
}
