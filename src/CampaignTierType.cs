/// <summary>
/// Five campaign tiers with ordinals from 0 (CARBON) to 4 (DIAMOND).
/// </summary>
public enum CampaignTierType
{
	CARBON,
	AQUA,
	BERYLLIUM,
	PALLADIUM,
	DIAMOND
}
