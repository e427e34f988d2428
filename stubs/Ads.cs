// Stand-in for the ad network's scripts: no ad network here, and no ad is loaded unless a test's own call loads one.
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    public static event System.Action<bool> VideoDone;
    public bool videoLoaded;

    public bool checkIsVideoLoaded() { return videoLoaded; }

    internal static void Done(bool played) => VideoDone?.Invoke(played);
}

public class Ads_Script : MonoBehaviour
{
    public static Ads_Script current;
    public GoogleMobileAdsDemoScript ads;
    public bool interReady;

    void Awake() { current = this; }

    public bool IsInterReady() { return interReady; }

    public void ShowFullScreenAd()
    {
        if (!interReady) return;
        interReady = false;
        Debug.Log("Interstitial ad shown");
    }

    // Plays a loaded video, else a ready interstitial, and tells whether one played.
    public void ShowRewardedVideoAd()
    {
        bool played = ads.videoLoaded || interReady;
        if (ads.videoLoaded) ads.videoLoaded = false; else interReady = false;
        if (played) Debug.Log("Rewarded ad shown");
        GoogleMobileAdsDemoScript.Done(played);
    }
}
