/*
 * Holds shared colour constants, a table with one gradient per enemy type, and helpers that spread
 * up to four themes across four trail slots. The static constructor creates table entries for
 * enemy types 0 through 7 with new gradients, and InitializeGradients must later be called with a
 * theme library to give them theme colours. GenerateTrailsGradients and GenerateTrailsColors fill
 * and return shared static arrays, so each call overwrites what the previous call returned.
 */
using System.Collections.Generic;
using UnityEngine;

public class GradientType {
    public Gradient  gradient;
    public EnemyType enemyType;
}

public class Colors {
    public static readonly Color RED             = new Color(1,    0.32941177f, 0.32941177f, 1);
    public static readonly Color RED_NOALPHA     = new Color(1,    0.32941177f, 0.32941177f, 0);
    public static readonly Color RED_QUARTER     = new Color(1,    0.32941177f, 0.32941177f, 0.25f);
    public static readonly Color RED_HALFALPHA     = new Color(1,    0.32941177f, 0.32941177f, 0.5f);
    public static readonly Color RED_MIDDARK     = new Color(0.7137255f, 0.22745098f, 0.22745098f, 1);
    public static readonly Color RED_PINKY       = new Color(1,    0.32941177f, 0.32941177f, 1);
    public static readonly Color ALPHA_ZERO      = new Color(0,    0,    0,    0);
    public static readonly Color WHITE_ALPHA_ZERO= new Color(1,    1,    1,    0);
    public static readonly Color ALPHA_005       = new Color(0,    0,    0,    .05f);
    public static readonly Color WHITE           = Color.white;
    public static readonly Color DARK_GREY       = new Color(0.18431373f, 0.18431373f, 0.18431373f, 1);
    public static readonly Color MID_GREY        = new Color(0.3254902f, 0.3254902f, 0.3254902f, 1);
    public static readonly Color BLACK           = Color.black;
    public static readonly Color BLACK_MATTE_LT  = new Color(0.09411765f, 0.09411765f, 0.09411765f, 1);
    public static readonly Color LT_BLUE         = new Color(0.101960786f, 0.13333334f, 0.99215686f, .078431375f);
    public static readonly Color MENU_LINE_PURPLE= new Color(0.8901961f, 0.07450981f, 0.46666667f, 0.23529412f);
    public static readonly Color MENU_LINE_BLUE  = new Color(0.047058824f, 0.49803922f, 0.7607843f, 0.23529412f);

    private static List<GradientType> gradients = new List<GradientType>();

    /// <summary>
    /// Entries are created here so FindGradientByType can hand out the same Gradient object before
    /// and after initialization. Keys are later set on that object in place, so holders see the
    /// theme colours once InitializeGradients runs.
    /// </summary>
    static Colors() {
        const int count = 8;
        for (int i = 0; i < count; i++) {
            var type  = (EnemyType) i;
            var grad  = new Gradient();
            var entry = new GradientType();
            entry.enemyType = type;
            entry.gradient = grad;
            gradients.Add(entry);
        }
    }

    public static List<GradientType> GRADIENTS {
        get { return gradients; }
    }

    /// <summary>
    /// Each type's gradient stays the theme body colour throughout, while alpha fades from 0.6 at
    /// the start to 0 at the end.
    /// </summary>
    public static void InitializeGradients(ThemeLibrary themeLibrary) {
        const int count = 8;
        for (int i = 0; i < count; i++) {
            var         type  = (EnemyType) i;
            ThemeVariant theme = themeLibrary.FindByEnemyType(type);
            var colorKeys = new[] {
                new GradientColorKey(theme.bodyColor, 0),
                new GradientColorKey(theme.bodyColor, 1)
            };
            var alphaKeys = new[] {
                new GradientAlphaKey(0.6f, 0),
                new GradientAlphaKey(0, 1),
            };

            var grad = FindGradientByType(type);
            grad.SetKeys(colorKeys, alphaKeys);
        }
    }

    /// <summary>
    /// Shared by both generators; it holds whichever slot mapping was chosen last.
    /// </summary>
    private static int[] colorIndex;


    /// <summary>
    /// These map four slots to variants: with three variants the first fills two slots, with two
    /// each fills two slots, and with one it fills all four.
    /// </summary>
    private static readonly int[] INDEX_0123 = {0, 1, 2, 3};
    private static readonly int[] INDEX_0012 = {0, 0, 1, 2};
    private static readonly int[] INDEX_0011 = {0, 0, 1, 1};
    private static readonly int[] INDEX_0000 = {0, 0, 0, 0};
    private static Gradient[] gradArray = new Gradient[4];

    /// <summary>
    /// Returns four gradients, one per trail slot. Null or empty input puts the BLUE type's
    /// gradient in every slot, while four or more variants use the first four in order and ignore
    /// the rest. For example, variants A, B and C give A, A, B, C.
    /// </summary>
    public static Gradient[] GenerateTrailsGradients(params ThemeVariant[] variants) {
        if (variants == null || variants.Length == 0) {
            for (int i = 0; i < 4; i++) {
                gradArray[i] = FindGradientByType(EnemyType.BLUE);
            }
            return gradArray;
        }

        if (variants.Length >= 4) {
            colorIndex = INDEX_0123;
        } else if (variants.Length == 3) {
            colorIndex = INDEX_0012;
        } else if (variants.Length == 2) {
            colorIndex = INDEX_0011;
        } else {
            colorIndex = INDEX_0000;
        }

        for (int i = 0; i < colorIndex.Length; i++) {
            gradArray[i] = FindGradientByType(variants[colorIndex[i]].EnemyType);
        }

        return gradArray;
    }

    private static Color[] clrArray = new Color[4];

    /// <summary>
    /// Uses the same slot mapping as GenerateTrailsGradients but returns body colours, with all
    /// four slots white for null or empty input.
    /// </summary>
    public static Color[] GenerateTrailsColors(params ThemeVariant[] variants) {
        if (variants == null || variants.Length == 0) {
            for (int i = 0; i < 4; i++) {
                clrArray[i] = WHITE;
            }
            return clrArray;
        }

        if (variants.Length >= 4) {
            colorIndex = INDEX_0123;
        } else if (variants.Length == 3) {
            colorIndex = INDEX_0012;
        } else if (variants.Length == 2) {
            colorIndex = INDEX_0011;
        } else {
            colorIndex = INDEX_0000;
        }

        for (int i = 0; i < colorIndex.Length; i++) {
            clrArray[i] = variants[colorIndex[i]].bodyColor;
        }

        return clrArray;
    }

    /// <summary>
    /// Linear search over the table; it returns null for any type outside the eight entries created
    /// by the static constructor.
    /// </summary>
    public static Gradient FindGradientByType(EnemyType type) {
        for (int i = 0; i < GRADIENTS.Count; i++) {
            if (type == GRADIENTS[i].enemyType) {
                return GRADIENTS[i].gradient;
            }
        }
        return null;
    }
}
