/*
 * Central controller for ads and analytics, reached through a lazily created singleton. Init sets
 * up Chartboost, the AdMob test devices, the UniRate texts and a Flurry session, then pre-caches
 * interstitials. OnEnable and OnApplicationPause count sessions in PlayerPrefs, and each resume
 * tries to show an interstitial. ShowInterstitial shows something only after enough games, more
 * than three sessions and a 180-second gap since the last ad stamped by InterstitialShown. A
 * Chartboost interstitial disables game input, and the finish handler registered in Init turns it
 * back on.
 */
using UnityEngine;
using System;

public class AdManager
{
    /// <summary>
    /// Ads stay off until Stats.instance.gamesPlayed reaches these counts, so with 10 the first ten
    /// games see neither banners nor interstitials.
    /// </summary>
    private const int INTERSTITIALS_START_AFTER_GAME    = 10;
    private const int BANNERS_START_AFTER_GAME          = 10;

    private const bool ADMOB_ENABLED = true;

    private const string ADMOB_ID_ANDROID               = "YOUR_ADMOB_BANNER_ID_ANDROID";
    private const string ADMOB_INTERSTITIAL_ID_ANDROID  = "YOUR_ADMOB_INTERSTITIAL_ID_ANDROID";

    private const string ADMOB_ID_IOS                   = "YOUR_ADMOB_BANNER_ID_IOS";
    private const string ADMOB_INTERSTITIAL_ID_IOS      = "YOUR_ADMOB_INTERSTITIAL_ID_IOS";

    // Chartboost info
    private const string CHARTBOOST_APP_ID_IOS = "YOUR_CHARTBOOST_APP_ID_IOS";
    private const string CHARTBOOST_APP_SIGNATURE_IOS = "YOUR_CHARTBOOST_APP_SIGNATURE_IOS";

    private const string CHARTBOOST_APP_ID_ANDROID = "YOUR_CHARTBOOST_APP_ID_ANDROID";
    private const string CHARTBOOST_APP_SIGNATURE_ANDROID = "YOUR_CHARTBOOST_APP_SIGNATURE_ANDROID";

    private const string FLURRY_APP_ID_IOS = "YOUR_FLURRY_APP_ID_IOS";
    private const string FLURRY_APP_ID_ANDROID = "YOUR_FLURRY_APP_ID_ANDROID";

    /// <summary>
    /// Backing field for the lazy singleton; OnEnable also checks it to decide whether Init still
    /// has to run.
    /// </summary>
    private static AdManager _instance;

    private bool _uniRatePromptAllowed;
    /// <summary>
    /// Set after the first banner is made, so later CreateBanner calls call hideBanner(false) on it
    /// instead of creating another, and DestroyBanner calls hideBanner(true) instead of
    /// destroyBanner.
    /// </summary>
    private bool bannerCreated = false;

    public void Init()
    {
        AdMob.setTestDevices(new string[] { "YOUR_TEST_DEVICE_ID_1", "YOUR_TEST_DEVICE_ID_2" });

        Chartboost.init(CHARTBOOST_APP_ID_ANDROID, CHARTBOOST_APP_SIGNATURE_ANDROID, CHARTBOOST_APP_ID_IOS, CHARTBOOST_APP_SIGNATURE_IOS, true);
        ChartboostAndroid.setImpressionsUseActivities(true);

        // Undoes what ShowInterstitial does when it picks Chartboost: clears the back-handler flag
        // and re-enables input once the ad finishes.
        ChartboostAndroidManager.didFinishInterstitialEvent +=
            (arg1, arg2) =>
        {
            NoodleBackHandler.Instance.chartboostUp = false;
            Debug.Log("NoodleBackHandler chartboostUp = false");
            MmmFingersMain.instance.EnableInput();
        };

        ChartboostAndroidManager.didCacheInterstitialEvent += (obj) =>
        {
            Debug.Log("AdManager - Chartboost - didCacheInterstitialEvent(" + obj + ")");
        };
        ChartboostAndroidManager.didFailToCacheInterstitialEvent += (obj) =>
        {
            Debug.Log("AdManager - Chartboost - didFAILToCacheInterstitialEvent(" + obj + ")");
        };

        // The rating dialog texts come from TextManager, so Init must run after the text data is
        // available.
        UniRate.Instance.messageTitle = TextManager.GetInstance().GetText("RATE_TITLE");
        UniRate.Instance.message = TextManager.GetInstance().GetText("RATE_MESSAGE");
        UniRate.Instance.rateButtonLabel = TextManager.GetInstance().GetText("RATE_BUTTON_RATE");
        UniRate.Instance.cancelButtonLabel = TextManager.GetInstance().GetText("RATE_BUTTON_CANCEL");
        UniRate.Instance.remindButtonLabel = TextManager.GetInstance().GetText("RATE_BUTTON_LATER");

        FlurryAndroid.onStartSession(FLURRY_APP_ID_ANDROID, false, false);

        // Pre-caching gives the first ShowInterstitial call something ready to show.
        CacheInterstitials();
    }

    public void CreateBanner()
    {
        // No banner before the games-played threshold, the same gate the interstitials use.
        if (Stats.instance.gamesPlayed < BANNERS_START_AFTER_GAME)
            return;

        if (bannerCreated)
        {
            AdMobAndroid.hideBanner(false);
            return;
        }

        AdMob.createBanner(ADMOB_ID_IOS,
        ADMOB_ID_ANDROID,
        AdMobBanner.SmartBanner,
        AdMobLocation.BottomCenter);

        bannerCreated = true;
    }

    public void DestroyBanner()
    {
        if (bannerCreated)
        {
            AdMobAndroid.hideBanner(true);
        }
        else
        {
            AdMob.destroyBanner();
        }
    }

    /// <summary>
    /// Requests a Chartboost interstitial for the default placement and an AdMob interstitial, each
    /// only when one isn't already ready, so repeated calls don't stack requests.
    /// </summary>
    public void CacheInterstitials()
    {
        Debug.Log("CacheInterstitials");
        if (!Chartboost.hasCachedInterstitial("PageTitle"))
        {
            Chartboost.cacheInterstitial("PageTitle");
        }

        if (!AdMob.isInterstitalReady())
        {
            AdMob.requestInterstital(ADMOB_INTERSTITIAL_ID_ANDROID, ADMOB_INTERSTITIAL_ID_IOS);
        }
    }

    /// <summary>
    /// Returns true when a popup or interstitial went on screen; false covers every failed gate and
    /// the case where nothing was cached.
    /// </summary>
    public bool ShowInterstitial(string placement = "PageTitle")
    {
        Debug.Log("[AdManager] ShowInterstials(" + placement + ")");
        if (Stats.instance.gamesPlayed < INTERSTITIALS_START_AFTER_GAME)
        {
            Debug.Log("Games played: " + Stats.instance.gamesPlayed);
            return false;
        }
        bool adshown = false;
        // Sessions are counted by OnEnable and OnApplicationPause, and ads need at least four; a
        // count of 3 only logs and returns false.
        if (PlayerPrefs.GetInt("NrOfSessions", 0) > 3)
        {
            // Seconds since DateTime.MinValue, the same scale InterstitialShown writes; the
            // default "0" makes the first check always pass.
            double timeNow = (DateTime.UtcNow - DateTime.MinValue).TotalSeconds;
            double lastAdShownTime = Convert.ToDouble(PlayerPrefs.GetString("LastAdShownTime", "0"));
            Debug.Log("[AdManager] Last ad shown at " + lastAdShownTime + " (time passed: " + (timeNow - lastAdShownTime) + ")");
            // 180-second cooldown: a stamp 100 seconds old skips showing but still goes on to
            // re-cache.
            if (timeNow - lastAdShownTime > 180f)
            {
                Debug.Log("[AdManager] Attempting to display ad (" + placement + ")!");
                // A pending NoodleNews popup takes the slot ahead of any network ad and still
                // counts as an ad for the cooldown.
                if (NoodleNews.HasPopup())
                {
                    Debug.Log("[AdManager] Attempting to display NoodleNews");
                    adshown = true;
                    NoodleNews.ShowPopup();
                }
                else
                {
                    float random = UnityEngine.Random.value;
                    // Chartboost wins when AdMob has nothing ready, and otherwise on a coin flip;
                    // with both ready and random 0.7 the AdMob branch runs.
                    if (Chartboost.hasCachedInterstitial(placement) && (!AdMob.isInterstitalReady() || random < 0.5f))
                    {
                        Debug.Log("[AdManager] Chartboost.displayInterstital");
                        adshown = true;

                        Chartboost.showInterstitial(placement);
                        // Marks the Chartboost overlay as up and blocks input until
                        // didFinishInterstitialEvent reverses both.
                        NoodleBackHandler.Instance.chartboostUp = true;
                        MmmFingersMain.instance.DisableInput();
                    }
                    else if (AdMob.isInterstitalReady())
                    {
                        adshown = true;
                        Debug.Log("[AdManager] AdMob.displayInterstital");
                        AdMob.displayInterstital();
                    }
                    else
                    {
                        Debug.Log("[AdManager] No ads available (" + placement + ")!");
                    }
                }
                // Only a real display restarts the cooldown, so an attempt that found no cached ad
                // can be retried right away.
                if (adshown)
                    InterstitialShown(placement);
            }
            // Caches are refilled after every attempt that passes the session gate, whether or not
            // an ad was shown.
            CacheInterstitials();
        }
        else
        {
            Debug.Log("NumSessions: " + PlayerPrefs.GetInt("NrOfSessions", 0));
        }
        return adshown;
    }

    public void OnEnable()
    {
        // Reading instance creates the singleton when it is missing, and Init then runs on that
        // object.
        if (_instance == null)
            instance.Init();
        // Each enable counts as a new session.
        int nrOfSessions = PlayerPrefs.GetInt("NrOfSessions", 0);
        nrOfSessions++;
        PlayerPrefs.SetInt("NrOfSessions", nrOfSessions);

        Debug.Log("NrOfSessions: " + nrOfSessions);

        UniRate.Instance.ShouldUniRatePromptForRating += ShouldUniRatePromptForRating;
        Chartboost.init(CHARTBOOST_APP_ID_ANDROID, CHARTBOOST_APP_SIGNATURE_ANDROID, CHARTBOOST_APP_ID_IOS, CHARTBOOST_APP_SIGNATURE_IOS, true);
    }

    public void OnApplicationPause(bool pauseStatus)
    {
        int nrOfSessions = PlayerPrefs.GetInt("NrOfSessions", 0);
        // Resuming (pauseStatus false) counts as a new session; pausing writes the count back
        // unchanged.
        if (pauseStatus == false)
            nrOfSessions++;
        PlayerPrefs.SetInt("NrOfSessions", nrOfSessions);

        Chartboost.init(CHARTBOOST_APP_ID_ANDROID, CHARTBOOST_APP_SIGNATURE_ANDROID, CHARTBOOST_APP_ID_IOS, CHARTBOOST_APP_SIGNATURE_IOS, true);
        if (pauseStatus == false)
        {
            // Every resume tries an interstitial, subject to the gates in ShowInterstitial.
            ShowInterstitial();
        }
    }

    /// <summary>
    /// Callback that OnEnable gives to UniRate; the rating prompt is allowed only while
    /// uniRatePromptAllowed is set.
    /// </summary>
    private bool ShouldUniRatePromptForRating()
    {
        return _uniRatePromptAllowed;
    }

    public void InterstitialShown(string placement)
    {
        // Stored as a string because a value near 6e10 seconds is not kept to the second by a
        // single-precision float.
        PlayerPrefs.SetString("LastAdShownTime", Convert.ToString((DateTime.UtcNow - DateTime.MinValue).TotalSeconds));
        Debug.Log("AD WAS SHOWN " + placement + " time:" + PlayerPrefs.GetString("LastAdShownTime"));
    }

    public bool uniRatePromptAllowed
    {
        get { return _uniRatePromptAllowed; }
        set { _uniRatePromptAllowed = value; }
    }

    /// <summary>
    /// Created on first access without calling Init; OnEnable runs Init when the singleton is
    /// missing.
    /// </summary>
    public static AdManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new AdManager();
            return _instance;
        }
    }
}
