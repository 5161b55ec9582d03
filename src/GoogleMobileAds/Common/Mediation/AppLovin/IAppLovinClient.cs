namespace GoogleMobileAds.Common.Mediation.AppLovin
{
    /// <summary>
    /// Initialize returns nothing, so callers cannot tell from it whether setup succeeded.
    /// </summary>
    public interface IAppLovinClient
    {
        // Initializes an AppLovin SDK instance.
        void Initialize();
    }
}
