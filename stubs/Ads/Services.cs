// Stand-ins for the analytics, news and rating plug-ins (not rebuilt): Flurry prints what it is
// asked, NoodleNews never has a popup, UniRate holds its texts and its prompt delegate.
using System;
using UnityEngine;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool initializeInAppPurchase, bool useHttps)
    {
        Debug.Log("Flurry: session started");
    }
}

public static class NoodleNews
{
    public static bool HasPopup()
    {
        return false;
    }

    public static void ShowPopup()
    {
        Debug.Log("NoodleNews: popup shown");
    }
}

public class UniRate
{
    private static UniRate _instance;

    public string messageTitle;
    public string message;
    public string rateButtonLabel;
    public string cancelButtonLabel;
    public string remindButtonLabel;
    public Func<bool> ShouldUniRatePromptForRating;

    public static UniRate Instance
    {
        get
        {
            if (_instance == null) _instance = new UniRate();
            return _instance;
        }
    }
}
