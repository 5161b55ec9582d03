/*
 * A ScriptableObject asset that stores one ThemeVariant of colors, sprites and material for each
 * enemy color, plus an array of campaign tiers. Callers look up a variant by enemy type or at
 * random, and look up a tier by level number or by tier type. Tier lookups index the array
 * directly, so it must hold enough entries for the indices they use.
 */
using UnityEngine;

/// <summary>
/// Serializable so it can be edited inline in the asset; each color defaults to white until set.
/// </summary>
[System.Serializable]
public class ThemeVariant {
    public EnemyType EnemyType;
    public Color bodyColor = Colors.WHITE;
    public Sprite bodyActivatedSprite;
    public Sprite bodySprite;
    public Color sparksColor = Colors.WHITE;
    public Color squaresColor = Colors.WHITE;
    public Color tailSquaresColor = Colors.WHITE;
    public Color radiusColor = Colors.WHITE;
    public Color lightColor = Colors.WHITE;
    public Material diffuseMaterial;
    public Color deathCircumColor = Colors.WHITE;
    public Color deathSquaresColor = Colors.WHITE;
    public Color deathSparksColor = Colors.WHITE;
    public Color progressBarColor = Colors.WHITE;
    public Color starColor = Colors.WHITE;
}

[System.Serializable]
public class CampaignTier {
    public CampaignTierType type;
    public Color color;
    public string name;
    public Color backgroundColor;
    public Material bgMaterial;
}

[CreateAssetMenu(fileName = "New Theme Library", menuName = "Custom/Theme Library")]
public class ThemeLibrary : ScriptableObject {
    public ThemeVariant blue;
    public ThemeVariant red;
    public ThemeVariant yellow;
    public ThemeVariant green;
    public ThemeVariant purple;
    public ThemeVariant orange;
    public ThemeVariant silver;
    public ThemeVariant ltGreen;

    public CampaignTier[] campaignTiers;

    /// <summary>
    /// Levels fall into bands of 80. Level 80 or below, including zero and negative numbers, gives
    /// index 0; 81 gives index 1; 240 gives index 2; anything above 320 gives index 4. This needs
    /// at least five tiers.
    /// </summary>
    public CampaignTier FindTierByLevel(int levelNum) {
        if (levelNum <= 80)
            return campaignTiers[0];

        if (levelNum > 80 && levelNum <= 160)
            return campaignTiers[1];

        if (levelNum > 160 && levelNum <= 240)
            return campaignTiers[2];

        if (levelNum > 240 && levelNum <= 320)
            return campaignTiers[3];

        if (levelNum > 320)
            return campaignTiers[4];

        return campaignTiers[4];
    }

    /// <summary>
    /// CARBON, AQUA and BERYLLIUM map to the first three entries, and any other type falls back to
    /// index 0.
    /// </summary>
    public CampaignTier FindTierByType(CampaignTierType type) {
        switch (type) {
            case CampaignTierType.CARBON:
                return campaignTiers[0];
            case CampaignTierType.AQUA:
                return campaignTiers[1];
            case CampaignTierType.BERYLLIUM:
                return campaignTiers[2];
            default:
                return campaignTiers[0];
        }
    }

    /// <summary>
    /// Builds a new array of all eight variants on each call. Random.Range with int bounds excludes
    /// the upper bound, so each variant has an equal chance.
    /// </summary>
    public ThemeVariant RandomVariant() {
        ThemeVariant[] variants = { blue, red, yellow, green, purple, orange, silver, ltGreen };
        return variants[Random.Range(0, variants.Length)];
    }

    /// <summary>
    /// Types not listed fall back to blue. RANDOM picks again on every call, so two calls with
    /// RANDOM can return different variants.
    /// </summary>
    public ThemeVariant FindByEnemyType(EnemyType type) {
        switch (type) {

            case EnemyType.BLUE:
                return blue;
            case EnemyType.RED:
                return red;
            case EnemyType.YELLOW:
                return yellow;
            case EnemyType.ORANGE:
                return orange;
            case EnemyType.PURPLE:
                return purple;
            case EnemyType.GREEN:
                return green;
            case EnemyType.NATURE_GREEN:
                return ltGreen;
            case EnemyType.SILVER:
                return silver;
            case EnemyType.RANDOM:
                return RandomVariant();
            default:
                return blue;
        }
    }
}
