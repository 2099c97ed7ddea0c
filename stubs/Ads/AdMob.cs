// Stand-in for the AdMob ad plug-in (an ad service, not rebuilt): it prints what it is asked.
// An interstitial asked for is ready at once.
using UnityEngine;

public enum AdMobBanner
{
    SmartBanner
}

public enum AdMobLocation
{
    BottomCenter
}

public static class AdMob
{
    private static bool _interstitialReady;

    public static void setTestDevices(string[] testDevices)
    {
        Debug.Log("AdMob: test devices " + string.Join(", ", testDevices));
    }

    public static void createBanner(string iosAdUnitId, string androidAdUnitId, AdMobBanner type, AdMobLocation location)
    {
        Debug.Log("AdMob: banner " + type + " at " + location);
    }

    public static void destroyBanner()
    {
        Debug.Log("AdMob: banner destroyed");
    }

    public static bool isInterstitalReady()
    {
        return _interstitialReady;
    }

    public static void requestInterstital(string androidAdUnitId, string iosAdUnitId)
    {
        Debug.Log("AdMob: interstitial requested");
        _interstitialReady = true;
    }

    public static void displayInterstital()
    {
        Debug.Log("AdMob: interstitial shown");
        _interstitialReady = false;
    }
}

public static class AdMobAndroid
{
    public static void hideBanner(bool shouldHide)
    {
        Debug.Log("AdMob: banner " + (shouldHide ? "hidden" : "shown"));
    }
}
