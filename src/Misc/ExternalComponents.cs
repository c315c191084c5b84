using UnityEngine;

/// <summary>
/// Starts the game's outside helpers (analytics queue, app tracking, analytics session, Facebook
/// state). Boot and Singleton both call Init, so it only starts what is not running yet.
/// </summary>
public static class ExternalComponents
{
    public static void Init()
    {
        FlurryCache.Init();
        if (GameObject.Find("MobileAppTrackingHelper") == null)
        {
            MobileAppTrackingHelper.Init();
        }
        KontagentHelper.StartSession();
        Zenmetor.Plugins.ASocial.Facebook.FacebookLoginHandler -= FacebookManager.OnLogin;
        Zenmetor.Plugins.ASocial.Facebook.FacebookLoginHandler += FacebookManager.OnLogin;
    }

    public static void InitAssetMapping()
    {
        // The mapper was reset on load; the game adds no mappings of its own, so assets load by
        // their own paths.
        Zenmetor.AssetMapping.AssetMapper mapper = Zenmetor.AssetMapping.AssetMapper.Instance;
        Debug.Log("ExternalComponents: asset mapping ready (" + mapper.GetType().Name + ")");
    }
}
