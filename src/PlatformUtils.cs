/*
 * Reads the running platform from Application.platform, and maps the screen's width over height to
 * the nearest of six listed aspect ratios.
 */
using UnityEngine;

public static class PlatformUtils
{
    /// <summary>
    /// Entry i here pairs with RATIO_VALUES[i], so both arrays must keep the same order and length.
    /// </summary>
    static readonly AspectRatio[] RATIOS = {
        AspectRatio.RATIO_9_16,
        AspectRatio.RATIO_3_5,
        AspectRatio.RATIO_3_4,
        AspectRatio.RATIO_2_3,
        AspectRatio.RATIO_5_8,
        AspectRatio.RATIO_2_2
    };
    // Width over height of each member above.
    static readonly float[] RATIO_VALUES = { 9f / 16f, 3f / 5f, 3f / 4f, 2f / 3f, 5f / 8f, 1f };

    public static bool isWindows()
    {
        return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor;
    }

    public static bool isAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static bool isApple()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static AspectRatio GetAspectRatio()
    {
        float aspect = (float)Screen.width / Screen.height;
        int nearest = 0;
        // The closest value wins and a tie keeps the earlier entry. For example, 720 by 1200 gives
        // 0.6, which is RATIO_3_5, and a landscape 1920 by 1080 gives 1.78, nearest to 1, which is
        // RATIO_2_2.
        for (int i = 1; i < RATIO_VALUES.Length; i++)
        {
            if (Mathf.Abs(RATIO_VALUES[i] - aspect) < Mathf.Abs(RATIO_VALUES[nearest] - aspect))
            {
                nearest = i;
            }
        }
        return RATIOS[nearest];
    }
}
