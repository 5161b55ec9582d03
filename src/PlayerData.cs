/*
 * Stores the player's progress in PlayerPrefs: score currency, consumable counts, owned body and
 * trail skins, upgrade levels, per-enemy score color powers and achievement counters. A purchase
 * compares the price with the stored score, subtracts it, and then writes the new level or unlock
 * flag. Follow speed and color powers are also mirrored in memory and loaded in Awake, so their
 * getters depend on Awake having run. The other getters read PlayerPrefs on each call. Other code
 * reaches the component through the static Instance lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerData : MonoBehaviour
{
    /// <summary>
    /// Cached by Instance; Unity's null check also treats a destroyed component as missing, which
    /// triggers a fresh search.
    /// </summary>
    static PlayerData instance;
    /// <summary>
    /// Kept as an int flag because PlayerPrefs has no bool: a stored 1 means premium, and any other
    /// value reads as false.
    /// </summary>
    public bool IsPremium
    {
        get { return PlayerPrefs.GetInt(KEY_PREMIUM, 0) == 1; }
        set { PlayerPrefs.SetInt(KEY_PREMIUM, value ? 1 : 0); }
    }
    readonly string KEY_SCORE = "PLAYER_SCORE";
    readonly string KEY_PLAYER_SPEED = "PLAYER_SPEED";
    readonly string KEY_PLAYER_FLARES = "PLAYER_FLARES";
    /// <summary>
    /// The enum name is appended to this prefix, which gives one key per skin type; the trail and
    /// color power prefixes below work the same way.
    /// </summary>
    readonly string KEY_BODY_OUTFIT = "PLAYER_BODY_OUTFIT_";
    readonly string KEY_TRAIL_OUTFIT = "PLAYER_TRAIL_OUTFIT_";
    readonly string KEY_SCORECOLORPOWER = "PLAYER_SCORECOLORPOWER_";
    readonly string KEY_TIME_WARP = "PLAYER_TIME_WARPS";
    readonly string KEY_RAINBOW_BLASTS = "PLAYER_RAINBOW_BLASTS";
    readonly string KEY_PREMIUM = "PLAYER_HASPREMIUM";
    readonly string KEY_GAMES_PLAYED = "PLAYER_GAMES_PLAYED";
    readonly string KEY_GIFTS_OPENED = "PLAYER_GIFTS_OPENED";
    readonly string KEY_SURVIVAL_MAX_WAVES = "PLAYER_SURVIVAL_MAX_WAVES";
    readonly string KEY_SURVIVAL_MAX_CRYSTALS = "PLAYER_SURVIVAL_MAX_CRYSTALS";

    /// <summary>
    /// In-memory copy of the color powers, with one entry per enemy type after Awake; lookups scan
    /// it linearly by enemyType.
    /// </summary>
    List<ScoreColorPower> _scoreColorPowers = new List<ScoreColorPower>();
    /// <summary>
    /// Mirror of the stored follow speed level, read once in Awake and updated only by
    /// BuyPlayerFollowSpeed.
    /// </summary>
    int CACHED_FOLLOW_SPEED = 1;

    void Awake()
    {
        // Builds entries with their defaults for enum values 0 through 7 first, so that
        // LoadScoreColorPowers finds an entry to overwrite for each type.
        for (int i = 0; i < 8; i++)
        {
            EnemyType enemyType = (EnemyType)i;
            ScoreColorPower scoreColorPower = new ScoreColorPower();
            scoreColorPower.enemyType = enemyType;
            scoreColorPower.power = GetScorePowerDefaultValue(enemyType);
            _scoreColorPowers.Add(scoreColorPower);
        }

        LoadScoreColorPowers();
        CACHED_FOLLOW_SPEED = PlayerPrefs.GetInt(KEY_PLAYER_SPEED, 1);
    }
    #region CURRENCIES
    public int GetAvailableRainbowBlasts()
    {
        return PlayerPrefs.GetInt(KEY_RAINBOW_BLASTS, 0);
    }
    public int GetAvailableTimeWarps()
    {
        return PlayerPrefs.GetInt(KEY_TIME_WARP, 0);
    }
    public void AddRainbowBlasts(int count)
    {
        // The sum is clamped to 0..999999, so a negative count spends but never drops below zero:
        // 5 plus -8 stores 0.
        PlayerPrefs.SetInt(KEY_RAINBOW_BLASTS, Mathf.Clamp(GetAvailableRainbowBlasts() + count, 0, 999999));
    }
    public void AddTimeWarps(int count)
    {
        PlayerPrefs.SetInt(KEY_TIME_WARP, Mathf.Clamp(GetAvailableTimeWarps() + count, 0, 999999));
    }
    public ulong GetAvailableScore()
    {
        // Score is persisted as a float and truncated to ulong when read.
        return (ulong)PlayerPrefs.GetFloat(KEY_SCORE, 0);
    }
    void RemoveScores(ulong amount)
    {
        // The subtraction is unsigned, so callers must first check that the available score covers
        // amount, as every buy method here does.
        PlayerPrefs.SetFloat(KEY_SCORE, GetAvailableScore() - amount);
    }
    public void AddScores(ulong amount)
    {
        PlayerPrefs.SetFloat(KEY_SCORE, GetAvailableScore() + amount);
    }
    #endregion

    #region BODY_OUTFIT
    public bool HasBodyOutfit(PlayerBodyOutfitType type)
    {
        // The standard skin counts as owned without any stored flag.
        if (type == PlayerBodyOutfitType.STANDARD)
        {
            return true;
        }

        return PlayerPrefs.GetInt(KEY_BODY_OUTFIT + type, 0) == 1;
    }
    /// <summary>
    /// Grants the skin without charging, since BuyBodyOutfit takes the score before calling this;
    /// it also reports the unlock to GooglePlayMgr and schedules the unlock dialog.
    /// </summary>
    public void UnlockBodyOutfit(PlayerBodyOutfitType type)
    {
        PlayerPrefs.SetInt(KEY_BODY_OUTFIT + type, 1);
		GooglePlayMgr.Instance().BodySkin(type);
        ObjectiveMgr.Instance().objectiveCompleteDialog.ScheduleBodySkinUnlocked();
    }
    /// <summary>
    /// Returns false without charging when the skin is already owned or the score is short;
    /// otherwise it charges first, then unlocks.
    /// </summary>
    public bool BuyBodyOutfit(PlayerBodyOutfitType type)
    {
        if (HasBodyOutfit(type))
        {
            return false;
        }

        ulong outfitPrice = GetBodyOutfitPrice(type);
        ulong availableScore = GetAvailableScore();
        if (availableScore < outfitPrice)
        {
            return false;
        }

        RemoveScores(outfitPrice);
        UnlockBodyOutfit(type);
        return true;
    }
    /// <summary>
    /// Compares score with price only and ignores ownership, so it is true for an owned skin the
    /// player could afford, and always true for STANDARD at price 0.
    /// </summary>
    public bool CanBuyBodyOutfit(PlayerBodyOutfitType type)
    {
        ulong outfitPrice = GetBodyOutfitPrice(type);
        ulong availableScore = GetAvailableScore();
        return availableScore >= outfitPrice;
    }
    public bool CanBuyTrailsOutfit(PlayerTrailsOutfitType type)
    {
        ulong outfitPrice = GetTrailsOutfitPrice(type);
        ulong availableScore = GetAvailableScore();
        return availableScore >= outfitPrice;
    }
    /// <summary>
    /// Unlisted types fall to the default and cost 0.
    /// </summary>
    public ulong GetBodyOutfitPrice(PlayerBodyOutfitType type)
    {
        switch (type)
        {
            case PlayerBodyOutfitType.STANDARD: return 0;
            case PlayerBodyOutfitType.BLACKHOLE: return 18300;
            case PlayerBodyOutfitType.DISCO: return 10500;
            case PlayerBodyOutfitType.DONUT: return 14400;
            case PlayerBodyOutfitType.GEOMETRIC_TRIANGLE: return 32400;
            case PlayerBodyOutfitType.HEART: return 11300;
            case PlayerBodyOutfitType.MAGNET: return 15600;
            case PlayerBodyOutfitType.POLY_TRIANGLE: return 27300;
            case PlayerBodyOutfitType.POWERBALL: return 11500;
            case PlayerBodyOutfitType.RAINBOW_STAR: return 6800;
            default:
                return 0;
        }
    }
    #endregion

    #region TRAILS_OUTFIT
    /// <summary>
    /// STANDARD is always owned; other trail types read their stored flag.
    /// </summary>
    public bool HasTrailsOutfit(PlayerTrailsOutfitType type)
    {
        if (type == PlayerTrailsOutfitType.STANDARD)
        {
            return true;
        }

        return PlayerPrefs.GetInt(KEY_TRAIL_OUTFIT + type, 0) == 1;
    }
    /// <summary>
    /// Charges nothing, and notifies GooglePlayMgr and the objective dialog as the body unlock
    /// does.
    /// </summary>
    public void UnlockTrailsOutfit(PlayerTrailsOutfitType type)
    {
        PlayerPrefs.SetInt(KEY_TRAIL_OUTFIT + type, 1);
		GooglePlayMgr.Instance().TrailsSkin(type);
        ObjectiveMgr.Instance().objectiveCompleteDialog.ScheduleTrailsSkinUnlocked();
    }
    /// <summary>
    /// Uses the same refusal rules and the same charge-then-unlock order as BuyBodyOutfit.
    /// </summary>
    public bool BuyTrailsOutfit(PlayerTrailsOutfitType type)
    {
        if (HasTrailsOutfit(type))
        {
            return false;
        }

        ulong outfitPrice = GetTrailsOutfitPrice(type);
        ulong availableScore = GetAvailableScore();
        if (availableScore < outfitPrice)
        {
            return false;
        }

        RemoveScores(outfitPrice);
        UnlockTrailsOutfit(type);
        return true;
    }
    /// <summary>
    /// Unlisted trail types also cost 0.
    /// </summary>
    public ulong GetTrailsOutfitPrice(PlayerTrailsOutfitType type)
    {
        switch (type)
        {
            case PlayerTrailsOutfitType.STANDARD: return 0;
            case PlayerTrailsOutfitType.DROP: return 24200;
            case PlayerTrailsOutfitType.MAGIC_ORBS: return 15200;
            case PlayerTrailsOutfitType.RAINBOW: return 21100;
            case PlayerTrailsOutfitType.SPACED: return 12300;
            case PlayerTrailsOutfitType.SPARKS: return 11800;
            case PlayerTrailsOutfitType.THIN: return 16300;
            case PlayerTrailsOutfitType.WARPED_RAINBOW: return 18700;
            default:
                return 0;
        }
    }
    #endregion

    #region PLAYER_UPGRADE
    public int GetPlayerFollowSpeed()
    {
        // Returns the cached level, so it reads 1 until Awake has loaded the stored value.
        return CACHED_FOLLOW_SPEED;
    }
    /// <summary>
    /// Read from PlayerPrefs on every call, defaulting to level 1; unlike follow speed, it has no
    /// cache.
    /// </summary>
    public int GetPlayerFlares()
    {
        return PlayerPrefs.GetInt(KEY_PLAYER_FLARES, 1);
    }
    public bool BuyPlayerFollowSpeed()
    {
        int playerSpeed = GetPlayerFollowSpeed();
        // Levels up to 6 can still be raised, so the highest reachable level is 7: at level 3 the
        // purchase costs 6940 and leaves level 4.
        if (playerSpeed > 6)
        {
            return false;
        }

        ulong playerSpeedPrice = GetPlayerFollowSpeedPrice();
        ulong availableScore = GetAvailableScore();
        if (availableScore < playerSpeedPrice)
        {
            return false;
        }

        RemoveScores(playerSpeedPrice);
        playerSpeed++;
        // Persisted and cached together, so that GetPlayerFollowSpeed matches the stored level.
        PlayerPrefs.SetInt(KEY_PLAYER_SPEED, playerSpeed);
        CACHED_FOLLOW_SPEED = playerSpeed;
        return true;
    }
    public bool BuyPlayerFlares()
    {
        int playerFlares = GetPlayerFlares();
        // Same cap as follow speed: levels 1 to 6 can be raised, ending at 7.
        if (playerFlares > 6)
        {
            return false;
        }

        ulong playerFlaresPrice = GetPlayerFlaresPrice();
        ulong availableScore = GetAvailableScore();
        if (availableScore < playerFlaresPrice)
        {
            return false;
        }

        RemoveScores(playerFlaresPrice);
        playerFlares++;
        PlayerPrefs.SetInt(KEY_PLAYER_FLARES, playerFlares);
        return true;
    }
    public ulong GetPlayerFollowSpeedPrice()
    {
        int playerSpeed = GetPlayerFollowSpeed();
        // The current level sets the price of the next step; levels outside 1..10 fall back to 15
        // raised to the level, so level 0 costs 1.
        switch (playerSpeed)
        {
            case 1: return 155;
            case 2: return 1320;
            case 3: return 6940;
            case 4: return 24100;
            case 5: return 65950;
            case 6: return 148000;
            case 7: return 270000;
            case 8: return 512200;
            case 9: return 1035000;
            case 10: return 2005300;
            default:
                return (ulong)Mathf.Pow(15, playerSpeed);
        }
    }
    public ulong GetPlayerFlaresPrice()
    {
        int playerFlares = GetPlayerFlares();
        // Same table shape as follow speed, with its own prices and the same fallback of 15 raised
        // to the level.
        switch (playerFlares)
        {
            case 1: return 185;
            case 2: return 1430;
            case 3: return 8440;
            case 4: return 27220;
            case 5: return 84950;
            case 6: return 182500;
            case 7: return 294500;
            case 8: return 530200;
            case 9: return 1107000;
            case 10: return 2203000;
            default:
                return (ulong)Mathf.Pow(15, playerFlares);
        }
    }
    #endregion

    #region SCORE_COLOR_POWERS
    void LoadScoreColorPowers()
    {
        // For each of the 8 types, overwrites the matching entry with the stored power, or with
        // its default if none is stored.
        for (int i = 0; i < 8; i++)
        {
            EnemyType type = (EnemyType)i;
            for (int s = 0; s < _scoreColorPowers.Count; s++)
            {
                if (_scoreColorPowers[s].enemyType == type)
                {
                    _scoreColorPowers[s].power = PlayerPrefs.GetFloat(KEY_SCORECOLORPOWER + type, GetScorePowerDefaultValue(type));
                    break;
                }
            }
        }
    }
    public float GetScoreColorPower(EnemyType type)
    {
        for (int i = 0; i < _scoreColorPowers.Count; i++)
        {
            if (_scoreColorPowers[i].enemyType == type)
            {
                return _scoreColorPowers[i].power;
            }
        }

        // A type with no entry reports power 1.
        return 1;
    }
    public float GetNormalizedScoreColorPower(EnemyType type)
    {
        // Turns power into a multiplier: BLUE at its default of 3 gives 1.3, and each added point
        // adds 0.1.
        return 1 + (GetScoreColorPower(type) / 10);
    }
    /// <summary>
    /// There is no upper limit: every purchase adds one point as long as the score covers the
    /// rising price.
    /// </summary>
    public bool BuyScoreColorPower(EnemyType type)
    {
        ulong scoreColorPowerPrice = GetScoreColorPowerPrice(type);
        ulong availableScore = GetAvailableScore();
        if (availableScore < scoreColorPowerPrice)
        {
            return false;
        }

        RemoveScores(scoreColorPowerPrice);
        // Reads the stored value rather than the cache, then writes both, so the cache and
        // PlayerPrefs agree afterwards.
        float power = PlayerPrefs.GetFloat(KEY_SCORECOLORPOWER + type, GetScorePowerDefaultValue(type));
        power++;
        for (int i = 0; i < _scoreColorPowers.Count; i++)
        {
            if (_scoreColorPowers[i].enemyType == type)
            {
                _scoreColorPowers[i].power = power;
                break;
            }
        }

        PlayerPrefs.SetFloat(KEY_SCORECOLORPOWER + type, power);
        return true;
    }
    public void AddFreeScoreColorPower(EnemyType type, int count)
    {
        // Adds count points without charging and updates the cache and storage the same way a
        // purchase does.
        float power = PlayerPrefs.GetFloat(KEY_SCORECOLORPOWER + type, GetScorePowerDefaultValue(type));
        power += count;
        for (int i = 0; i < _scoreColorPowers.Count; i++)
        {
            if (_scoreColorPowers[i].enemyType == type)
            {
                _scoreColorPowers[i].power = power;
                break;
            }
        }
        PlayerPrefs.SetFloat(KEY_SCORECOLORPOWER + type, power);
    }
    public ulong GetScoreColorPowerPrice(EnemyType type)
    {
        float power = PlayerPrefs.GetFloat(KEY_SCORECOLORPOWER + type, GetScorePowerDefaultValue(type));
        // Two price curves meet at 10. Power 3 costs 13.95 + 6.47, truncated to 20, and power 10
        // costs 96, while power 11 jumps to 55 + 1331 = 1386.
        if (power <= 10)
        {
            return (ulong)(power * 4.65f + Mathf.Pow(power, 1.7f));
        }
        else
        {
            return (ulong)(power * 5 + Mathf.Pow(power, 3));
        }

    }

    float GetAvarageScoreColorPower()
    {
        float avarage = 0;
        for (int i = 0; i < _scoreColorPowers.Count; i++)
        {
            avarage += _scoreColorPowers[i].power;
        }

        // Count is 8 after Awake; with an empty list, before Awake, this divides 0 by 0 and yields
        // NaN.
        return avarage / _scoreColorPowers.Count;
    }
    public float GetNormalizedScoreColorPower()
    {
        // With all defaults the powers sum to 43, for an average of 5.375, giving 1 + 5.375 / 25 =
        // 1.215.
        return 1 + (GetAvarageScoreColorPower() / 25);
    }
    float GetScorePowerDefaultValue(EnemyType type)
    {
        switch (type)
        {
            case EnemyType.BLUE: return 3;
            case EnemyType.GREEN: return 4;
            case EnemyType.ORANGE: return 4;
            case EnemyType.RED: return 6;
            case EnemyType.NATURE_GREEN: return 5;
            case EnemyType.PURPLE: return 6;
            case EnemyType.YELLOW: return 7;

            // SILVER and any value outside the listed types get 8.
            case EnemyType.SILVER:
            default:
                return 8;
        }
    }
    #endregion

    #region ACHIEVMENTS
    /// <summary>
    /// Each achievement counter writes through to PlayerPrefs on set and reads from it on each get,
    /// defaulting to 0.
    /// </summary>
    public int GamesPlayed
    {
        set { PlayerPrefs.SetInt(KEY_GAMES_PLAYED, value); }
        get { return PlayerPrefs.GetInt(KEY_GAMES_PLAYED, 0); }
    }
    public int GiftsOpened
    {
        set { PlayerPrefs.SetInt(KEY_GIFTS_OPENED, value); }
        get { return PlayerPrefs.GetInt(KEY_GIFTS_OPENED, 0); }
    }
    public int SurivalMaxWaves
    {
        set { PlayerPrefs.SetInt(KEY_SURVIVAL_MAX_WAVES, value); }
        get { return PlayerPrefs.GetInt(KEY_SURVIVAL_MAX_WAVES, 0); }
    }
    public int SurvivalMaxCrystals
    {
        set { PlayerPrefs.SetInt(KEY_SURVIVAL_MAX_CRYSTALS, value); }
        get { return PlayerPrefs.GetInt(KEY_SURVIVAL_MAX_CRYSTALS, 0); }
    }
    #endregion
    public static PlayerData Instance()
    {
        // Searches the scene only when nothing valid is cached; if no PlayerData is found, it logs
        // and returns null.
        if (!instance)
        {
            instance = FindObjectOfType(typeof(PlayerData)) as PlayerData;
            if (!instance)
                Debug.Log("There need to be at least one active PlayerData on the scene");
        }
        return instance;
    }
}
