/*
 * Wraps the Google Mobile Ads SDK for one scene component, which initializes the SDK in Awake and
 * keeps a rewarded video, an interstitial and a bottom banner loaded. Premium status is read from
 * PlayerData at startup and can be changed through PremiumEnabled; it removes the banner, skips
 * interstitials and keeps videos from playing. Video display is event driven: ShowVideo either
 * plays a ready video or shows adBackground and starts a load, and the OnAdLoaded handler plays
 * the video if that background is still up. Callers subscribe to onReward and onFailed and reach
 * the component through Instance.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdmobManager : MonoBehaviour
{
	private readonly string APP_ID = "YOUR_ADMOB_APP_ID";
    private string BANNER_ID = string.Empty;
    private string REWARDED_VIDEO_ID = string.Empty;
    private string INTERSTITIAL_ID = string.Empty;

    private RewardBasedVideoAd videoAd;
    private BannerView banner;
    private bool listenersSet;
    public AdBackground adBackground;
    /// <summary>
    /// Keeps LoadVideoAd from starting overlapping requests: set when a load starts and cleared by
    /// every video callback except OnAdLeavingApplication.
    /// </summary>
    private bool VIDEO_LOADING;
    private float nextBannerCheck;

    public delegate void OnAdRewarded();
    public event OnAdRewarded onReward;

    public delegate void OnAdFailed();
    public event OnAdFailed onFailed;

    private float timeNow;
    private bool premiumEnabled;

    private InterstitialAd interstitial;

    public bool PremiumEnabled
    {
        set 
        {
            // Turning premium on removes the banner through ToggleBanner; turning it off only
            // stores the flag, and the banner comes back on the next ToggleBanner call.
            premiumEnabled = value;
            if (premiumEnabled)
            {
                ToggleBanner(false);
            }
        }
    }

    void Awake ()
	{
        MobileAds.Initialize(APP_ID);
        MobileAds.SetApplicationMuted(true);


        AppLovin.InitializeSdk();
        AppLovin.SetMuted("true");

        // The unit IDs must be set before the loads below, which read them; the listeners go on
        // before the first video load so its callbacks are handled.
        BANNER_ID = "YOUR_BANNER_AD_UNIT_ID";
        REWARDED_VIDEO_ID = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";
        INTERSTITIAL_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        premiumEnabled = PlayerData.Instance().IsPremium;


        adBackground.Hide ();
        SetVideoListeners ();
        LoadVideoAd ();

        LoadInterstitial();

        if (!premiumEnabled)
        {
            InitializeBanner ();
        }
	}

    /// <summary>
    /// Replaces any previous interstitial by destroying it first, then loads a new one with a
    /// request that registers a test device.
    /// </summary>
    void LoadInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        interstitial = new InterstitialAd(INTERSTITIAL_ID);

        AdRequest request = new AdRequest.Builder()
        .AddTestDevice("YOUR_TEST_DEVICE_ID")
        .Build();

        interstitial.LoadAd(request);
    }

    public void ShowInterstitial()
    {
        if (premiumEnabled)
        {
            return;
        }

        // When nothing is ready, the call only starts a load, so the ad appears on a later call
        // rather than this one.
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            LoadInterstitial();
        }
    }

    void SetVideoListeners ()
	{
        videoAd = RewardBasedVideoAd.Instance;

		// The video object is a shared instance, so this flag keeps the handlers from being
		// attached twice, which would fire onReward twice per reward.
		if (!listenersSet) {
			videoAd.OnAdLoaded += (object a, EventArgs b) => {
				VIDEO_LOADING = false;
				// Finishes the deferred show begun by ShowVideo: the video plays only while
				// adBackground is up, so hiding it through CancelAdClicked cancels the show.
				if (adBackground.IsShowing() && !premiumEnabled) {
					ShowVideo ();
				}
			};

			videoAd.OnAdFailedToLoad += (object a, AdFailedToLoadEventArgs b) => {
				VIDEO_LOADING = false;
				if(onFailed != null)
				{
					onFailed.Invoke();
				}

				// The retry dialog appears only over the level-completed dialog; onFailed fires in
				// every case.
				if(DialogMgr.Instance().levelCompletedDialog.Showing)
				{
					ShowVideoFailedDialog();
				}

				adBackground.Hide();
			};

			videoAd.OnAdOpening += (object a, EventArgs b) => {
				VIDEO_LOADING = false;
			};

			videoAd.OnAdStarted += (object a, EventArgs b) => {
				VIDEO_LOADING = false;
			};

			videoAd.OnAdRewarded += (object a, Reward b) => {
				VIDEO_LOADING = false;
				if (onReward != null) {
					onReward.Invoke ();
				}
			};

			videoAd.OnAdClosed += (object a, EventArgs b) => {
				VIDEO_LOADING = false;
				adBackground.Hide ();
				LoadVideoAd ();
			};

			videoAd.OnAdLeavingApplication += (object a, EventArgs b) => {
				adBackground.Hide ();
			};

			listenersSet = true;
		}
	}
		
	public void ShowVideo ()
	{
        if (IsVideoLoaded () && !premiumEnabled) {
            videoAd.Show ();
		} else {
			adBackground.Show ();
			LoadVideoAd ();
		}
	}

    /// <summary>
    /// Unlike ShowVideo, shows no waiting screen, so with nothing loaded it only starts a load, and
    /// the video does not play on arrival unless adBackground is already showing.
    /// </summary>
    public void ShowNoRewardVideo()
    {
        if (IsVideoLoaded() && !premiumEnabled)
        {
            videoAd.Show();
        }
        else
        {
            LoadVideoAd();
        }
    }

    public void LoadVideoAd ()
	{
		if (!VIDEO_LOADING) {
			VIDEO_LOADING = true;
			videoAd = RewardBasedVideoAd.Instance;
			AdRequest request = new AdRequest.Builder()
                                .AddTestDevice ("YOUR_TEST_DEVICE_ID")
                                .Build ();
			videoAd.LoadAd (request, REWARDED_VIDEO_ID);
		}
	}

    public bool IsVideoLoaded()
	{
		return videoAd != null && videoAd.IsLoaded ();
	}

	public void CancelAdClicked()
	{
		adBackground.Hide ();
	}

	private void ShowVideoFailedDialog ()
	{
		GenericDialog dialog = DialogMgr.Instance ().CreateGeneric ();
		dialog.Title ("Video Failed");
		dialog.Message ("The video could not be loaded.\nPlease try again in few minutes.");
		dialog.LeftButton ("ok", () => { });
		dialog.RightButton ("cancel", () => { });
		dialog.Show ();
	}

	///-------------------------banner

	void InitializeBanner()
	{
		// An existing banner is destroyed before a new bottom banner is built and loaded; the
		// handlers attached after LoadAd have empty bodies.
		if (banner != null) {
			banner.Destroy ();
		}

		banner = new BannerView (BANNER_ID, AdSize.Banner, AdPosition.Bottom);
        AdRequest request = new AdRequest.Builder()
                            .Build();

        banner.LoadAd (request);

        banner.OnAdClosed += OnBannerClosed;
        banner.OnAdFailedToLoad += OnBannerFailedToLoad;
        banner.OnAdLoaded += OnBannerLoaded;
        banner.OnAdOpening += OnBannerOpened;
        banner.OnAdLeavingApplication += OnBannerLeftApplication;
	}

    public void OnBannerLoaded(object sender, EventArgs args)
    {
    }

    public void OnBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
    }

    public void OnBannerOpened(object sender, EventArgs args)
    {
    }

    public void OnBannerLeftApplication(object sender, EventArgs args)
    {
    }

    void OnBannerClosed(object sender, EventArgs args)
    {
    }

    public void ToggleBanner (bool show)
	{
        // Premium destroys the banner and drops the reference, so a later call builds a new one.
        if(premiumEnabled)
        {
            show = false;
            if (banner != null)
            {
                banner.Hide();
                banner.Destroy();
                banner = null;
            }
            return;
        }

        // With no banner yet, the call builds and loads one whatever show is, for example after
        // premium is turned off.
        if (banner != null) {
			
			if (show) {
				banner.Show ();
			} else {
				banner.Hide ();
			}
		} else {
			InitializeBanner ();
		}
	}

	private static AdmobManager instance;

	public static AdmobManager Instance ()
	{		
		// Unity's bool test treats a destroyed manager as missing; with none in the scene the call
		// logs, returns null and searches again next time.
		if (!instance) {
			instance = FindObjectOfType (typeof(AdmobManager)) as AdmobManager;  

			if (!instance) {
				Debug.Log ("There need to be at least one active AdmobManager on the scene");
			}
		}
	    return instance;
	}
}
