/*
 * Static entry points for full-screen, banner and content-request ads. On the AdMob side, one
 * InterstitialAd lives in a static field: RequestAdMobInterstitial builds and loads it, and
 * ShowAdmobInterstitial shows it when it is loaded and requests the next one on close or when it
 * is not ready. On the MoPub side, LoadMopub picks a video or interstitial unit from a persisted
 * counter, and ShowMopub shows whichever unit was last requested. Both MoPub paths share
 * MoPubManager.INTERSTITIAL_AD_STATE and MP_RequestedUnit, so a show only acts after a load has
 * left the state AVAILABLE. No ad is requested or shown by these methods once
 * PreferenceManager.AdsRemoved is set.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class AdManager
{
        #region Constants

         public static int AD_COUNT_SESSION = 0;
         
        public const string AD_COUNT_PREFERENCE = "AD_COUNT_PREFERENCE";
        /// <summary>
        /// Each read and write goes straight to PlayerPrefs under AD_COUNT_PREFERENCE, so the count
        /// survives restarts and an unset key reads as 0. AD_COUNT++ is one read followed by one
        /// write.
        /// </summary>
        public static int AD_COUNT 
        {
            get
            {
                return PlayerPrefs.GetInt (AD_COUNT_PREFERENCE, 0);
            }

            set 
            {
                PlayerPrefs.SetInt (AD_COUNT_PREFERENCE, value);
            }

        }

        public const int SKIP_AD_TILL = 1;

        public const string TAPJOY_APP_SECRET_KEY = "YOUR_TAPJOY_APP_SECRET_KEY";
        public const string TAPJOY_APP_ID = "YOUR_TAPJOY_APP_ID";
        public const string TAPJOY_RECONNECT_ID = "YOUR_TAPJOY_RECONNECT_ID";

        public static bool TAPJOY_INIT = false;



        public const string CB_APPID = "YOUR_CHARTBOOST_APP_ID";
        public const string CB_APPSIGNATURE = "YOUR_CHARTBOOST_APP_SIGNATURE";

        public const string AdMob_BannerAd = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
        public const string AdMob_AllInterstitial = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

        public const string PH_GAMELAUNCH = "game_launch";
        public const string PH_GAMERESUME = "game_resume"; 
        public const string PH_LEVELCOMPLETE = "level_complete";
        public const string PH_STOREOPEN = "store_open";
        public const string PH_MAINMENU = "main_menu";
        public const string PH_INAPPOPEN = "iap_open";

        public const int P_ANDROID = 0;
        public const int P_AMAZON = 1;

    
    public const int PLATFORM = P_ANDROID; 

        #endregion

    public const string MP_BannerAd = "YOUR_MOPUB_BANNER_AD_UNIT_ID";
    public const string MP_AllInterstitial = "YOUR_MOPUB_INTERSTITIAL_AD_UNIT_ID";
    public const string MP_VIDEO = "YOUR_MOPUB_VIDEO_AD_UNIT_ID";
    /// <summary>
    /// Holds the unit id most recently passed to requestInterstitialAd, and ShowMopubContent shows
    /// that unit. It starts as the interstitial unit, so a show with no earlier load targets the
    /// interstitial.
    /// </summary>
    static string MP_RequestedUnit = MP_AllInterstitial;
        
    public static BannerView bannerView;

    /// <summary>
    /// Replaced on each RequestAdMobInterstitial call and null until the first one, so
    /// ShowAdmobInterstitial needs a request to have run before it.
    /// </summary>
    public static InterstitialAd interstitial;
    

    #region AdMob Specific
    
    /// <summary>
    /// Each call creates a new InterstitialAd rather than reloading the old one, so handlers
    /// attached to the previous instance stay with it. Loading is asynchronous, and IsLoaded only
    /// becomes true later.
    /// </summary>
    public static void RequestAdMobInterstitial()
    {
        if (PreferenceManager.AdsRemoved)
            return;

        interstitial = new InterstitialAd(AdMob_AllInterstitial);
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
        Debug.Log("RequestAdMobInterstitial");
    }

    
    public static void ShowAdmobInterstitial()
    {
        if (PreferenceManager.AdsRemoved)
            return;

        // When the ad is not ready, nothing is shown and a fresh load starts, so the ad appears on
        // a later call rather than this one.
        if (interstitial.IsLoaded())
        {
            // The close handler requests the next interstitial, which replaces this instance, so
            // each handler is attached to an object that is shown at most once.
            interstitial.AdClosed += (object sender, System.EventArgs e) =>
            {
                RequestAdMobInterstitial();
            };

            interstitial.Show();
            Debug.Log("ShowAdmonInterstitial");
        }
        else
        {
            RequestAdMobInterstitial();
        }
    }
    
    #region Banner callback handlers
    /// <summary>
    /// These banner and interstitial handlers only write to the log. They are instance methods on a
    /// class whose other members are static, so subscribing them needs an AdManager instance.
    /// </summary>
    public void HandleAdLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdLoaded event received.");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdOpened event received");
    }

    void HandleAdClosing(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdClosing event received");
    }

    public void HandleAdClosed(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, System.EventArgs args)
    {
        Debug.Log("HandleAdLeftApplication event received");
    }

    #endregion
    
    #region AdInterstitial callback handlers

    public void HandleInterstitialLoaded(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialLoaded event received.");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialClosing event received");
    }

    public void HandleInterstitialClosed(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialClosed event received");
    }

    public void HandleInterstitialLeftApplication(object sender, System.EventArgs args)
    {
        Debug.Log("HandleInterstitialLeftApplication event received");
    }
    #endregion
    
    #endregion

    #region Upsight

    /// <summary>
    /// The lookup by tag runs on every access, with no caching. If no object carries the
    /// UpsightManager tag, FindGameObjectWithTag returns null and the GetComponent call throws.
    /// </summary>
    public static UpsightAdmanager upSightAdmanager
    {
        get
        {
            return GameObject.FindGameObjectWithTag("UpsightManager").GetComponent<UpsightAdmanager>();
        }
    }

    /// <summary>
    /// Forwards the placement tag to the tagged UpsightAdmanager, and only while ads are not
    /// removed.
    /// </summary>
    public static void ShowPHContent(string tag)
    {
        if (!PreferenceManager.AdsRemoved)
        {
            upSightAdmanager.SendContentRequest(tag);
        }
    }

    #endregion

    // All Mopub Creative Based
    # region MOPUB
   
    static void LoadMopubInterstitial()
    {
        Debug.Log("AD_LOG: ADManager.LoadMopubInterstitial");

        if (!PreferenceManager.AdsRemoved)
        {
            // A request goes out only when the state is neither AVAILABLE nor LOADING, which keeps
            // a ready or pending ad from being replaced. When no request is made, MP_RequestedUnit
            // keeps its earlier value.
            if (MoPubManager.INTERSTITIAL_AD_STATE != MoPubManager.INTERSTITIAL_STATES.AVAILABLE &&
                MoPubManager.INTERSTITIAL_AD_STATE != MoPubManager.INTERSTITIAL_STATES.LOADING)
            {
                Debug.Log("AD_LOG: Loading Interstitial. Ad State: " + MoPubManager.INTERSTITIAL_AD_STATE);
                MoPubAndroid.requestInterstitialAd(MP_AllInterstitial, string.Empty);
                MP_RequestedUnit = MP_AllInterstitial;
                // Marking LOADING right after the request blocks further requests from both load
                // methods until the state moves on.
                MoPubManager.INTERSTITIAL_AD_STATE = MoPubManager.INTERSTITIAL_STATES.LOADING;
            } else
            {
                Debug.Log("AD_LOG: Interstitial is already laoded. Ad State: " + MoPubManager.INTERSTITIAL_AD_STATE);
            }
        }
    }

    
    static void LoadMopubVideo()
    {
        Debug.Log("AD_LOG: ADManager.LoadMopubVideo");

        if (!PreferenceManager.AdsRemoved)
        {
            // Same gate as LoadMopubInterstitial on the same shared state, so a video cannot be
            // requested while an interstitial is loading or ready, and the reverse also holds.
            if (MoPubManager.INTERSTITIAL_AD_STATE != MoPubManager.INTERSTITIAL_STATES.AVAILABLE &&
                MoPubManager.INTERSTITIAL_AD_STATE != MoPubManager.INTERSTITIAL_STATES.LOADING)
            {
                Debug.Log("AD_LOG: Loading Interstitial. Ad State: " + MoPubManager.INTERSTITIAL_AD_STATE);
                MoPubAndroid.requestInterstitialAd(MP_VIDEO, string.Empty);
                MP_RequestedUnit = MP_VIDEO;
                MoPubManager.INTERSTITIAL_AD_STATE = MoPubManager.INTERSTITIAL_STATES.LOADING;
            }
            else
            {
                Debug.Log("AD_LOG: Interstitial is already laoded. Ad State: " + MoPubManager.INTERSTITIAL_AD_STATE);
            }
        }
    }
    static void ShowMopubContent()
    {
        Debug.Log("AD_LOG: ADManager.ShowMopubContent");

        if (!PreferenceManager.AdsRemoved)
        {
            Debug.Log("AD_LOG: Mopub full show");
            if (MoPubManager.INTERSTITIAL_AD_STATE == MoPubManager.INTERSTITIAL_STATES.AVAILABLE)
            {
                // Shows the unit whose ad was last asked for: the interstitial or the video.
                MoPubAndroid.showInterstitialAd(MP_RequestedUnit);
                // Moving to SHOWING opens the gate in both load methods, so the next LoadMopub
                // call requests a fresh ad.
                MoPubManager.INTERSTITIAL_AD_STATE = MoPubManager.INTERSTITIAL_STATES.SHOWING;
            }
            else
            {
                Debug.Log("AD_LOG: Ad is not ready. Ad State: " + MoPubManager.INTERSTITIAL_AD_STATE);
            }
        }
    }

    public static void ShowMopub() {
        Debug.Log("AD_LOG: ADManager.ShowMopub");
        ShowMopubContent();
    }

    public static void LoadMopub()
    {
        Debug.Log("AD_LOG: ADManager.LoadMopub");
        // The counter rises on every call, including early plays and removed ads, so the
        // video/interstitial pattern counts calls, not ads shown.
        AD_COUNT++;

        // Nothing is requested while the play count is 1 or less, although the counter has already
        // moved.
        if (PreferenceManager.NumberOfTimesGameIsPlayed > 1)
        {
            // Traced through: AD_COUNT values 1, 3, 6 and 9 request the video unit, and 2, 4, 5, 7
            // and 8 request the interstitial.
            if (AD_COUNT == 1 || AD_COUNT % 3 == 0) // First Ad is a Video Ad, then it interchanges
            {
                Debug.LogError("AD_LOG: ADManager.LoadMopub -> LoadMopubVideo");
                LoadMopubVideo();
            }
            else
            {
                Debug.LogError("AD_LOG: ADManager.LoadMopub -> LoadMopubInterstitial");
                LoadMopubInterstitial();
            }
        }
    }
    


    #endregion

}
