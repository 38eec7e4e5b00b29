// Stand-in for the ad SDK: there is no ad network here, so every ad answers that none could be loaded. VIP (ads
// removed) is kept in PlayerPrefs, as the SDK keeps it on the device.
using System.Collections;
using UnityEngine;

public static class AdManager
{
    const string VipKey = "AdManager.VIP";

    public static bool isVIP => PlayerPrefs.GetInt(VipKey) == 1;

    public static void SetVIP(bool value)
    {
        PlayerPrefs.SetInt(VipKey, value ? 1 : 0);
    }

    public static void DismissBanner()
    {
        Debug.Log("Ads: banner dismissed");
    }

    public static IEnumerator ShowRewardedAds(System.Action<AdsLoadState> onEnd)
    {
        return NoAd("rewarded", onEnd);
    }

    public static IEnumerator ShowInterstitialAds(System.Action<AdsLoadState> onEnd)
    {
        return NoAd("interstitial", onEnd);
    }

    static IEnumerator NoAd(string kind, System.Action<AdsLoadState> onEnd)
    {
        yield return null;
        Debug.Log("Ads: no " + kind + " ad could be loaded");
        onEnd(AdsLoadState.Failed);
    }
}
