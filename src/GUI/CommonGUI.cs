using UnityEngine;

/// <summary>What every menu shares: the screens manager and the free gold offer.</summary>
public static class CommonGUI
{
    public static ScreensManager _screensManager = ScreensManager.Instance;

    /// <summary>Free gold comes from a rewarded video; the SDK pays through VideoAds.VideoAdsAwarded.</summary>
    public static void OnFreeGoldTapped()
    {
        Debug.Log("CommonGUI.OnFreeGoldTapped");
        CallAndroidUtil.CallAndroid("ShowVideoAds");
    }
}
