// Stand-in for the MoPub plug-in: a requested unit loads on the next frame, as the plug-in's
// callback arrives, and marks the interstitial AVAILABLE; showing logs the ad if that unit has one.
using System.Collections.Generic;
using UnityEngine;

public class MoPubManager
{
    public enum INTERSTITIAL_STATES
    {
        NONE,
        LOADING,
        AVAILABLE,
        SHOWING
    }

    public static INTERSTITIAL_STATES INTERSTITIAL_AD_STATE = INTERSTITIAL_STATES.NONE;
}

public static class MoPubAndroid
{
    static readonly HashSet<string> loaded = new HashSet<string>();

    public static void requestInterstitialAd(string adUnitId, string keywords)
    {
        Engine.Later(delegate
        {
            loaded.Add(adUnitId);
            MoPubManager.INTERSTITIAL_AD_STATE = MoPubManager.INTERSTITIAL_STATES.AVAILABLE;
        });
    }

    public static void showInterstitialAd(string adUnitId)
    {
        if (loaded.Remove(adUnitId))
        {
            Debug.Log("MoPub: showing ad of " + adUnitId);
        }
        else
        {
            Debug.Log("MoPub: no ad loaded for " + adUnitId);
        }
    }
}
