// Stand-in for the AdMob ad plug-in (an ad service, not rebuilt): it prints what it is asked. No
// interstitial ever arrives, so none is ready.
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
        return false;
    }

    public static void requestInterstital(string androidAdUnitId, string iosAdUnitId)
    {
        Debug.Log("AdMob: interstitial requested");
    }

    public static void displayInterstital()
    {
        Debug.Log("AdMob: interstitial shown");
    }
}

public static class AdMobAndroid
{
    public static void hideBanner(bool shouldHide)
    {
        Debug.Log("AdMob: banner " + (shouldHide ? "hidden" : "shown"));
    }
}
