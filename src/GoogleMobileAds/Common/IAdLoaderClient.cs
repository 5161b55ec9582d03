using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// LoadAd returns nothing, so subscribe to both events before calling it in order to observe
    /// the outcome.
    /// </summary>
    public interface IAdLoaderClient
    {
        // Called when an ad request failed to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Called when a custom native ad template has loaded.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Sends a request to load an ad.
        void LoadAd(AdRequest request);
    }
}
namespace GoogleMobileAds.Api
{
    /// <summary>
    /// CustomTemplate is the only member and has the value 0.
    /// </summary>
    public enum NativeAdType
    {
        CustomTemplate
    }
}
