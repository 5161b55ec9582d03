/// <summary>
/// Holds string ids for thirty-nine achievements and three leaderboards as constants. Each value is
/// the constant's name in upper case with an _ID suffix. No code runs here, and the class only
/// gives names to these ids. Because the members are const, the compiler copies each value into
/// every assembly that references it at build time. A changed id therefore reaches a caller only
/// after that caller is rebuilt.
/// </summary>
public static class GPGSIds
{
	/// <summary>
	/// Gift-count achievements at 10, 50 and 100.
	/// </summary>
	public const string achievement_10_gifts = "ACHIEVEMENT_10_GIFTS_ID";

	public const string achievement_50_gifts = "ACHIEVEMENT_50_GIFTS_ID";

	public const string achievement_100_gifts = "ACHIEVEMENT_100_GIFTS_ID";

	/// <summary>
	/// Games-played achievements appear out of numeric order (500, 1000, 50, 300, 100, 5000). Look
	/// each one up by name, not by its position.
	/// </summary>
	public const string achievement_500_games = "ACHIEVEMENT_500_GAMES_ID";

	public const string achievement_1000_games = "ACHIEVEMENT_1000_GAMES_ID";

	public const string achievement_50_games = "ACHIEVEMENT_50_GAMES_ID";

	public const string achievement_300_games = "ACHIEVEMENT_300_GAMES_ID";

	public const string achievement_100_games = "ACHIEVEMENT_100_GAMES_ID";

	public const string achievement_5000_games = "ACHIEVEMENT_5000_GAMES_ID";

	/// <summary>
	/// Twelve level achievements run from 400 down to 20 and then continue with 70, 50, 30 and 10.
	/// </summary>
	public const string achievement_level_400 = "ACHIEVEMENT_LEVEL_400_ID";

	public const string achievement_level_320 = "ACHIEVEMENT_LEVEL_320_ID";

	public const string achievement_level_240 = "ACHIEVEMENT_LEVEL_240_ID";

	public const string achievement_level_160 = "ACHIEVEMENT_LEVEL_160_ID";

	public const string achievement_level_80 = "ACHIEVEMENT_LEVEL_80_ID";

	public const string achievement_level_60 = "ACHIEVEMENT_LEVEL_60_ID";

	public const string achievement_level_40 = "ACHIEVEMENT_LEVEL_40_ID";

	public const string achievement_level_20 = "ACHIEVEMENT_LEVEL_20_ID";

	public const string achievement_level_70 = "ACHIEVEMENT_LEVEL_70_ID";

	public const string achievement_level_50 = "ACHIEVEMENT_LEVEL_50_ID";

	public const string achievement_level_30 = "ACHIEVEMENT_LEVEL_30_ID";

	public const string achievement_level_10 = "ACHIEVEMENT_LEVEL_10_ID";

	/// <summary>
	/// Nine outfit achievements whose names match the non-STANDARD members of PlayerBodyOutfitType,
	/// with black_hole matching BLACKHOLE.
	/// </summary>
	public const string achievement_donut_outfit = "ACHIEVEMENT_DONUT_OUTFIT_ID";

	public const string achievement_heart_outfit = "ACHIEVEMENT_HEART_OUTFIT_ID";

	public const string achievement_disco_outfit = "ACHIEVEMENT_DISCO_OUTFIT_ID";

	public const string achievement_black_hole_outfit = "ACHIEVEMENT_BLACK_HOLE_OUTFIT_ID";

	public const string achievement_rainbow_star_outfit = "ACHIEVEMENT_RAINBOW_STAR_OUTFIT_ID";

	public const string achievement_poly_triangle_outfit = "ACHIEVEMENT_POLY_TRIANGLE_OUTFIT_ID";

	public const string achievement_geometric_triangle_outfit = "ACHIEVEMENT_GEOMETRIC_TRIANGLE_OUTFIT_ID";

	public const string achievement_powerball_outfit = "ACHIEVEMENT_POWERBALL_OUTFIT_ID";

	public const string achievement_magnet_outfit = "ACHIEVEMENT_MAGNET_OUTFIT_ID";

	/// <summary>
	/// Seven trail achievements whose names parallel the non-STANDARD members of
	/// PlayerTrailsOutfitType, with water_drops set against DROP.
	/// </summary>
	public const string achievement_rainbow_trails = "ACHIEVEMENT_RAINBOW_TRAILS_ID";

	public const string achievement_thin_trails = "ACHIEVEMENT_THIN_TRAILS_ID";

	public const string achievement_magic_orbs_trails = "ACHIEVEMENT_MAGIC_ORBS_TRAILS_ID";

	public const string achievement_water_drops_trails = "ACHIEVEMENT_WATER_DROPS_TRAILS_ID";

	public const string achievement_spaced_trails = "ACHIEVEMENT_SPACED_TRAILS_ID";

	public const string achievement_sparks_trails = "ACHIEVEMENT_SPARKS_TRAILS_ID";

	public const string achievement_warped_rainbow_trails = "ACHIEVEMENT_WARPED_RAINBOW_TRAILS_ID";

	public const string achievement_is_it_for_me = "ACHIEVEMENT_IS_IT_FOR_ME_ID";

	public const string achievement_its_over_10_thousand = "ACHIEVEMENT_ITS_OVER_10_THOUSAND_ID";

	/// <summary>
	/// Three leaderboard ids follow: two for survival and one for the campaign.
	/// </summary>
	public const string leaderboard_survival_top_waves = "LEADERBOARD_SURVIVAL_TOP_WAVES_ID";

	public const string leaderboard_survival_top_crystals = "LEADERBOARD_SURVIVAL_TOP_CRYSTALS_ID";

	public const string leaderboard_campain_top_levels = "LEADERBOARD_CAMPAIN_TOP_LEVELS_ID";
}
