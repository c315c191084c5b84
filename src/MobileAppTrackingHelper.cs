/*
 * A persistent game object reports play-time milestones to the tracking service. Unpaused seconds
 * build up in Update, are restored in Start, and are saved when the app pauses or an event fires.
 * Once the 60-minute event is recorded, the object destroys itself.
 */
using UnityEngine;
using Zenmetor.MobileAppTracking;

public class MobileAppTrackingHelper : MonoBehaviour {

    private const string ACTIVE_TIME_SAVE = "MAT.ActiveTime";
    private const string LAST_TIME_EVENT_SAVE = "MAT.LastTimeEvent";

    bool _pause;
    float _activeTime;
    int _lastTimeEvent;

    /// <summary>
    /// These are ordered from largest, so the loop in Update reports only the highest milestone
    /// reached and then stops.
    /// </summary>
    readonly int[] _times = new int[] { 60, 30, 15 }; //minutes: 60 30 15

    public static void Init()
    {
        var go = new GameObject("MobileAppTrackingHelper");
        var helper = go.AddComponent<MobileAppTrackingHelper>();
        DontDestroyOnLoad(helper);
    }

    public static void TrackAction(string eventName)
    {
        MobileAppTracking.TrackAction(eventName);
    }

    public static void TrackAction(string eventName, string itemName, float itemPrice, string currencyCode)
    {
        MobileAppTracking.TrackAction(eventName, itemName, itemPrice, currencyCode);
    }

    void Start()
    {
        MobileAppTracking.Init("YOUR_ADVERTISER_ID", "YOUR_CONVERSION_KEY");

        _activeTime     = StorageHelper.ReadInt(ACTIVE_TIME_SAVE, 0);
        _lastTimeEvent  = StorageHelper.ReadInt(LAST_TIME_EVENT_SAVE, 0);

        // The check also runs here, so a restored 60-minute record removes the helper at once.
        CheckLastTime();
    }

    void SaveTime()
    {
        // Active time is stored truncated to whole seconds.
        StorageManagerCached.WriteCached(ACTIVE_TIME_SAVE, (int)_activeTime);
        StorageManagerCached.WriteCached(LAST_TIME_EVENT_SAVE, _lastTimeEvent);
    }

    void Update()
    {
        if (_pause)
            return;

        _activeTime += Time.deltaTime;

        foreach (var time in _times)
        {
            if (CheckTimeEvent(time))
                break;
        }
    }

    bool CheckTimeEvent(int time)
    {
        // Thresholds are minutes and the counter is seconds. At 1900 s the 60 threshold (3600 s)
        // fails and the 30 threshold (1800 s) passes, so event_30 is sent once.
        if (_activeTime < time*60)
            return false;

        if (_lastTimeEvent == time)
            return true;

        TrackAction("event_"+time);

        _lastTimeEvent = time;

        SaveTime();

        CheckLastTime();

        return true;
    }

    void CheckLastTime()
    {
        if(_lastTimeEvent == _times[0])
            Destroy(gameObject);
    }

    void OnApplicationPause(bool pause)
    {
        _pause = pause;
        SaveTime();
    }
}
