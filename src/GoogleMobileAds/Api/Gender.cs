/*
 * Three gender values for the ads API; Unknown is ordinal 0, the default.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female
    }
}
