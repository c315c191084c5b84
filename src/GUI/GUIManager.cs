using System;
using System.IO;

/// <summary>
/// The menus' side of downloaded configs: store configs that arrived after the menus last applied
/// them are applied when the hub shows.
/// </summary>
public class GUIManager
{
    private static GUIManager _instance;

    private DateTime _appliedConfigsTime;

    private GUIManager()
    {
        _appliedConfigsTime = LatestConfigsTime();
    }

    public static GUIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GUIManager();
            }
            return _instance;
        }
    }

    /// <summary>A downloaded Stores or StoresOverride config is newer than the one applied.</summary>
    public bool ReadyToApplyConfigs
    {
        get { return LatestConfigsTime() > _appliedConfigsTime; }
    }

    public void ApplyConfigs()
    {
        Singleton.Instance.LoadShopConfig();
        Singleton.Instance.RequiredAfterShopConfigLoading();
        _appliedConfigsTime = LatestConfigsTime();
    }

    private static DateTime LatestConfigsTime()
    {
        DateTime stores = File.GetLastWriteTimeUtc(Utils.GetConfigsCachePath("Stores"));
        DateTime overrides = File.GetLastWriteTimeUtc(Utils.GetConfigsCachePath("StoresOverride"));
        return stores > overrides ? stores : overrides;
    }
}
