/*
 * Logs the buttons chosen on the video-ad popup as events with fixed tags and the player's level.
 */
using UnityEngine;

public static class VideoAdsAnalyticsKontagent
{
    // Logs:

    public static void LogWatchVideo()
    {
        LogEvent("WATCH_VIDEO");
    }

    public static void LogSeeOffers()
    {
        LogEvent("SEE_OFFERS");
    }

    public static void LogClose()
    {
        LogEvent("CLOSE");
    }

    // Helpers:

    private static void LogEvent(string eventName)
    {
        KontagentHelper.LogEvent(eventName, "ADCOLONY", "BUTTON", PlayerLevel);
    }

    static private int PlayerLevel
    {
        // Reports level 0 until the game singleton exists, so these events can be logged before
        // the player is loaded.
        get { return Singleton.Created ? Singleton.Player.Level : 0; }
    }
}
