// Stand-in for the Chartboost ad plug-in (an ad service, not rebuilt): it prints what it is asked,
// caches interstitials at once, and closes a shown one when the back key is let go, raising
// ChartboostAndroidManager.didFinishInterstitialEvent.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Chartboost : MonoBehaviour
{
    private static Chartboost _instance;
    private static readonly HashSet<string> _cached = new HashSet<string>();
    private static string _shownLocation;

    /// <summary>
    /// The ids, signatures and test-mode flag are ignored here; the plug-in uses them to start its
    /// session.
    /// </summary>
    public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInTestMode)
    {
        Debug.Log("Chartboost: init");
        if (_instance == null) _instance = new GameObject("Chartboost").AddComponent<Chartboost>();
    }

    public static bool hasCachedInterstitial(string location)
    {
        return _cached.Contains(location);
    }

    public static void cacheInterstitial(string location)
    {
        _cached.Add(location);
        if (ChartboostAndroidManager.didCacheInterstitialEvent != null) ChartboostAndroidManager.didCacheInterstitialEvent(location);
    }

    public static void showInterstitial(string location)
    {
        Debug.Log("Chartboost: interstitial shown (" + location + ")");
        _cached.Remove(location);
        _shownLocation = location;
    }

    private void Update()
    {
        if (_shownLocation != null && Input.GetKeyUp(KeyCode.Escape))
        {
            Debug.Log("Chartboost: interstitial closed (" + _shownLocation + ")");
            string location = _shownLocation;
            _shownLocation = null;
            if (ChartboostAndroidManager.didFinishInterstitialEvent != null) ChartboostAndroidManager.didFinishInterstitialEvent(location, "closed");
        }
    }
}

public static class ChartboostAndroid
{
    public static void setImpressionsUseActivities(bool impressionsUseActivities)
    {
        Debug.Log("Chartboost: impressions use activities " + impressionsUseActivities);
    }
}

public static class ChartboostAndroidManager
{
    public static Action<string, string> didFinishInterstitialEvent;
    public static Action<string> didCacheInterstitialEvent;
    /// <summary>
    /// Never raised in this stub; the plug-in raises it when an interstitial fails to cache.
    /// </summary>
    public static Action<string> didFailToCacheInterstitialEvent;
}
