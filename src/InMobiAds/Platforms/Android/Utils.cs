/*
 * Fully qualified Java class names for the InMobi Unity plugin's main class, a dummy listener, and
 * the banner and interstitial ad classes with their listeners, kept as constants for Android Java
 * interop.
 */
using UnityEngine;

namespace InMobiAds.Platforms.Android
{
    internal class Utils
    {
        public const string InMobiPluginClassName = "com.unity.inmobi.plugin.InMobiPlugin";

        public const string InMobiPluginDummyListener = "com.unity.inmobi.plugin.InMobiPluginDummyListener";

        public const string BannerAdClassName = "com.unity.inmobi.plugin.Banner";

        public const string BannerAdListenerClassName = "com.unity.inmobi.plugin.UnityBannerAdListener";

        public const string InterstitialAdClassName = "com.unity.inmobi.plugin.Interstitial";

        public const string InterstitialAdListenerClassName = "com.unity.inmobi.plugin.UnityInterstitialAdListener";
    }
}
